/*
 * Walks the menus through TestGame scripts. It covers moves between the main, mode-select,
 * prepare, high-score and credit screens, the infinity-mode lock, and the back key and quit
 * dialog. It also covers the saved sound and music toggles, the rate popup's game count and the
 * data reset. PlayAndGoHome plays one short game and returns home, which counts games for the rate
 * popup. Several tests restart from the save to check what was stored.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MenusLeadToTheModesUpgradeHighScoresAndCreditsAndBack()
    {
        // Five high scores in order; the board shows them padded to five digits.
        var game = new TestGame(prepare: (ref MySaveData d) => d.highScore = new[] { 5200, 4100, 300, 20, 0 });
        Assert.True(game.Shows("Canvas/mainObj"));

        game.Do("press UIManager.MainToOnceDepth", "wait 1");
        Assert.False(game.Shows("Canvas/mainObj"));
        // While the boss is unbeaten the mode reads ORIGINAL and the infinity button only opens a
        // popup saying it can't be entered.
        Assert.True(game.Shows("selectModeObj/normalModeText", "ORIGINAL"));
        game.Do("press UIManager.CantEnterInfinityPopupOn", "wait 0.5");
        Assert.True(game.Shows("selectModeObj/cantInfinityPopupTrans"));
        game.Do("press UIManager.CantEnterInfinityPopupOff", "wait 0.5");
        Assert.False(game.Shows("cantInfinityPopupTrans"));

        game.Do("press UIManager.SelectMode 0", "wait 1");
        Assert.True(game.Shows("Canvas/prepareSceneObj"));
        Assert.False(game.Shows("Canvas/selectModeObj"));
        game.Do("press UIManager.UpgradeSceneToMain", "wait 1");
        Assert.True(game.Shows("Canvas/mainObj"));
        Assert.False(game.Shows("Canvas/prepareSceneObj"));

        game.Do("press UIManager.MainToHighScores", "wait 1");
        // Entries 20 onward hold the scores in order: 5200 shows as 05200 and the fourth, 20, as
        // 00020.
        Assert.True(game.Shows("highScoresObj/highScoreTexts20", "05200"));
        Assert.True(game.Shows("highScoresObj/highScoreTexts23", "00020"));
        game.Do("press UIManager.HighScoresToCredit", "wait 1");
        Assert.True(game.Shows("Canvas/creditObj"));
        Assert.False(game.Shows("Canvas/highScoresObj"));
        game.Do("press UIManager.CreditToHighScores", "wait 1", "press UIManager.HighScoresToMain", "wait 1");
        Assert.True(game.Shows("Canvas/mainObj"));
        // Credits also lead home directly, not only back through high scores.
        game.Do("press UIManager.MainToHighScores", "wait 1", "press UIManager.HighScoresToCredit", "wait 1", "press UIManager.CreditToMain", "wait 1");
        Assert.True(game.Shows("Canvas/mainObj"));
        Assert.False(game.Shows("Canvas/creditObj"));

        // Console output is captured to count the OpenURL lines the four link buttons write, and
        // it is restored before the assertion.
        TextWriter stdout = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        game.Do("press UIManager.OpenRate", "press UIManager.OpenFacebook", "press UIManager.OpenYouTube", "press UIManager.OpenMoreGames");
        Console.SetOut(stdout);
        // Splitting on the marker gives one more piece than there are occurrences, so four links
        // give five pieces.
        Assert.Equal(4, log.ToString().Split("OpenURL ").Length - 1);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void InfinityModeIsLockedUntilTheUniqueBossIsKilled()
    {
        var game = new TestGame();
        game.Do("press UIManager.MainToOnceDepth", "wait 1");
        Assert.True(game.Shows("selectModeObj/infinityModePopBtnObj"));
        Assert.False(game.Shows("infinityModeBtnObj"));

        // Set on the live data, not the save; going back and reopening the mode screen makes it
        // read the flag again.
        PlayerInfo.Instance.myData.killUniqueBoss = true;
        game.Do("back", "wait 1", "press UIManager.MainToOnceDepth", "wait 1");
        Assert.True(game.Shows("selectModeObj/infinityModeBtnObj"));
        // With the boss beaten the label reads TIMEATTACK and infinity becomes a real button.
        Assert.True(game.Shows("selectModeObj/normalModeText", "TIMEATTACK"));
        Assert.False(game.Shows("infinityModePopBtnObj"));
        game.Do("press UIManager.SelectMode 1", "wait 1");
        Assert.Equal(EGAMEMODE.INFINITYMODE, GameManager.Instance.gameMode);
        Assert.True(game.Shows("Canvas/prepareSceneObj"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BackKeyLeavesEachScreenAndOnTheMainMenuNoQuits()
    {
        var game = new TestGame();
        foreach (string open in new[] { "press UIManager.MainToOnceDepth", "press UIManager.MainToHighScores" })
        {
            // Back from mode select and from high scores both land on the main menu.
            game.Do(open, "wait 1", "back", "wait 1");
            Assert.True(game.Shows("Canvas/mainObj"));
        }
        // Back from the prepare screen also returns to main, but from credits it goes up only one
        // level, to high scores.
        game.Do("press UIManager.MainToOnceDepth", "wait 1", "press UIManager.SelectMode 0", "wait 1", "back", "wait 1");
        Assert.True(game.Shows("Canvas/mainObj"));
        Assert.False(game.Shows("Canvas/prepareSceneObj"));
        game.Do("press UIManager.MainToHighScores", "wait 1", "press UIManager.HighScoresToCredit", "wait 1", "back", "wait 1");
        Assert.True(game.Shows("Canvas/highScoresObj"));
        game.Do("back", "wait 1");
        Assert.True(game.Shows("Canvas/mainObj"));

        // On the main menu back asks to quit: answering yes leaves the runner going, and answering
        // no ends it.
        game.Do("back", "dialog yes");
        Assert.False(game.Runner.Ended);
        game.Do("back", "dialog no");
        Assert.True(game.Runner.Ended);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SoundAndMusicTogglesAreSavedAndAppliedAgainAtTheNextStart()
    {
        var game = new TestGame();
        AudioSource music = AudioManager.Instance.bgmSource;
        Assert.True(music.isPlaying);
        // SoundOff mutes the effects source and MusicOff stops the music; each works on its own.
        game.Do("press UIManager.SoundOff", "press UIManager.MusicOff");
        Assert.True(((AudioSource)Scene.GetField(AudioManager.Instance, "sfxSource")).mute);
        Assert.False(music.isPlaying);
        game.Do("press UIManager.MusicOn");
        Assert.True(music.isPlaying);
        game.Do("press UIManager.MusicOff");

        // After restart both flags are off in the save and are applied at once, and the soundOn
        // and musicOn buttons show.
        game = game.Restart();
        Assert.False(TestGame.Data.isSoundOn || TestGame.Data.isMusicOn);
        Assert.True(((AudioSource)Scene.GetField(AudioManager.Instance, "sfxSource")).mute);
        Assert.False(AudioManager.Instance.bgmSource.isPlaying);
        Assert.True(game.Shows("Canvas/soundOn") && game.Shows("Canvas/musicOn"));
        game.Do("press UIManager.SoundOn", "press UIManager.MusicOn");
        Assert.False(((AudioSource)Scene.GetField(AudioManager.Instance, "sfxSource")).mute);
        // Turning music back on plays the clip named bgm2.
        Assert.Equal("bgm2", AudioManager.Instance.bgmSource.clip.name);
        Assert.True(AudioManager.Instance.bgmSource.isPlaying && TestGame.Data.isSoundOn && TestGame.Data.isMusicOn);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// One game from the main menu: start it, pause a second in, and go home from the pause popup.
    /// </summary>
    static void PlayAndGoHome(TestGame game)
    {
        game.Do("press UIManager.MainToOnceDepth", "wait 0.7", "press UIManager.SelectMode 0", "wait 0.7", "press UIManager.GameStart",
            "wait 1", "press UIManager.GamePause", "press UIManager.PauseToGoHome", "wait 0.7");
    }

    [Fact]
    public void RatePopupComesOnceAfterTheSixthGameCountedAcrossStarts()
    {
        var game = new TestGame(prepare: (ref MySaveData d) => { d.turrets[0] = ETURRET.NORMAL_SINGLE; d.normalSingle_IsHave = true; });
        // Five games in one run bring no rate popup, and the HP bar is hidden once home.
        for (int i = 0; i < 5; i++) PlayAndGoHome(game);
        Assert.False(game.Shows("ratePopupObj"));
        Assert.False(game.Shows("Planet/hpBarObj"));

        // The game count survives a restart, so the sixth game, in a new run, brings the popup;
        // after RateNo a seventh game brings none.
        game = game.Restart();
        PlayAndGoHome(game);
        Assert.True(game.Shows("Canvas/ratePopupObj"));
        game.Do("press UIManager.RateNo");
        Assert.False(game.Shows("ratePopupObj"));
        PlayAndGoHome(game);
        Assert.False(game.Shows("ratePopupObj"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DataResetWritesAFreshSaveAndQuits()
    {
        var game = new TestGame(prepare: (ref MySaveData d) => { d.isBuyCoin2Multi = true; d.planet_Level = 4; d.normalSingle_IsHave = true; });
        // TempAddMoney adds 3000 to the starting 7000, giving 10000.
        game.Do("press UIManager.TempAddMoney 3000", "wait 1", "press UIManager.SoundOff");
        Assert.Equal(10000m, (decimal)TestGame.Data.coin);

        // This handler ends the runner, and the next start finds a fresh save.
        game.Do("press UIManager.초기화");
        Assert.True(game.Runner.Ended);
        game = game.Restart();
        MySaveData data = TestGame.Data;
        Assert.Equal(7000m, (decimal)data.coin);
        Assert.Equal(1, (int)data.planet_Level);
        Assert.False(data.normalSingle_IsHave || data.isBuyCoin2Multi);
        Assert.True(data.isSoundOn && data.isMusicOn);
        // The save written by the reset has killUniqueBoss and isRemoveAds set, while the purchase
        // and owned-gun flags are cleared.
        Assert.True(data.killUniqueBoss && data.isRemoveAds);
        Assert.True(game.Shows("Canvas/mainObj"));
        Assert.Empty(Engine.Errors);
    }
}
