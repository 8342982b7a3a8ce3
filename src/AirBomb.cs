/*
 * Turret that periodically instantiates airBombObjSrc at its own position and plays a sound.
 * FireStart derives damage from the stored level and buff, sets the interval, and restarts
 * FireCoroutine. FireCoroutine adds up frame time and fires whenever the interval is reached,
 * carrying the remainder forward.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AirBomb : PlanetObject {
	Transform myFireTrans;
	float fireCoolTime;
	bool isFire = false;
	public GameObject airBombObjSrc;
	float totalTime = 0f;

	public override void Awake () {
		base.Awake ();
		myFireTrans = transform.FindChild ("FireTrans");
		myTurretType = ETURRET.AIRBOMB;
	}

	[SerializeField]float firePerSec = 2f;

	void OnEnable () {
		fireCoolTime = 1f / firePerSec;
	}
	
	public void SetFirePerSec (float fireCount) {
		firePerSec = fireCount;
		fireCoolTime = 1f / firePerSec;
	}

	public override void FireStart () {
		int level = (int)PlayerInfo.Instance.myData.airbomb_Level - 1;
		damage = 10 + level * 2;
		if (iHaveBuff) {
			// Buff level 1 gives 30% and each level adds 5%, so at buff level 3 a base damage of
			// 12 becomes 12 + 12 * 0.4 = 16.8.
			float percent = (30 + ((int)PlayerInfo.Instance.myData.buff_Level - 1) * 5) / 100f;
			damage = damage + (damage * percent);
		}
		// The interval shrinks half a second per level down to an 8-second floor: index 0 gives 15
		// s, and index 14 or above gives 8 s.
		fireCoolTime = Mathf.Max (15f - level * 0.5f, 8);
		StopCoroutine ("FireCoroutine");
		StartCoroutine ("FireCoroutine");
		totalTime = 0f;
		if (UIManager.Instance.IsPreviewOn) {
			// In preview the timer starts one second short of the interval, so the first shot
			// comes after about a second.
			totalTime = fireCoolTime - 1f;
		}
	}

	public override void FireStop () {
		StopCoroutine ("FireCoroutine");
	}

	IEnumerator FireCoroutine () {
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
		AudioManager.Instance.PlaySFX ("turret_shockwave");
		Instantiate (airBombObjSrc, transform.position, Quaternion.identity);
	}
}
