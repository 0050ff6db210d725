using UnityEngine;

/// <summary>
/// isShow follows OnEnable and OnDisable, so it tracks the active state however the object is
/// toggled. Backkey hides by default.
/// </summary>
public class PopupBase : MonoBehaviour 
{
	[Header("Sound Setting")]
	/// <summary>
	/// 버튼 클릭 사운드
	/// </summary>
	public AudioClip buttonClip = null;

	// 팝업의 Show/Hide 상태
	[HideInInspector]
	public bool isShow = false;

	// 초기화
	public virtual void OnEnable()
	{
		// Show 상태
		isShow = true;
	}
	// 끝
	public virtual void OnDisable()
	{
		// Hide 상태
		isShow = false;
	}
	// 팝업 보여주기 -> 상속 시 재정의
	public virtual void Show()
	{
		gameObject.SetActive(true);
	}
	// 팝업 숨기기 -> 상속 시 재정의
	public virtual void Hide()
	{
		gameObject.SetActive(false);
	}
	// Backbutton을 눌렀을 때
	public virtual void Backkey()
	{
		// 팝업 등록에 따른 우선쉬위 부여 (기본적으로 숨기기)
		Hide();
	}
}
