/*
 * Turret that launches pooled ProjectileBoomerang projectiles from FireTrans every 1/firePerSec
 * seconds, setting each one's Attack damage from the player's stored level. When both
 * projectileTrans and projectileTransParent are set, FireStart, FireStop and OnDisable each move
 * that transform back under the stored parent and clear both fields. FireStart and FireStop stop
 * every coroutine on this object, which also ends any Fire coroutines still running.
 */
using UnityEngine;
using System.Collections;

public class BoomerangTurret : PlanetObject {
	Transform myFireTrans;
	
	float fireCoolTime;
	bool isFire = false;
	/// <summary>
	/// The default of 0.2 shots per second gives a 5-second interval.
	/// </summary>
	[SerializeField]float firePerSec = 0.2f;

	public Transform projectileTrans;
	public Transform projectileTransParent;

	public override void Awake () {
		base.Awake ();
		myFireTrans = transform.FindChild ("FireTrans");
		myTurretType = ETURRET.BOOMERANG;
	}

	void OnEnable () {
		fireCoolTime = 1f / firePerSec;
	}
	
	public override void Upgrade () {		
		// This re-applies the current rate, so only damage changes: each call adds 10.
		SetFirePerSec (firePerSec);
		damage += 10;
	}

	public void SetFirePerSec (float fireCount) {
		firePerSec = fireCount;
		fireCoolTime = 1f / firePerSec;
	}

	public override void FireStart () {
		//もし射出して戻ってきた途中で画面からquitしたらprojectileTransparentが消えておわる
		if (projectileTrans != null && projectileTransParent != null) {
			projectileTrans.SetParent (projectileTransParent);
			projectileTrans = null;
			projectileTransParent = null;
		}
		
		int level = (int)PlayerInfo.Instance.myData.pendulum_Level - 1;
		// Damage starts at 60 and adds 45 per level: index 2 gives 150, or 195 with a 30% buff.
		damage = 60 + level * 45;
		if (iHaveBuff) {
			float percent = (30 + ((int)PlayerInfo.Instance.myData.buff_Level - 1) * 5) / 100f;
			damage = damage + (damage * percent);
		}

		fireCoolTime = 1f / firePerSec;
		StopAllCoroutines ();
		StartCoroutine ("FireCoroutine");
	}

	public override void FireStop () {
		if (projectileTrans != null && projectileTransParent != null) {
			projectileTrans.SetParent (projectileTransParent);
			projectileTrans = null;
			projectileTransParent = null;
		}
		StopAllCoroutines ();
	}

	IEnumerator FireCoroutine () {
		float totalTime = 0f;

		while (true) {
			totalTime += Time.deltaTime;
			if (totalTime >= fireCoolTime) {
				totalTime -= fireCoolTime;
				// Fire runs as its own coroutine, so the timer loop never waits on it.
				StartCoroutine (Fire ());
			}
			yield return null;
		}
	}

	void OnDisable () {
		if (projectileTrans != null && projectileTransParent != null) {
			projectileTrans.SetParent (projectileTransParent);
			projectileTrans = null;
			projectileTransParent = null;
		}
	}

	IEnumerator Fire () {
		GameObject newObj = null;
		float totalTime = 0f;
		float duration = 0.7f;
		WaitForEndOfFrame wait = new WaitForEndOfFrame ();
		if (ObjectPoolManager.TryGetNextObject ("ProjectileBoomerang", myFireTrans.position, myFireTrans.rotation, out newObj)) {
			ProjectileBoomerang proj = newObj.GetComponent<ProjectileBoomerang> ();
			projectileTrans = newObj.transform;
			// Scale is set to 0.2 on every reuse, whatever the pooled object held before.
			projectileTrans.localScale = Vector3.one * 0.2f;
			Attack attack = newObj.GetComponent<Attack> ();
			attack.damage = damage;
			AudioManager.Instance.PlaySFX ("turret_missile_shoot");
			proj.Fire (proj.transform.up);
		}
		yield return null;
	}
}
