/*
 * Runs a charging laser turret. FireStart sets damage from the player's smite level and buff,
 * resets the visuals and restarts CoolTimeCorou, which loops through charging, charge-complete and
 * firing phases. While the laser object is active, OnTriggerEnter2D damages each entering Enemy
 * once per shot, using enemySet, which is cleared on every restart and after each shot. FireStop
 * hides the laser and stops the loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Smite : PlanetObject

{

    public GameObject laserObj;
    public GameObject chargeParticle;
    public GameObject chargeCompleteParticle;
    public GameObject shootParticle;

    public GameObject laserEndObj;

   

    /// <summary>
    /// Seconds charged so far; only CoolTimeCorou advances it, and only while charging.
    /// </summary>
    float totalTime = 0.0f;

    /// <summary>
    /// Enemies already hit by the current shot, so a collider that re-enters the laser is not
    /// damaged twice.
    /// </summary>
    HashSet<Enemy> enemySet = new HashSet<Enemy>();

    public override void Awake()
    {
        base.Awake();

        chargeParticle.SetActive(true);
        shootParticle.SetActive(false);
        laserObj.SetActive(false);

        chargeCompleteParticle.SetActive(false);
        if (laserEndObj)
        {
            laserEndObj.SetActive(false);
        }
        myTurretType = ETURRET.SMITE;
    }

    float coolTime = 1.5f;
    float laserDuration = 0.7f;

    public override void FireStart()
    {

        int level = (int)PlayerInfo.Instance.myData.smite_Level - 1;
        // Example: smite_Level 3 gives level 2 and damage 300; with buff_Level 3 the buff percent
        // is (30 + 10) / 100 = 0.4, which gives 420.
        damage = 100 + (level * 100);

        if (iHaveBuff)
        {
            float buffPercent = (30 + ((int)PlayerInfo.Instance.myData.buff_Level - 1) * 5) / 100f;
          
            damage = damage + (damage * buffPercent) ;
        }


        enemySet.Clear();

        chargeParticle.SetActive(true );
        chargeCompleteParticle.SetActive(false);
        shootParticle.SetActive(false);
        laserObj.SetActive(false);
        if (laserEndObj)
        {
            laserEndObj.SetActive(false);
        }
        totalTime = 0.0f;
        // Stopping by name before starting by name keeps a single loop running when FireStart is
        // called again.
        StopCoroutine("CoolTimeCorou");
        StartCoroutine("CoolTimeCorou");
    }
    public override void FireStop()
    {
        laserObj.SetActive(false);

        if (shootParticle.activeSelf)
        {
            shootParticle.SetActive(false);
        }
        chargeParticle.SetActive(true);
        chargeCompleteParticle.SetActive(false);
        if (laserEndObj)
        {
            laserEndObj.SetActive(false);
        }
        StopCoroutine("CoolTimeCorou");
    }
    public override void Upgrade()
    {
    }

    IEnumerator CoolTimeCorou()
    {
        while (true)
        {
            totalTime += Time.deltaTime;
            if (totalTime >= coolTime)
            {
                chargeParticle.SetActive(false);
                chargeCompleteParticle.SetActive(true);

                // One cycle is 1.5 s of charging, 0.6 s of charge-complete, then 0.6 s with the
                // laser on; the waits do not add to totalTime.
                yield return new WaitForSeconds(0.6f);

                AudioManager.Instance.PlaySFX("turret_laser_shoot");
                laserObj.SetActive(true);
                chargeCompleteParticle.SetActive(false);
                shootParticle.SetActive(true);
                
                yield return new WaitForSeconds(0.6f);

                laserObj.SetActive(false);
                chargeParticle.SetActive(true);


                totalTime = 0;

                enemySet.Clear();
            }
            yield return null;
        }
    }
    private void OnTriggerEnter2D(Collider2D col)
    {
        // The Enemy is searched up the hierarchy first, then down, so the hit collider may sit
        // anywhere in the enemy's hierarchy.
        Enemy target = col.GetComponentInParent<Enemy>();
        if (target == null)
        {
            target = col.GetComponentInChildren<Enemy>();
        }

        if (target != null && enemySet.Contains(target) == false)
        {
            enemySet.Add(target);

            EnemyHealth enemyHealth = col.GetComponentInChildren<EnemyHealth>();

            if (enemyHealth == null)
            {

                enemyHealth = col.GetComponentInParent<EnemyHealth>();
            }

            if (enemyHealth != null)
            {
                enemyHealth.HurtDamage(damage, true);
            }
        }
    }
}
