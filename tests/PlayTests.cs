/*
 * Exercises play inside the Game scene: the first row, aiming, firing, damage, the end of a turn,
 * bonus balls, crow and thunder pieces, clearing the board and the dead line. Most tests write an
 * exact board with SaveGame before Play, then drive input through Pointer or host commands. They
 * wait with Until for effects that show up as named particle objects.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
    /// <summary>
    /// Steps one frame at a time until done holds, for at most seconds * 60 frames (600 by
    /// default). It checks once more at the end, so a condition met on the last frame still counts;
    /// false means it timed out.
    /// </summary>
    bool Until(Func<bool> done, float seconds = 10)
    {
        for (int i = 0; i < seconds * 60 && !done(); i++) host.Frames(1);
        return done();
    }

    static bool Active(string name)
    {
        // GameObject.Find sees only active objects, so a deactivated one counts as absent.
        return GameObject.Find(name) != null;
    }

    // Presses at (360, 400) and holds the press at (x, y).
    void Aim(float x, float y)
    {
        // Each Pointer call is one frame: the press registers at the start point, then moves to
        // the aim.
        Pointer(360, 400, true);
        Pointer(x, y, true);
    }

    [Fact]
    public void NewGameBringsDownTheFirstRow()
    {
        // Set before Play with no save, so the new game shows these values and builds its first
        // row at y 185 with hp 1.
        PlayerPrefs.SetInt("Coin", 120);
        PlayerPrefs.SetInt("BestScore", 7);
        Play();
        Assert.NotEmpty(Bricks());
        Assert.All(Bricks(), b => Assert.Equal(185f, b.transform.position.y));
        Assert.Matches(@"sprite Brick\(Clone\) brick0 \(-?\d+, 185\) hp 1", Shown());
        Assert.Matches(@"sprite Bonus\(Clone\) bonus0 \(-?\d+, 185\)", Shown());
        Assert.Equal("1", TextOf("Score"));
        Assert.Equal("7", TextOf("Best"));
        Assert.Equal("120", TextOf("Coin"));
    }

    [Fact]
    public void DragAimsTheCannonAndCancels()
    {
        Play();
        Shooter shooter = Find<Shooter>();
        // From the press at (360,400), aiming at (100,420) turns the cannon to 80 degrees and puts
        // the ball mark, the guide line's end, at x -137.
        Aim(100, 420);
        Assert.Equal(80, shooter.cannonBody.localEulerAngles.z, 1);
        Assert.True(shooter.guideLine.enabled);
        Assert.Equal(shooter.ballMark.transform.position, shooter.guideLine.GetPosition(1));
        Assert.Equal(-137, shooter.ballMark.transform.position.x, 0);
        // Pressing the right button during the aim cancels it and hides guide and mark; both
        // buttons are released before the next aim.
        EngineHost.SetMouseButton(1, true);
        host.Frames(1);
        Assert.False(shooter.guideLine.enabled);
        Assert.False(shooter.ballMark.activeSelf);
        EngineHost.SetMouseButton(1, false);
        EngineHost.SetMouseButton(0, false);
        host.Frames(1);
        Aim(700, 380);
        Assert.Equal(280, shooter.cannonBody.localEulerAngles.z, 1);
        Assert.True(shooter.ballMark.activeSelf);
        // Moving to (60,1220) also drops the aim, and releasing there fires nothing.
        EngineHost.SetMouse(new Vector2(60, 1220));
        host.Frames(1);
        Assert.False(shooter.guideLine.enabled);
        Assert.False(shooter.ballMark.activeSelf);
        EngineHost.SetMouseButton(0, false);
        host.Frames(2);
        Assert.Null(Find<Ball>());
    }

    [Fact]
    public void ShotFiresBallsOneByOneWithMoreDamage()
    {
        // 450 saved balls against one brick with hp 9.
        SaveGame(5, new[] { Piece(0, 9, -120, 95) }, 450);
        Play();
        Run("drag 360 400 360 900");
        // Right after the drag only one ball exists, because balls leave one by one.
        int first = UnityEngine.Object.FindObjectsOfType<Ball>().Length;
        Run("wait 2");
        int[] damage = UnityEngine.Object.FindObjectsOfType<Ball>().Select(b => b.GetDamage()).ToArray();
        Assert.Equal(1, first);
        Assert.Equal(20, damage.Length);
        // Two seconds in, 20 balls are out, half dealing 23 damage and half 22.
        Assert.Equal(10, damage.Count(d => d == 23));
        Assert.Equal(10, damage.Count(d => d == 22));
        Assert.Contains("YOUR_GOOGLE_PLAY_ACHIEVEMENT_ID: 100%", Printed(Social.ShowAchievementsUI));
    }

    [Fact]
    public void HitsTakeDamageOffBricks()
    {
        // 72 rows and four bricks: one at x 120 with hp 9, and three at x 0 with hp 1, 1 and 5,
        // the lowest of them flagged etc 1.
        SaveGame(72, new[] { Piece(0, 9, 120, -95), Piece(0, 1, 0, -35, 1), Piece(0, 1, 0, 25), Piece(0, 5, 0, 85) }, 4);
        Play();
        Run("drag 360 400 360 900", "wait 0.4");
        // The first ball, sent nearly horizontally (3 degrees) at the side of the brick on the right.
        Ball ball = Find<Shooter>().groupBall.GetChild(0).GetComponent<Ball>();
        ball.transform.position = new Vector3(40, -95, 0);
        ball.rigid2D.velocity = new Vector2(200 * Mathf.Cos(3 * Mathf.Deg2Rad), 200 * Mathf.Sin(3 * Mathf.Deg2Rad));
        Assert.True(Until(() => Active("GoldParticle(Clone)")));
        // Once the gold particle appears, the brick at x 120 has lost one hp, going from 9 to 8.
        Assert.Equal("8", Bricks().First(b => b.transform.position.x == 120).textHP.text);
        // The bounce leaves at least 10 degrees from horizontal: |normalized y| must be at least
        // sin 10°, about 0.174, less 0.001 for float error.
        Assert.InRange(Mathf.Abs(ball.rigid2D.velocity.normalized.y), Mathf.Sin(10 * Mathf.Deg2Rad) - 0.001f, 1);
        Assert.True(Until(() => Active("BrickParticle(Clone)")));
        Run("wait 8");
        // After the turn the coin total is 1 and one brick at x 0 is left with hp 3.
        Assert.Equal("1", TextOf("Coin"));
        Assert.Equal("3", Bricks().First(b => b.transform.position.x == 0).textHP.text);
        Assert.Equal(146, Bricks().Single(b => b.GetTypeFlag() == 2).GetHP());
    }

    [Fact]
    public void TurnEndsWhereTheFirstBallLands()
    {
        Play();
        Shooter shooter = Find<Shooter>();
        // Aimed right of centre, the first ball lands away from x 0, and the cannon moves to where
        // the ball mark is.
        Run("drag 360 400 560 900", "wait 12");
        Assert.NotEqual(0, shooter.ballMark.transform.position.x);
        Assert.Equal(shooter.ballMark.transform.position.x, shooter.transform.position.x);
        // Surviving first-row bricks keep hp 1 and drop to 155, while the new row at 185 has other
        // hp, which tells the rows apart.
        Assert.All(Bricks(), b => Assert.Equal(b.GetHP() == 1 ? 155f : 185f, b.transform.position.y));
        Assert.Equal("2", TextOf("Score"));
        BackupData saved = SavedGame();
        // The backup written at the end of the turn records 2 rows, and the next drag fires at
        // once.
        Assert.Equal(2, saved.brickData.rowCount);
        Run("drag 360 400 360 900");
        Assert.NotNull(Find<Ball>());
    }

    [Fact]
    public void BonusBallBecomesADummyAndJoins()
    {
        SaveGame(5, new[] { Piece(0, 9, -120, 95), Piece(3, -1, 0, 5) });
        Play();
        Shooter shooter = Find<Shooter>();
        Run("drag 360 400 360 900", "wait 1.5");
        // After the bonus is collected, a dummy waits at y -200 and is not yet counted; once it
        // joins, the count goes from 1 to 2.
        Assert.Equal(-200, Find<Dummy>().transform.position.y);
        Assert.Equal(1, shooter.BallCount());
        Run("wait 5");
        Assert.Null(Find<Dummy>());
        Assert.Equal(2, shooter.BallCount());
    }

    [Fact]
    public void CrowAndThunderTakeHits()
    {
        SaveGame(10, new[] { Piece(2, 1, 0, -55), Piece(0, 1, -80, -55), Piece(0, 3, 80, -55),
            Piece(0, 3, -80, -25), Piece(1, 2, 0, 35) }, 3);
        Play();
        // Found before the shot, since Find no longer sees the crow once it is deactivated.
        Crow crow = Find<Crow>();
        Run("drag 360 400 360 900");
        // The thunder piece at (0,-55) shares its row with the bricks at -80 and 80; after its
        // particle only two bricks remain, with hp 2 and 3.
        Assert.True(Until(() => Active("ThunderParticle(Clone)")));
        Assert.Equal(new[] { 2, 3 }, Bricks().Select(b => b.GetHP()).OrderBy(h => h));
        Assert.True(Until(() => crow.textHP.text == "1"));
        Assert.True(Until(() => Active("CrowParticle(Clone)")));
        // The beaten crow is deactivated rather than destroyed, so the reference kept earlier
        // still works.
        Assert.False(crow.gameObject.activeSelf);
    }

    [Fact]
    public void ClearingEveryBrickShowsClear()
    {
        // Nine hp 1 bricks in one column at x 0, from y -65 to 175 in steps of 30, and 9 balls.
        SaveGame(20, Enumerable.Range(0, 9).Select(i => Piece(0, 1, 0, -65 + 30 * i)).ToArray(), 9);
        Play();
        Run("drag 360 400 360 900");
        Assert.True(Until(() => Active("Clear3")));
        Assert.Equal("Awesome!", TextOf("Clear3"));
        // Clearing the board leaves 500 coins and a count of 12 balls.
        Assert.Equal("500", TextOf("Coin"));
        Assert.Equal(12, Find<Shooter>().BallCount());
    }

    [Fact]
    public void BricksPastTheDeadLineOpenRevive()
    {
        Play();
        // Adds up to 20 rows, half a second apart, and stops once the revive screen opens.
        for (int i = 0; i < 20 && !Active("ReviveUI"); i++) Run("key Z", "wait 0.5");
        Assert.Contains(Bricks(), b => b.transform.position.y < Find<BrickManager>().DeadLine());
        // In a fresh game the first revive costs 100, and the ad revive is free and enabled.
        Assert.Equal("100", TextOf("RevivePrice"));
        Assert.Equal("Free", TextOf("AdsText"));
        Assert.True(ButtonOf("Ads").interactable);
    }
}
