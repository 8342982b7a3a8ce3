/*
 * Turret that fires pooled ProjectileAirExplo projectiles along FireTrans's up direction.
 * FireStart derives damage and fire rate from the player's stored levels. FireCoroutine adds frame
 * time and fires each time the interval is reached, keeping the leftover. The projectile gets 0.5
 * as its second argument in preview and 0.9 otherwise.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AirExploTurret : PlanetObject {
	Transform myFireTrans;
	float fireCoolTime;
	bool isFire = false;
	[SerializeField]float firePerSec = 2f;

	public override void Awake () {
		base.Awake ();
		myFireTrans = transform.FindChild ("FireTrans");
		myTurretType = ETURRET.AIREXPLOSION;
	}

	void OnEnable () {
		// This interval holds only until FireStart replaces it through SetFirePerSec.
		fireCoolTime = 4f;
	}
	
	public void SetFirePerSec (float fireCount) {
		firePerSec = fireCount;
		fireCoolTime = 1f / firePerSec;
	}

	public override void FireStart () {
		int level = (int)PlayerInfo.Instance.myData.airExplo_Level - 1;
		damage = 10 + level * 10;
		if (iHaveBuff) {
			float percent = (30 + ((int)PlayerInfo.Instance.myData.buff_Level - 1) * 5) / 100f;
			damage = damage + (damage * percent);
		}
		// The rate rises 0.1 shots per second per level from 1 and is capped at 2: index 5 gives
		// 1.5 per second, an interval of about 0.67 s.
		SetFirePerSec (Mathf.Min (1f + level * 0.1f, 2));
		StopCoroutine ("FireCoroutine");
		StartCoroutine ("FireCoroutine");
	}

	public override void FireStop () {
		StopCoroutine ("FireCoroutine");
	}

	IEnumerator FireCoroutine () {
		float totalTime = 0f;
		while (true) {
			totalTime += Time.deltaTime;
			if (totalTime >= fireCoolTime) {
				totalTime -= fireCoolTime;
				Fire ();
			}
			yield return null;
		}
	}

	void Fire () {
		GameObject newObj = null;
		if (ObjectPoolManager.TryGetNextObject ("ProjectileAirExplo", myFireTrans.position, myFireTrans.rotation, out newObj)) {
			ProjectileAirExplo proj = newObj.GetComponent<ProjectileAirExplo> ();
			if (proj) {
				proj.damage = damage;
				if (UIManager.Instance.IsPreviewOn) {
					proj.Fire (myFireTrans.up, 0.5f);
				} else {
					proj.Fire (myFireTrans.up, 0.9f);
				}
			}
		}
	}
}
