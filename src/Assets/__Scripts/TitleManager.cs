using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// 타이틀을 관리하는 클래스
/// </summary>
public class TitleManager : MonoBehaviour 
{
	[Header("Score Setting")]
	public Text scoreText = null;
	
	[Header("Coin Setting")]
	public Text coinText = null;
	
	[Header("Rank Setting")]
	public Text rankText = null;
	public Text nextScoreText = null;

	[Header("Medal Setting")]
	public Image medalImage = null;
	public Sprite[] medalSprites = null;
	
	[Header("GameCenter Setting")]
	public Image leaderImage = null;
	public Sprite[] leaderSprites = null;
	public Image achieveImage = null;
	public Sprite[] achieveSprites = null;

	[Header("Sound Setting")]
	/// <summary>
	/// 버튼 클릭 사운드
	/// </summary>
	public AudioClip buttonClip = null;
	
	void Start () 
	{
		// Everyplay HUD가 씬에 있느냐?
		if (MyEveryplayHUD.Instance != null)
		{
			// isScreen false: (0, 500) is in anchored canvas units and is not clamped.
			MyEveryplayHUD.Instance.SetPositionHUD(new Vector3(0f, 500f, 0f), false);
		}

		InitInfomation();
	}
	
	void OnEnable()
	{
		// GameManager.Instance must exist before this enables. Unsubscribing in OnDisable stops
		// updates reaching a disabled title.
		GameManager.Instance.UpdateGoldCallback += UpdateCoin;
		GameManager.Instance.UpdateScoreCallback += UpdateScore;
		GameManager.Instance.UpdateRankCallback += UpdateRank;
	}

	void OnDisable()
	{
		GameManager.Instance.UpdateGoldCallback -= UpdateCoin;
		GameManager.Instance.UpdateScoreCallback -= UpdateScore;
		GameManager.Instance.UpdateRankCallback -= UpdateRank;
	}

	/// <summary>
	/// 게임데이터 불러온 후 정보 설정
	/// </summary>
	public void InitInfomation()
	{
		// 최고기록 불러오기
		int bestScore = GameManager.Instance.GetBestScore();
		// 동전 개수 불러오기
		int coin = GameManager.Instance.GetCoin();
		
		// 최고 기록 텍스트가 있으면
		if (scoreText != null)
		{
			// 최고기록 설정
			scoreText.text = bestScore.ToString();
		}
		// 코인 개수 텍스트가 있으면
		if (coinText != null)
		{
			// 코인개수 텍스트 업데이트
			coinText.text = coin.ToString();
		}

		// Index 0 for the iPhone player, 1 otherwise. Unlike the medal sprites, these arrays are
		// not length-checked, so each needs two entries.
		int type = Application.platform == RuntimePlatform.IPhonePlayer ? 0 : 1;

		if (leaderImage != null && leaderSprites != null)
		{
			leaderImage.sprite = leaderSprites[type];
		}
		
		if (achieveImage != null && achieveSprites != null)
		{
			achieveImage.sprite = achieveSprites[type];
		}

		// 랭크 정보
		UpdateRank(GameManager.Instance.GetRank(), GameManager.Instance.GetNextScore());

		// 메달 이미지가 있으면
		if (medalImage != null)
		{
			int medalType = GameManager.Instance.GetMedalType(bestScore);
			// A medal type beyond the array keeps the current sprite.
			if (medalSprites != null && medalSprites.Length > medalType)
			{
				medalImage.sprite = medalSprites[medalType];
			}
		}
	}

	/// <summary>
	/// 코인 개수 설정
	/// </summary>
	/// <param name="value">값</param>
	public void UpdateCoin(int value)
	{
		if (coinText != null)
		{
			coinText.text = value.ToString();
		}
	}

	/// <summary>
	/// 점수 갱신
	/// </summary>
	/// <param name="value">점수</param>
	public void UpdateScore(int value)
	{
		if (scoreText != null)
		{
			scoreText.text = value.ToString();
		}
	}

	/// <summary>
	/// 랭킹 텍스트 설정
	/// </summary>
	/// <param name="rank">랭킹</param>
	public void UpdateRank(int rank, int next)
	{
		if (rankText != null)
		{
			// -2 and -1 are both shown as "Unknown".
			if (rank == -2)
			{
				rankText.text = "Unknown";
			}
			else if(rank == -1)
			{
				rankText.text = "Unknown";
			}
			else
			{
				string format = "{0}";
				// Ordinal suffix: 11 to 19 within each hundred take "th" (11th, 112th); otherwise
				// the last digit decides (21st, 102nd, 23rd). 0 gives "0th".
				if (rank % 100 > 10 && rank % 100 < 20)
				{
					format = "{0}th";
				}
				else if (rank % 10 == 1)
				{
					format = "{0}st";
				}
				else if (rank % 10 == 2)
				{
					format = "{0}nd";
				}
				else if (rank % 10 == 3)
				{
					format = "{0}rd";
				}
				else
				{
					format = "{0}th";
				}
				rankText.text = string.Format(format, rank);
			}
		}

		if (nextScoreText != null)
		{
			// When next is 0 or below, the label is hidden and cleared.
			if (next > 0)
			{
				nextScoreText.gameObject.SetActive(true);
				nextScoreText.text = string.Format("Next : <color=#3A95FFFF>{0}</color>", next);
			}
			else
			{
				nextScoreText.gameObject.SetActive(false);
				nextScoreText.text = string.Empty;
			}
		}
	}

	/// <summary>
	/// 게임센터 리더보드 보여주기
	/// </summary>
	public void ShowLeaderboard()
	{
		GameManager.Instance.ShowLeaderboard();
	}
	/// <summary>
	/// 게임센터 업적 보여주기
	/// </summary>
	public void ShowAchievement()
	{
		GameManager.Instance.ShowAchievement();
	}

	/// <summary>
	/// 게임씬으로 이동
	/// </summary>
	public void PlayGame()
	{
		// 버튼 사운드가 있는지 확인
		if(buttonClip != null)
		{
			// 버튼 사운드 출력
			SoundManager.Instance.PlaySound(buttonClip, 1f);
		}
		
		// 게임씬으로 가기
		GameManager.Instance.MoveScene("Game");
	}
}
