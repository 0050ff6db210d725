/*
 * Runs the stage's turn and save cycle. It restores a game from a JSON file in persistent storage
 * or starts a new one, and saves again at each NextTurn, at GameOver and after a missile launch
 * that leaves bricks. Shot locks the menu while balls fly, EndTurn resets time scale and creates
 * bricks, NextTurn saves and readies the shooter, and GameOver shows the revive or result UI.
 * Rocket, missile launcher and row up lock the shooter while they run and set flags other code can
 * query.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;

using LitJson;

using System.IO;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// Snapshot of a game in progress, written by SaveState and read by LoadState.
/// </summary>
[System.Serializable]
public class BackupData
{
    public int reviveCount;
    public bool isReviveAds;
    public bool isGameOver;
    public BrickData brickData;
    public int ballCount = 1;
}

[System.Serializable]
public class BrickData
{
    public int rowCount;
    public BrickInfo[] bricks;
}

[System.Serializable]
public class BrickInfo
{
    public int type;
    public int hp;
    public string position;
    public int etc;
}

public class StageManager : MonoBehaviour
{
    [Header("Set Manager")]
    public Shooter shooter;
    public BrickManager brickManager;

    [Header("Set UI")]
    public ReviveUI reviveUI;
    public ResultUI resultUI;
    public InfomationUI infoUI;

    [Header("Menu UI")]
    public Button speedButton;
    public Button menuButton;

    [Header("Item Objects")]
    public Rocket rocketObject;
    public MissileLaunch missileLaunch;

    bool isGameOver = false;
    bool isReviveAds = false;
    bool isRocket = false;
    bool isRowUp = false;

    BackupData backupData = null;

    /// <summary>
    /// Counts paid revives and raises the next price; an ad revive sets isReviveAds instead.
    /// </summary>
    int reviveCount = 0;
    int revivePrice = 100;

    void Start()
    {
        if (MyEveryplayHUD.Instance != null)
        {
            MyEveryplayHUD.Instance.SetPositionHUD(new Vector3(0, -413f, 0), false);
        }

        LoadState();
    }    

    /// <summary>
    /// A missing, empty or unparsable file leaves backupData null, and Create starts fresh bricks.
    /// Otherwise the saved flags, bricks and ball count are restored, and the shooter is readied or
    /// game over reopens with the saved row count as the score.
    /// </summary>
    void LoadState()
    {
        string path = Application.persistentDataPath + "/Backup.dat";

        backupData = null;

        if (File.Exists(path))
        {
            byte[] bytes = File.ReadAllBytes(path);
            // Encoding.Unicode (UTF-16) must match the encoding used in SaveState.
            string jsonData = Encoding.Unicode.GetString(bytes);

            if(!string.IsNullOrEmpty(jsonData))
            {
                try
                {
                    backupData = JsonMapper.ToObject<BackupData>(jsonData);
                }
                catch (System.Exception)
                {
                    // a broken backup starts a new game
                }
            }
        }

        if(backupData != null)
        {
            isGameOver = backupData.isGameOver;
            isReviveAds = backupData.isReviveAds;
            reviveCount = backupData.reviveCount;

            if (brickManager != null)
            {
                brickManager.Init(backupData.brickData);
            }

            if (shooter != null)
            {
                shooter.SetBallCount(backupData.ballCount);
            }

            if(!isGameOver)
            {
                if (shooter != null)
                {
                    shooter.ShotReady();
                }
            }
            else
            {
                GameOver(backupData.brickData.rowCount);
            }
        }
        else
        {
            Create();
        }
        
    }

    /// <summary>
    /// Overwrites the file with the current flags, the shooter's ball count including unmerged
    /// bonus balls, and the brick manager's snapshot.
    /// </summary>
    void SaveState()
    {
        string path = Application.persistentDataPath + "/Backup.dat";

        backupData = new BackupData();

        backupData.isGameOver = isGameOver;
        backupData.isReviveAds = isReviveAds;
        backupData.reviveCount = reviveCount;

        if(shooter != null)
        {
            backupData.ballCount = shooter.BallCount();
        }

        if(brickManager != null)
        {
            backupData.brickData = brickManager.GetBackupData();
        }

        string jsonData = JsonMapper.ToJson(backupData);

        if(!string.IsNullOrEmpty(jsonData))
        {
            byte[] bytes = Encoding.Unicode.GetBytes(jsonData);
            File.WriteAllBytes(path, bytes);
        }
    }

    /// <summary>
    /// Runs once results are shown, so the next start begins a new game.
    /// </summary>
    void DeleteState()
    {
        string path = Application.persistentDataPath + "/Backup.dat";

        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Z calls CreateBricks directly while the game is not over.
        if (Input.GetKeyUp(KeyCode.Z) && !isGameOver)
        {
            if(brickManager != null)
            {
                brickManager.CreateBricks();
            }
        }
    }    

    /// <summary>
    /// The speed button is enabled only while balls are in flight, the menu stays locked, and any
    /// row-up flag ends with the new shot.
    /// </summary>
    public void Shot()
    {
        if (speedButton != null)
        {
            speedButton.interactable = true;
        }
        
        if(menuButton != null)
        {
            menuButton.interactable = false;
        }

        isRowUp = false;
    }

    /// <summary>
    /// Doubles game speed; EndTurn and NextTurn set it back to 1.
    /// </summary>
    public void SpeedUp()
    {
        Time.timeScale = 2;
    }

    public void Create()
    {
        if (brickManager != null)
        {
            brickManager.Init(null);
            brickManager.CreateBricks();
        }
    }

    public void NextTurn()
    {
        Time.timeScale = 1;

        SaveState();

        if (shooter != null)
        {
            shooter.ShotReady();
        }
        
        if(speedButton != null)
        {
            speedButton.interactable = false;
        }

        if(menuButton != null)
        {
            menuButton.interactable = true;
        }
    }

    public void EndTurn()
    {
        Time.timeScale = 1;

        if(brickManager != null)
        {
            brickManager.CreateBricks();
        }
    }

    /// <summary>
    /// The game-over flag is saved before any UI shows, so a restart reopens the revive or result
    /// screen.
    /// </summary>
    public void GameOver(int score = 0)
    {
        isGameOver = true;

        SaveState();

        if (reviveUI != null)
        {
            reviveUI.Show(score, GetRevivePrice(), isReviveAds);
        }
        else
        {
            ShowResultUI(score);
        }
    }

    /// <summary>
    /// Pushes bricks with RowUp(2, true) and readies the shooter; a paid revive increments
    /// reviveCount, an ad revive sets isReviveAds.
    /// </summary>
    public void Revive(bool isAds)
    {
        isGameOver = false;

        if(brickManager != null)
        {
            brickManager.RowUp(2, true);
        }

        if (shooter != null)
        {
            shooter.ShotReady();
        }

        if(!isAds)
        {
            reviveCount++;
        }
        else
        {
            isReviveAds = true;
        }
    }

    /// <summary>
    /// Price is revivePrice times (1 + 1 + 2 + ... + reviveCount); with 100 and two paid revives,
    /// 100 + 100 + 200 = 400.
    /// </summary>
    public int GetRevivePrice()
    {
        int result = revivePrice;

        for(int i = 0; i < reviveCount; i++)
        {
            result += revivePrice * (i + 1);
        }

        return result;
    }

    /// <summary>
    /// The previous best is read before SetBestScore, so the new-best flag compares against the old
    /// value. It then sends the score event and deletes the save.
    /// </summary>
    public void ShowResultUI(int score)
    {
        int prevScore = GameManager.Instance.GetBestScore();

        GameManager.Instance.SetBestScore(score);
        int medal = GameManager.Instance.SetMedal(score);

        if (resultUI != null)
        {
            resultUI.Show(score, medal, (prevScore < score));
        }

        string keyName = "Play Game";

        var parameter = new Dictionary<string, object>();

        parameter.Add("Score", score);
        parameter.Add("TotalCoins", GameManager.Instance.GetCoin());

        Analytics.CustomEvent(keyName, parameter);

        DeleteState();
    }

    public void AddBall(int count)
    {
        if (shooter != null)
        {
            shooter.AddBall(count);
        }
    }

    public void UpdateRow(int row)
    {
        if (infoUI != null)
        {
            infoUI.UpdateScore(row);
        }
    }

    public Vector3 GetLastPosition()
    {
        if(shooter != null)
        {
            return shooter.transform.position;
        }

        return Vector3.zero;
    }

    public bool IsRocket()
    {
        return isRocket;
    }

	// Rocket
	public void UseRocket(){
		
        if (rocketObject != null)
        {
            isRocket = true;

            if (shooter != null)
            {
                shooter.ShotLock();
            }

            if(menuButton != null)
            {
                menuButton.interactable = false;
            }

            rocketObject.Show(this);
        }
	}
	
	/// <summary>
	/// Creates bricks to continue play, then clears the item flag.
	/// </summary>
	public void EndRocket(){

        if(brickManager != null)
        {
            brickManager.CreateBricks();
        }

        isRocket = false;
	}

	//MissileLauncher
	public void UseMissileLauncher(){
		
        isRocket = true;

        if (shooter != null)
        {
            shooter.ShotLock();
        }

        if(menuButton != null)
        {
            menuButton.interactable = false;
        }

        if (missileLaunch != null && brickManager != null)
        {
            missileLaunch.Show(this, brickManager.GetRandomBricks(5));
        }
	}
	
	/// <summary>
	/// The brick count is read before SetBrickCount. If bricks remain, the same turn continues: the
	/// shooter is readied, the menu unlocked and the state saved. Otherwise CreateBricks runs.
	/// </summary>
	public void EndMissileLauncher(){

        int brickCount = 0;

        if(brickManager != null)
        {
            brickCount = brickManager.GetBrickCount();
            brickManager.SetBrickCount();
        }

        if (brickCount > 0)
        {
            if (shooter != null)
            {
                shooter.ShotReady();
            }

            if (menuButton != null)
            {
                menuButton.interactable = true;
            }

            SaveState();
        }
        else
        {
            if(brickManager != null)
            {
                brickManager.CreateBricks();
            }
        }

        isRocket = false;
	}

    public bool IsRowUp()
    {
        return isRowUp;
    }

    /// <summary>
    /// isRowUp stays set until the next Shot clears it.
    /// </summary>
    public void UseRowUp()
    {
        isRowUp = true;

        if(shooter != null)
        {
            shooter.ShotLock();
        }

        if(brickManager != null)
        {
            brickManager.RowUp(1, false);
        }
    }
}
