using UnityEngine;

/// <summary>
/// 게임 오브젝트의 움직임을 설정하는 클래스
/// </summary>
public class TweenMovePath : Tween 
{
	// 홈포인트
	public Vector3[] nodes = null;
	/// <summary>
	/// The facing target is the path point 0.01 ahead, clamped at 1.
	/// </summary>
	public bool lookForward = false;
	public bool IsDebug = false;
	// 경로
	private Vector3[] path = null;
	// 원본 위치
	private Vector3 originPosition = Vector3.zero;
	// 기즈모 색상
	public Color gizmoColor = Color.white;

	/// <summary>
	/// 이동 경로  연산
	/// </summary>
	/// <value>The path.</value>
	public Vector3[] GetPath
	{
		get
		{
			return path;
		}
	}

	/// <summary>
	/// path must be built before base.Start, because Apply reads it.
	/// </summary>
	public override void Start()
	{
		SetPath();

		// 재정의 된 함수에 대한 호출이 필요
		base.Start();
	}
	/// <summary>
	/// 이동경로 설정 함수
	/// </summary>
	public void SetPath()
	{
		// 홈포인트가 설정되어있으면
		if (nodes != null)
		{
			// 경로연산
			path = PathControlPointGenerator(nodes);
		}
		
		// 경로의 첫번곳에 해당 게임 오브젝트가 있으면
		transform.position = path[0];
		// 원본 유지
		originPosition = transform.position;
	}
	/// <summary>
	/// 이동 경로 애니메이션 함수
	/// 주로 게임 오브젝트의 Transform 값을 바꿔준다.
	/// </summary>
	/// <param name="percentage">진행 비율</param>
	public override void Apply(float percentage)
	{
		// 애니메이션 비율 선형 보간
		float tweenValue = Mathf.Lerp(0f, 1f, percentage);
		// 해당 애니메이션 비율을 이용하여 이전 좌표 접근
		Vector3 pos = Interp(path, Mathf.Clamp(tweenValue, 0f, 1f));

		// 해당 게임 오브젝트 좌표 적용
		transform.position = pos;

		if (lookForward)
		{
			// 진행 방향으로 회전하는 가상 벡터
			Vector3 lookAtPos = Interp(path, Mathf.Clamp(tweenValue + 0.01f, 0f, 1f));
			// 가상 벡터 쳐다 보기
			transform.LookAt(lookAtPos);
		}
	}

	/// <summary>
	/// 경로 연산 함수
	/// </summary>
	/// <returns>The control point generator.</returns>
	/// <param name="node">홈포인트 배열</param>
	Vector3[] PathControlPointGenerator(Vector3[] node)
	{
		Vector3[] tmpArray;
		// nodes needs at least two entries. Example: A, B, C becomes [2A - B, A, B, C, 2C - B];
		// the extrapolated ends exist only as curve controls.
		int diff = 2;

		// 홈포인트 양 옆으로 2개씩을 확장
		tmpArray = new Vector3[node.Length + diff];
		System.Array.Copy(node, 0, tmpArray, 1, node.Length);
		
		// 홈포인트의 이동 차이를 이용해 시작점을 연산
		tmpArray[0] = tmpArray[1] + (tmpArray[1] - tmpArray[2]);
		// 홈포인트의 이동 차이를 이용해 끝점을 연산
		tmpArray[tmpArray.Length - 1] = tmpArray[tmpArray.Length - 2] + (tmpArray[tmpArray.Length - 2] - tmpArray[tmpArray.Length - 3]);

		// 홈포인트가 같으면
		if (tmpArray [1] == tmpArray [tmpArray.Length - 2])
		{
			// 동일한 홈포인트
			Vector3[] tmpLoopSp = new Vector3[tmpArray.Length];
			// Closed path: the end controls take the neighbour across the seam (second-to-last
			// node and second node), so the curve passes through the join smoothly.
			System.Array.Copy(tmpArray, tmpLoopSp, tmpArray.Length);
			
			// 루프를 도는 시작점
			tmpLoopSp[0] = tmpLoopSp[tmpLoopSp.Length - 3];
			// 루프를 도는 종료점
			tmpLoopSp[tmpLoopSp.Length - 1] = tmpLoopSp[2];
			tmpArray = new Vector3[tmpLoopSp.Length];
			System.Array.Copy(tmpLoopSp, tmpArray, tmpLoopSp.Length);
		}
		
		return tmpArray;
	}

	/// <summary>
	/// 보간 곡선 함수
	/// </summary>
	/// <returns>The interp.</returns>
	/// <param name="pts">해당 경로.</param>
	/// <param name="t">진행 비율</param>
	Vector3 Interp(Vector3[] pts, float t)
	{
		// Catmull-Rom: each section runs from b (u = 0) to c (u = 1). With 3 nodes there are 2
		// sections, so t = 0.75 gives section 1, u = 0.5. Min keeps t = 1 in the last section.
		int numSections = pts.Length - 3;
		int currPt = Mathf.Min(Mathf.FloorToInt(t * (float) numSections), numSections - 1);
		float u = t * numSections - currPt;
		
		Vector3 a = pts[currPt];
		Vector3 b = pts[currPt + 1];
		Vector3 c = pts[currPt + 2];
		Vector3 d = pts[currPt + 3];
		
		return .5f * (	(-a + 3f * b - 3f * c + d) * (u * u * u) 
			+ (2f * a - 5f * b + 4f * c - d) * (u * u) 
			+ (-a + c) * u + 2f * b
			);
	}
}
