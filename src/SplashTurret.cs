/*
 * Fires pooled splash projectiles at a steady rate between FireStart and FireStop. FireStart sets
 * damage from the player's splash level plus the buff and restarts FireCoroutine, which calls Fire
 * each time accumulated frame time passes fireCoolTime. Fire launches one projectile from the
 * FireTrans child and gives it the damage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SplashTurret : PlanetObject

{
    [SerializeField]
    float firePerSec = 2;

    Transform myFireTrans;

    float fireCoolTime = 0.0f;

    bool isFire = false;

    public override void Awake()
    {
        base.Awake();
        myFireTrans = transform.FindChild("FireTrans");
        myTurretType = ETURRET.SPLASH;
    }
    // Use this for initialization
    void OnEnable()
    {
        // Interval between shots in seconds; the default 2 shots per second gives 0.5.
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
        int level = (int)PlayerInfo.Instance.myData.splash_Level - 1;
        // Example: splash_Level 4 gives level 3 and damage 16, before the buff.
        damage = 10 + (level * 2);

        if(iHaveBuff)
        {
            float buffPercent = (30 + ((int)PlayerInfo.Instance.myData.buff_Level - 1) * 5) / 100f;

            damage = damage + (damage * buffPercent);
        }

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
                // Subtracting instead of zeroing keeps the overshoot, so with a 0.5 s interval a
                // frame that reaches 0.52 carries 0.02 into the next shot; at most one shot fires
                // per frame.
                totalTime -= fireCoolTime;
                Fire();
            }
            yield return null;
        }
    }


    void Fire()

    {
        GameObject newObj;

        if (ObjectPoolManager.TryGetNextObject("ProjectileSplash", myFireTrans.position, myFireTrans.rotation, out newObj))
        {

            AudioManager.Instance.PlaySFX("turret_missile_shoot");
            ProjectileSplash projectile = newObj.GetComponent<ProjectileSplash>();
            if (projectile)
            {
                projectile.Fire(myFireTrans.up);
                projectile.damage = damage;
            }

        }
    }
}
