using System.Collections.Generic;
using UnityEngine;

/// <summary>The enemies' prefabs for the spawner, the planet's moon and the preview's dummy enemy.</summary>
public static class Enemies
{
    public static void Build(EnemySpawnManager spawner, Planet planet)
    {
        var kinds = new List<GameObject>();
        for (int i = 0; i < 3; i++) kinds.Add(Enemy("Enemy" + i, "Enemy", 0.6f + 0.1f * i, 20f + 10f * i));
        Prefabs.Set(spawner, "normalEnemySrcs", kinds);
        GameObject mineLayer = Enemy("MineLayer", "Enemy", 0.5f, 30f);
        GameObject mine = GameObject.NewPrefab("EnemyMine");
        mine.tag = "EnemyProjectile";
        mine.layer = Prefabs.EnemyProjectileLayer;
        EnemyMine enemyMine = mine.AddComponent<EnemyMine>();
        Animated(Scene.Child(mine.transform, "Model"));
        mine.AddComponent<CircleCollider2D>().radius = 0.2f;
        GameObject blast = GameObject.NewPrefab("EnemyMineExplosion");
        blast.tag = "EnemyProjectile";
        blast.layer = Prefabs.EnemyProjectileLayer;
        blast.AddComponent<Attack>().damage = 10f;
        Animated(blast);
        blast.AddComponent<AnimOverDestroy>();
        blast.AddComponent<CircleCollider2D>().radius = 0.5f;
        enemyMine.mineExplosionObj = blast;
        Prefabs.Set(mineLayer.GetComponent<Enemy>(), "mineSrc", mine);
        Prefabs.Set(spawner, "mineLayerSrc", mineLayer);
        GameObject boss = Enemy("UniqueBoss", "EnemyBoss", 0.3f, 3000f);
        Prefabs.Set(boss.GetComponent<EnemyHealth>(), "coin", 500);
        Prefabs.Set(boss.GetComponent<EnemyHealth>(), "score", 5000);
        Prefabs.Set(spawner, "uniqueBossSrc", boss);
        GameObject warning = Scene.Child(spawner.transform, "WarningEnemyPattern");
        warning.SetActive(false);
        Animated(warning);
        Prefabs.Set(spawner, "warningPattern", warning.AddComponent<WarningEnemyPattern>());
    }

    static SpriteRenderer Animated(GameObject go)
    {
        go.AddComponent<Animator>();
        return go.AddComponent<SpriteRenderer>();
    }

    /// <summary>An enemy: Enemy, EnemyHealth, a trigger circle and its own body, tagged and on the Enemy layer.</summary>
    static GameObject Enemy(string name, string tag, float speed, float hp)
    {
        GameObject go = GameObject.NewPrefab(name);
        MakeEnemy(go, tag, speed, hp);
        return go;
    }

    static void MakeEnemy(GameObject go, string tag, float speed, float hp)
    {
        go.tag = tag;
        go.layer = Prefabs.EnemyLayer;
        Scene.Child(go.transform, "Model").AddComponent<SpriteRenderer>();
        Prefabs.Set(go.AddComponent<Enemy>(), "speed", speed);
        Prefabs.Set(go.AddComponent<EnemyHealth>(), "baseHp", hp);
        go.AddComponent<CircleCollider2D>().radius = tag == "EnemyBoss" ? 0.8f : 0.25f;
        go.AddComponent<Rigidbody2D>();
    }

    /// <summary>The moon: a child of the planet with its own body, its Attack, a tail and a model.</summary>
    public static Moon BuildMoon(Transform planet)
    {
        GameObject go = Scene.Child(planet, "Moon");
        go.layer = Prefabs.MoonLayer;
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<CircleCollider2D>().radius = 0.2f;
        Moon moon = go.AddComponent<Moon>();
        moon.attack = go.AddComponent<Attack>();
        moon.TailObj = Scene.Child(go.transform, "Tail");
        GameObject model = Scene.Child(go.transform, "Model");
        model.AddComponent<SpriteRenderer>();
        Prefabs.Set(moon, "modelObj", model);
        return moon;
    }

    /// <summary>The preview's dummy: an enemy that walks toward the preview's turret mount.</summary>
    public static Enemy BuildPreviewDummy(Transform preview, Transform mount)
    {
        GameObject go = Scene.Child(preview, "PreviewEnemy");
        go.transform.localPosition = new Vector3(0f, 3f, 0f);
        go.SetActive(false);
        MakeEnemy(go, "Enemy", 0f, 1000f);
        Enemy enemy = go.GetComponent<Enemy>();
        enemy.targetTrans = mount;
        return enemy;
    }
}
