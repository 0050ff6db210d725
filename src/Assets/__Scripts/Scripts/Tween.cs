using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 트윈 기본 클래스
/// 시간에 따라 zoom, move, rotate 등을 조정할 수 있습니다.
/// version 1.1
/// </summary>
public class Tween : MonoBehaviour 
{
	/// <summary>
	/// None stops at the end, Loop restarts from 0, Pingpong alternates direction.
	/// </summary>
	public enum LoopType
	{
		None,
		Loop,
		Pingpong
	}

	[Header("Base Setting")]
	/// <summary>
	/// 루프 타입
	/// 반복하지 않는지(None), 처읍부터 반복하는지(Loop), 왔다갔다하는지(Pingpoing)
	/// </summary>
	public LoopType loopType = LoopType.None;
	/// <summary>
	/// 진행 시간
	/// 진행시간(초단위)
	/// </summary>
	public float time = 1f;
	/// <summary>
	/// 기다리는 시간
	/// 루프를 사용할 경우 다음 루프까지 걸리는 시간
	/// </summary>
	public float waitTime = 0f;
	/// <summary>
	/// 자동 시작 여부
	/// 스크립트에서 TweenStart를 호출하지 않아도 자동으로 시작 여부
	/// </summary>
	public bool isAutoStart = true;
	/// <summary>
	/// 자동 리셋 여부
	/// OnEnable을 할 때, 자동으로 Reset을 시킬 것인지의 여부
	/// </summary>
	public bool isAutoReset = true;
	/// <summary>
	/// 실시간 적용(타임스케일 적용)
	/// </summary>
	public bool isRealTime = false;

	[Header("Callback Setting")]
	/// <summary>
	/// 애니메이션이 끝났을 때, 실행할 유니티 이벤트
	/// </summary>
	public UnityEvent CompleteAction = null;

	// 애니메이션 실행 시간
	private float runningTime = 0f;
	// 마지막 실시간
	private float lastRealTime = 0f;
	// 진행 퍼센테이지
	private float percentage = 0f;
	// 애니메이션 시작 여부
	private bool isStart = false;
	// 업데이트 여부
	private bool isUpdate = false;
	// 리버스 여부
	private bool isReverse = false;
	// 애니메이션이 끝났는가 여부
	private bool isComplete = false;

	/// <summary>
	/// Without force, the reset does nothing until the tween has run once, so enabling before the
	/// first run keeps the initial state.
	/// </summary>
	void OnEnable()
	{
		if (isAutoReset)
		{
			TweenReset();
		}
	}

	public virtual void Start()
	{
		if (isAutoStart)
		{
			TweenStart();
		}
	}
	
	/// <summary>
	/// time must be above zero, or the division in UpdatePercentage gives infinity. Change applies
	/// and then advances, so the last frame passes an overshoot such as 1.02 to Complete;
	/// subclasses clamp it.
	/// </summary>
	void Update() 
	{
		if (isUpdate)
		{
			// 리버가 아니면
			if (!isReverse)
			{
				// 비율이 1보다 작으면(아직 애니메이션 중이면)
				if (percentage < 1.0f)
				{
					// 값 업데이트
					Change();
				}
				else
				{
					// 마감
					Complete();
				}
			}
			else
			{
				// 비율이 0보다 크면(아직 비율이 남았으면)
				if (percentage > 0f)
				{
					// 값 업데이트
					Change();
				}
				else
				{
					// 마감
					Complete();
				}
			}
		}
	}
	/// <summary>
	/// 애니메이션 비율 저장
	/// </summary>
	void UpdatePercentage()
	{
		// 실시간 true이면
		if(isRealTime)
		{
			// TimeScale Off X
			runningTime += Time.realtimeSinceStartup - lastRealTime;
			// lastRealTime must be set by TweenStart, TweenReset or Reverse first, or the first
			// real-time delta would count from a stale time.
			lastRealTime = Time.realtimeSinceStartup;
		}
		else
		{
			// TimeScale On O
			runningTime += Time.deltaTime;
		}

		// 리버스면
		if (isReverse)
		{
			// 애니메이션 비율 계산
			percentage = 1f - runningTime / time;
		}
		else // 리버스가 아니면
		{
			// 애니메이션 비율 계산
			percentage = runningTime / time;
		}
	}
	/// <summary>
	/// 값 퍼포먼스 함수 (기본적으로 Override)
	/// </summary>
	/// <param name="percent">진행 비율</param>
	public virtual void Apply(float percent)
	{
		// 값 퍼포먼스 (Override)
	}
	/// <summary>
	/// 값 업데이트 함수
	/// </summary>
	void Change()
	{
		if (!isStart)
		{
			isStart = true;
		}

		// 값 퍼포먼스(Override)
		Apply(percentage);

		// 애니메이션 비율 저장
		UpdatePercentage();
	}
	/// <summary>
	/// 값 업데이트 끝내기 함수
	/// </summary>
	void Complete()
	{
		// 마지막 값 퍼포먼스
		Apply(percentage);

		// 업데이트 끝
		isUpdate = false;
		// 애니메이션 끝났는지 여부 완료
		isComplete = true;
		
		// 비율이 닫힌구간 0.5보다 크면 
		if (percentage > 0.5f)
		{
			// 정지 비율 1로 지정
			percentage = 1f;
		}
		else
		{
			// 정지 비율 0으로 지정
			percentage = 0f;
		}

		isUpdate = false;

		// 콜백 이벤트가 있으면 
		if (CompleteAction != null)
		{
			// 콜백 실행
			CompleteAction.Invoke();
		}

		// 루프 시적
		Loop();
	}
	/// <summary>
	/// 루프 타입에 따른 루프 실행 함수
	/// </summary>
	void Loop()
	{
		// By now percentage is snapped to 0 or 1. With None it stays there, so Reverse plays back
		// from the end.
		switch (loopType)
		{
			case LoopType.None:
				// 끝
				isUpdate = false;
				break;

			// Loop applies 0 at once and then waits waitTime. CompleteAction fires on every cycle.
			case LoopType.Loop:
				// 초기화
				percentage = 0f;
				runningTime = 0f;
				// 퍼포먼스 실행
				Apply(percentage);
				// waitTime만큼 기다렸다가 TweenStart 함수 호출
				Invoke("TweenStart", waitTime);

				isComplete = false;
				break;

			// The backward leg starts immediately and the wait comes only before a new forward
			// leg. With time 1 and waitTime 0.5: forward 1 s, back 1 s, pause 0.5 s.
			case LoopType.Pingpong:
				// 리버스 애니메이션 재생
				isReverse = !isReverse;
				runningTime = 0f;

				// 애니메이션 순방향이면
				if (!isReverse)
				{
					// waitTime만큼 기다렸다가 TweenStart 함수 호출
					Invoke("TweenStart", waitTime);
				}
				else
				{
					// 바로 순방향 애니메이션 재생
					TweenStart();
				}

				isComplete = false;
				break;
		}
	}
	/// <summary>
	/// 시작 함수
	/// 시작
	/// </summary>
	public void TweenStart()
	{
		// runningTime is not cleared, so a paused tween resumes where it stopped.
		lastRealTime = Time.realtimeSinceStartup;
		// 업데이트 시작
		isUpdate = true;
	}
	/// <summary>
	/// 퍼즈 함수
	/// 이전의 값을 유지한 채로 정지
	/// </summary>
	public void TweenPause()
	{
		// 업데이트 정지
		isUpdate = false;
	}
	/// <summary>
	/// 시작 함수
	/// 시작
	/// </summary>
	/// <param name="force">강제 전환 여부</param>
	public void TweenReset(bool force = false)
	{
		// 애니메이션이 실행중이거나, 강제 실행이면
		if (isStart || force)
		{
			// 애니메이션이 실행중이 아니면
			if (!isStart)
			{
				// 애니메이션 실행중으로 설정
				isStart = true;
			}

			// 초기화
			percentage = 0f;
			// force lets a reset run before the tween has ever started.
			runningTime = 0f;
			lastRealTime = Time.realtimeSinceStartup;
			// 퍼포먼스 함수 실행
			Apply(percentage);
			// 업데이트 설정
			isUpdate = true;

			// 애니메이션 끝이 아님으로 설정
			isComplete = false;
			// 리버스가 아님으로 설정
			isReverse = false;
		}
	}
	/// <summary>
	/// 리버스 함수
	/// </summary>
	public void Reverse()
	{
		// 리버스 활성화
		isReverse = true;
		// 실행시간 초기화
		runningTime = 0f;
		// In reverse, percentage is recomputed as 1 - runningTime / time, so the backward leg
		// always spans 1 to 0 over time.
		lastRealTime = Time.realtimeSinceStartup;
		// 퍼포먼스 함수 실행
		Apply(percentage);

		// 애니메이션 끝이 아님으로 설정
		isComplete = false;

		if (!isUpdate)
		{
			// 업데이트 설정
			isUpdate = true;
		}
	}
	/// <summary>
	/// 애니메이션 종료 여부
	/// </summary>
	/// <returns><c>true</c>, if complete was ised, <c>false</c> otherwise.</returns>
	public bool IsComplete()
	{
		// Looping tweens never report completion.
		if (loopType != LoopType.None)
		{
			return false;
		}

		return isComplete;
	}
}
