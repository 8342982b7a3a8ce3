/*
 * Burst turret: every 0.6 s the loop starts a Fire coroutine that sends three pooled
 * ProjectileLaser shots from FireTrans, 0.1 s apart, each carrying the turret's damage. FireStart
 * sets damage from the saved level and buff; FireStop halts the loop and any burst still in
 * progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PercentTurret : PlanetObject {
	public Transform myFireTrans;
	private float fireCoolTime;
	private bool isFire;

	[SerializeField]
	private float firePerSec = 2;

	public override void Awake() {
		base.Awake();

		myFireTrans = transform.FindChild("FireTrans");
		myTurretType = ETURRET.PERCENT;
	}

	private void OnEnable() {
		fireCoolTime = 1 / firePerSec;
	}

	public override void Upgrade() {
		damage += 10;
		++firePerSec;
		SetFirePerSec(firePerSec);
	}

	public void SetFirePerSec(float fireCount) {
		firePerSec = fireCount;
		fireCoolTime = 1 / firePerSec;
	}

	public override void FireStart() {
        int level = (int)PlayerInfo.Instance.myData.percent_Level - 1;
        // Level 3 (index 2) gives 5 + 2 = 7 damage per shot, 21 for a full burst.
        damage = 5 + level;

        if (iHaveBuff) {
            float buffDamagePer = (30 + (((int)(PlayerInfo.Instance.myData.buff_Level) - 1) * 5)) / 100f;
            damage = damage + (damage * buffDamagePer);
        }

		// Fixed cadence: the level affects only damage, and the rate set by Upgrade is replaced
		// here.
		fireCoolTime = 0.6f;
		// Only the loop is restarted, so a burst from the earlier run can still fire its remaining
		// shots.
		StopCoroutine("FireCoroutine");
		StartCoroutine("FireCoroutine");
	}

	public override void FireStop() {
		// Stops every coroutine, so a burst in progress ends as well.
		StopAllCoroutines();
	}

	private IEnumerator FireCoroutine() {
		float totalTime = 0;

		while (true) {
			totalTime += Time.deltaTime;

			if (totalTime >= fireCoolTime) {
				totalTime -= fireCoolTime;
				// Shots go out at 0, 0.1 and 0.2 s, and the burst ends at 0.3 s, inside the 0.6 s
				// cycle, so bursts do not overlap.
				StartCoroutine(Fire());
			}

			yield return null;
		}
	}

	private IEnumerator Fire() {
		GameObject newObj = null;
		WaitForSeconds wait = new WaitForSeconds(0.1f);

		int cnt = 0;
		while(cnt < 3){
			if (ObjectPoolManager.TryGetNextObject("ProjectileLaser", myFireTrans.position, myFireTrans.rotation, out newObj)) {
				AudioManager.Instance.PlaySFX("turret_missile_shoot");

				Projectile projectile = newObj.GetComponent<Projectile>();

				if (projectile) {
					projectile.Fire(myFireTrans.up);
				}

				Attack attack = newObj.GetComponent<Attack>();
				attack.damage = damage;
			}
			// The wait runs even after a pool miss, so a missed shot still uses its 0.1 s slot.
			yield return wait;
			++cnt;
		}
	}
}
