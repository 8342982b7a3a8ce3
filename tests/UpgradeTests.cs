/*
 * Tests drive the upgrade screen by scripted commands through TestGame.Do and check the scene,
 * UIManager fields and the saved data. Each test builds a TestGame, optionally seeds MySaveData
 * through the prepare delegate, and replays toUpgrade before any assertion. The helpers read state
 * that every test shares: GameManager.Instance.myPlanet, UIManager.Instance fields fetched with
 * Scene.GetField, and the static TestGame.Data. Turrets are placed by converting a chosen angle
 * around the planet into a screen point for a drag command.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UpgradeTests
{
    /// <summary>
    /// This command sequence opens the upgrade screen, and every test replays it after creating or
    /// restarting a game.
    /// </summary>
    static readonly string[] toUpgrade = { "press UIManager.MainToOnceDepth", "wait 1", "press UIManager.SelectMode 0", "wait 1" };

    static Planet MyPlanet { get { return GameManager.Instance.myPlanet; } }

    /// <summary>
    /// Reads a named UIManager field through Scene.GetField, so tests can see fields the manager
    /// does not expose.
    /// </summary>
    static object UI(string field) { return Scene.GetField(UIManager.Instance, field); }

    /// <summary>
    /// Play counts as available only while the play button's enabled flag is set.
    /// </summary>
    static bool PlayOn { get { return ((Button)UI("playButton")).enabled; } }

    /// <summary>Drags card n from the list's foot to a point at this angle (degrees clockwise from up) and distance from the planet's centre.</summary>
    static string Drop(int card, float angle, float distance = 0.4f)
    {
        // Sine feeds x and cosine feeds y, so 0° points straight up and 90° points right. With the
        // default distance, 90° gives an offset of (0.4, 0, 0).
        Vector3 world = MyPlanet.transform.position + new Vector3(Mathf.Sin(angle * Mathf.Deg2Rad), Mathf.Cos(angle * Mathf.Deg2Rad), 0f) * distance;
        Vector3 p = Camera.main.WorldToScreenPoint(world);
        return $"drag ScrollObject#{card} 200 300 {p.x} {p.y}";
    }

    /// <summary>
    /// Gives -1 when no entry holds the type. The Unity bool check on po skips empty or destroyed
    /// entries.
    /// </summary>
    static int Slot(ETURRET type) { return MyPlanet.planetList.FindIndex(po => po && po.myTurretType == type); }

    /// <summary>
    /// The buy button's colour shows whether the card can be bought, as the grey test with a
    /// 400-coin save shows.
    /// </summary>
    static Color CardColor(int card) { return ((Image)Scene.GetField(Runner.Find("ScrollObject#" + card), "buyButtonImage")).color; }

    [Fact]
    public void UpgradeScreenBuysUpgradesPlacesAndPlays()
    {
        var game = new TestGame();
        game.Do(toUpgrade);
        Assert.True(game.Shows("tutorialFirst"));
        game.Do("press UIManager.TutorialChangeFirstToSecond", "press UIManager.TutorialChangeSecondToThird");
        Assert.True(game.Shows("tutorialThird"));
        game.Do("press UIManager.TutorialOff");
        Assert.False(game.Shows("tutorialThird"));
        Assert.False(game.Shows("moonInfo/levelText"));
        Assert.True(game.Shows("Card NORMAL_SINGLE/priceText", "500"));
        Assert.False(PlayOn);

        // Two buy presses take the card from its starting price to Lv. 2.
        game.Do("press ScrollObject#0.OnClickBuy", "wait 1", "press ScrollObject#0.OnClickBuy", "wait 1", "back", "wait 1");
        Assert.Equal(6400m, (decimal)TestGame.Data.coin);
        Assert.True(game.Shows("Card NORMAL_SINGLE/levelText", "Lv. 2") && game.Shows("Card NORMAL_SINGLE/priceText", "200"));
        Assert.Equal(myColor.GetColor(136, 42, 35, 255), CardColor(0));

        // A drop at 0° lands in slot 0, and UpgradePlanet runs afterwards; placing the turret is
        // what enables play.
        game.Do(Drop(0, 0f), "press UIManager.UpgradePlanet");
        Assert.Equal(0, Slot(ETURRET.NORMAL_SINGLE));
        Assert.Equal(ETURRET.NORMAL_SINGLE, TestGame.Data.turrets[0]);
        Assert.True(PlayOn);
        Assert.True(game.Shows("planetInfo/levelText", "Lv. 2") && game.Shows("planetInfo/subText", "110"));

        // After three seconds at least one active Projectile must exist, which shows the placed
        // turret fired.
        game.Do("press UIManager.GameStart", "wait 3");
        Assert.Contains(Engine.Objects(), o => o.activeInHierarchy && o.GetComponent<Projectile>() != null);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PreviewShowsTheTappedTurretFiringAndBackClosesIt()
    {
        // The prepare delegate edits the save before the game starts, here owning the moon, the
        // guided missile and a level 3 laser.
        var game = new TestGame(prepare: (ref MySaveData d) => { d.moon_IsHave = true; d.laser_IsHave = true; d.laser_Level = 3; d.guideSingle_IsHave = true; });
        game.Do(toUpgrade);
        Assert.True(game.Shows("moonInfo/levelText", "Lv. 1") && game.Shows("moonInfo/subText", "30"));
        // Card 3 is the laser card, as the active preview turret checked below confirms. The
        // preview moves the camera to x = 5.
        game.Do("press ScrollObject#3.OnClickPreview", "wait 2");
        PreviewManager preview = UIManager.Instance.previewManager;
        EnemyHealth dummy = preview.previewEnemy.GetComponent<EnemyHealth>();
        Assert.Equal(5f, Camera.main.transform.position.x, 3);
        Assert.True(game.Shows("PreviewManager/levelText", "Lv. 3") && game.Shows("PreviewManager/previewInfoText", "14"));
        Assert.False(game.Shows("moonInfo/levelText"));
        Assert.True(preview.turretList.Single(t => t.gameObject.activeInHierarchy).myTurretType == ETURRET.LASER);
        // The preview dummy losing health confirms the laser actually hit it.
        Assert.True(dummy.hp < dummy.maxHp);

        // An upgrade while the guided missile is held at the fire point puts that missile back in its pool.
        int guided = Enumerable.Range(0, Scene.TurretSources.Count).First(n => (ETURRET)Scene.GetField(Runner.Find("ScrollObject#" + n), "myTurretType") == ETURRET.GUIDED_SINGLE);
        game.Do($"press ScrollObject#{guided}.OnClickPreview", "wait 1.3");
        // Single also asserts that exactly one guided projectile is active at this moment.
        GameObject held = Engine.Objects().Single(o => o.activeInHierarchy && o.GetComponent<ProjectileGuide>() != null);
        game.Do($"press ScrollObject#{guided}.OnClickBuy", "wait 0.3");
        Assert.False(held.activeSelf);

        // Back returns the camera to x = 0, hides the preview and shows the moon info again.
        game.Do("back", "wait 1");
        Assert.Equal(0f, Camera.main.transform.position.x, 3);
        Assert.False(preview.gameObject.activeSelf || UIManager.Instance.IsPreviewOn);
        Assert.True(game.Shows("moonInfo/levelText", "Lv. 1"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LaterVisitsSkipTheTutorialShowTheFirstClearPopupOnceAndTheMoon()
    {
        var game = new TestGame(prepare: (ref MySaveData d) => { d.moon_IsHave = true; });
        game.Do(toUpgrade);
        Assert.False(game.Shows("popupObj"));
        // Clearing the first play and going home makes the next visit skip the tutorial and show
        // the first-clear popup.
        game.Do("back", "wait 1", "press UIManager.FirstPlayClearToGoHome", "wait 1");
        game.Do(toUpgrade);
        Assert.False(game.Shows("tutorialFirst"));
        Assert.True(game.Shows("firstPopup"));
        game.Do("press UIManager.PrepareScenePopupFirstClose", "wait 1");
        Assert.True(game.Shows("secondPopup") && !game.Shows("firstPopup"));
        // Upgrading the moon raises it from Lv. 1 (sub text 30) to Lv. 2 (sub text 40).
        game.Do("press UIManager.UpgradeMoon");
        Assert.True(game.Shows("moonInfo/levelText", "Lv. 2") && game.Shows("moonInfo/subText", "40"));

        // After restarting, the popup stays closed and the moon level carries over from the save.
        game = game.Restart();
        game.Do(toUpgrade);
        Assert.False(game.Shows("tutorialFirst") || game.Shows("popupObj"));
        Assert.True(game.Shows("moonInfo/levelText", "Lv. 2"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BuyIsRefusedWhenCoinsAreShortAndLevelStopsAtMax()
    {
        // 400 coins is below the 500 price of the first card, and laser level 99 is reported as
        // Max.
        var game = new TestGame(prepare: (ref MySaveData d) => { d.coin = 400; d.laser_IsHave = true; d.laser_Level = 99; });
        game.Do(toUpgrade);
        Assert.Equal(myColor.GetColor(64, 57, 56, 255), CardColor(0));
        Assert.True(game.Shows("Card LASER/levelText", "Lv. Max") && game.Shows("Card LASER/priceText", "Max"));

        // Neither buy changes anything: card 0 is unaffordable and card 3 is the maxed laser.
        game.Do("press ScrollObject#0.OnClickBuy", "press ScrollObject#3.OnClickBuy", "wait 1");
        Assert.Equal(400m, (decimal)TestGame.Data.coin);
        Assert.False(TestGame.Data.normalSingle_IsHave);
        Assert.Equal(99, (int)TestGame.Data.laser_Level);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DropPointPicksTheSlotClockwiseFromUpAsThePlanetLaysThemOut()
    {
        var game = new TestGame(prepare: (ref MySaveData d) => { d.normalSingle_IsHave = true; });
        game.Do(toUpgrade);
        // Slots are 45° apart. A drop 20° past a slot's direction still picks that slot; for
        // example, slot 2 is dropped at 110° and sits at 90°.
        for (int slot = 0; slot < 8; slot++)
        {
            game.Do(Drop(0, slot * 45f + 20f));
            Assert.Equal(slot, Slot(ETURRET.NORMAL_SINGLE));
            Vector3 dir = new Vector3(Mathf.Sin(slot * 45f * Mathf.Deg2Rad), Mathf.Cos(slot * 45f * Mathf.Deg2Rad), 0f);
            Assert.True(Vector3.Angle(MyPlanet.planetList[slot].transform.position - MyPlanet.transform.position, dir) < 1f);
        }
        // A drop three units away misses the planet, so the turret stays in slot 7 from the last
        // loop pass.
        game.Do(Drop(0, 0f, 3f));
        Assert.Equal(7, Slot(ETURRET.NORMAL_SINGLE));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SameTypeMovesAnotherReplacesAndPlayNeedsAPlacedTurret()
    {
        var game = new TestGame(prepare: (ref MySaveData d) => { d.normalSingle_IsHave = true; d.laser_IsHave = true; });
        game.Do(toUpgrade);
        // Dropping card 1 places nothing, so play stays off.
        game.Do(Drop(1, 0f));
        Assert.False(PlayOn);
        Assert.Equal(0, MyPlanet.GetTurretObjectCount());

        game.Do(Drop(0, 0f));
        Assert.True(PlayOn);
        // The NORMAL_SINGLE turret moves to 90°, card 3 takes 180°, then NORMAL_SINGLE replaces it
        // there. That leaves one turret, saved at index 4 (180 / 45).
        game.Do(Drop(0, 90f), Drop(3, 180f), Drop(0, 180f));
        Assert.Single(MyPlanet.weaponTrans.GetComponentsInChildren<PlanetObject>());
        Assert.Equal(new[] { ETURRET.NONE, ETURRET.NONE, ETURRET.NONE, ETURRET.NONE, ETURRET.NORMAL_SINGLE, ETURRET.NONE, ETURRET.NONE, ETURRET.NONE }, TestGame.Data.turrets);

        // The restarted game rebuilds the saved layout, so slot 4 holds the turret and play is
        // available at once.
        game.Restart();
        Assert.Equal(4, Slot(ETURRET.NORMAL_SINGLE));
        Assert.True(PlayOn);
        Assert.Empty(Engine.Errors);
    }
}
