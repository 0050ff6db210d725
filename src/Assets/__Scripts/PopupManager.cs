using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 팝업을 관리하는 클래스
/// </summary>
public class PopupManager : MonoBehaviour 
{
	/// <summary>
	/// 팝업 리스트
	/// </summary>
	public List<PopupBase> popups = null;
	/// <summary>
	/// 상위 팝업
	/// </summary>
	public PopupBase lastPopup = null;

	void Update()
	{
		// Backbutton으로 TitleScene에서 팝업 닫아보기
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			CheckPopup();
		}
	}

	/// <summary>
	/// 활성화된 팝업을 체크한다.
	/// </summary>
	void CheckPopup()
	{
		if(popups != null)
		{
			// List order is priority: only the first active popup receives Backkey on each press.
			foreach(var popup in popups)
			{
				// 팝업 리스트 중 활성화되어 있는지 체크
				if(popup.gameObject.activeInHierarchy)
				{
					// 체크되면 팝업을 닫아준다.
					popup.Backkey();
					// 끝
					return;
				}
			}
			
			// 상위팝업이 있으면 보여준다.
			if (lastPopup != null)
			{
				// When no popup is open, the back key shows lastPopup instead.
				lastPopup.Show();
			}
		}
	}
}
