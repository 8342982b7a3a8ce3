using UnityEngine;
using System.Collections;

/// <summary>
/// Gravity turret: shoots a pooled ProjectileGravity ("ProjectileGravity" pool) that stops after
/// 0.5 s and leaves a field pulling the enemies in for durationTime.
/// </summary>
public class GravityTurret : PlanetObject {
	Transform myFireTrans;
	float fireCoolTime;

	float durationTime = 4f;

	public override void Awake () {
		base.Awake ();
		myFireTrans = transform.FindChild ("FireTrans");
		myTurretType = ETURRET.GRAVITY;
	}

	void OnEnable () {
		// One field every 5 s, whatever the level; the level lengthens each field.
		fireCoolTime = 5f;
	}

	public override void FireStart () {
		int level = (int)PlayerInfo.Instance.myData.gravity_Level - 1;
		// The field lasts 4 s plus 0.25 s per level, capped at 10 s, as the preview shows.
		durationTime = Mathf.Min (4 + level * 0.25f, 10);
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
		if (ObjectPoolManager.TryGetNextObject ("ProjectileGravity", myFireTrans.position, myFireTrans.rotation, out newObj)) {
			ProjectileGravity proj = newObj.GetComponent<ProjectileGravity> ();
			if (proj) {
				proj.durationTime = durationTime;
				proj.Fire (myFireTrans.up, 0.5f);
			}
		}
	}
}
