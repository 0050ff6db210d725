using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;

/// <summary>
/// 코인, 최고기록, 메달, 랭킹과 씬 이동을 관리하는 클래스
/// </summary>
public class GameManager : MonoBehaviour
{
	/// <summary>
	/// 코인, 점수 갱신 콜백
	/// </summary>
	public delegate void UpdateValueCallback(int value);
	/// <summary>
	/// 랭킹 갱신 콜백 (랭킹, 다음 목표 점수)
	/// </summary>
	public delegate void UpdateRankValueCallback(int rank, int next);

	public event UpdateValueCallback UpdateGoldCallback;
	public event UpdateValueCallback UpdateScoreCallback;
	public event UpdateRankValueCallback UpdateRankCallback;

	[Header("Medal Setting")]
	public int bronzeScore = 50;
	public int silverScore = 100;
	public int goldScore = 200;

	// 싱글톤
	private static GameManager instance = null;
	// -2 로그인 전, -1 리더보드 불러오기 전
	private int rank = -2;
	// 바로 위 플레이어의 점수 (1등이면 0)
	private int nextScore = 0;

	/// <summary>
	/// 게임 매니저, 싱글톤
	/// </summary>
	public static GameManager Instance
	{
		get
		{
			if (instance == null)
			{
				// 싱글톤 인스턴스가 없으면 생성
				instance = new GameObject("GameManager").AddComponent<GameManager>();
			}
			return instance;
		}
	}

	/// <summary>
	/// 리더보드 아이디
	/// </summary>
	string LeaderboardId
	{
		get
		{
			return Application.platform == RuntimePlatform.IPhonePlayer ? "BB.LEADERBOARD" : "YOUR_GOOGLE_PLAY_LEADERBOARD_ID";
		}
	}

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

		// 게임센터 로그인
		Social.localUser.Authenticate(OnAuthenticate);
	}

	void OnAuthenticate(bool success)
	{
		if (success)
		{
			rank = -1;
			ReportBestScore();
		}
	}

	/// <summary>
	/// 저장된 최고기록을 리더보드에 등록한 뒤 랭킹을 다시 불러온다
	/// </summary>
	void ReportBestScore()
	{
		int best = GetBestScore();

		if (best > 0)
		{
			Social.ReportScore(best, LeaderboardId, (success) => LoadRank());
		}
		else
		{
			LoadRank();
		}
	}

	/// <summary>
	/// 리더보드에서 내 랭킹과 바로 위 점수를 불러온다
	/// </summary>
	void LoadRank()
	{
		Social.LoadScores(LeaderboardId, OnLoadScores);
	}

	void OnLoadScores(IScore[] scores)
	{
		rank = -1;
		nextScore = 0;

		if (scores != null)
		{
			for (int i = 0; i < scores.Length; i++)
			{
				if (scores[i].userID == Social.localUser.id)
				{
					rank = scores[i].rank;
					nextScore = i > 0 ? (int)scores[i - 1].value : 0;
					break;
				}
			}
		}

		if (UpdateRankCallback != null)
		{
			UpdateRankCallback(rank, nextScore);
		}
	}

	/// <summary>
	/// 코인 개수
	/// </summary>
	public int GetCoin()
	{
		return PlayerPrefs.GetInt("Coin", 0);
	}

	/// <summary>
	/// 코인 추가 (음수면 차감)
	/// </summary>
	public void AddCoin(int value)
	{
		int coin = GetCoin() + value;

		PlayerPrefs.SetInt("Coin", coin);
		PlayerPrefs.Save();

		if (UpdateGoldCallback != null)
		{
			UpdateGoldCallback(coin);
		}
	}

	/// <summary>
	/// 가격만큼 코인이 있는지 확인
	/// </summary>
	public bool CheckCoin(int price)
	{
		return GetCoin() >= price;
	}

	/// <summary>
	/// 코인 사용, 모자라면 쓰지 않고 false
	/// </summary>
	public bool SpendCoin(int price)
	{
		if (!CheckCoin(price))
		{
			return false;
		}

		AddCoin(-price);
		return true;
	}

	/// <summary>
	/// 최고 기록
	/// </summary>
	public int GetBestScore()
	{
		return PlayerPrefs.GetInt("BestScore", 0);
	}

	/// <summary>
	/// 최고 기록 갱신 후 리더보드에 등록
	/// </summary>
	public void SetBestScore(int score)
	{
		int best = GetBestScore();

		if (score > best)
		{
			PlayerPrefs.SetInt("BestScore", score);
			PlayerPrefs.Save();

			if (UpdateScoreCallback != null)
			{
				UpdateScoreCallback(score);
			}
		}

		if (Social.localUser.authenticated)
		{
			ReportBestScore();
		}
	}

	/// <summary>
	/// 점수에 맞는 메달 (0 없음, 1 동, 2 은, 3 금)
	/// </summary>
	public int GetMedalType(int score)
	{
		if (score >= goldScore)
		{
			return 3;
		}
		else if (score >= silverScore)
		{
			return 2;
		}
		else if (score >= bronzeScore)
		{
			return 1;
		}

		return 0;
	}

	/// <summary>
	/// 획득한 메달 개수를 올리고 메달 타입을 돌려준다
	/// </summary>
	public int SetMedal(int score)
	{
		int type = GetMedalType(score);

		if (type > 0)
		{
			PlayerPrefs.SetInt("Medal" + type, GetMedal(type) + 1);
			PlayerPrefs.Save();
		}

		return type;
	}

	/// <summary>
	/// 획득한 메달 개수
	/// </summary>
	public int GetMedal(int type)
	{
		return PlayerPrefs.GetInt("Medal" + type, 0);
	}

	/// <summary>
	/// 내 랭킹 (-2 로그인 전, -1 불러오기 전)
	/// </summary>
	public int GetRank()
	{
		return rank;
	}

	/// <summary>
	/// 바로 위 플레이어의 점수 (1등이면 0)
	/// </summary>
	public int GetNextScore()
	{
		return nextScore;
	}

	/// <summary>
	/// 리더보드 보여주기
	/// </summary>
	public void ShowLeaderboard()
	{
		Social.ShowLeaderboardUI();
	}

	/// <summary>
	/// 업적 보여주기
	/// </summary>
	public void ShowAchievement()
	{
		Social.ShowAchievementsUI();
	}

	/// <summary>
	/// 업적 진행도 등록
	/// </summary>
	public void SetAchivement(string id, double progress)
	{
		if (Social.localUser.authenticated)
		{
			Social.ReportProgress(id, progress, (success) => { });
		}
	}

	/// <summary>
	/// 씬 이동
	/// </summary>
	public void MoveScene(string name)
	{
		SceneManager.LoadScene(name);
	}

	/// <summary>
	/// 파일 공유하기
	/// </summary>
	public void SharedData(string path)
	{
		NativeShare.Share(path);
	}
}
