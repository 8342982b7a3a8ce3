/*
 * Single-barrel turret that fires one pooled projectile from FireTrans per cooldown, with damage
 * and rate taken from the saved level and an optional buff at FireStart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NormalSingle : PlanetObject {
	private Transform myFireTrans;
	private float fireCoolTime;
	private bool isFire;

	[SerializeField]
	private float firePerSec = 2;

	public override void Awake() {
		base.Awake();

		myFireTrans = transform.FindChild("FireTrans");
		myTurretType = ETURRET.NORMAL_SINGLE;
	}

	private void OnEnable() {
		fireCoolTime = 1 / firePerSec;
	}

	public override void Upgrade() {
		damage += 10;
		// Raises the rate by one shot per second; SetFirePerSec then rebuilds the cooldown.
		++firePerSec;
		SetFirePerSec(firePerSec);
	}

	public void SetFirePerSec(float fireCount) {
		firePerSec = fireCount;
		fireCoolTime = 1 / firePerSec;
	}

	public override void FireStart() {
        int level = (int)PlayerInfo.Instance.myData.normalSingle_Level - 1;
        // Level 6 (index 5) gives 10 + 5 = 15; buff level 2 adds 35% for 20.25.
        damage = 10 + level;

        if (iHaveBuff) {
            float buffDamagePer = (30 + (((int)(PlayerInfo.Instance.myData.buff_Level) - 1) * 5)) / 100f;
            damage = damage + (damage * buffDamagePer);
        }

        // 2 shots per second plus 0.05 per level, capped at 5 from index 60 (saved level 61);
        // index 20 gives 3 shots, a cooldown of about 0.333 s.
        firePerSec = Mathf.Min(2 + level * 0.05f, 5);
        SetFirePerSec(firePerSec);
		// Stopping by name first keeps repeated FireStart calls from stacking loops; the new loop
		// times from zero.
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

		if (ObjectPoolManager.TryGetNextObject("Projectile", myFireTrans.position, myFireTrans.rotation, out newObj)) {
			AudioManager.Instance.PlaySFX("turret_missile_shoot");

			Projectile projectile = newObj.GetComponent<Projectile>();

			// Launches only if the pooled object has a Projectile; the damage is set either way.
			if (projectile) {
				projectile.Fire(myFireTrans.up);
			}

			Attack attack = newObj.GetComponent<Attack>();
			attack.damage = damage;
		}
	}
}
