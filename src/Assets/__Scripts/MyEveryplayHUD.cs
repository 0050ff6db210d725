using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// <para>에브리플레이 녹화 기능을 관리하는 클래스입니다.</para>
/// 싱글톤으로 설계되었습니다.
/// </summary>
public class MyEveryplayHUD : MonoBehaviour 
{
	/// <summary>
	/// Singleton: the first instance to reach Awake keeps the slot, and any later copy destroys
	/// itself before it subscribes to Everyplay events, so each handler is registered only once.
	/// </summary>
	private static MyEveryplayHUD instance = null;

	[Header("Base Setting")]
	public Canvas canvas = null;
	public RectTransform hud = null;

	[Header("Recording")]
	public Button RecButton = null;
	public Image imageRec = null;
	public Sprite spriteStart = null;
	public Sprite spriteStop = null;

	[Header("Face Camera")]
	public Button CamButton = null;
	public Image imageCam = null;
	public Sprite spriteCamOn = null;
	public Sprite spriteCamOff = null;

	[Header("Share")]
	public Button ShareButton = null;

	// 전면카메라 인식 권한 가지고 있는지 여부
	private bool faceCamPermissionGranted = false;
	// 전면카메라 인식 권한이 있을 때 청영상 녹화를 시작해야 하는지 여부
	private bool startFaceCamWhenPermissionGranted = false; 
	// 녹화중인지 플래그
	private bool isRecording = false;
	// 전면카메라 인식 중인지 플래그
	private bool isFacecam = false;

	public int iPhonePreviewSideWidth = 64;
	public int iPhonePreviewPositionX = 16;
	public int iPhonePreviewPositionY = 16;
	public int iPhonePreviewBorderWidth = 2;
	public int iPadPreviewSideWidth = 96;
	public int iPadPreviewPositionX = 24;
	public int iPadPreviewPositionY = 24;
	public int iPadPreviewBorderWidth = 2;
	public Color previewBorderColor = Color.white;
	public Everyplay.FaceCamPreviewOrigin previewOrigin = Everyplay.FaceCamPreviewOrigin.BottomRight;
	public bool previewScaleRetina = true;

	private Vector3 distance = Vector3.zero;

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else if (instance != this)
		{
			// The return skips DontDestroyOnLoad and the event subscriptions, so a duplicate never
			// adds a second set of handlers.
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);

		// 녹화가 시작될 때, 녹화가 끝날 때, 준비가 끝난 때
		Everyplay.RecordingStarted += RecordingStarted;
		Everyplay.RecordingStopped += RecordingStopped;
		Everyplay.ReadyForRecording += ReadyForRecording;
		// 전면카메라 녹화 권한 여부를 체크하는 함수
		Everyplay.FaceCamRecordingPermission += FaceCamRecordingPermission;
	}
	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	void OnDestroy()
	{
		// Everyplay events are static, so this instance must unsubscribe here or the events keep
		// calling into a destroyed object.
		Everyplay.RecordingStarted -= RecordingStarted;
		Everyplay.RecordingStopped -= RecordingStopped;
		Everyplay.ReadyForRecording -= ReadyForRecording;
		Everyplay.FaceCamRecordingPermission -= FaceCamRecordingPermission;
	}
	/// <summary>
	/// 에브리플레이 관리 싱클톤 인스턴스
	/// </summary>
	public static MyEveryplayHUD Instance
	{
		get
		{
			return instance;
		}
	}
	/// <summary>
	/// 에브리플레이 HUD 위치 조정
	/// 화면 위치로 조정시 클램프 효과를 적용한다.
	/// </summary>
	/// <param name="pos">위치 좌표</param>
	/// <param name="isScreen">스크린 여부</param>
	public void SetPositionHUD(Vector3 pos, bool isScreen = true)
	{
		// Screen path example: with scaleFactor 2 and a HUD 100 high, y is clamped to [(50 + 90) *
		// 2 = 280, Screen.height - 100]. The lower bound keeps 90 canvas units clear below the
		// HUD.
		float scale = 1f;

		if (isScreen)
		{
			if (canvas != null)
			{
				scale = canvas.scaleFactor;
			}
			if (hud != null)
			{
				// Only values inside the range are floored to whole pixels; clamped values are
				// left as computed.
				if (pos.y > Screen.height - hud.sizeDelta.y * scale / 2f)
				{
					pos.y = Screen.height - hud.sizeDelta.y * scale / 2f;
				}
				else if (pos.y < (hud.sizeDelta.y / 2f + 90f) * scale)
				{
					pos.y = (hud.sizeDelta.y / 2f + 90f) * scale;
				}
				else
				{
					pos.y = Mathf.Floor(pos.y);
				}

				if (pos.x > Screen.width - hud.sizeDelta.x * scale / 2f)
				{
					pos.x = Screen.width - hud.sizeDelta.x * scale / 2f;
				}
				else if (pos.x < hud.sizeDelta.x * scale / 2f)
				{
					pos.x = hud.sizeDelta.x * scale / 2f;
				}
				else
				{
					pos.x = Mathf.Floor(pos.x);
				}

				hud.transform.position = pos;
			}
		}
		else
		{
			// Non-screen path: pos is in canvas units and is applied as the anchored position with
			// no clamping.
			hud.anchoredPosition = pos;
		}
	}
	/// <summary>
	/// Hud의 포인터 다운 함수 - 드래그 시작
	/// 이벤트 트리거에 설정된 함수(Drag)와 연동
	/// </summary>
	/// <param name="data">Data.</param>
	public void PointerDownHUD( BaseEventData data )
	{
		if (hud != null)
		{
			// Stores the offset from pointer to HUD so a drag keeps the grab point under the
			// pointer instead of snapping the HUD centre to it.
			distance = hud.transform.position - Input.mousePosition;
		}
	}
	public void DragHUD( BaseEventData data )
	{
		if (hud != null)
		{
			hud.transform.position = Input.mousePosition + distance;
		}
	}
	public void EndDragHUD( BaseEventData data )
	{
		if (hud != null)
		{
			// On release the position goes back through the screen clamp, so a drag that ends
			// off-screen is pulled back in.
			SetPositionHUD(hud.transform.position);
		}
	}
	/// <summary>
	/// 에브리플레이 녹화 시작
	/// </summary>
	void RecordingStarted()
	{
		// 녹화 상태 업데이트
		UpdateRecord(true);
		// 전면카메라 인식 버튼 비활성화
		if (CamButton != null)
		{
			// Face cam and share stay disabled while recording and are re-enabled in
			// RecordingStopped.
			CamButton.interactable = false;
		}
		// 공유하기 버튼 비활성화
		if (ShareButton != null)
		{
			ShareButton.interactable = false;
		}
	}
	/// <summary>
	/// 에브리플레이 녹화 끝
	/// </summary>
	void RecordingStopped()
	{
		// 녹화 상태 업데이트
		UpdateRecord(false);
		// 전면카메라 인식 버튼 활성화
		if (CamButton != null)
		{
			CamButton.interactable = true;
		}
		// 공유하기 버튼 활성화
		if (ShareButton != null)
		{
			ShareButton.interactable = true;
		}
		// 녹화 영상 재생
		Everyplay.PlayLastRecording();
	}
	/// <summary>
	/// 에브리플레이 녹화 준비
	/// </summary>
	/// <param name="enabled">녹화 준비 여부</param>
	void ReadyForRecording( bool enabled )
	{
		// 녹화 버튼
		if (RecButton != null)
		{
			RecButton.interactable = enabled;
		}
		// 전면카메라 버튼
		if (CamButton != null)
		{
			// The face cam button needs both readiness and no active recording, matching the rule
			// in RecordingStarted.
			CamButton.interactable = enabled && !Everyplay.IsRecording();
		}
		// HUD 인터페이스
		if (hud != null)
		{
			hud.gameObject.SetActive(enabled);
		}
	}
	/// <summary>
	/// 전면카메라 권한을 체크함.
	/// </summary>
	/// <param name="granted">권한 확인 여부</param>
	void FaceCamRecordingPermission( bool granted )
	{
		// A session starts here only when FaceCamToggle asked for permission. A grant that arrives
		// on its own only records the flag.
		faceCamPermissionGranted = granted;

		if (startFaceCamWhenPermissionGranted)
		{
			// 전면 카메라 UI 업데이트
			UpdateFacecam(granted);

			// Idiom 1 takes the iPad preview settings; every other value takes the iPhone ones.
			if (Everyplay.GetUserInterfaceIdiom() == 1)
			{
				// iPad 일 경우
				Everyplay.FaceCamSetPreviewSideWidth(iPadPreviewSideWidth);
				Everyplay.FaceCamSetPreviewBorderWidth(iPadPreviewBorderWidth);
				Everyplay.FaceCamSetPreviewPositionX(iPadPreviewPositionX);
				Everyplay.FaceCamSetPreviewPositionY(iPadPreviewPositionY);
			}
			else
			{  
				// iPhone, iPod 일 경우
				Everyplay.FaceCamSetPreviewSideWidth(iPhonePreviewSideWidth);
				Everyplay.FaceCamSetPreviewBorderWidth(iPhonePreviewBorderWidth);
				Everyplay.FaceCamSetPreviewPositionX(iPhonePreviewPositionX);
				Everyplay.FaceCamSetPreviewPositionY(iPhonePreviewPositionY);
			}

			Everyplay.FaceCamSetPreviewBorderColor(previewBorderColor.r, previewBorderColor.g, previewBorderColor.b, previewBorderColor.a);
			Everyplay.FaceCamSetPreviewOrigin(previewOrigin);
			Everyplay.FaceCamSetPreviewScaleRetina(previewScaleRetina);
			// All preview settings are applied before the session starts.
			Everyplay.FaceCamStartSession();

			// The request flag is cleared only if the session is actually running, so a later
			// permission callback can try again.
			if (Everyplay.FaceCamIsSessionRunning())
			{
				startFaceCamWhenPermissionGranted = false;
			}
		}
	}
	/// <summary>
	/// 녹화 버튼 클릭
	/// </summary>
	public void RecordAction()
	{
		if (!Everyplay.IsRecording())
		{
			Everyplay.StartRecording();
		}
		else
		{
			Everyplay.StopRecording();
		}
	}
	/// <summary>
	/// 전면카메라 토글 함수
	/// </summary>
	public void FaceCamToggle()
	{
		// 권한이 있는지 함수
		if (faceCamPermissionGranted)
		{
			// The running state is read back from Everyplay instead of trusting isFacecam.
			isFacecam = Everyplay.FaceCamIsSessionRunning();

			if (!isFacecam)
			{
				Everyplay.FaceCamStartSession();
			}
			else
			{
				Everyplay.FaceCamStopSession();
			}

			// The icon assumes the start or stop call succeeded; the state is not queried again.
			isFacecam = !isFacecam;
			// 전면 카메라 UI 업데이트
			UpdateFacecam(isFacecam);
		}
		else
		{
			// 권한 요청
			Everyplay.FaceCamRequestRecordingPermission();
			// Tells FaceCamRecordingPermission to start the session once the grant arrives.
			startFaceCamWhenPermissionGranted = true;
		}
	}
	/// <summary>
	/// 공유하기 함수
	/// </summary>
	public void ShareVideo()
	{
		Everyplay.ShowSharingModal();
	}
	/// <summary>
	/// 에브리플레이 인터페이스 보여주기
	/// </summary>
	public void ShowEveryplay()
	{
		Everyplay.Show();
	}
	/// <summary>
	/// 녹화 버튼 이미지 업데이트
	/// </summary>
	/// <param name="isRec">녹화 여부</param>
	void UpdateRecord(bool isRec)
	{
		if (imageRec != null)
		{
			// While recording, the button shows the stop sprite.
			imageRec.sprite = isRec ? spriteStop : spriteStart;
		}
	}
	/// <summary>
	/// 전면카메라 버튼 이미지 업데이트
	/// </summary>
	/// <param name="isOn">인식 여부</param>
	void UpdateFacecam(bool isOn)
	{
		if (imageCam != null)
		{
			imageCam.sprite = isOn ? spriteCamOn : spriteCamOff;
		}
	}
}
