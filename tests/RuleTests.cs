/*
 * Exercises game rules end to end through the GameTest harness. Each test seeds PlayerPrefs or a
 * saved game with SaveGame, starts play with Play, and drives input with Run commands such as
 * click, drag, key and wait. It then reads the results back from components, the text on screen
 * and the saved backup. Pieces are built with Piece and compared as strings through Key, so checks
 * do not depend on piece order or references.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
    /// <summary>
    /// Flattens a piece into one string of type, hp, etc and position, so pieces can be matched
    /// with Contains and compared as sorted string lists.
    /// </summary>
    static string Key(BrickInfo b)
    {
        return b.type + " " + b.hp + " " + b.etc + " " + b.position;
    }

    [Theory]
    [InlineData(0, 100)]
    [InlineData(1, 200)]
    [InlineData(2, 400)]
    [InlineData(3, 700)]
    public void RevivePriceAndCoinsShort(int revives, int price)
    {
        // One coin short of the price for this revive count: 100, then 200, 400 and 700 after
        // three revives.
        PlayerPrefs.SetInt("Coin", price - 1);
        SaveGame(3, over: true, revives: revives);
        Play();
        ReviveUI revive = Find<ReviveUI>();
        Assert.Equal(price.ToString(), TextOf("RevivePrice"));
        Assert.False(revive.ReviveCoin.interactable);
        // With too few coins the revive call spends nothing and the revive popup stays open.
        revive.Revive();
        Assert.Equal(price - 1, GameManager.Instance.GetCoin());
        Assert.Contains("ReviveTitle", Shown());
        // Reaching the exact price enables the button, and paying it leaves zero coins and closes
        // the popup.
        GameManager.Instance.AddCoin(1);
        Assert.True(revive.ReviveCoin.interactable);
        Run("click Coin", "wait 1");
        Assert.Equal(0, GameManager.Instance.GetCoin());
        Assert.DoesNotContain("ReviveTitle", Shown());
    }

    [Fact]
    public void ItemsCoinsShort()
    {
        // With 199 coins only the first item button is enabled, and clicks on items two and three
        // must change neither the coins nor the screen.
        PlayerPrefs.SetInt("Coin", 199);
        Play();
        Run("click Items");
        ItemPopup items = Find<ItemPopup>();
        Assert.Equal(new[] { true, false, false },
            new[] { items.itemButton01.interactable, items.itemButton02.interactable, items.itemButton03.interactable });
        string before = Shown();
        items.UseItem02();
        items.UseItem03();
        Run("wait 2");
        Assert.Equal(199, GameManager.Instance.GetCoin());
        Assert.Equal(before, Shown());
        // At 200 coins the third item becomes usable.
        GameManager.Instance.AddCoin(1);
        Assert.True(items.itemButton03.interactable);
    }

    [Theory]
    [InlineData(49, 0)]
    [InlineData(50, 1)]
    [InlineData(99, 1)]
    [InlineData(100, 2)]
    [InlineData(199, 2)]
    [InlineData(200, 3)]
    public void MedalByScore(int score, int medal)
    {
        // The score bands in the data are: below 50 no medal, 50 to 99 medal 1, 100 to 199 medal
        // 2, and 200 and up medal 3. Only the earned medal's counter becomes 1, and medal 0 is
        // never counted.
        SaveGame(score, over: true);
        Play();
        Run("click Cancel", "wait 0.5");
        Assert.Contains("image ResultMedal medal" + medal + " ", Shown());
        for (int type = 0; type < 4; type++)
        {
            Assert.Equal(type == medal && medal > 0 ? 1 : 0, GameManager.Instance.GetMedal(type));
        }
    }

    [Theory]
    [InlineData(20, "1x20")]
    [InlineData(21, "2x1 1x19")]
    [InlineData(45, "3x5 2x15")]
    public void BallDamagePast20(int balls, string damages)
    {
        // Expected damage groups: 20 balls fire as twenty of damage 1, 21 as one of damage 2 plus
        // nineteen of 1, and 45 as five of 3 plus fifteen of 2. In each case twenty balls fly and
        // their damages add up to the ball count.
        SaveGame(1, balls: balls);
        Play();
        Run("drag 360 400 360 900", "wait 2");
        var fired = Object.FindObjectsOfType<Ball>().GroupBy(b => b.GetDamage()).OrderByDescending(g => g.Key);
        Assert.Equal(damages, string.Join(" ", fired.Select(g => g.Key + "x" + g.Count())));
    }

    // rows: the saved row count N; key Z makes row N+1, twelve times on from the fixture's seed.
    [Theory]
    [InlineData(4, 1, 2, "gold")]
    [InlineData(5, 2, 3, "")]
    [InlineData(10, 2, 3, "thunder")]
    [InlineData(30, 2, 4, "thunder")]
    [InlineData(54, 2, 4, "iron")]
    [InlineData(65, 3, 4, "thunder")]
    [InlineData(140, 3, 5, "crow gold")]
    public void RowsByNumber(int rows, int min, int max, string specials)
    {
        Play();
        var counts = new List<int>();
        var kinds = new List<string>();
        // Each of the twelve rounds reloads the Game scene from the same save and adds one row. It
        // then records how many pieces of type below 3 are in the backup and their distinct kinds:
        // type 0 is named by etc (0 plain, 1 gold, 2 iron), type 1 is crow and type 2 is thunder.
        for (int i = 0; i < 12; i++)
        {
            SaveGame(rows);
            GameManager.Instance.MoveScene("Game");
            Run("wait 0.1");
            Run("key Z", "wait 0.5");
            Assert.Equal((rows + 1).ToString(), TextOf("Score"));
            BrickInfo[] pieces = Find<BrickManager>().GetBackupData().bricks.Where(b => b.type < 3).ToArray();
            counts.Add(pieces.Length);
            kinds.AddRange(pieces.Select(b => b.type == 0 ? new[] { "", "gold", "iron" }[b.etc] : b.type == 1 ? "crow" : "thunder").Distinct());
        }
        Assert.Equal(min, counts.Min());
        Assert.Equal(max, counts.Max());
        Assert.Equal(specials, string.Join(" ", kinds.Where(k => k != "").Distinct().OrderBy(k => k)));
        // Thunder may appear, but not in every one of the twelve rounds.
        Assert.True(kinds.Count(k => k == "thunder") < 12);
    }

    [Fact]
    public void BackupKeepsEveryPiece()
    {
        // Nine pieces cover types 0 to 4 with varied hp and etc values. The type 4 piece is the
        // only one expected to be gone after the turn.
        BrickInfo[] pieces = {
            Piece(0, 5, -120, 155), Piece(0, 6, -80, 155, 1), Piece(0, 8, -40, 155, 2), Piece(1, 9, 0, 125, -1),
            Piece(2, 10, 40, 125, 0), Piece(2, 4, 80, 125, 1), Piece(3, -1, 120, 125, 1), Piece(3, -1, -120, 95, 2),
            Piece(4, -1, -80, 95, 1) };
        SaveGame(12, pieces, balls: 7, revives: 2, ads: true);
        Play();
        Run("key Z", "wait 2");
        BackupData saved = SavedGame();
        var keys = saved.brickData.bricks.Select(Key).ToList();
        // After one turn each kept piece is expected one row lower, its y reduced by 30, with
        // type, hp and etc unchanged. For example, the piece at -120,155 is looked up at -120,125.
        foreach (BrickInfo b in pieces.Where(b => b.type < 4))
        {
            float[] at = b.position.Split(',').Select(float.Parse).ToArray();
            Assert.Contains(Key(Piece(b.type, b.hp, at[0], at[1] - 30, b.etc)), keys);
        }
        Assert.DoesNotContain(saved.brickData.bricks, b => b.type == 4);
        // The row count goes from 12 to 13 and the balls from 7 to 9, while the revive count and
        // the ads flag carry over.
        Assert.Equal(new object[] { 13, 9, 2, true, false },
            new object[] { saved.brickData.rowCount, saved.ballCount, saved.reviveCount, saved.isReviveAds, saved.isGameOver });

        // Reloading the scene from the save must rebuild the same pieces and ball count, and two
        // revives give the 400 price.
        GameManager.Instance.MoveScene("Game");
        Run("wait 0.1");
        Assert.Equal(keys.OrderBy(k => k), Find<BrickManager>().GetBackupData().bricks.Select(Key).OrderBy(k => k));
        Assert.Equal(9, Find<Shooter>().BallCount());
        Assert.Equal(400, Find<StageManager>().GetRevivePrice());
    }

    [Theory]
    [InlineData(-116f, false)]
    [InlineData(-117f, true)]
    public void DeadLine(float y, bool over)
    {
        // A lone piece at y -116 survives the turn. At -117 it ends the game, shows the revive
        // popup and keeps a later drag from enabling the speed button.
        SaveGame(3, new[] { Piece(0, 5, -120, y) });
        Play();
        Run("key Z", "wait 1");
        BackupData saved = SavedGame();
        Assert.Equal(4, saved.brickData.rowCount);
        Assert.Equal(over, saved.isGameOver);
        Assert.Equal(over, Shown().Contains("ReviveTitle"));
        Run("drag 360 400 360 900");
        Assert.Equal(!over, ButtonOf("Speed").interactable);
    }

    // A ball hits the column thunder under the bricks: its strike breaks every hp-1 brick at once.
    [Theory]
    [InlineData(2, -1, 0, 0)]
    [InlineData(3, 0, 1, 0)]
    [InlineData(4, 1, 2, 0)]
    [InlineData(5, 1, 2, 0)]
    [InlineData(6, 2, 3, 0)]
    [InlineData(8, 2, 3, 0)]
    [InlineData(9, 3, 3, 500)]
    public void ClearByBrickCount(int bricks, int type, int balls, int coins)
    {
        // A thunder piece sits just below a column of hp-1 bricks spaced 30 apart from -55 upward,
        // so with nine bricks the top one is at 185.
        var pieces = new List<BrickInfo> { Piece(2, 1, 0, -85, 1) };
        for (int i = 0; i < bricks; i++) pieces.Add(Piece(0, 1, 0, -55 + 30 * i));
        SaveGame(3, pieces.ToArray());
        Play();
        Run("drag 360 400 360 900", "wait 2");
        string shown = Shown();
        // The number broken picks one clear text: 2 shows none, 3 shows index 0, 4 to 5 index 1, 6
        // to 8 index 2, and 9 index 3. Nine also adds 3 balls and 500 coins.
        for (int i = 0; i < 4; i++) Assert.Equal(i == type, shown.Contains("text Clear" + i));
        Assert.Equal(1 + balls, Find<Shooter>().BallCount());
        Assert.Equal(coins, GameManager.Instance.GetCoin());
    }
}
