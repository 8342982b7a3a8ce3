using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

/// <summary>
/// The turrets in a game from the host's start (job 8), and the engine-level checks of a gun's
/// pooled shots and of the player's mine.
/// </summary>
public class TurretTests
{
    /// <summary>
    /// A normal game from the host's start with these turrets from slot 0 (NONE leaves a slot
    /// empty), every turret at this level, a sturdy planet, the boss's intro already seen, and
    /// the enemies spawning 4 units out instead of past the view's corners. Returns when the
    /// turrets start firing.
    /// </summary>
    static TestGame Play(int level, params ETURRET[] slots)
    {
        var game = new TestGame(prepare: (ref MySaveData d) =>
        {
            object data = d;
            foreach (FieldInfo f in typeof(MySaveData).GetFields())
                if (f.Name.EndsWith("_Level")) f.SetValue(data, (ObscuredInt)(f.Name == "planet_Level" ? 100 : level));
            d = (MySaveData)data;
            slots.CopyTo(d.turrets, 0);
            PlayerInfo.Instance.FirstPlayOver();
        });
        game.Do("press UIManager.MainToOnceDepth", "press UIManager.SelectMode 0", "wait 1", "press UIManager.GameStart");
        Prefabs.Set(EnemySpawnManager.Instance, "spawnMargin", -13f);
        Until(game, 2f, () => GameManager.Instance.myPlanet.hpBarObj.activeSelf);
        return game;
    }

    /// <summary>Plays frames until done says so (asked after each frame) or seconds pass.</summary>
    static bool Until(TestGame game, float seconds, Func<bool> done)
    {
        for (float t = 0f; t < seconds; t += Runner.FrameTime)
        {
            game.Runner.Frame();
            if (done()) return true;
        }
        return false;
    }

    /// <summary>A private serialized field of the scene's objects.</summary>
    static T Field<T>(object o, string name) { return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o); }

    static List<GameObject> Live(string name) { return Engine.Objects().FindAll(o => o.activeInHierarchy && o.name == name); }

    static List<Enemy> Enemies() { return Engine.Objects().Where(o => o.activeInHierarchy && o.CompareTag("Enemy")).Select(o => o.GetComponent<Enemy>()).ToList(); }

    /// <summary>The damage numbers on the screen.</summary>
    static IEnumerable<string> DamageNumbers(TestGame game)
    {
        return game.Show().Where(l => l.Contains("/DamageText(Clone): ")).Select(l => l.Substring(l.LastIndexOf(": ") + 2));
    }

    static float Step(Enemy e, Vector3 from) { return (e.transform.position - from).magnitude; }

    /// <summary>How far the enemy goes in one frame.</summary>
    static float Step(TestGame game, Enemy e)
    {
        Vector3 from = e.transform.position;
        game.Runner.Frame();
        return Step(e, from);
    }

    const float Walk = 0.6f / 45f;

    /// <summary>The turrets whose code only moves enemies: slow zones, the pull, the shockwave.</summary>
    static readonly ETURRET[] movers = { ETURRET.CROWDCONTROL, ETURRET.ICEROAD, ETURRET.GRAVITY, ETURRET.AIRBOMB };

    public static IEnumerable<object[]> Alone()
    {
        return Scene.TurretSources.Values.Except(new[] { ETURRET.DRILL, ETURRET.GUIDED_MULTIPLE, ETURRET.FLYTRAP, ETURRET.BUFF, ETURRET.ALLKILL })
            .Select(t => new object[] { t });
    }

    [Theory]
    [MemberData(nameof(Alone))]
    public void EachTurretAloneOnThePlanetHurtsOrMovesTheEnemies(ETURRET type)
    {
        var game = Play(1, type);
        var last = new Dictionary<Enemy, Vector3>();
        bool moved = false;
        bool acted = Until(game, 16f, () =>
        {
            // Away from the planet, a walking enemy goes 0.6 a second straight in.
            foreach (Enemy e in Enemies())
            {
                if (last.TryGetValue(e, out Vector3 p) && p.magnitude > 1f && e.transform.position.magnitude > 1f && Math.Abs(Step(e, p) - Walk) > 0.004f) moved = true;
                last[e] = e.transform.position;
            }
            return movers.Contains(type) ? moved : DamageNumbers(game).Any();
        });
        Assert.True(acted, type + " did nothing to the enemies");
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DamageRateAndTimesFollowTheLevel()
    {
        // Level 5: the numbers that pop up on the enemies are each turret's formula.
        var groups = new[]
        {
            new Dictionary<ETURRET, string> { { ETURRET.NORMAL_SINGLE, "14" }, { ETURRET.AIRDOT, "50" }, { ETURRET.LASER, "18" },
                { ETURRET.SHOVE, "30" }, { ETURRET.GUIDED_SINGLE, "60" }, { ETURRET.SMITE, "500" }, { ETURRET.MINE, "440" }, { ETURRET.FLAMETHROWER, "80" } },
            new Dictionary<ETURRET, string> { { ETURRET.SPLASH, "18" }, { ETURRET.Y, "10" }, { ETURRET.PERCENT, "9" }, { ETURRET.AIREXPLOSION, "50" },
                { ETURRET.ROTATELASER, "380" }, { ETURRET.BOOMERANG, "240" }, { ETURRET.FIREWORK, "330" }, { ETURRET.NORMAL_MULTIPLE, "7" } },
        };
        foreach (var group in groups)
        {
            var game = Play(5, group.Keys.ToArray());
            // Sturdy enemies, so that every turret gets its turn before the others kill them.
            foreach (GameObject src in Field<List<GameObject>>(EnemySpawnManager.Instance, "normalEnemySrcs"))
                Prefabs.Set(src.GetComponent<EnemyHealth>(), "baseHp", 1e5f);
            var seen = new HashSet<string>();
            Until(game, 12f, () => { seen.UnionWith(DamageNumbers(game)); return group.Values.All(seen.Contains); });
            Assert.DoesNotContain(group, kv => !seen.Contains(kv.Value));
        }

        // Level 11: three barrels 2.3 times a second, an ice road every 2 s, a crowd-control pulse
        // every 4.75 s, a gravity field that lasts 6.5 s.
        var timed = Play(11, ETURRET.NORMAL_MULTIPLE, ETURRET.NONE, ETURRET.ICEROAD, ETURRET.NONE, ETURRET.CROWDCONTROL, ETURRET.NONE, ETURRET.GRAVITY);
        var first = new Dictionary<GameObject, float>();
        var gone = new Dictionary<GameObject, float>();
        var shots = new List<GameObject>();
        int fired = 0;
        float time = 0f;
        Until(timed, 12.5f, () =>
        {
            time += Runner.FrameTime;
            List<GameObject> now = Engine.Objects().FindAll(o => o.activeInHierarchy && o.name.EndsWith("(Clone)"));
            foreach (GameObject o in now) if (!first.ContainsKey(o)) first[o] = time;
            foreach (GameObject o in first.Keys) if (!now.Contains(o) && !gone.ContainsKey(o)) gone[o] = time;
            List<GameObject> small = now.FindAll(o => o.name == "ProjectileSmall(Clone)");
            fired += small.Count(o => !shots.Contains(o));
            shots = small;
            return false;
        });
        Func<string, List<float>> ups = name => first.Where(kv => kv.Key.name == name).Select(kv => kv.Value).OrderBy(t => t).ToList();
        Assert.InRange(fired, 3 * 28, 3 * 29);
        List<float> roads = ups("IceRoad(Clone)"), pulses = ups("Emp(Clone)");
        Assert.InRange(roads[1] - roads[0], 1.97f, 2.03f);
        Assert.InRange(pulses[1] - pulses[0], 4.72f, 4.78f);
        GameObject field = first.Keys.First(o => o.name == "Gravity(Clone)");
        Assert.InRange(gone[field] - first[field], 6.47f, 6.53f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheBuffRaisesOnlyItsTwoNeighboursDamage()
    {
        // Buff level 3 adds 40%: the guns beside it (slots 1 and 7) hit harder, the laser two
        // slots off does not.
        var game = Play(3, ETURRET.BUFF, ETURRET.NORMAL_SINGLE, ETURRET.NONE, ETURRET.LASER, ETURRET.NONE, ETURRET.NONE, ETURRET.NONE, ETURRET.SPLASH);
        List<PlanetObject> ring = GameManager.Instance.myPlanet.planetList;
        Assert.Equal(new[] { 16.8f, 14f, 19.6f }, new[] { ring[1].damage, ring[3].damage, ring[7].damage }.Select(d => (float)Math.Round(d, 3)));
        var seen = new HashSet<string>();
        Assert.True(Until(game, 8f, () => { seen.UnionWith(DamageNumbers(game)); return seen.IsSupersetOf(new[] { "17", "14", "20" }); }));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AllKillKillsEveryEnemyButTheBossAfterItsDelay()
    {
        var game = Play(1, ETURRET.ALLKILL);
        GameObject boss = EnemySpawnManager.Instance.GetObject(Field<GameObject>(EnemySpawnManager.Instance, "uniqueBossSrc"), new Vector3(0f, 6f, 0f));
        EnemyHealth bossHealth = boss.GetComponent<EnemyHealth>();
        Assert.True(Until(game, 31f, () => Engine.Objects().Exists(o => o.activeInHierarchy && o.GetComponent<ALLKILL>() != null)));
        game.Runner.Frame();
        List<Enemy> doomed = Enemies().FindAll(e => !e.collider2D.enabled);
        Assert.NotEmpty(doomed);
        int kills = EnemySpawnManager.Instance.dieEnemyCount, score = PlayerInfo.Instance.score;
        Vector3 at = doomed[0].transform.position;
        game.Do("wait 0.6");
        Assert.All(doomed, e => Assert.True(e.gameObject.activeSelf));
        Assert.Equal(at, doomed[0].transform.position);
        game.Do("wait 0.3");
        Assert.All(doomed, e => Assert.False(e.gameObject.activeSelf));
        Assert.Equal(kills + doomed.Count, EnemySpawnManager.Instance.dieEnemyCount);
        Assert.Equal(score + 10 * doomed.Count, (int)PlayerInfo.Instance.score);
        Assert.True(boss.activeSelf && bossHealth.hp == bossHealth.maxHp && boss.GetComponent<Enemy>().collider2D.enabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheSlowZoneSlowsWhileInsideAndReleasesOnLeavingOrWhenItFades()
    {
        var game = Play(1, ETURRET.ICEROAD);
        Assert.True(Until(game, 4f, () => Live("IceRoad(Clone)").Count > 0));
        Transform road = Live("IceRoad(Clone)")[0].transform;
        Enemy enemy = Enemies()[0];
        enemy.transform.position = road.position + road.up * 2f;
        game.Runner.Frame();
        Assert.Equal(0.2f * Walk, Step(game, enemy), 4);
        enemy.transform.position += road.right;
        game.Runner.Frame();
        Assert.Equal(Walk, Step(game, enemy), 4);
        enemy.transform.position -= road.right;
        game.Do("wait 3.5");
        Assert.Equal(0.2f * Walk, Step(game, enemy), 4);
        game.Do("wait 0.5");
        Assert.True(road.gameObject.activeInHierarchy);
        Assert.Equal(Walk, Step(game, enemy), 4);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheGravityFieldPullsEnemiesToItsCentreEverySecondUntilItEnds()
    {
        var game = Play(1, ETURRET.GRAVITY);
        Assert.True(Until(game, 6f, () => Live("Gravity(Clone)").Count > 0));
        Vector3 centre = Live("Gravity(Clone)")[0].transform.position;
        Enemy enemy = Enemies()[0];
        enemy.transform.position = centre + new Vector3(1.5f, 0f, 0f);
        game.Runner.Frame();
        Assert.True(Step(enemy, centre) < 0.05f);
        game.Do("wait 0.8");
        Assert.True(Step(enemy, centre) > 0.4f);
        game.Do("wait 0.25");
        Assert.True(Step(enemy, centre) < 0.1f);
        game.Do("wait 3");
        Assert.Empty(Live("Gravity(Clone)"));
        game.Do("wait 1");
        Assert.True(Step(enemy, centre) > 0.5f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ThePlateAndTheShockwaveShoveEnemiesAway()
    {
        // The plate pushes what it hits 1.5 further from the planet.
        var game = Play(1, ETURRET.SHOVE);
        Enemy hit = null;
        var before = new Dictionary<Enemy, float>();
        Assert.True(Until(game, 8f, () =>
        {
            hit = Enemies().Find(e => e.GetComponent<EnemyHealth>().hp < e.GetComponent<EnemyHealth>().maxHp);
            if (hit == null) Enemies().ForEach(e => before[e] = e.transform.position.magnitude);
            return hit != null;
        }));
        game.Do("wait 0.37");
        Assert.Equal(before[hit] + 1.5f, hit.transform.position.magnitude, 3);
        // The game ending while the plate is out puts the plate back with its collider off.
        var shove = (Shove)GameManager.Instance.myPlanet.planetList[0];
        Assert.True(Until(game, 3f, () => shove.plateCol.enabled));
        Engine.Send(GameManager.Instance.myPlanet, "Die");
        Assert.False(shove.plateCol.enabled);

        // The shockwave (every 8 s at level 15) throws every enemy within its reach to 11 from its centre.
        game = Play(15, ETURRET.AIRBOMB);
        Assert.True(Until(game, 9f, () => Live("AirBombObj(Clone)").Count > 0));
        Vector3 centre = Live("AirBombObj(Clone)")[0].transform.position;
        List<Enemy> near = Enemies().FindAll(e => Step(e, centre) < 6f);
        Assert.NotEmpty(near);
        game.Do("wait 0.35");
        Assert.All(near, e => Assert.InRange(Step(e, centre), 10.9f, 11.05f));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AGunsPooledShotsFlyAlongItsFirePointAndGoBackToThePoolOnAHit()
    {
        var game = new TestGame().Runner;
        GameObject gun = UnityEngine.Object.Instantiate(GameManager.Instance.myPlanet.normalSingleSrc, new Vector3(3f, -2f, 0f), Quaternion.Euler(0f, 0f, 30f));
        Transform fire = gun.transform.FindChild("FireTrans");
        gun.GetComponent<NormalSingle>().FireStart();
        game.Wait(1f);
        List<GameObject> shots = Live("Projectile(Clone)");
        Assert.NotEmpty(shots);
        List<Vector3> at = shots.ConvertAll(s => s.transform.position);
        game.Frame();
        for (int i = 0; i < shots.Count; i++)
        {
            Assert.Equal("Projectile", shots[i].transform.parent.name);
            Assert.True((shots[i].transform.position - at[i] - fire.up * (4f / 45f)).magnitude < 1e-4f);
        }

        // A body on a layer that does not meet the shots' lets them through; one on the enemies' layer stops them.
        GameObject Blocker(string layer)
        {
            var go = new GameObject(layer);
            go.layer = LayerMask.NameToLayer(layer);
            go.transform.position = shots[0].transform.position + fire.up * 0.5f;
            go.AddComponent<CircleCollider2D>().radius = 0.2f;
            go.AddComponent<Rigidbody2D>();
            return go;
        }
        Blocker("Turret");
        game.Wait(0.2f);
        Assert.True(shots[0].activeSelf);
        Blocker("Enemy");
        game.Wait(0.2f);
        Assert.False(shots[0].activeSelf);

        // A timed shot put back early and fired again keeps to its new timer, not the old one.
        Assert.True(ObjectPoolManager.TryGetNextObject("ProjectileAirDot", Vector3.zero, Quaternion.identity, out GameObject dot));
        dot.GetComponent<ProjectileAirDot>().Fire(Vector3.up, 0.5f);
        game.Wait(0.3f);
        dot.SetActive(false);
        Assert.True(ObjectPoolManager.TryGetNextObject("ProjectileAirDot", Vector3.zero, Quaternion.identity, out GameObject again));
        Assert.Same(dot, again);
        dot.GetComponent<ProjectileAirDot>().Fire(Vector3.up, 0.5f);
        game.Wait(0.3f);
        Assert.True(dot.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void APlayerMineIsThrownThenArms()
    {
        var game = new TestGame().Runner;
        Assert.True(ObjectPoolManager.TryGetNextObject("Mine", new Vector3(1f, 1f, 0f), Quaternion.identity, out GameObject obj));
        Collider2D collider = obj.GetComponent<Collider2D>();
        obj.GetComponent<Mine>().Fire(new Vector3(0.6f, -0.8f, 0f));
        // 0.5 s is the 23rd frame; the collider arms 0.2 s (9 frames) later.
        game.Wait(11 / 45f);
        Assert.InRange((obj.transform.position - new Vector3(2.32f, -0.76f, 0f)).magnitude, 0.05f, 1f);
        game.Wait(11 / 45f);
        Assert.False(collider.enabled);
        game.Frame();
        Assert.True((obj.transform.position - new Vector3(2.32f, -0.76f, 0f)).magnitude < 1e-4f);
        game.Wait(8 / 45f);
        Assert.False(collider.enabled);
        game.Frame();
        Assert.True(collider.enabled);
        Assert.Empty(Engine.Errors);
    }
}
