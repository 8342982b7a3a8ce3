/*
 * Piercing-shot turret: FireStart sets damage and rate from the saved level and buff, and the loop
 * fires one pooled ProjectilePass from FireTrans per cooldown, playing its sound after the shot is
 * set up. The class does not override Upgrade, so the base class's empty version applies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PassTurret : PlanetObject {
	private Transform myFireTrans;
	private float fireCoolTime;
	private bool isFire;

	[SerializeField]
	private float firePerSec = 2;

	public override void Awake() {
		base.Awake();

		myFireTrans = transform.FindChild("FireTrans");
		myTurretType = ETURRET.PASS;
	}

	private void OnEnable() {
		fireCoolTime = 1 / firePerSec;
	}

	public void SetFirePerSec(float fireCount) {
		firePerSec = fireCount;
		fireCoolTime = 1 / firePerSec;
	}

	public override void FireStart() {
		int level = (int)PlayerInfo.Instance.myData.pass_Level - 1;
        // Level 5 (index 4) gives 10 + 4 * 2 = 18 damage.
        damage = 10 + level * 2;

        if (iHaveBuff) {
            float buffDamagePer = (30 + (((int)(PlayerInfo.Instance.myData.buff_Level) - 1) * 5)) / 100f;
            damage = damage + (damage * buffDamagePer);
        }

        // The rate is 1 plus 0.05 per level, set through SetFirePerSec so the cooldown follows it.
        SetFirePerSec(Mathf.Min(1 + level * 0.05f));
		// Mathf.Min with a single value returns that value, so the rate above has no cap: index 20
		// gives 2 shots per second, a 0.5 s cooldown. Restarting by name keeps a single loop
		// running.
		StopCoroutine("FireCoroutine");
		StartCoroutine("FireCoroutine");
	}

	public override void FireStop() {
		StopCoroutine("FireCoroutine");
	}

	private IEnumerator FireCoroutine() {
		float totalTime = 0;

		while (true) {
			totalTime += Time.deltaTime;

			// Uses the cooldown last set by SetFirePerSec: 1 s at level 1.
			if (totalTime >= fireCoolTime) {
				// Overshoot carries into the next interval, so the average rate holds.
				totalTime -= fireCoolTime;
				Fire();
			}

			yield return null;
		}
	}

	private void Fire() {
		GameObject newObj = null;

		if (ObjectPoolManager.TryGetNextObject("ProjectilePass", myFireTrans.position, myFireTrans.rotation, out newObj)) {
			ProjectilePass projectile = newObj.GetComponent<ProjectilePass>();

			// Without a ProjectilePass, the launch is skipped, but the damage is still set and the
			// sound still plays.
			if (projectile) {
				projectile.Fire(myFireTrans.up);
			}

			Attack attack = newObj.GetComponent<Attack>();
			attack.damage = damage;

			AudioManager.Instance.PlaySFX("turret_shoot_ghost");
		}
	}
}
