using UnityEngine;
using System.Collections;

/// <summary>
/// Flamethrower: puffs pooled flames ("Flame" pool) out along the fire point's up axis. A flame
/// burns an enemy on entry and three times a second while it stays inside.
/// </summary>
public class FlameTurret : PlanetObject {
	Transform myFireTrans;
	float fireCoolTime;
	[SerializeField]float firePerSec = 2f;

	public override void Awake () {
		base.Awake ();
		myFireTrans = transform.FindChild ("FireTrans");
		myTurretType = ETURRET.FLAMETHROWER;
	}

	void OnEnable () {
		fireCoolTime = 1f / firePerSec;
	}

	public override void FireStart () {
		int level = (int)PlayerInfo.Instance.myData.flame_Level - 1;
		// 40 at level 1 and 10 more per level, as the preview shows.
		damage = 40 + level * 10;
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
		if (ObjectPoolManager.TryGetNextObject ("Flame", myFireTrans.position, myFireTrans.rotation, out newObj)) {
			Flame flame = newObj.GetComponent<Flame> ();
			if (flame) {
				flame.damage = damage;
				// Leaves small; Flame.Fire grows it to full size as it flies out 1.2 units.
				newObj.transform.localScale = Vector3.one * 0.3f;
				flame.Fire (myFireTrans.up);
			}
		}
	}
}
