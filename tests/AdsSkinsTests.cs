/*
 * Plays whole games through TestGame scripts to check three things: the rewarded-ad coin offer,
 * the planet skins unlocked by ads, and the interstitial and video counters. The shared
 * turretPlaced preparation and PlayToScoreScreen are also used by HotTimeTests. Multiplier reads
 * the offered factor from the score screen's text. Restart is used to check what the save kept,
 * and each test ends by asserting that Engine.Errors is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AdsSkinsTests
{
    /// <summary>
    /// Puts the single gun on the first slot and marks it owned so a game can be played; setting
    /// killUniqueBoss unlocks the mode 1 selection used by the offline test and HotTimeTests, as
    /// MenuTests checks.
    /// </summary>
    internal static readonly TestGame.Prepare turretPlaced = (ref MySaveData d) => { d.turrets[0] = ETURRET.NORMAL_SINGLE; d.normalSingle_IsHave = true; d.killUniqueBoss = true; };

    /// <summary>Plays until the planet falls to the enemies, then waits out its death to the score screen.</summary>
    internal static void PlayToScoreScreen(TestGame game, bool started = false)
    {
        if (!started) game.Do("press UIManager.GameStart");
        // Stops early once isGameStart goes false; if the game never ends, the loop gives up after
        // 120 steps and the score-screen assertion fails.
        for (int i = 0; i < 120 && GameManager.Instance.isGameStart; i++) game.Do("wait 1");
        game.Do("wait 4");
        Assert.True(game.Shows("Canvas/scoreSceneObj"));
    }

    /// <summary>
    /// The text holds the factor after one leading character, so "x3" gives 3.
    /// </summary>
    static int Multiplier { get { return int.Parse(((Text)Scene.GetField(UIManager.Instance, "getX3X4Text")).text.Substring(1)); } }

    static Sprite PlanetSprite { get { return ((SpriteRenderer)Scene.GetField(GameManager.Instance.myPlanet, "myPlaentSpriteRenderer")).sprite; } }

    static Sprite SkinSprite(EPlanetSkin id) { return PlanetSkinDataManager.Instance.GetPlanetSkinData(id).planetSprite; }

    [Fact]
    public void AnAdMultipliesTheRoundsCoinsAndAChosenSkinIsWornAndSaved()
    {
        var game = new TestGame(prepare: turretPlaced);
        game.Do("press UIManager.MainToOnceDepth", "wait 1", "press UIManager.SelectMode 0", "wait 1");
        PlayToScoreScreen(game);
        // before is read after the round's kill coins were already paid, so the ad must add the
        // full multiplied amount: a round of 12 at x3 on 7012 coins gives 7048.
        decimal round = PlayerInfo.Instance.roundGetCoin, before = TestGame.Data.coin;
        Assert.True(round > 0);
        Assert.True(game.Shows("getCoinbtnText", (round * Multiplier).ToString("N0")));
        game.Do("press UIManager.ShowAdsAndGetCoin", "wait 3");
        Assert.Equal(before + round * Multiplier, (decimal)TestGame.Data.coin);
        Assert.True(game.Shows("coinGotBtnObj"));
        Assert.False(game.Shows("coinGetBtnObj"));

        // Declining the remove-ads prompt leads on to the prepare screen and then the skin list.
        game.Do("press UIManager.DoYouWantRemoveAdsNo", "press UIManager.ScoreSceneToGoPrepareScene", "wait 1", "press UIManager.ShowSkinList", "wait 1");
        // Four presses reach this slot's ad count, which unlocks SKIN1 and puts it on straight
        // away, as the next two asserts check.
        for (int i = 0; i < 4; i++) game.Do("press PlanetSkinSlot#1.ShowADS");
        Assert.Equal(EPlanetSkin.SKIN1, TestGame.Data.mySkin);
        Assert.Same(SkinSprite(EPlanetSkin.SKIN1), PlanetSprite);
        // Picking the basic slot must change both the planet in play and the preview's sprite.
        game.Do("press PlanetSkinSlot#0.SelectThis");
        Assert.Same(SkinSprite(EPlanetSkin.BASIC), PlanetSprite);
        Assert.Same(SkinSprite(EPlanetSkin.BASIC), ((SpriteRenderer)Scene.GetField(UIManager.Instance.previewManager, "planetSpriteRenderer")).sprite);
        Assert.True(game.Shows("SkinSlot(Clone)/useBtnObj"));
        Assert.Empty(Engine.Errors);

        // Starting again from the save shows that the basic choice, not SKIN1, was written back.
        game.Restart().Do("press UIManager.MainToOnceDepth", "wait 1", "press UIManager.SelectMode 0", "wait 1");
        Assert.Equal(EPlanetSkin.BASIC, TestGame.Data.mySkin);
        Assert.Same(SkinSprite(EPlanetSkin.BASIC), PlanetSprite);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void OfflineTheOfferPaysOnlyOnceAdsAreRemoved()
    {
        var game = new TestGame(prepare: turretPlaced);
        game.Do("press UIManager.MainToOnceDepth", "wait 1", "press UIManager.SelectMode 1", "wait 1", "press UIManager.GameStart");
        PlayerInfo.Instance.AddCoin(50);
        PlayToScoreScreen(game, started: true);
        decimal before = TestGame.Data.coin, round = PlayerInfo.Instance.roundGetCoin;
        // internetReachability is static, so the finally block restores it for the tests that
        // follow even if an assertion fails.
        Application.internetReachability = NetworkReachability.NotReachable;
        try
        {
            game.Do("press UIManager.ShowAdsAndGetCoin", "wait 3");
            // With no network the offer pays nothing and its button stays up.
            Assert.Equal(before, (decimal)TestGame.Data.coin);
            Assert.True(game.Shows("coinGetBtnObj"));
            StoreTests.Paid(game, "press UIManager.BuyNOADS");
            // Once ads are removed, the same press pays round × Multiplier even while offline.
            game.Do("press UIManager.ShowAdsAndGetCoin", "wait 3");
        }
        finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
        Assert.Equal(before + round * Multiplier, (decimal)TestGame.Data.coin);
        Assert.True(game.Shows("coinGotBtnObj"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ASkinUnlocksAtItsAdsCountAndTheCountIsKept()
    {
        var game = new TestGame();
        game.Do("press UIManager.MainToOnceDepth", "wait 1", "press UIManager.SelectMode 0", "wait 1", "press UIManager.ShowSkinList", "wait 1");
        var slot = (PlanetSkinSlot)Runner.Find("PlanetSkinSlot#2");
        for (int i = 0; i < 3; i++) game.Do("press PlanetSkinSlot#2.ShowADS");
        // After three presses the price reads x1, one ad short; the buy button stays and the worn
        // skin is unchanged.
        Assert.Equal("x1", ((Text)Scene.GetField(slot, "priceText")).text);
        Assert.True(((GameObject)Scene.GetField(slot, "buyBtnObj")).activeSelf);
        Assert.Equal(EPlanetSkin.BASIC, TestGame.Data.mySkin);

        game = game.Restart();
        game.Do("press UIManager.MainToOnceDepth", "wait 1", "press UIManager.SelectMode 0", "wait 1", "press UIManager.ShowSkinList", "wait 1");
        slot = (PlanetSkinSlot)Runner.Find("PlanetSkinSlot#2");
        // Still x1 after Restart, so the three counted ads were saved; one more press then unlocks
        // SKIN2, shows usedObj and puts the skin on the planet.
        Assert.Equal("x1", ((Text)Scene.GetField(slot, "priceText")).text);
        game.Do("press PlanetSkinSlot#2.ShowADS");
        Assert.True(((GameObject)Scene.GetField(slot, "usedObj")).activeSelf);
        Assert.Equal(EPlanetSkin.SKIN2, TestGame.Data.mySkin);
        Assert.Same(SkinSprite(EPlanetSkin.SKIN2), PlanetSprite);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheInterstitialComesEveryThirdGameAndAWatchedVideoIsCountedAndSaved()
    {
        var game = new TestGame(prepare: turretPlaced);
        game.Do("press UIManager.MainToOnceDepth", "wait 1", "press UIManager.SelectMode 0", "wait 1");
        var shown = new List<bool>();
        for (int i = 0; i < 3; i++)
        {
            if (i > 0) game.Do("press UIManager.ScoreSceneToGoPrepareScene", "wait 1");
            game.Do("press UIManager.GameStart", "wait 3");
            // Each game is ended at once by sending Die to the planet, and only the log of the
            // four-second wait after that is searched.
            Engine.Send(GameManager.Instance.myPlanet, "Die");
            shown.Add(StoreTests.Logged(game, "wait 4").Contains("interstitial ad shown"));
        }
        // The interstitial is shown on the third game only; the saved count rises to 1 and the
        // games-since counter goes back to 0.
        Assert.Equal(new[] { false, false, true }, shown);
        Assert.Equal(1, TestGame.Data.showInterstitialCount);
        Assert.Equal(0, PlayerInfo.Instance.GetInterstitialGameStartCount());

        // A purchase came first: the first watched video sends the purchase-and-video event.
        StoreTests.Paid(game, "press UIManager.InAppBuyCoinX2");
        Assert.Contains("event IAPRV", StoreTests.Logged(game, "press UIManager.ShowAdsAndGetCoin", "wait 3"));
        // Restart reloads the save, so the counters checked below are the ones that were written
        // to it.
        game.Restart();
        Assert.Equal(1, TestGame.Data.showRewardVideoCount);
        Assert.True(TestGame.Data.isHaveDoneRewardAds);
        Assert.Equal(1, TestGame.Data.showInterstitialCount);
        Assert.Empty(Engine.Errors);
    }
}
