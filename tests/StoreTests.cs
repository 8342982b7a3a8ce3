using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests
{
    /// <summary>
    /// Opens the in-app list from the main screen, letting a second pass after each press.
    /// </summary>
    static readonly string[] toStore = { "press UIManager.MainToOnceDepth", "wait 1", "press UIManager.SelectMode 0", "wait 1", "press UIManager.ShowInappList", "wait 1" };

    /// <summary>The turrets sold in the store, with the name their products carry.</summary>
    static readonly Dictionary<ETURRET, string> storeTurrets = new Dictionary<ETURRET, string>
    {
        { ETURRET.GUIDED_SINGLE, "guided_single" }, { ETURRET.GUIDED_MULTIPLE, "guided_multi" }, { ETURRET.ICEROAD, "slow" },
        { ETURRET.DRILL, "drill" }, { ETURRET.FLYTRAP, "flytrap" }, { ETURRET.AIREXPLOSION, "airexplosion" },
        { ETURRET.AIRDOT, "airdot" }, { ETURRET.CROWDCONTROL, "crowdcontrol" }, { ETURRET.GRAVITY, "gravity" },
        { ETURRET.PASS, "ghost" }, { ETURRET.SMITE, "smite" }, { ETURRET.AIRBOMB, "airbomb" }, { ETURRET.MINE, "mine" },
        { ETURRET.FLAMETHROWER, "flamethrower" }, { ETURRET.ROTATELASER, "podlaser" }, { ETURRET.BOOMERANG, "pendulum" },
        { ETURRET.BUFF, "buff" }, { ETURRET.FIREWORK, "firework" },
    };

    /// <summary>
    /// The turrets each package is expected to grant. level2 goes with package_level2 and level3
    /// with package_level3. level2_5 goes with both the level 2.5 package and the hot-time package,
    /// and redBeta with the red beta package.
    /// </summary>
    static readonly ETURRET[] level2 = { ETURRET.GUIDED_SINGLE, ETURRET.GUIDED_MULTIPLE, ETURRET.ICEROAD, ETURRET.DRILL, ETURRET.FLYTRAP, ETURRET.AIREXPLOSION, ETURRET.AIRDOT, ETURRET.CROWDCONTROL, ETURRET.GRAVITY };
    static readonly ETURRET[] level3 = { ETURRET.PASS, ETURRET.SMITE, ETURRET.AIRBOMB };
    static readonly ETURRET[] level2_5 = { ETURRET.MINE, ETURRET.FLAMETHROWER, ETURRET.ROTATELASER };
    static readonly ETURRET[] redBeta = { ETURRET.BOOMERANG, ETURRET.BUFF, ETURRET.FIREWORK };

    /// <summary>
    /// Reads the named field of the UIManager singleton and casts it to GameObject, so a field of
    /// any other type throws. The result is the object's own active flag, not whether its parents
    /// are active.
    /// </summary>
    internal static bool Shown(string field) { return ((GameObject)Scene.GetField(UIManager.Instance, field)).activeSelf; }

    /// <summary>Plays the lines with the stand-in store switched to pay, and switches it back.</summary>
    internal static void Paid(TestGame game, params string[] lines)
    {
        // The flag is reset in finally, so a line that throws cannot leave later presses paid.
        StandInStore.payForTests = true;
        try { game.Do(lines); }
        finally { StandInStore.payForTests = false; }
    }

    /// <summary>What the lines wrote to the log.</summary>
    internal static string Logged(TestGame game, params string[] lines)
    {
        // Console output is redirected and restored in finally, so the returned text holds only
        // what these lines wrote.
        TextWriter old = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { game.Do(lines); }
        finally { Console.SetOut(old); }
        return log.ToString();
    }

    static bool Levels(IEnumerable<ETURRET> turrets, int level)
    {
        // True only when every turret is owned and at exactly this level. An empty list gives
        // true.
        return turrets.All(t => PlayerInfo.Instance.GetMyTurretHave(t) && PlayerInfo.Instance.GetMyTurretLevel(t) == level);
    }

    [Fact]
    public void UnpaidGrantsNothingPaidPackageShowsItsLevelsAndRestoreRuns()
    {
        var game = new TestGame();
        game.Do(toStore);
        // Unpaid: the log carries the store's refusal, the loading blocker is down and nothing is
        // granted.
        Assert.Contains("package_level2: not paid", Logged(game, "press InAppBuyHelper#1.BuyPackageLevel2"));
        Assert.False(Shown("loadingBlockObj"));
        Assert.False(TestGame.Data.guideSingle_IsHave);
        Assert.True(game.Shows("Level2Package/missileGet"));

        Paid(game, "press InAppBuyHelper#1.BuyPackageLevel2");
        Assert.True(Levels(level2, 1));
        Assert.True(game.Shows("Level2Package/missileLevelText", "Lv. 1"));
        // A second paid purchase adds five levels, so Lv. 1 becomes Lv. 6 and the next step shown
        // is Lv. 11.
        Paid(game, "press InAppBuyHelper#1.BuyPackageLevel2");
        Assert.True(game.Shows("Level2Package/missileLevelText", "Lv. 6"));
        Assert.True(game.Shows("Level2Package/missileNextText", "Lv. 11"));
        Assert.False(game.Shows("Level2Package/missileGet"));
        Assert.False(Shown("loadingBlockObj"));

        // Restore raises the loading blocker, which is down again after 1.1 seconds.
        game.Do("press UIManager.Restore");
        Assert.True(Shown("loadingBlockObj"));
        game.Do("wait 1.1");
        Assert.False(Shown("loadingBlockObj"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void EveryProductButtonAsksTheStoreForItsProductAndUnpaidGrantsNothing()
    {
        var game = new TestGame();
        game.Do(toStore);
        // Each press is paired with the product id it must ask for. The log line expects that id
        // after a planetdefense. prefix.
        var buttons = new List<(string press, string product)>
        {
            ("UIManager.BuyNOADS", "no_ads"), ("UIManager.InAppBuyCoinX2", "coinx2"),
            ("InAppBuyHelper#0.GetTurret", "get_guided_single"), ("InAppBuyHelper#0.UpgradeTurret", "upgrade_guided_single"),
            ("UIManager.InAppBuyPackageLevel2", "package_level2"), ("InAppBuyHelper#2.BuyPackageLevel2_5", "package_level2_5"),
            ("InAppBuyHelper#3.BuyPackageLevel3", "package_level3"), ("InAppBuyHelper#4.BuyPackageRedBata", "package_red_beta"),
            ("UIManager.InAppBuyPackageLevel2_5HotTime", "package_red_hottime"),
        };
        foreach (var t in storeTurrets)
        {
            // The enum name is the command's argument. For example, ETURRET.ICEROAD must ask for
            // get_slow and upgrade_slow.
            buttons.Add(("UIManager.InAppBuyTurret " + t.Key, "get_" + t.Value));
            buttons.Add(("UIManager.InAppUpgradeTurret " + t.Key, "upgrade_" + t.Value));
        }
        foreach (var (press, product) in buttons)
        {
            Assert.Contains("planetdefense." + product + ": not paid", Logged(game, "press " + press));
            // The press is passed as the assertion message, so a failure names the button that
            // left the blocker up.
            Assert.False(Shown("loadingBlockObj"), press);
        }
        game.Do("wait 1");
        // Coins are compared as decimal, and after all the refusals they must still be 7000.
        Assert.Equal(7000m, (decimal)TestGame.Data.coin);
        Assert.DoesNotContain(storeTurrets.Keys, t => PlayerInfo.Instance.GetMyTurretHave(t) || PlayerInfo.Instance.GetMyTurretLevel(t) != 1);
        Assert.False(TestGame.Data.isRemoveAds || TestGame.Data.isBuyCoin2Multi || PlayerInfo.Instance.redPackBought);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void EachPaidProductIsGrantedAsTheStoreSays()
    {
        var game = new TestGame(prepare: (ref MySaveData d) => { d.turrets[0] = ETURRET.NORMAL_SINGLE; d.normalSingle_IsHave = true; });
        game.Do(toStore);
        Assert.True(Shown("noADSButtonObj") && Shown("buyCoinObj"));
        var rows = new List<(string press, Func<bool> granted)>();
        // The rows run in order on one game, so each expectation builds on the rows before it.
        // Buying gives level 1, and the upgrade row then finds level 6.
        foreach (ETURRET t in storeTurrets.Keys) rows.Add(("UIManager.InAppBuyTurret " + t, () => Levels(new[] { t }, 1)));
        foreach (ETURRET t in storeTurrets.Keys) rows.Add(("UIManager.InAppUpgradeTurret " + t, () => Levels(new[] { t }, 6)));
        // Packages add five levels to turrets already at 6, so 6 + 5 = 11. The hot-time row later
        // takes level2_5 from 11 to 16.
        rows.Add(("UIManager.InAppBuyPackageLevel2", () => Levels(level2, 11)));
        rows.Add(("UIManager.InAppBuyPackageLevel3", () => Levels(level3, 11)));
        rows.Add(("UIManager.InAppBuyPackageLevel2_5", () => Levels(level2_5, 11)));
        rows.Add(("UIManager.InAppBuyPackageRedBeta", () => Levels(redBeta, 11) && PlayerInfo.Instance.redPackBought));
        rows.Add(("UIManager.InAppBuyPackageLevel2_5HotTime", () => Levels(level2_5, 16)));
        rows.Add(("UIManager.BuyNOADS", () => TestGame.Data.isRemoveAds && !Shown("noADSButtonObj")));
        rows.Add(("UIManager.InAppBuyCoinX2", () => TestGame.Data.isBuyCoin2Multi && !Shown("buyCoinObj") && Shown("boughtCoinObj")));
        foreach (var (press, granted) in rows)
        {
            // Each row is paid on its own, and its check runs before the next row changes
            // anything.
            Paid(game, "press " + press);
            Assert.True(granted(), press);
            Assert.False(Shown("loadingBlockObj"), press);
        }
        Assert.True(game.Shows("Level3Package/ghostwaveLevelText", "Lv. 11"));

        // Later: no banner in a game, and the coins it pays count double.
        Assert.DoesNotContain("show banner", Logged(game, "press UIManager.ShowUpgradeList", "wait 1", "press UIManager.GameStart", "wait 1"));
        // With coin x2 bought, adding 10 coins puts 20 into roundGetCoin.
        PlayerInfo.Instance.AddCoin(10);
        Assert.Equal(20m, PlayerInfo.Instance.roundGetCoin);
        Assert.Empty(Engine.Errors);
    }
}
