/*
 * Drives whole flows through menus and scenes: reviving with coins or an ad, the result screen,
 * sharing, items, pausing, restoring or rejecting a saved game, and turn speed, plus the tween and
 * custom button components on their own. Each test gets a fresh engine and save folder from
 * GameTest. It then sends host commands such as click, key, drag and wait, and reads back labels,
 * buttons and sprites found by object name. Saved games and PlayerPrefs are written before Play,
 * since the Game scene reads them when it loads; the tween tests skip the scenes and step frames
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class FlowTests : GameTest
{
    /// <summary>
    /// Reads the coin label as an integer; int.Parse throws if the label holds anything else, which
    /// fails the test.
    /// </summary>
    static int Coins()
    {
        return int.Parse(TextOf("Coin"));
    }

    /// <summary>
    /// Sorted ascending, so [0] is the lowest brick and Last() the highest.
    /// </summary>
    static float[] Ys()
    {
        return Bricks().Select(b => b.transform.position.y).OrderBy(y => y).ToArray();
    }

    [Fact]
    public void ReviveWithCoinsPaysLiftsTheBricksAndRaisesThePrice()
    {
        // 250 coins and a finished saved game with one brick at y -175 and 6 balls, so Play opens
        // straight on the revive screen.
        PlayerPrefs.SetInt("Coin", 250);
        SaveGame(13, new[] { Piece(0, 13, -102, -175) }, 6, over: true);
        Play();
        Assert.Equal("100", TextOf("RevivePrice"));
        // Paying 100 of the 250 coins leaves 150 and lifts the brick two rows of 30, from -175 to
        // -115, while the saved count of 6 balls is kept.
        Run("click Coin", "wait 1");
        Assert.Null(GameObject.Find("ReviveUI"));
        Assert.Equal(6, Find<Shooter>().BallCount());
        Assert.Equal("150", TextOf("Coin"));
        Assert.Equal(-115f, Ys()[0]);
        // Two added rows drop the brick back by 60 to -175 and the revive screen returns; the
        // price has doubled to 200, more than the 150 coins left, so the coin button is off.
        Run("key Z", "wait 0.5", "key Z", "wait 1");
        Assert.Equal("200", TextOf("RevivePrice"));
        Assert.Contains("button Coin (off)", Shown());
    }

    [Fact]
    public void ReviveByAdPlaysItOnceAGame()
    {
        // The same lost game, this time revived by the ad, which is offered free.
        SaveGame(13, new[] { Piece(0, 13, -102, -175) }, over: true);
        Play();
        Assert.Equal("Free", TextOf("AdsText"));
        Assert.Contains("playing rewardedVideo", Printed(() => Run("click Ads", "wait 1")));
        Assert.Null(GameObject.Find("ReviveUI"));
        Assert.Equal(-115f, Ys()[0]);
        // After the second loss the ad button is disabled and labelled Invalid, and the coin price
        // is still 100, so an ad revive does not raise it.
        Run("key Z", "wait 0.5", "key Z", "wait 1");
        Assert.False(ButtonOf("Ads").interactable);
        Assert.Equal("Invalid", TextOf("AdsText"));
        Assert.Equal("100", TextOf("RevivePrice"));
    }

    [Fact]
    public void CancelShowsTheResultAndItsButtonsLeave()
    {
        // No best score exists yet, so 120 becomes the best, marked New with medal2 and rank 1st.
        SaveGame(120, new[] { Piece(0, 120, -102, -175) }, over: true);
        Play();
        string printed = Printed(() => Run("click Cancel", "wait 1"));
        Assert.Contains("Analytics: Play Game {Score=120, TotalCoins=0}", printed);
        Assert.Equal("120", TextOf("ResultScore"));
        Assert.Equal("120", TextOf("ResultBest"));
        Assert.NotNull(GameObject.Find("New"));
        Assert.Equal("medal2", SpriteOf("ResultMedal"));
        Assert.Equal("1st", TextOf("ResultRank"));
        // Ending the game deletes the backup, so the next Play cannot restore a finished game.
        Assert.False(File.Exists(BackupFile));
        Run("click Title", "wait 1");
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
        // Written while on the title, so the next Play restores it; its score of 50 is below the
        // best of 120, so New stays hidden and medal1 shows.
        SaveGame(50, new[] { Piece(0, 50, -102, -175) }, over: true);
        Run("click Play", "wait 1", "click Cancel", "wait 1");
        Assert.Null(GameObject.Find("New"));
        Assert.Equal("medal1", SpriteOf("ResultMedal"));
        // Retry reloads the Game scene with a new game at score 1, not the saved one.
        Run("click Retry", "wait 1");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Null(GameObject.Find("ResultUI"));
        Assert.Equal("1", TextOf("Score"));
    }

    [Fact]
    public void ShareWritesAPngAndHandsItOn()
    {
        // LastShared is static and outlives a test, so it is cleared first to see only this test's
        // share.
        NativeShare.LastShared = null;
        SaveGame(20, new[] { Piece(0, 20, -102, -175) }, over: true);
        Play();
        Run("click Cancel", "wait 1", "click Share", "wait 0.1");
        string path = Path.Combine(folder, "GLShareImage.png");
        Assert.Equal(path, NativeShare.LastShared);
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(path).Take(4));
    }

    [Fact]
    public void ItemsCostTheirPriceAndBreakOrLiftBricks()
    {
        // 800 coins cover every item; four added rows give the items enough bricks to act on.
        PlayerPrefs.SetInt("Coin", 800);
        Play();
        Run("key Z", "wait 0.5", "key Z", "wait 0.5", "key Z", "wait 0.5", "key Z", "wait 0.5", "click Items");
        // Select(TextOf) keeps the name order, so the coin total and the three prices line up with
        // the expected strings.
        Assert.Equal(new[] { "800", "50", "500", "200" }, new[] { "ItemCoins", "Price01", "Price02", "Price03" }.Select(TextOf));
        Assert.True(ButtonOf("Item01").interactable && ButtonOf("Item02").interactable && ButtonOf("Item03").interactable);
        float low = Ys()[0];
        // Item03 costs 200, taking 800 to 600, and lifts the lowest brick one row of 30.
        Run("click Item03", "wait 1");
        Assert.Equal(600, Coins());
        Assert.Equal(low + 30, Ys()[0]);
        int count = Ys().Length;
        // Item01 costs 50, taking 600 to 550, and removes exactly five bricks.
        Run("click Items", "click Item01", "wait 1");
        Assert.Equal(550, Coins());
        Assert.Equal(count - 5, Ys().Length);
        // Speed is checked as enabled during the turn this shot starts.
        Run("drag 360 400 360 900", "wait 0.2");
        Assert.True(ButtonOf("Speed").interactable);
        // Twelve seconds lets the turn finish, as in ShootUp, so coins gained in it are counted
        // before the next price check.
        Run("wait 12");
        int coins = Coins();
        Run("click Items", "click Item01");
        Assert.Equal(coins - 50, Coins());
        Run("wait 1");
        // After this Item01 no brick sits below the top row at 185.
        Assert.Equal(185f, Ys().Min());
        string score = TextOf("Score");
        coins = Coins();
        Run("click Items", "click Item02");
        Assert.Equal(coins - 500, Coins());
        Run("wait 2");
        Assert.Equal(185f, Ys().Min());
        // int.Parse(score) + 1 is summed before the empty string turns it into text, so a score of
        // 5 expects "6", not "51".
        Assert.Equal(int.Parse(score) + 1 + "", TextOf("Score"));
        Run("click Items");
        Assert.Contains("button Item01 (off)", Shown());
        Assert.Contains("button Item02 (off)", Shown());
    }

    [Fact]
    public void PauseResumesRetriesAndLeaves()
    {
        Play();
        // The end of a turn writes the backup file.
        ShootUp();
        Assert.True(File.Exists(BackupFile));
        // Resume closes the pause menu, and the next shot raises the score from 2 to 3.
        Run("click Pause", "click Resume");
        Assert.Null(GameObject.Find("PauseUI"));
        ShootUp();
        Assert.Equal("3", TextOf("Score"));
        // a new game, not the saved one
        Run("click Pause", "click Retry", "wait 1");
        Assert.Equal("1", TextOf("Score"));
        // Leaving for the title from the pause menu deletes the backup, so the abandoned game is
        // not restored.
        Run("click Pause", "click Title", "wait 1");
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
        Assert.False(File.Exists(BackupFile));
    }

    [Fact]
    public void ASavedGameIsRestored()
    {
        // A saved board with one piece of each type 0 to 3, an etc flag of 1 on two of them, 7
        // balls, 2 revives used and the ad revive spent.
        SaveGame(12, new[] { Piece(0, 12, -120, -145), Piece(0, 5, 40, -115, 1), Piece(1, 9, 120, 125),
            Piece(2, 8, -40, 65, 1), Piece(3, -1, 80, 35) }, 7, revives: 2, ads: true);
        Play();
        string shown = Shown();
        Assert.Equal("12", TextOf("Score"));
        // Type 0 shows as Brick, 1 as Crow, 2 as Thunder and 3 as Bonus, each at its saved
        // position and hp.
        Assert.Contains("Brick(Clone) brick1 (-120, -145) hp 12", shown);
        Assert.Contains("(40, -115) hp 5", shown);
        Assert.Contains("Crow(Clone) crow (120, 125) hp 9", shown);
        Assert.Contains("Thunder(Clone) thunder (-40, 65) hp 8", shown);
        Assert.Contains("Bonus(Clone) bonus0 (80, 35)", shown);
        // One second into a shot all 7 saved balls are out, and the type 0 brick flagged etc 1 is
        // shown with sprite gold0.
        Run("drag 360 400 360 900", "wait 1");
        Assert.Equal(7, UnityEngine.Object.FindObjectsOfType<Ball>().Length);
        Assert.Contains("Brick(Clone) gold0 (40, -115) hp 5", Shown());
        Run("wait 12");
        // After the turn the crow has moved one row of 30 down, from 125 to 95.
        Assert.Contains("Crow(Clone) crow (120, 95) hp 9", Shown());
        // Two revives used double the base price twice, 100 to 200 to 400, and the spent ad revive
        // keeps the Ads button off.
        Assert.Equal("400", TextOf("RevivePrice"));
        Assert.False(ButtonOf("Ads").interactable);
        // Restart keeps the save folder, so these values must come back from the backup written at
        // the end of the turn.
        Restart();
        Play();
        Assert.Equal("400", TextOf("RevivePrice"));
        Assert.False(ButtonOf("Ads").interactable);
    }

    [Fact]
    public void ASavedGameKeepsFractionsInACommaLocale()
    {
        // Piece formats -120.5 before the culture changes, so the saved position is written with a
        // point.
        SaveGame(12, new[] { Piece(0, 12, -120.5f, -145) });
        CultureInfo culture = CultureInfo.CurrentCulture;
        // In de-DE the decimal separator is a comma, the same character that separates x from y in
        // a saved position.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Play();
            Assert.Contains("Brick(Clone) brick1 (-120.5, -145) hp 12", Shown());
            ShootUp();
            // After a turn the brick is saved one row lower, and its fraction is still written
            // with a point.
            Assert.Contains("-120.5,-175", SavedGame().brickData.bricks.Select(b => b.position));
        }
        finally
        {
            // CurrentCulture is put back even when an assertion fails, so later tests run in the
            // original culture.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void ABrokenSaveStartsANewGame()
    {
        SaveGame(12, new[] { Piece(0, 12, -120, -145) });
        byte[] bytes = File.ReadAllBytes(BackupFile);
        // Cutting the file to half its bytes leaves truncated JSON; Play must fall back to a new
        // game at score 1 with a fresh first row.
        File.WriteAllBytes(BackupFile, bytes.Take(bytes.Length / 2).ToArray());
        Play();
        Assert.Equal("1", TextOf("Score"));
        Assert.NotEmpty(Bricks());
    }

    /// <summary>
    /// Counts frames from a shot until the Items button is enabled again, taken here as the end of
    /// the turn, and caps the count at 3000 so a turn that never ends cannot hang the test.
    /// </summary>
    int TurnFrames(bool speed)
    {
        Run("drag 360 400 360 900");
        if (speed) Run("click Speed");
        Assert.Equal(speed ? 2 : 1, Time.timeScale);
        int frames = 0;
        while (!ButtonOf("Items").interactable && frames < 3000) { host.Frames(1); frames++; }
        Assert.Equal(1, Time.timeScale);
        return frames;
    }

    [Fact]
    public void SpeedRunsTheTurnTwiceAsFast()
    {
        Play();
        int normal = TurnFrames(false);
        // Deleting the backup before restarting makes the second turn a new game rather than the
        // board the first turn left behind.
        File.Delete(BackupFile);
        Restart();
        Play();
        int fast = TurnFrames(true);
        // The fast turn may take at most 60% of the normal one rather than exactly half; a normal
        // turn of 600 frames allows up to 360.
        Assert.InRange(fast, 1, normal * 0.6);
    }

    [Fact]
    public void KeyZAddsARow()
    {
        Play();
        float[] before = Ys();
        // One Z press adds a row: the score goes to 2, every brick drops 30, and the new row sits
        // at 185.
        Run("key Z", "wait 0.5");
        Assert.Equal("2", TextOf("Score"));
        // The old bricks end below 185 and the new row is at 185, so in the sorted list the old
        // ones come first and Take lines them up with before.
        Assert.Equal(before.Select(y => y - 30), Ys().Take(before.Length));
        Assert.Equal(185f, Ys().Last());
    }

    /// <summary>
    /// Puts the tween on its own object named after its type, with a one-second run, and applies
    /// the test's settings right after AddComponent, before any frame runs.
    /// </summary>
    static T Make<T>(Action<T> set) where T : Tween
    {
        T tween = new GameObject(typeof(T).Name).AddComponent<T>();
        tween.time = 1;
        set(tween);
        return tween;
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, actual.ToString());
    }

    static float X(Component c)
    {
        return c.transform.position.x;
    }

    [Fact]
    public void TweenRunsByItsLoopType()
    {
        // Four tweens move from the origin to x 100 in one second: a plain one, a looping one with
        // a 0.5 wait, a ping-pong and one on real time.
        int completed = 0;
        Vector3 end = new Vector3(100, 0, 0);
        var none = Make<TweenMoveTo>(t => t.endPosition = end);
        none.CompleteAction = new UnityEvent();
        none.CompleteAction.AddListener(() => completed++);
        var loop = Make<TweenMoveTo>(t => { t.endPosition = end; t.loopType = Tween.LoopType.Loop; t.waitTime = 0.5f; });
        var ping = Make<TweenMoveTo>(t => { t.endPosition = end; t.loopType = Tween.LoopType.Pingpong; });
        var real = Make<TweenMoveTo>(t => { t.endPosition = end; t.isRealTime = true; });
        // With time stopped, 30 frames move only the real-time tween, to about halfway at 60
        // frames a second.
        Time.timeScale = 0;
        host.Frames(30);
        Assert.Equal(0, X(none));
        Assert.InRange(X(real), 40, 60);
        Time.timeScale = 1;
        // 66 scaled frames finish the plain tween and fire its completion once, while the loop
        // sits at 0 and the ping-pong is on its way back from 100.
        host.Frames(66);
        Assert.Equal(100, X(none));
        Assert.Equal(1, completed);
        Assert.True(none.IsComplete());
        Assert.Equal(0, X(loop));
        Assert.InRange(X(ping), 80, 99);
        // Reverse runs the finished tween back to 0 and fires the completion a second time.
        none.Reverse();
        host.Frames(70);
        Assert.Equal(0, X(none));
        Assert.Equal(2, completed);
        Assert.InRange(X(loop), 50, 90);
        Assert.InRange(X(ping), 1, 50);
    }

    [Fact]
    public void TweensDriveTheirTargets()
    {
        var move = Make<TweenMove>(t => { t.transform.position = new Vector3(5, 0, 0); t.moveValue = new Vector3(10, 20, 0);
            t.moveCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0)); });
        var path = Make<TweenMovePath>(t => t.nodes = new[] { Vector3.zero, new Vector3(10, 10, 0), new Vector3(20, 0, 0) });
        var moveTo = Make<TweenMoveTo>(t => t.endPosition = new Vector3(0, 50, 0));
        var rotate = Make<TweenRotate>(t => t.rotationValue = new Vector3(0, 0, 90));
        var rotateTo = Make<TweenRotateTo>(t => t.endRotate = new Vector3(0, 0, 45));
        var scale = Make<TweenScale>(t => t.scaleValue = new Vector3(1, 1, 0));
        var scaleTo = Make<TweenScaleTo>(t => { t.startScale = Vector3.one; t.endScale = Vector3.one * 3; });
        var sprite = Make<TweenSprite>(t => { t.spriteRenderer = t.gameObject.AddComponent<SpriteRenderer>();
            t.sprites = new[] { new Sprite("a"), new Sprite("b"), new Sprite("c") }; });
        var tint = sprite.gameObject.AddComponent<ColorChanger>();
        tint.endColor = Color.red;
        var image = Make<ColorChanger>(t => { t.gameObject.AddComponent<Image>(); t.endColor = Color.black; });
        // 31 frames is about half of the one-second run: the move curve peaks at 1, so (5,0,0) +
        // (10,20,0) = (15,20,0), the path is at its middle node and the sprite tween shows the
        // second of three sprites.
        host.Frames(31);
        Near(new Vector3(15, 20, 0), move.transform.position);
        Near(new Vector3(10, 10, 0), path.transform.position);
        Assert.Equal("b", sprite.spriteRenderer.sprite.name);
        // With 71 frames in all, more than a second has passed: the curve is back at 0, the other
        // tweens reach their ends, and the scale tween adds (1,1,0) to (1,1,1), giving (2,2,1).
        host.Frames(40);
        Near(new Vector3(5, 0, 0), move.transform.position);
        Near(new Vector3(20, 0, 0), path.transform.position);
        Near(new Vector3(0, 50, 0), moveTo.transform.position);
        Assert.Equal(90, rotate.transform.rotation.eulerAngles.z, 3);
        Assert.Equal(45, rotateTo.transform.rotation.eulerAngles.z, 3);
        Near(new Vector3(2, 2, 1), scale.transform.localScale);
        Near(Vector3.one * 3, scaleTo.transform.localScale);
        Assert.Equal("c", sprite.spriteRenderer.sprite.name);
        Assert.Equal(Color.red, sprite.spriteRenderer.material.color);
        Assert.Equal(Color.black, image.GetComponent<Image>().color);
    }

    [Fact]
    public void TweenColliderStartsItsTweenOnAHit()
    {
        // Auto start is off, so the tween waits and 30 frames leave the scale at 1.
        var target = Make<TweenScaleTo>(t => { t.isAutoStart = false; t.startScale = Vector3.one; t.endScale = Vector3.one * 2; });
        var hit = new GameObject("Hit").AddComponent<TweenCollider>();
        hit.tweenTarget = target;
        host.Frames(30);
        Assert.Equal(Vector3.one, target.transform.localScale);
        // A hit starts the tween, which reaches scale 2 within 70 frames.
        hit.SendMessage("OnCollisionEnter", new Collision());
        host.Frames(70);
        Assert.Equal(Vector3.one * 2, target.transform.localScale);
        // A second hit puts the scale back to 1 at once, with no frame run in between.
        hit.SendMessage("OnCollisionEnter", new Collision());
        Assert.Equal(Vector3.one, target.transform.localScale);
    }

    [Fact]
    public void CustomButtonGraphicsFollowTheButton()
    {
        // Placed at (100,100) with a size of 80; the test treats (100,100) as on the button and
        // (300,300) as off it.
        var go = new GameObject("Custom", typeof(RectTransform));
        go.transform.position = new Vector3(100, 100, 0);
        ((RectTransform)go.transform).sizeDelta = new Vector2(80, 80);
        var button = go.AddComponent<Button>();
        button.targetGraphic = go.AddComponent<Image>();
        var label = new GameObject("Label").AddComponent<Text>();
        var colors = ColorBlock.defaultColorBlock;
        colors.normalColor = Color.white;
        colors.pressedColor = Color.gray;
        colors.disabledColor = Color.black;
        var custom = go.AddComponent<CustomButtonUI>();
        custom.targetButton = button;
        custom.highlight = new GameObject("Highlight");
        custom.graphics = new List<CustomGraphicInfo> { new CustomGraphicInfo { targetGraphic = label, colorBlock = colors } };
        string events = "";
        custom.downEvent = new UnityEvent();
        custom.upEvent = new UnityEvent();
        custom.exitEvent = new UnityEvent();
        custom.downEvent.AddListener(() => events += "down ");
        custom.upEvent.AddListener(() => events += "up ");
        custom.exitEvent.AddListener(() => events += "exit ");
        // Pressing gives the label the pressed color and shows the highlight; releasing brings
        // back white.
        Pointer(100, 100, true);
        Assert.Equal(Color.gray, label.color);
        Assert.True(custom.highlight.activeSelf);
        Pointer(100, 100, false);
        Assert.Equal(Color.white, label.color);
        // Pressing, dragging off and releasing fires down, exit and up, and leaves the label at
        // the normal white.
        Pointer(100, 100, true);
        Pointer(300, 300, true);
        Assert.Equal(Color.white, label.color);
        Pointer(300, 300, false);
        Assert.Equal("down up down exit up ", events);
        // Once the button is disabled, one frame is enough for the label to turn black and the
        // highlight to hide.
        button.interactable = false;
        host.Frames(1);
        Assert.Equal(Color.black, label.color);
        Assert.False(custom.highlight.activeSelf);
    }
}
