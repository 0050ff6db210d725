using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 음악을 관리하는 클래스
/// </summary>
public class SoundManager : MonoBehaviour 
{
	// 싱글톤
	private static SoundManager instance = null;
	// 오디오  리스트
	private List<AudioSource> poolAudio = new List<AudioSource>();

	/// <summary>
	/// 음악 관리 클래스 초기화
	/// </summary>
	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else if (instance != this)
		{
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);
	}
	/// <summary>
	/// 음악 관리 클래스, 싱글톤
	/// </summary>
	/// <value>The instance.</value>
	public static SoundManager Instance
	{
		get
		{
			// AddComponent runs Awake at once, which also sets instance and marks the object
			// DontDestroyOnLoad.
			if (instance == null)
			{
				// 싱글톤 인스턴스가 없으면 생성
				instance = new GameObject("SoundManager").AddComponent<SoundManager>();
			}
			return instance;
		}
	}
	void Start()
	{
		// 벙어리 체크
		bool mute = IsMute();
		// 벙어리 설정
		Mute(mute);
	}
	/// <summary>
	/// 벙어리 인지 여부
	/// </summary>
	/// <returns><c>true</c> 벙어리이면 <c>false</c> 음악을 듣는다.</returns>
	public bool IsMute()
	{
		// Stored as int under "Mute": 1 is muted; a missing key counts as not muted.
		return PlayerPrefs.GetInt("Mute", 0) == 1;
	}
	/// <summary>
	/// 오디오를 가져온다.
	/// </summary>
	/// <returns>The audio.</returns>
	/// <param name="clip">AudioClip</param>
	AudioSource GetAudio(AudioClip clip = null)
	{
		AudioSource audio = null;

		// With a clip, the source already holding that clip is reused and stopped, so the sound
		// restarts instead of overlapping. Otherwise the first idle source is used, or a new one
		// is added; the pool only grows.
		if (clip != null)
		{
			for (int i = 0; i < poolAudio.Count; i++)
			{
				audio = poolAudio[i];
				audio.mute = IsMute();

				if (audio.clip == clip)
				{
					if (audio.isPlaying)
					{
						audio.Stop();
					}

					return audio;
				}
			}
		}

		for (int i = 0; i < poolAudio.Count; i++)
		{
			audio = poolAudio[i];
			audio.mute = IsMute();

			if (!audio.isPlaying)
			{
				return audio;
			}
		}

		// 이벤트 오브젝트 생성
		audio = new GameObject(string.Format("Audio {0}", poolAudio.Count + 1)).AddComponent<AudioSource>();
		// 하이어라키상 정리하기 위해서 생성 후 부모화
		audio.transform.SetParent(transform);
		audio.transform.localPosition = Vector3.zero;
		// 벙어리 설정
		audio.mute = IsMute();
		// 리스트에 추가
		poolAudio.Add(audio);

		return audio;
	}
	/// <summary>
	/// 벙어리 설정
	/// </summary>
	/// <param name="isMute">벙어리 여부</param>
	public void Mute(bool isMute)
	{
		// 오디오 리스트를 정지
		for (int i = 0; i < poolAudio.Count; i++)
		{
			poolAudio[i].mute = isMute;
		}
		// 벙어리 상태 저장
		PlayerPrefs.SetInt("Mute", isMute ? 1 : 0);
		PlayerPrefs.Save();
	}
	/// <summary>
	/// 사운드 플레이
	/// </summary>
	/// <param name="clip">오디오 클립.</param>
	/// <param name="volume">볼륨.</param>
	/// <param name="atomic">중복된 사운드를 재생할 것인가에 대한 여부</param>
	public void PlaySound(AudioClip clip, float volume = 1.0f, bool atomic = true)
	{
		// atomic false takes any idle source, so the same clip can play several times at once.
		AudioSource audio = GetAudio(atomic ? clip : null);
		
		// A muted source is not played at all, though the search above may already have stopped
		// its previous sound.
		if (audio != null && !audio.mute)
		{
			audio.volume = volume;
			audio.clip = clip;
			audio.Play();
		}
	}
}
