/*
 * Turret that instantiates allKillObjSrc at its FireTrans child each time a cooldown elapses: 5
 * seconds while the preview is on, otherwise 30. FireStart resets the timer and restarts
 * CoolTimeCorou by name, and FireStop halts it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ALLKILLTurret : PlanetObject {
	float totalTime;
	public GameObject allKillObjSrc;
	private Transform myFireTrans;

	private HashSet<Enemy> enemySet = new HashSet<Enemy> ();
	private float coolTime = 45f;
	private float laserDuration = 0.7f;

	public override void Awake () {
		base.Awake ();
		myFireTrans = transform.FindChild ("FireTrans");
		myTurretType = ETURRET.ALLKILL;
	}

	public override void FireStart () {
		int level = (int)PlayerInfo.Instance.myData.allKill_Level - 1;
		totalTime = 0f;
		if (UIManager.Instance.IsPreviewOn) {
			coolTime = 5f;
		} else {
			coolTime = 30f;
		}
		StopCoroutine ("CoolTimeCorou");
		StartCoroutine ("CoolTimeCorou");
	}

	public override void FireStop () {
		StopCoroutine ("CoolTimeCorou");
	}

	public override void Upgrade () {
	}

	IEnumerator CoolTimeCorou () {
		while (true) {
			totalTime += Time.deltaTime;
			if (totalTime >= coolTime) {
				// Subtracting instead of zeroing keeps the overshoot, so a frame that ends at
				// 30.02 s leaves 0.02 s toward the next cycle.
				totalTime -= coolTime;
				Instantiate (allKillObjSrc, myFireTrans.position, Quaternion.identity);
			}
			yield return null;
		}
	}
}
