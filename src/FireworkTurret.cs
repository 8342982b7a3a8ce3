using UnityEngine;
using System.Collections;

/// <summary>
/// Firework turret: shoots a pooled ProjectileFirework ("ProjectileFirework" pool) that bursts
/// into a large explosion and three smaller fireworks, all carrying this damage.
/// </summary>
public class FireworkTurret : PlanetObject {
	Transform myFireTrans;
	float fireCoolTime;
	[SerializeField]float firePerSec = 0.5f;

	public override void Awake () {
		base.Awake ();
		myFireTrans = transform.FindChild ("FireTrans");
		myTurretType = ETURRET.FIREWORK;
	}

	void OnEnable () {
		fireCoolTime = 1f / firePerSec;
	}

	public override void FireStart () {
		int level = (int)PlayerInfo.Instance.myData.firework_Level - 1;
		// 90 at level 1 and 60 more per level, as the preview shows.
		damage = 90 + level * 60;
		if (iHaveBuff) {
			float percent = (30 + ((int)PlayerInfo.Instance.myData.buff_Level - 1) * 5) / 100f;
			damage = damage + (damage * percent);
		}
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
		if (ObjectPoolManager.TryGetNextObject ("ProjectileFirework", myFireTrans.position, myFireTrans.rotation, out newObj)) {
			AudioManager.Instance.PlaySFX ("turret_missile_shoot");
			ProjectileFirework proj = newObj.GetComponent<ProjectileFirework> ();
			if (proj) {
				proj.damage = damage;
				// It bursts sooner in the preview, where the dummy enemy stands close, as
				// AirExploTurret's shot does.
				if (UIManager.Instance.IsPreviewOn) {
					proj.Fire (myFireTrans.up, 0.5f);
				} else {
					proj.Fire (myFireTrans.up, 0.9f);
				}
			}
		}
	}
}
