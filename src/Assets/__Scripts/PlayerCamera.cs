using UnityEngine;

/// <summary>
/// 카메라 사이즈를 설정해 주는 클래스
/// http://forum.unity3d.com/threads/decouple-aspect-ratio-from-fov-to-change-only-visible-area.91000/#post-1325317
/// </summary>
public class PlayerCamera : MonoBehaviour
{
	/// <summary>
	/// Target shape kept by ScreenResize; the rest of the screen is left empty or covered by a
	/// resized orthographic view.
	/// </summary>
	public enum RatioType
	{
		Ratio_16_by_9,
		Ratio_3_by_2,
		Ratio_4_by_3
	}
	public RatioType ratioType = RatioType.Ratio_16_by_9;
	// 타겟 카메라
	public Camera targetCamera = null;
	
	// 가로 여부
	private bool isLandscape = false;
	// Rect 변경 여부
	public bool isChangeRect = true;
	// 기준 orthographic 사이즈
	private float orthographicSize = 0f;

	void Start()
	{
		// 타겟 카메라가 존재하지 않으면
		if (targetCamera == null)
		{
			// 메인 카메라 설정
			targetCamera = Camera.main;
		}
		// The base size is captured once. Resizes divide this value, not the current size, so
		// repeated resizes never compound.
		orthographicSize = targetCamera.orthographicSize;

		// 화면 조정
		ScreenResize();
	}

	/// <summary>
	/// Only a switch between portrait and landscape triggers a resize; a size change within the
	/// same orientation does not.
	/// </summary>
	void LateUpdate()
	{
		// 스크린 사이즈가 바뀌었는지 확인
		if(CheckScreenSize())
		{
			// 화면 조정
			ScreenResize();
		}
	}

	/// <summary>
	/// 스크린 사이즈가 바뀌었는지 함수
	/// </summary>
	/// <returns><c>true</c>, if screen size was checked, <c>false</c> otherwise.</returns>
	bool CheckScreenSize()
	{
		// 스크린의 가로 여부가 지정된 가로 여부와 다르면
		if (isLandscape && Screen.width < Screen.height || !isLandscape && Screen.width > Screen.height)
		{
			// true
			return true;
		}

		// false
		return false;
	}
	/// <summary>
	/// 스크린 크기 조정
	/// 주로 화면 초반에 화면 비율을 조정할 때 사용한다.
	/// </summary>
	void ScreenResize()
	{
		// Example, portrait 1125x2436 at 16:9: ratio 2.165 >= 1.778, aspect = 1125 / 2436 * 1.778
		// = 0.821, so the rect is y 0.0895, height 0.821. Landscape 1024x768 at 16:9: 0.75 >
		// 0.5625, aspect = 1.333 / 1.778 = 0.75, so the rect is y 0.125. With isChangeRect off,
		// size 5 becomes 5 / 0.821 = 6.09.
		float screenAspect = 1.0f;	// 화면 비율
		float ratioAspect = 1.0f; // 지정한 화면 비율
		float screenRatio = 1.0f; // 디바이스 화면 비율

		// 가로 여부 설정 (true가 가로, false가 세로)
		isLandscape = Screen.width > Screen.height;
		// 지정한 비율로 설정
		ratioAspect = GetAspect(isLandscape);

		// 세로 일 때
		if (!isLandscape)
		{
			// 현재 화면의 비율
			screenRatio = (float)Screen.height / Screen.width;

			// 현재 화면 비율이 설정한 비율보다 쿠거나 같으면(비율대로 되거나, 위아래가 비는 경우)
			if (screenRatio >= ratioAspect)
			{
				// 화면 비율을 설정
				screenAspect = Screen.width / (float)Screen.height * ratioAspect;
				// Rect 변경을 사용하면
				if(isChangeRect)
				{
					// 카메라 Rect 변경
					targetCamera.rect = new Rect(0f, 0.5f - screenAspect / 2f, 1f, screenAspect);
				}
				else
				{
					// 카메라의 orthographic 사이즈 변경
					targetCamera.orthographicSize = orthographicSize / screenAspect;
				}
			}
			else // 세로보다 작으면(좌우가 비는 경우)
			{
				// 가로 비율 가져오기
				ratioAspect = GetAspect(!isLandscape);

				// 화면 비율을 설정
				screenAspect = (float)Screen.height / Screen.width * ratioAspect;
				// Rect 변경을 사용하면
				if(isChangeRect)
				{
					// 카메라 Rect 변경
					targetCamera.rect = new Rect(0.5f - screenAspect / 2f, 0f, screenAspect, 1f);
				}
				else
				{
					// 카메라의 orthographic 사이즈 변경
					targetCamera.orthographicSize = orthographicSize / screenAspect;
				}
			}	
		}
		else // 가로일 때
		{
			// 현재 화면의 비율
			screenRatio = (float)Screen.height / Screen.width;

			// 현재 스크린 비율이 설정한 비율보다 작거나 같으면(비율대로 되거나, 좌우가 비는 경우)
			if (screenRatio <= ratioAspect)
			{
				// 화면 비율을 설정
				screenAspect = (float)Screen.height / Screen.width / ratioAspect;
				// Rect 변경을 사용하면
				if(isChangeRect)
				{
					// 카메라 Rect 변경
					targetCamera.rect = new Rect(0.5f - screenAspect / 2f, 0f, screenAspect, 1f);
				}
				else
				{
					// 카메라의 orthographic 사이즈 변경
					targetCamera.orthographicSize = orthographicSize / screenAspect;
				}
			}
			else // 크면(위아래가 비는 경우)
			{
				// 세로 비율 가져오기
				ratioAspect = GetAspect(!isLandscape);
				// 화면 비율을 설정
				screenAspect = (float)Screen.width / Screen.height / ratioAspect;
				// Rect 변경을 사용하면
				if(isChangeRect)
				{
					// 카메라 Rect 변경
					targetCamera.rect = new Rect(0f, 0.5f - screenAspect / 2f, 1f, screenAspect);
				}
				else
				{
					// 카메라의 orthographic 사이즈 변경
					targetCamera.orthographicSize = orthographicSize / screenAspect;
				}
			}
		}
	}

	/// <summary>
	/// Returns height / width of the target shape in the given orientation (portrait 16:9 gives
	/// 1.778, landscape gives 0.5625). An unknown ratioType gives 1.
	/// </summary>
	float GetAspect(bool isLandscape)
	{
		float ratioAspect = 1f;

		// 가로가 아니면
		if (!isLandscape)
		{
			if(ratioType == RatioType.Ratio_16_by_9)
			{
				// 세로 비율 0.5625
				ratioAspect = 1.7777778f;
			}
			else if(ratioType == RatioType.Ratio_3_by_2)
			{
				// 세로 비율 0.6666667
				ratioAspect = 1.5f;
			}
			else if(ratioType == RatioType.Ratio_4_by_3)
			{
				// 세로 비율 0.75
				ratioAspect = 1.3333334f;
			}
		}
		else
		{
			if(ratioType == RatioType.Ratio_16_by_9)
			{
				// 가로 비율 1.7777778
				ratioAspect = 0.5625f;
			}
			else if(ratioType == RatioType.Ratio_3_by_2)
			{
				// 가로 비율 1.5
				ratioAspect = 0.6666667f;
			}
			else if(ratioType == RatioType.Ratio_4_by_3)
			{
				// 가로 비율 1.3333334
				ratioAspect = 0.75f;
			}
		}

		return ratioAspect;
	}
}
