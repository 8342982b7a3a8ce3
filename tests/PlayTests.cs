/*
 * Plays real games through TestGame to check the run from the boss intro to the score screen, the
 * unique boss in both modes, pausing and dragging the planet, wave advance by kills, enemy damage
 * to the planet, and kill rewards. Play builds a save with one gun and starts a game. Next waits
 * for a spawned enemy, and ReachBoss pushes the wave count up to the boss. HitBy measures the HP
 * the planet loses to an enemy placed on it. Fields are read by name through Scene.GetField.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests
{
    /// <summary>A save with the single gun on the top slot; Play in that mode, past the first game's boss intro.</summary>
    static TestGame Play(int mode = 0, bool bossKilled = false, int planetLevel = 1)
    {
        var game = new TestGame(prepare: (ref MySaveData d) =>
        {
            d.turrets[0] = ETURRET.NORMAL_SINGLE;
            d.normalSingle_IsHave = true;
            d.killUniqueBoss = bossKilled;
            d.planet_Level = planetLevel;
        });
        // The three-second wait outlasts the boss intro of a save's first game, which the first
        // test sees gone by then.
        game.Do("press UIManager.MainToOnceDepth", "wait 1", "press UIManager.SelectMode " + mode, "wait 1", "press UIManager.GameStart", "wait 3");
        return game;
    }

    static EnemySpawnManager Spawner { get { return EnemySpawnManager.Instance; } }

    /// <summary>
    /// Lists the EnemyHealth components under the spawner, which is where the tests find the
    /// enemies on the field.
    /// </summary>
    static EnemyHealth[] Enemies() { return Spawner.GetComponentsInChildren<EnemyHealth>(); }

    /// <summary>
    /// Deals damage equal to the remaining hp, the least that kills.
    /// </summary>
    static void Kill(EnemyHealth enemy) { enemy.HurtDamage(enemy.hp); }

    /// <summary>An enemy on the field, once the spawner has sent one.</summary>
    static EnemyHealth Next(TestGame game)
    {
        while (Enemies().Length == 0) game.Do("wait 0.25");
        // The loop above has no step limit; it relies on the spawner sending an enemy.
        return Enemies()[0];
    }

    /// <summary>The waves up to 19 start as seventy kills start them, then the 70th kill of wave 19 brings wave 20 and its boss.</summary>
    static EnemyHealth ReachBoss(TestGame game)
    {
        while ((int)GameManager.Instance.WaveNum < 19) GameManager.Instance.WaveStart();
        // With 69 kills recorded, the next kill is the seventieth; the 2.5-second wait after the
        // warning lets the boss spawn.
        Spawner.dieEnemyCount = 69;
        Kill(Next(game));
        game.Do("wait 0.1");
        Assert.True(game.Shows("mainGameObj/bossWarning"));
        game.Do("wait 2.5");
        return Spawner.uniqueBossEnemyHealth;
    }

    static float PlanetHp() { return (float)Scene.GetField(GameManager.Instance.myPlanet, "planetHp"); }

    /// <summary>What the planet loses when an enemy is put against it for that long.</summary>
    static float HitBy(TestGame game, EnemyHealth enemy, string wait = "wait 0.05")
    {
        float before = PlanetHp();
        // Puts the enemy 0.3 units right of the planet's centre, close enough to hit it during the
        // wait.
        enemy.transform.position = GameManager.Instance.myPlanet.transform.position + new Vector3(0.3f, 0f, 0f);
        game.Do(wait);
        return before - PlanetHp();
    }

    [Fact]
    public void NormalGamePlaysFromTheBossIntroToTheScoreScreen()
    {
        var game = new TestGame(prepare: (ref MySaveData d) => { d.turrets[0] = ETURRET.NORMAL_SINGLE; d.normalSingle_IsHave = true; });
        game.Do("press UIManager.MainToOnceDepth", "wait 1", "press UIManager.SelectMode 0", "wait 1", "press UIManager.GameStart", "wait 1");
        // The first game of a fresh save opens with the boss intro and spawns nothing until the
        // intro ends.
        Assert.True(game.Shows("mainGameObj/firstPlayBoss"));
        Assert.Empty(Enemies());
        game.Do("wait 2");
        Assert.False(game.Shows("firstPlayBoss"));
        // Planet level 1 gives 100 HP.
        Assert.True(game.Shows("Planet/hpBarObj/myHpText", "100/100"));
        Assert.NotEmpty(Enemies());

        Transform ring = GameManager.Instance.myPlanet.weaponTrans;
        float angle = ring.eulerAngles.z;
        game.Do("wait 22");
        // The weapon ring turns by itself, so its z angle changes over 22 seconds.
        Assert.NotEqual(angle, ring.eulerAngles.z);
        int kills = Spawner.dieEnemyCount;
        Assert.True(kills > 0);
        // Each kill adds 10 to the score and 1 to the round's coins: 23 kills show 23/70, a score
        // of 230 and 23 coins.
        Assert.True(game.Shows("mainGameObj/waveKillCountText", kills + "/70"));
        Assert.True(game.Shows("mainGameObj/scoreText", (kills * 10).ToString()));
        Assert.Equal(kills, PlayerInfo.Instance.roundGetCoin);

        // Waits up to 40 more seconds for the enemies to wear the planet down.
        for (int i = 0; i < 40 && !game.Shows("Canvas/scoreSceneObj"); i++) game.Do("wait 1");
        Assert.True(game.Shows("Canvas/scoreSceneObj"));
        Assert.False(game.Shows("Canvas/mainGameObj"));
        int score = (int)PlayerInfo.Instance.score;
        Assert.True(score > 0);
        Assert.Equal(score, TestGame.Data.highScore[0]);
        game.Do("wait 2");
        // Scores show padded to five digits, 230 as 00230; as the best score it fills the first
        // board row, and only the first rank text is enabled.
        Assert.True(game.Shows("scoreSceneObj/myScoreText", score.ToString("D5")));
        Assert.True(game.Shows("scoreSceneObj/highScoreTexts0", score.ToString("D5")));
        var ranks = (BlinkColorText[])Scene.GetField(UIManager.Instance, "ranksText");
        Assert.Equal(new[] { true, false, false, false, false }, ranks.Select(r => r.enabled));
        Assert.True(game.Shows("scoreSceneObj/getCoinText", PlayerInfo.Instance.roundGetCoin.ToString("N0")));
        // The offered factor is one of x2 to x4, and the button shows the round's coins times it,
        // so 23 coins at x3 read 69.
        string offer = game.Show().Single(l => l.Contains("getX3X4Text")).Split(": ")[1];
        Assert.Contains(offer, new[] { "x2", "x3", "x4" });
        Assert.True(game.Shows("scoreSceneObj/getCoinbtnText", (PlayerInfo.Instance.roundGetCoin * int.Parse(offer.Substring(1))).ToString("N0")));
        // The clear-time panel stays hidden in a game without a boss kill.
        Assert.False(game.Shows("scoreSceneObj/scoreTimeObj"));

        game.Do("press UIManager.ScoreSceneToGoPrepareScene", "wait 1", "press UIManager.GameStart", "wait 1");
        // The intro plays only in the save's first game.
        Assert.False(game.Shows("firstPlayBoss"));
        Assert.True(game.Shows("Planet/hpBarObj/myHpText", "100/100"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void UniqueBossFirstKillPlaysTheStoryAndLaterKillsEndATimedRun()
    {
        var game = Play(planetLevel: 21);
        EnemyHealth boss = ReachBoss(game);
        Assert.Equal("EnemyBoss", boss.tag);
        // The unique boss has 14400 HP in this mode, shown in place of the wave number under the
        // label HP.
        Assert.Equal(14400f, boss.maxHp);
        Assert.True(game.Shows("mainGameObj/waveText", "HP"));
        Assert.True(game.Shows("mainGameObj/waveNumText", "14400"));
        Assert.True(game.Shows("bossFollowBar/hpBottomObj"));
        var fill = (Image)Scene.GetField(GameManager.Instance.bossFollowBar, "fillImage");
        Assert.Equal(1f, fill.fillAmount);
        // A quarter of its HP: 14400 − 3600 = 10800 is shown, and the follow bar fills to 10800 /
        // 14400 = 0.75.
        boss.HurtDamage(3600);
        game.Do("wait 0.1");
        Assert.True(game.Shows("mainGameObj/waveNumText", "10800"));
        Assert.Equal(0.75f, fill.fillAmount);

        Kill(boss);
        // The first kill is written to the save at once.
        Assert.True(TestGame.Data.killUniqueBoss);
        game.Do("wait 1");
        // The story runs in timed steps: victory after 1 s, a message at 5 s, a second one at 9 s,
        // and at 19 s the popup on the main menu with the game and score screens closed.
        Assert.True(game.Shows("mainGameObj/firstClearVictory"));
        game.Do("wait 4");
        Assert.True(game.Shows("mainGameObj/firstClearMessage", "IT'S NOT OVER YET."));
        game.Do("wait 4");
        Assert.True(game.Shows("mainGameObj/firstClearMessage", "HOW FAST CAN YOU DEFEAT ME?"));
        game.Do("wait 10");
        Assert.True(game.Shows("mainObj/firstClearPopup"));
        Assert.False(game.Shows("Canvas/mainGameObj"));
        Assert.False(game.Shows("Canvas/scoreSceneObj"));
        // Back with yes on the popup must leave the time scale at 1.
        game.Do("back", "dialog yes");
        Assert.Equal(1f, Time.timeScale);
        game.Do("press UIManager.FirstClearPopupClose", "wait 1", "press UIManager.MainToOnceDepth", "wait 1");
        Assert.True(game.Shows("selectModeObj/infinityModeBtnObj"));
        Assert.True(game.Shows("selectModeObj/normalModeText", "TIMEATTACK"));

        game.Do("press UIManager.SelectMode 0", "wait 1", "press UIManager.GameStart", "wait 3");
        // With the boss beaten, mode 0 runs against the clock.
        Assert.True(game.Shows("mainGameObj/mainGameTimeText"));
        Kill(ReachBoss(game));
        // Read right after the kill; the saved and shown time must be this same value, formatted
        // mm:ss.cc, so 83.456 s reads 01:23.45.
        float time = GameManager.Instance.nowGameTime;
        game.Do("wait 2.5");
        Assert.True(game.Shows("Canvas/scoreSceneObj"));
        Assert.Equal(time, TestGame.Data.myClearTime);
        Assert.True(game.Shows("scoreTimeObj/scoreTimeText", $"{(int)time / 60:D2}:{(int)time % 60:D2}.{(int)(time % 1 * 100):D2}"));
        // Expects 5010: the 10 matches one ordinary kill, and ReachBoss makes one before the boss.
        Assert.Equal(5000 + 10, TestGame.Data.highScore[0]);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void InfinityModeGoesPastTheBossAndEndsOnTheWaveTable()
    {
        var game = Play(mode: 1, bossKilled: true);
        // Infinity mode shows the wave panel in place of the score.
        Assert.True(game.Shows("mainGameObj/Wave2Obj"));
        Assert.False(game.Shows("mainGameObj/scoreTextObj"));
        EnemyHealth boss = ReachBoss(game);
        // The infinity boss has 26400 HP.
        Assert.Equal(26400f, boss.maxHp);
        Kill(boss);
        game.Do("wait 1");
        // Killing it does not end the game: wave 21 starts with new enemies.
        Assert.True(GameManager.Instance.isGameStart);
        Assert.Equal(21, (int)GameManager.Instance.WaveNum);
        Assert.True(game.Shows("mainGameObj/waveText2", "21"));
        Assert.True(game.Shows("mainGameObj/waveNumText", "21"));
        Assert.NotEmpty(Enemies());

        // At planet level 1, an enemy held on the planet for five seconds takes all 100 HP and
        // ends the game.
        Assert.Equal(100f, HitBy(game, Next(game), "wait 5"));
        Assert.True(game.Shows("Canvas/scoreSceneObj"));
        Assert.True(game.Shows("scoreSceneObj/ScoreWaveText", "WAVE"));
        Assert.True(game.Shows("scoreSceneObj/myScoreTextText", "WAVE:"));
        // Infinity results are waves padded to three digits, 21 as 021, with WAVE labels, a grid
        // padding of 65 and the limited-time offer's timer shown.
        Assert.True(game.Shows("scoreSceneObj/myScoreText", "021"));
        Assert.True(game.Shows("scoreSceneObj/highScoreTexts0", "021"));
        Assert.Equal(65, ((GridLayoutGroup)Scene.GetField(UIManager.Instance, "ScoreWaveGrid")).padding.left);
        Assert.True(game.Shows("Canvas/redPackHotTimeBuyPopupTrans/endTime"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PauseResumeDragThePlanetAndQuitToHome()
    {
        var game = Play();
        game.Do("wait 2");
        Transform enemy = Enemies()[0].transform;
        Vector3 at = enemy.position;
        game.Do("press UIManager.GamePause", "wait 2");
        Assert.True(game.Shows("mainGameObj/pausePopupObj"));
        // Pause sets the time scale to 0 and the enemy stays put through a two-second wait;
        // resuming lets it move again.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(at, enemy.position);
        game.Do("press UIManager.GamePause", "wait 1");
        Assert.False(game.Shows("pausePopupObj"));
        Assert.NotEqual(at, enemy.position);

        Transform planet = GameManager.Instance.myPlanet.transform;
        // World units per screen pixel: the orthographic view's height, twice its size, over a
        // screen height of 2208 pixels.
        float unit = 2f * Camera.main.orthographicSize / 2208f;
        // Dragging from 621,1104 to 821,804 moves 200 px right and 300 px down, and the planet
        // moves by the same amounts in world units.
        game.Do("drag ScrollTouch 621 1104 821 804");
        Assert.Equal(200f * unit, planet.position.x, 3);
        Assert.Equal(-300f * unit, planet.position.y, 3);
        // A very large drag is held back, so the planet stops 50 px from the screen's bottom-left
        // corner.
        game.Do("drag ScrollTouch 621 1104 -2000 -2000");
        Vector3 corner = Camera.main.WorldToScreenPoint(planet.position);
        Assert.Equal(50f, corner.x, 2);
        Assert.Equal(50f, corner.y, 2);

        // Back during play opens the pause popup.
        game.Do("back");
        Assert.True(game.Shows("mainGameObj/pausePopupObj"));
        game.Do("press UIManager.PauseToGoHome", "wait 1");
        Assert.True(game.Shows("Canvas/mainObj"));
        Assert.False(game.Shows("Canvas/mainGameObj"));
        // Going home ends the game, sets the time scale back to 1 and returns the planet to the
        // origin, and the enemies are gone within three seconds.
        Assert.False(GameManager.Instance.isGameStart);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(Vector3.zero, planet.position);
        game.Do("wait 3");
        Assert.Empty(Enemies());
        // On the main menu, answering no to the quit prompt ends the runner.
        game.Do("back", "dialog no");
        Assert.True(game.Runner.Ended);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SeventyKillsStartTheNextWaveAndOnlyTheBossEndsTheBossWave()
    {
        var game = Play();
        Spawner.dieEnemyCount = 68;
        Kill(Next(game));
        game.Do("wait 0.1");
        // 68 kills plus this one show 69/70 while still in wave 1.
        Assert.True(game.Shows("mainGameObj/waveKillCountText", "69/70"));
        Assert.Equal(1, (int)GameManager.Instance.WaveNum);
        Kill(Next(game));
        game.Do("wait 0.1");
        // The seventieth kill starts wave 2 and resets the count; the boss bar shows wave
        // progress, 0.1 being 2 / 20.
        Assert.Equal(2, (int)GameManager.Instance.WaveNum);
        Assert.True(game.Shows("mainGameObj/waveKillCountText", "0/70"));
        Assert.True(game.Shows("mainGameObj/waveNumText", "2"));
        Assert.Equal(0.1f, ((Image)Scene.GetField(GameManager.Instance.bossFollowBar, "fillImage")).fillAmount, 4);

        EnemyHealth boss = ReachBoss(game);
        // In the boss wave, ordinary kills neither count nor advance the wave; only the boss ends
        // it.
        foreach (EnemyHealth e in Enemies().Where(e => e != boss).Take(3)) Kill(e);
        game.Do("wait 0.1");
        Assert.Equal(20, (int)GameManager.Instance.WaveNum);
        Assert.Equal(0, Spawner.dieEnemyCount);
        Assert.Same(boss, Spawner.uniqueBossEnemyHealth);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void EnemiesReachingThePlanetHurtItByWaveAndModeAndTheBossThriceEveryHalfSecond()
    {
        var game = Play(planetLevel: 99);
        GameManager.Instance.WaveStart();
        GameManager.Instance.WaveStart();
        EnemyHealth enemy = Next(game);
        // Level 99 gives 1080 HP, and two WaveStart calls make it wave 3, where one enemy contact
        // costs 20.
        Assert.Equal(20f, HitBy(game, enemy));
        Assert.True(game.Shows("Planet/hpBarObj/myHpText", "1060/1080"));
        game.Do("wait 0.1");
        // The hit uses up the enemy: it is gone 0.1 s later and not counted as a kill.
        Assert.False(enemy.gameObject.activeSelf);
        Assert.Equal(0, Spawner.dieEnemyCount);

        EnemyHealth boss = ReachBoss(game);
        // The boss costs 315 per hit window, and the same again over half a second, and stays on
        // the field; 315 is three times 105, as the test name puts it.
        Assert.Equal(315f, HitBy(game, boss));
        Assert.Equal(315f, HitBy(game, boss, "wait 0.5"));
        Assert.True(boss.gameObject.activeSelf);
        // The next 4.5 s finish the planet, and losing to the boss shows the how-to-kill-boss
        // popup.
        game.Do("wait 4.5");
        Assert.True(game.Shows("scoreSceneObj/ScoreSceneHowToKillBossPopup"));

        game = Play(mode: 1, bossKilled: true, planetLevel: 21);
        // In infinity mode at planet level 21, the first enemy contact costs 110.
        Assert.Equal(110f, HitBy(game, Next(game)));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void KillsPayCoinsAndScoreDoubledAfterCoinsX2()
    {
        var game = Play();
        EnemyHealth enemy = Next(game);
        enemy.HurtDamage(5);
        // A hit shows its damage as a floating text.
        Assert.True(game.Shows("DamageText(Clone)", "5"));
        Kill(enemy);
        game.Do("wait 0.6");
        // One kill pays 1 coin into the save, scores 10, and adds 1 to the round's coins and 1 to
        // the kill count.
        Assert.Equal(7001m, (decimal)TestGame.Data.coin);
        Assert.Equal(10, (int)PlayerInfo.Instance.score);
        Assert.Equal(1m, PlayerInfo.Instance.roundGetCoin);
        Assert.Equal(1, Spawner.dieEnemyCount);

        // With coins ×2 set, the next kill pays 2: coins reach 7003 and the round 3, while the
        // score still rises by only 10, to 20.
        PlayerInfo.Instance.myData.isBuyCoin2Multi = true;
        Kill(Next(game));
        game.Do("wait 0.6");
        Assert.Equal(7003m, (decimal)TestGame.Data.coin);
        Assert.Equal(3m, PlayerInfo.Instance.roundGetCoin);
        Assert.Equal(20, (int)PlayerInfo.Instance.score);
        Assert.Empty(Engine.Errors);
    }
}
