/*
 * On a collision, starts or restarts the assigned Tween, then ignores further collisions for its
 * time plus 0.1 seconds.
 */
using UnityEngine;

/// <summary>
/// 콜라이더를 이용한 게임 오브젝트 애니메이션 설정 클래스
/// </summary>
public class TweenCollider : MonoBehaviour 
{
	public Tween tweenTarget = null;

	bool isTween = false;

	public void OnCollisionEnter(Collision col)
	{
		if (!isTween && tweenTarget != null)
		{
			// Only a finished non-looping tween reports complete, so it gets reset.
			if (!tweenTarget.IsComplete())
			{
				tweenTarget.TweenStart();
			}
			else
			{
				tweenTarget.TweenReset();
			}

			isTween = true;

			Invoke("TweenCancel", tweenTarget.time + 0.1f);
		}
	}

	public void TweenCancel()
	{
		isTween = false;
	}
}
