/*
 * Turret that instantiates empObjSrc at FireTrans with a sound each time its cooldown elapses.
 * FireStart restarts CoolTimeCorou and then sets the cooldown from the stored level. In preview it
 * also primes the timer one second short, so the first pulse comes after about a second.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class CrowdControl : PlanetObject {
	float totalTime;
	public GameObject empObjSrc;
	private Transform myFireTrans;

	private HashSet<Enemy> enemySet = new HashSet<Enemy> ();
	private float coolTime = 5f;
	private float laserDuration = 0.7f;

	public override void Awake () {
		base.Awake ();
		myFireTrans = transform.FindChild ("FireTrans");
		myTurretType = ETURRET.CROWDCONTROL;
	}

	public override void FireStart () {
		totalTime = 0f;
		StopCoroutine ("CoolTimeCorou");
		StartCoroutine ("CoolTimeCorou");

		int level = (int)PlayerInfo.Instance.myData.crowdControl_Level - 1;
		// The cooldown drops 0.125 s per level from 6 s to a 2.5 s floor: index 8 gives 5 s, and
		// index 28 or above gives 2.5 s.
		coolTime = Mathf.Max (6f - level * 0.125f, 2.5f);
		if (UIManager.Instance.IsPreviewOn) {
			totalTime = coolTime - 1f;
		}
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
				totalTime -= coolTime;
				Instantiate (empObjSrc, myFireTrans.position, Quaternion.identity);
				AudioManager.Instance.PlaySFX ("turret_cc");
			}
			yield return null;
		}
	}
}
