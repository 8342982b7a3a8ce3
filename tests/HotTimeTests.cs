/*
 * Checks the limited-time package offer that opens after infinity-mode games: its countdown, its
 * purchase, and how often the popup opens until the window ends. Left reads the remaining time
 * from the game's shown text, and the tests compare those readings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class HotTimeTests
{
    static readonly string[] toInfinity = { "press UIManager.MainToOnceDepth", "wait 1", "press UIManager.SelectMode 1", "wait 1" };

    /// <summary>
    /// Takes the first shown line holding the path followed by ": " and parses the rest as
    /// hh:mm:ss, so "endTime: 02:59:55" gives 2 h 59 min 55 s; First throws if no line matches.
    /// </summary>
    static TimeSpan Left(TestGame game, string path)
    {
        string line = game.Show().First(l => l.Contains(path + ": "));
        return TimeSpan.ParseExact(line.Substring(line.IndexOf(": ") + 2), @"hh\:mm\:ss", null);
    }

    [Fact]
    public void AfterAnInfinityGameTheOfferCountsDownAndBuyingItHidesIt()
    {
        var game = new TestGame(prepare: AdsSkinsTests.turretPlaced);
        game.Do(toInfinity);
        AdsSkinsTests.PlayToScoreScreen(game);
        // The offer opens with close to three hours left, at most ten seconds having gone.
        Assert.InRange(Left(game, "redPackHotTimeBuyPopupTrans/endTime"), TimeSpan.FromHours(3) - TimeSpan.FromSeconds(10), TimeSpan.FromHours(3));
        game.Do("press UIManager.CloseHotTimeInappPopup", "wait 0.5", "press UIManager.ScoreSceneToGoPrepareScene", "wait 1");
        TimeSpan icon = Left(game, "redPackHotTimeButton/endTime");
        // The end is stored as a system-clock time, as the redpackEnd value set in the next test
        // shows, so real time has to pass for the countdown to drop.
        Thread.Sleep(1100);
        game.Do("wait 0.2");
        Assert.True(Left(game, "redPackHotTimeButton/endTime") < icon);

        game.Do("press UIManager.OpenHotTimeInappPopupIcon", "wait 0.5");
        Assert.True(game.Shows("redPackHotTimeBuyPopupTrans/mineGet"));
        // Buying the package grants the mine and removes both the icon and the popup.
        StoreTests.Paid(game, "press UIManager.InAppBuyPackageLevel2_5HotTime");
        game.Do("wait 0.5");
        Assert.True(TestGame.Data.mine_IsHave);
        Assert.False(game.Shows("redPackHotTimeButton"));
        Assert.False(game.Shows("redPackHotTimeBuyPopupTrans"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ThePopupOpensFirstThenEveryThirdGameWhileTheWindowLasts()
    {
        var game = new TestGame(prepare: AdsSkinsTests.turretPlaced);
        game.Do(toInfinity);
        var opened = new List<bool>();
        for (int i = 0; i < 7; i++)
        {
            // The three hours are up before the seventh game.
            if (i == 6) ObscuredPrefs.SetString("redpackEnd", DateTime.Now.AddSeconds(-1).ToBinary().ToString());
            // The planet's HP has run out: its death ends the game, as Planet calls it.
            game.Do("press UIManager.GameStart", "wait 3");
            Engine.Send(GameManager.Instance.myPlanet, "Die");
            game.Do("wait 4");
            opened.Add(game.Shows("redPackHotTimeBuyPopupTrans"));
            game.Do("press UIManager.CloseHotTimeInappPopup", "wait 0.5", "press UIManager.ScoreSceneToGoPrepareScene", "wait 1");
        }
        // The popup opens on games 1 and 4, first and then every third; game 7 comes after the end
        // time, so it opens none and the icon is gone too.
        Assert.Equal(new[] { true, false, false, true, false, false, false }, opened);
        Assert.False(game.Shows("redPackHotTimeButton"));
        Assert.Empty(Engine.Errors);
    }
}
