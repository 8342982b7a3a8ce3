/*
 * Multi-barrel turret: each cooldown, Fire takes one pooled small projectile per transform in
 * myFireTrans and fires it along that barrel's up axis with the turret's damage. FireStart derives
 * damage and rate from the saved level and buff, then restarts the timing loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NormalMultiple : PlanetObject {
	public Transform[] myFireTrans;
	private float fireCoolTime;
	private bool isFire;

	[SerializeField]
	private float firePerSec = 2;

	public override void Awake() {
		base.Awake();

		myTurretType = ETURRET.NORMAL_MULTIPLE;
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
        int level = (int)PlayerInfo.Instance.myData.normalMultiple_Level - 1;
        // Level 4 (index 3) gives 3 + 3 = 6 damage per shot.
        damage = 3 + level;

        if (iHaveBuff) {
            float buffDamagePer = (30 + (((int)(PlayerInfo.Instance.myData.buff_Level) - 1) * 5)) / 100f;
            damage = damage + (damage * buffDamagePer);
        }

        // 2 shots per second plus 0.03 per level, capped at 4: index 66 gives 3.98, and the cap
        // applies from index 67, which is saved level 68.
        firePerSec = Mathf.Min(2 + level * 0.03f, 4);
		SetFirePerSec(firePerSec);
		// Restarting by name keeps a single loop, which times from zero again.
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
				totalTime -= fireCoolTime;
				Fire();
			}

			yield return null;
		}
	}

	private void Fire() {
		GameObject newObj = null;

		// A pool miss skips only that barrel; the other barrels still fire.
		foreach (Transform trans in myFireTrans) {
			if (ObjectPoolManager.TryGetNextObject("ProjectileSmall", trans.position, trans.rotation, out newObj)) {
				AudioManager.Instance.PlaySFX("turret_missile_shoot");

				Projectile projectile = newObj.GetComponent<Projectile>();

				if (projectile) {
					projectile.Fire(trans.up);
				}

				Attack attack = newObj.GetComponent<Attack>();
				// The damage is copied onto the shot in the same call as the launch.
				attack.damage = damage;
			}
		}
	}
}
