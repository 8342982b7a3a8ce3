/*
 * Fires pooled projectiles from every transform in myFireTrans at a rate and damage that grow with
 * the player's y level. FireStart computes both, applies the buff to damage and restarts
 * FireCoroutine. Each tick past fireCoolTime calls Fire, which spawns one projectile per fire
 * point and sets its Attack damage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class YTurret : PlanetObject

{
    [SerializeField]
    float firePerSec = 2;

    public Transform[] myFireTrans;

    float fireCoolTime = 0.0f;

    bool isFire = false;
    
    public override void Awake()
    {
        base.Awake();
        myTurretType = ETURRET.Y;
    }
    // Use this for initialization
    void OnEnable()
    {
        fireCoolTime = 1.0f / firePerSec;

    }

    public override void Upgrade()
    {

        damage += 10;

        firePerSec += 1;
        SetFirePerSec(firePerSec);
    }

    public void SetFirePerSec(float fireCount)
    {
        firePerSec = fireCount;
        fireCoolTime = 1.0f / firePerSec;
    }

    public override void FireStart()

    {
        int level = (int)PlayerInfo.Instance.myData.y_Level - 1;
        // Example: y_Level 11 gives level 10 and damage 5 + 13 = 18, before the buff.
        damage =  5 + ( level * 1.3f);

        if (iHaveBuff)
        {
            float buffPercent = (30 + ((int)PlayerInfo.Instance.myData.buff_Level - 1) * 5) / 100f;

            damage = damage + (damage * buffPercent);
        }



        // Level 10 gives 2.3 shots per second, an interval of about 0.435 s; the cap of 4 applies
        // from level 67.
        firePerSec = Mathf.Min( 2 + (level *0.03f) , 4);

        SetFirePerSec(firePerSec);


        StopCoroutine("FireCoroutine");
        StartCoroutine("FireCoroutine");
    }
    public override void FireStop()
    {
        StopCoroutine("FireCoroutine");
    }



    IEnumerator FireCoroutine()
    {
        float totalTime = 0.0f;
        while (true)
        {
            totalTime += Time.deltaTime;
            if (totalTime >= fireCoolTime)
            {
                totalTime -= fireCoolTime;
                Fire();
            }
            yield return null;
        }
    }


    void Fire()

    {
        GameObject newObj;

        // Each fire point takes its own pool object and plays its own sound, so two fire points
        // give two shots per tick.
        foreach (Transform trans in myFireTrans)
        {

            if (ObjectPoolManager.TryGetNextObject("Projectile", trans.position, trans.rotation, out newObj))
            {
                AudioManager.Instance.PlaySFX("turret_missile_shoot");
                Projectile projectile = newObj.GetComponent<Projectile>();
                if (projectile)
                {
                    projectile.Fire(trans.up);

                }
                Attack attack =  newObj.GetComponent<Attack>();
                attack.damage = damage;
            }
        }
    }
}
