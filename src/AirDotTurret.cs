/*
 * Turret that fires pooled ProjectileAirDot projectiles along FireTrans's up direction every
 * fireCoolTime seconds, handing each one its damage and duration. OnEnable sets the interval to 4
 * seconds. FireStart recomputes damage and duration from the player's stored levels and restarts
 * FireCoroutine.
 */
using UnityEngine;
using System.Collections;

public class AirDotTurret : PlanetObject {
	Transform myFireTrans;
	float fireCoolTime;
	bool isFire = false;
	[SerializeField]float firePerSec = 2f;

	float durationTime = 3f;

	public override void Awake () {
		base.Awake ();
		myFireTrans = transform.FindChild ("FireTrans");
		myTurretType = ETURRET.AIRDOT;
	}

	void OnEnable () {
		fireCoolTime = 4f;
	}
	
	public void SetFirePerSec (float fireCount) {
		firePerSec = fireCount;
		fireCoolTime = 1f / firePerSec;
	}

	public override void FireStart () {
		int level = (int)PlayerInfo.Instance.myData.airDot_Level - 1;
		damage = 10 + level * 10;
		if (iHaveBuff) {
			float percent = (30 + ((int)PlayerInfo.Instance.myData.buff_Level - 1) * 5) / 100f;
			damage = damage + (damage * percent);
		}
		// Duration grows 0.2 s per level from 3 s and is capped at 6 s: index 5 gives 4 s, and
		// index 15 or above gives 6 s.
		durationTime = Mathf.Min (3 + level * 0.2f, 6);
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
		// When the pool yields no object, this cycle fires nothing, and the timer in FireCoroutine
		// has already moved on.
		if (ObjectPoolManager.TryGetNextObject ("ProjectileAirDot", myFireTrans.position, myFireTrans.rotation, out newObj)) {
			ProjectileAirDot proj = newObj.GetComponent<ProjectileAirDot> ();
			if (proj) {
				proj.damage = damage;
				proj.Fire (myFireTrans.up, 0.5f);
				proj.durationTime = durationTime;
			}
		}
	}
}
