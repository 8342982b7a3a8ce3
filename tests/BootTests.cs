/*
 * Checks the save made on a first start: 7000 coins, level 1 gun and planet, sound and music on,
 * and eight empty turret slots. It then checks that coins, a placed turret and a skin saved with
 * SaveData come back after Restart.
 */
using System.Linq;
using Xunit;

public class BootTests
{
    [Fact]
    public void FirstStartMakesTheDefaultSaveAndTheNextStartLoadsIt()
    {
        var game = new TestGame();
        MySaveData data = TestGame.Data;
        Assert.Equal(7000m, (decimal)data.coin);
        Assert.Equal(1, (int)data.normalSingle_Level);
        Assert.Equal(1, (int)data.planet_Level);
        Assert.True(data.isSoundOn && data.isMusicOn);
        Assert.Equal(8, data.turrets.Length);
        Assert.All(data.turrets, t => Assert.Equal(ETURRET.NONE, t));
        Assert.True(game.Shows("Canvas/mainObj"));

        PlayerInfo.Instance.AddCoin(500);
        game.Do("wait 0.6");
        data.turrets[2] = ETURRET.NORMAL_SINGLE;
        PlayerInfo.Instance.myData.mySkin = EPlanetSkin.SKIN2;
        PlayerInfo.Instance.SaveData();

        var next = game.Restart();
        data = TestGame.Data;
        // 7000 from the first start plus the 500 added gives 7500.
        Assert.Equal(7500m, (decimal)data.coin);
        Assert.Equal(ETURRET.NORMAL_SINGLE, data.turrets[2]);
        Assert.Equal(EPlanetSkin.SKIN2, data.mySkin);
        // The loaded slot is applied to the planet's turret slot 2, not only kept in the data.
        Assert.Equal(ETURRET.NORMAL_SINGLE, GameManager.Instance.myPlanet.planetList[2].myTurretType);
        Assert.True(next.Shows("Canvas/mainObj"));
        Assert.Empty(UnityEngine.Engine.Errors);
    }
}
