/*
 * Game-over result popup. Show stores the score and medal index, plays a clap for a new best or
 * the button sound otherwise, and fills the score, best, rank, next-score and medal fields. While
 * enabled it listens to GameManager's rank callback so the rank line can change later. Retry and
 * MoveTitle delete Backup.dat before changing scene. ScreenShot saves the screen as a PNG and
 * gives its path to GameManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.IO;

/// <summary>
/// Gameresult popup. share social media
/// </summary>
public class ResultUI : PopupBase
{
    public AudioClip screenshot;
    public AudioClip clap;

    [Header("Score Setting")]
    public Text scoreText;
    public Text bestText;
    public GameObject newIcon;

    [Header("Coin Setting")]
    public Text coinText;

    [Header("Rank Setting")]
    public Text rankText;
    public Text nextScoreText;

    [Header("Medal Setting")]
    public Image medalImage;
    public Sprite[] medalSprites;

    private int score;
    private int medal;

    /// <summary>
    /// True from the start of a capture coroutine until it finishes, so ScreenShot can stop a
    /// running capture before starting another.
    /// </summary>
    private bool isShare;

    public override void OnEnable()
    {
        base.OnEnable();

        GameManager.Instance.UpdateRankCallback += UpdateRank;
    }

    public override void OnDisable()
    {
        base.OnDisable();

        GameManager.Instance.UpdateRankCallback -= UpdateRank;

    }

    public void Show(int _score, int _medal, bool isNew)
    {
        score = _score;
        medal = _medal;
        
        //onePlay
        if (isNew)
        {
            if (clap != null)
            {
                SoundManager.Instance.PlaySound(clap, 0.5f, true);
            }
        }
        else
        {
            //onePlay
            if (buttonClip != null)
            {
                SoundManager.Instance.PlaySound(buttonClip, 0.5f, true);
            }
        }

        InitUI(isNew);
        Show();
    }    

    void InitUI(bool isNew)
    {
        if (scoreText != null)
        {
            scoreText.text = score.ToString();
        }

        if(bestText != null)
        {
            bestText.text = GameManager.Instance.GetBestScore().ToString();
        }
        
        // Shows the rank GameManager holds now; UpdateRankCallback may replace it later.
        UpdateRank(GameManager.Instance.GetRank(), GameManager.Instance.GetNextScore());

        if (newIcon != null)
        {
            newIcon.SetActive(isNew);
        }

        // medal indexes medalSprites directly; an index past the end of the array leaves the
        // sprite unchanged.
        if (medalImage != null && medalSprites != null && medalSprites.Length > medal)
        {
            medalImage.sprite = medalSprites[medal];
        }

    }


    void UpdateRank(int rank, int next)
    {
        if(rankText != null)
        {
            // -2 and -1 both show Unknown; every other value, including 0, gets an ordinal suffix.
            if(rank == -2)
            {
                rankText.text = "Unknown";
            }
            else if(rank == -1)
            {
                rankText.text = "Unknown";
            }
            else
            {
                string tail = "{0}";

                // This check comes first so that 11 to 19 end in th (12th, 112th). After that the
                // last digit picks the suffix: 21st, 102nd, 23rd. 10 and 110 fail the 11-to-19
                // test and fall through to th.
                if (rank % 100 > 10 && rank % 100 < 20)
                {
                    tail = "{0}th";
                }
                else if (rank % 10 == 1)
                {
                    tail = "{0}st";
                }
                else if (rank % 10 == 2)
                {
                    tail = "{0}nd";
                }
                else if (rank % 10 == 3)
                {
                    tail = "{0}rd";
                }
                else
                {
                    tail = "{0}th";
                }

                rankText.text = string.Format(tail, rank);
            }
        }

        if(nextScoreText != null)
        {
            // The next-score line appears only for a positive target; 0 or less hides it and
            // clears its text.
            if (next > 0)
            {
                nextScoreText.gameObject.SetActive(true);
                nextScoreText.text = string.Format("Next : <color=#3a95ffff>{0}</color>", next);
            }
            else
            {
                nextScoreText.gameObject.SetActive(false);
                nextScoreText.text = string.Empty;
            }
        }
    }

    //button
    public void Retry()
    {
        //onePlay
        if (buttonClip != null)
        {
            SoundManager.Instance.PlaySound(buttonClip, 1f, true);
        }

        DeleteState();
        GameManager.Instance.MoveScene("Game");
    }

    //crear state, move title
    public void MoveTitle()
    {
        //onePlay
        if (buttonClip != null)
        {
            SoundManager.Instance.PlaySound(buttonClip, 1f, true);
        }

        DeleteState();
        GameManager.Instance.MoveScene("Title");
    }

    //Delete backup data
    private void DeleteState()
    {
        string path = Application.persistentDataPath + "/Backup.dat";
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }

    //share screen shot
    public void ScreenShot()
    {

        if (screenshot != null)
        {
            SoundManager.Instance.PlaySound(screenshot, 1f, true);
        }

        // A press while a capture is still waiting stops that capture, so only the newest one
        // runs.
        if (isShare)
        {
            //Stop action
            StopCoroutine("ScreenShotAction");
        }

        StartCoroutine("ScreenShotAction");
    }

    //capture screen shot
    private IEnumerator ScreenShotAction()
    {
        isShare = true;
        // Waiting until the end of the frame lets ReadPixels copy the fully rendered screen,
        // including this popup.
        yield return new WaitForEndOfFrame();

        // The texture is screen-sized RGB24 without mipmaps and is destroyed right after PNG
        // encoding, since only the bytes are kept.
        Texture2D image = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        image.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0, true);
        image.Apply();

        byte[] bytes = image.EncodeToPNG();
        Destroy(image);
        // Every capture overwrites the same GLShareImage.png, and that path is what SharedData
        // receives.
        string path = Application.persistentDataPath + "/GLShareImage.png";
        File.WriteAllBytes(path, bytes);

        GameManager.Instance.SharedData(path);

        isShare = false;
    }

    /// <summary>
    /// The back key goes to the title like the title button, which also deletes the backup.
    /// </summary>
    public override void Backkey()
    {
        //move title scene
        MoveTitle();
    }

}
