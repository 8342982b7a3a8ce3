/*
 * Ice-road turret: FireStart derives a cooldown from the saved level and starts a loop that
 * instantiates the iceRoadSrc prefab at the fire point once per cooldown, playing a sound each
 * time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IceSlowTurret : PlanetObject {
	private Transform myFireTrans;

	[SerializeField]
	private GameObject iceRoadSrc;
	[SerializeField]
	private float firePerSec = 2;
	private float fireCoolTime;
	private bool isFire;

	public override void Awake() {
		base.Awake();

		myFireTrans = transform.FindChild("FireTrans");
		myTurretType = ETURRET.ICEROAD;
	}

	private void OnEnable() {
		// Holds only until FireStart sets the level-based cooldown.
		fireCoolTime = 5;
	}

	public override void Upgrade() {
		damage += 10;
		// One level up: 0.1 s shorter, never below the 1.2 s floor of FireStart.
		fireCoolTime = Mathf.Max(fireCoolTime - 0.1f, 1.2f);
	}

	public void SetFirePerSec(float fireCount) {
		firePerSec = fireCount;
		fireCoolTime = 1 / firePerSec;
	}

	public override void FireStart() {
		int level = (int)PlayerInfo.Instance.myData.iceSlow_Level - 1;

		// 3 s at level 1 and 0.1 s less per level: level 11 gives 2 s, and from saved level 19 on
		// the 1.2 s floor holds.
		fireCoolTime = Mathf.Max(3 - level * 0.1f, 1.2f);

		// Stopping by name first keeps a repeated FireStart from running two loops.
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
		GameObject instanceObj = null;

		if (iceRoadSrc != null) {
			// The ice road is created with Instantiate, not taken from a pool.
			instanceObj = Instantiate(iceRoadSrc, myFireTrans.position, myFireTrans.rotation);
			AudioManager.Instance.PlaySFX("turret_shoot_ice");

			if (instanceObj != null) {
				IceSlow iceRoad = instanceObj.GetComponent<IceSlow>();
			}
		}
	}
}
