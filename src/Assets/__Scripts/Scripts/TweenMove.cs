using UnityEngine;

/// <summary>
/// 게임 오브젝트의 이동을 변경시키는 클래스
/// </summary>
public class TweenMove : Tween 
{
	/// <summary>
	/// A curve with fewer than two keys is ignored and movement becomes linear. The curve output
	/// scales moveValue, so values outside 0..1 overshoot.
	/// </summary>
	[Header("Move Setting")]
	/// <summary>
	/// 이동 커브
	/// </summary>
	public AnimationCurve moveCurve = null;
	/// <summary>
	/// 이동 값
	/// </summary>
	public Vector3 moveValue = Vector3.zero;

	/// <summary>
	/// 로컬 여부
	/// </summary>
	public bool IsLocal = false;

	// 마지막 해당 게임 오브젝트 월드 위치
	private Vector3 position = Vector3.zero;
	// 마지막 해당 게임 오브젝트 로컬 위치
	private Vector3 localPosition = Vector3.zero;

	/// <summary>
	/// The base position must be captured before base.Start, because Apply offsets from it.
	/// </summary>
	public override void Start()
	{
		SetPath();

		base.Start();
	}

	/// <summary>
	/// 좌표 설정
	/// </summary>
	public void SetPath()
	{
		// 월드 포지션 저장
		position = transform.position;
		// 로컬 포지션 저장
		localPosition = transform.localPosition;
	}

	/// <summary>
	/// 이동 연출
	/// </summary>
	/// <param name="percentage">비율</param>
	public override void Apply(float percentage)
	{
		// 애니메이션 비율 선형 보간
		float tweenValue = Mathf.Lerp(0f, 1f, percentage);

		// 이동 커브 설정되어 있으면 
		if(moveCurve != null && moveCurve.keys.Length > 1)
		{
			// 이동 커브 방식
			// 이동값에 비례한 커브값 적용
			Vector3 curMove = moveValue * (moveCurve.Evaluate(Mathf.Clamp(tweenValue, 0f, 1f)));

			// 로컬 포지션이면
			if (IsLocal)
			{
				// 해당 오브젝트의 로컬 좌표 적용
				transform.localPosition = localPosition + curMove;
			}
			else // 아니면
			{
				// 해당 오브젝트의 월드 좌표 적용
				transform.position = position + curMove;
			}
		}
		else // 이동 커브 설정 안되어 있으면
		{
			// 로컬 포지션이면
			if (IsLocal)
			{
				// 해당 오브젝트의 로컬 좌표의 강제 설정
				transform.localPosition = localPosition + Vector3.Lerp(Vector3.zero, moveValue, Mathf.Clamp(tweenValue, 0f, 1f));
			}
			else // 아니면
			{
				// 해당 오브젝트의 월드 좌표의 강제 설정
				transform.position = position + Vector3.Lerp(Vector3.zero, moveValue, Mathf.Clamp(tweenValue, 0f, 1f));
			}
		}
	}
}
