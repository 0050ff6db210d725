/*
 * Drives the title screen through the GameTest harness. Tests set PlayerPrefs values or post
 * leaderboard scores, often inside Restart so the screen loads with them. They then click, press
 * keys or drag, and check the shown text, sprites, popups, playing audio and printed output.
 * Scores posted through Social.Active decide the rank and the next target on the board.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TitleTests : GameTest
{
    /// <summary>
    /// Leaderboard id under which the rival scores are posted.
    /// </summary>
    const string Board = "YOUR_GOOGLE_PLAY_LEADERBOARD_ID";

    /// <summary>
    /// True while any audio source is playing the clip named button, which is how the click sound
    /// is detected.
    /// </summary>
    static bool ButtonSoundPlaying()
    {
        return UnityEngine.Object.FindObjectsOfType<AudioSource>().Any(a => a.isPlaying && a.clip.name == "button");
    }

    [Fact]
    public void BoardShowsBestCoinsRankMedalAndPlatformIcons()
    {
        // Before any score is posted, the rank reads Unknown.
        Assert.Equal("Unknown", TextOf("Rank"));
        // Values are set inside Restart so the title reads them when it loads. A rival at 500
        // places a best score of 120 second, with 500 as the next target, and 120 falls in the
        // medal 2 band.
        Restart(() =>
        {
            PlayerPrefs.SetInt("BestScore", 120);
            PlayerPrefs.SetInt("Coin", 30);
            Social.Active.AddScore("rival", 500, Board);
        });
        Assert.Equal("120", TextOf("BestScore"));
        Assert.Equal("30", TextOf("Coin"));
        Assert.Equal("2nd", TextOf("Rank"));
        Assert.Equal("Next : <color=#3A95FFFF>500</color>", TextOf("NextScore"));
        Assert.Equal("medal2", SpriteOf("Medal"));
        Assert.Equal("leader_googleplay", SpriteOf("Leaderboard"));
        Assert.Equal("achieve_googleplay", SpriteOf("Achievement"));
    }

    [Theory]
    [InlineData(-2, 0, "Unknown", null)]
    [InlineData(-1, 0, "Unknown", null)]
    [InlineData(1, 0, "1st", null)]
    [InlineData(2, 90, "2nd", "90")]
    [InlineData(3, 90, "3rd", "90")]
    [InlineData(4, 90, "4th", "90")]
    [InlineData(11, 90, "11th", "90")]
    [InlineData(12, 90, "12th", "90")]
    [InlineData(13, 90, "13th", "90")]
    [InlineData(21, 90, "21st", "90")]
    [InlineData(22, 90, "22nd", "90")]
    [InlineData(23, 90, "23rd", "90")]
    public void RankSuffixAndNextScore(int rank, int next, string shown, string nextShown)
    {
        // Ranks below 1 show Unknown, and rank 1 has no next target. Suffixes follow English
        // ordinals, so 11 to 13 take th while 21 to 23 take st, nd and rd.
        Find<TitleManager>().UpdateRank(rank, next);
        Assert.Equal(shown, TextOf("Rank"));
        // GameObject.Find returns only active objects, so a null result means the next-score text
        // is hidden.
        GameObject nextScore = GameObject.Find("NextScore");
        Assert.Equal(nextShown == null, nextScore == null);
        if (nextShown != null) Assert.Contains(">" + nextShown + "<", nextScore.GetComponent<Text>().text);
    }

    [Fact]
    public void PlayPlaysTheButtonSoundAndOpensTheGame()
    {
        Run("click Play");
        Assert.True(ButtonSoundPlaying());
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LeaderboardAndAchievementsAreShown()
    {
        Social.Active.AddScore("rival", 500, Board);
        // Printed captures what the two clicks write out, and the posted rival score appears as
        // entry 1.
        string printed = Printed(() => Run("click Leaderboard", "click Achievement"));
        Assert.Contains("Leaderboards:", printed);
        Assert.Contains("1. rival 500", printed);
        Assert.Contains("Achievements:", printed);
    }

    [Fact]
    public void MedalsPopupCountsEachMedal()
    {
        // Medal counters 1 to 3 are shown as bronze, silver and gold.
        PlayerPrefs.SetInt("Medal1", 3);
        PlayerPrefs.SetInt("Medal2", 2);
        PlayerPrefs.SetInt("Medal3", 1);
        Run("click Medals");
        Assert.Equal("3", TextOf("Bronze"));
        Assert.Equal("2", TextOf("Silver"));
        Assert.Equal("1", TextOf("Gold"));
    }

    [Fact]
    public void BackKeyClosesTheOpenPopupElseOpensQuit()
    {
        // Escape opens or closes the quit popup, but when another popup is open it only closes
        // that one.
        Run("key Escape");
        Assert.NotNull(Find<QuitUI>());
        Run("key Escape");
        Assert.Null(Find<QuitUI>());
        Run("click Medals", "key Escape");
        Assert.Null(Find<MedalsUI>());
        Assert.Null(Find<QuitUI>());
    }

    [Fact]
    public void QuitPopupShowsTheBannerAndQuits()
    {
        Run("key Escape");
        // The banner is shown only while the quit popup is open.
        Assert.True(Find<AdmobBanner>().isShown);
        Run("click Cancel");
        Assert.Null(Find<QuitUI>());
        Assert.False(Find<AdmobBanner>().isShown);
        Run("key Escape", "click Quit");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void SoundOffIsKeptAcrossRuns()
    {
        // The sound setting persists, so after Restart the toggle stays off and clicks make no
        // sound.
        Run("click SoundToggle");
        Restart();
        Assert.Contains("toggle SoundToggle off", Shown());
        Run("click Play");
        Assert.False(ButtonSoundPlaying());
    }

    [Fact]
    public void RecordingHud()
    {
        // While recording, the button shows the stop sprite and sharing is disabled. Stopping
        // plays the last recording back.
        Run("click Record");
        Assert.Equal("rec_stop", SpriteOf("Record"));
        Assert.False(ButtonOf("Share").interactable);
        Assert.Contains("playing the last recording", Printed(() => Run("click Record")));
        Assert.Equal("rec_start", SpriteOf("Record"));
        Run("click FaceCam");
        Assert.Equal("cam_on", SpriteOf("FaceCam"));
        Run("click FaceCam");
        Assert.Equal("cam_off", SpriteOf("FaceCam"));
        string printed = Printed(() => Run("click Share", "click Everyplay"));
        Assert.Contains("showing the sharing window", printed);
        Assert.Contains("showing the Everyplay screen", printed);
        // The HUD is dragged toward 700,1270 but ends at 570,1240, and the record button sits 105
        // to the left of the HUD's position.
        Run("drag 215 1140 700 1270");
        Assert.Equal(new Vector3(570f, 1240f, 0f), GameObject.Find("HUD").transform.position);
        Assert.Contains("button Record rec_start (465, 1240)", Shown());
    }

    [Fact]
    public void CameraIsLetterboxedOnATallerScreen()
    {
        // On a 720 by 1600 screen the viewport keeps 80 percent of the height, which is 1280
        // pixels, leaving bands of 160 pixels above and below.
        Restart(() => EngineHost.SetScreen(720, 1600));
        Rect rect = Camera.main.rect;
        Assert.Equal(0f, rect.x, 3);
        Assert.Equal(0.1f, rect.y, 3);
        Assert.Equal(1f, rect.width, 3);
        Assert.Equal(0.8f, rect.height, 3);
        // Sized instead of letterboxed, the camera keeps its size through turns of the screen
        Find<PlayerCamera>().isChangeRect = false;
        EngineHost.SetScreen(1600, 720);
        // Each screen change is followed by one frame so the camera can react. After the round
        // trip the orthographic size is expected to be 320.
        host.Frames(1);
        EngineHost.SetScreen(720, 1600);
        host.Frames(1);
        Assert.Equal(320f, Camera.main.orthographicSize, 3);
    }
}
