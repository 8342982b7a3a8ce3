/*
 * Laser turret that damages each enemy inside its trigger: one hit on entry, then repeated hits at
 * damageCountPerSec while the enemy stays. A dictionary keyed by EnemyHealth keeps each enemy's
 * own accumulated time. FireStart sets damage and beam size from the saved level and starts the
 * child LaserObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class Laser : PlanetObject {
	private float intervalTime;
	private LaserObject laserObj;
	public float damageCountPerSec = 5;


	/// <summary>
	/// Maps each enemy that has entered to the time gathered toward its next tick; entries are
	/// added on entry and never removed here.
	/// </summary>
	Dictionary<EnemyHealth, float> enemyHealthSet = new Dictionary<EnemyHealth, float>();
                                                             
	public override void Awake() {
		base.Awake();

		laserObj = GetComponentInChildren<LaserObject>();
		myTurretType = ETURRET.LASER;
	}

	public override void Upgrade() {
		damage += 10;
	}

	public override void FireStart() {
		
		int level = (int)PlayerInfo.Instance.myData.laser_Level - 1;

        // Level 5 (index 4) gives 10 + 4 * 2 = 18 damage.
        damage = 10 + level * 2;

        if (iHaveBuff) {
			float buffDamagePer = (30 + (((int)(PlayerInfo.Instance.myData.buff_Level) - 1) * 5)) / 100f;
			damage = damage + (damage * buffDamagePer);
		}

        // Beam size grows by 1 per level, starting from 25.
        laserObj.laserSize = 25 + level;
        laserObj.LaserStart();
    }

	public override void FireStop() {
		laserObj.LaserStop();
	}

	private void OnTriggerEnter2D(Collider2D col) {
		EnemyHealth enemyHealth = col.GetComponentInChildren<EnemyHealth>();
		if (enemyHealth == null) {
			// Falls back to the parents when no EnemyHealth is found on the collider or below it.
			enemyHealth = col.GetComponentInParent<EnemyHealth>();
		}

		if (enemyHealth != null) {
			enemyHealth.HurtDamage(damage);

			if (!enemyHealthSet.ContainsKey(enemyHealth)) {
				enemyHealthSet.Add(enemyHealth, 0);
			}
		}
	}

	private void OnTriggerStay2D(Collider2D col) {
		// The default of 5 ticks per second gives a 0.2 s interval.
		intervalTime = 1 / damageCountPerSec;

		EnemyHealth enemyHealth = col.GetComponentInChildren<EnemyHealth>();
		if (enemyHealth == null) {
			enemyHealth = col.GetComponentInParent<EnemyHealth>();
		}


		if (enemyHealth != null && enemyHealthSet.ContainsKey(enemyHealth)) {
			// Adds the fixed step because stay callbacks follow the physics step; only enemies
			// recorded on entry are ticked.
			enemyHealthSet[enemyHealth] += Time.fixedDeltaTime;

			if (enemyHealthSet[enemyHealth] >= intervalTime) {
				// Keeps the remainder, so ticks stay on the 0.2 s grid.
				enemyHealthSet[enemyHealth] -= intervalTime;
				enemyHealth.HurtDamage(damage);
			}
		}
	}
}
