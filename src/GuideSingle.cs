/*
 * Runs a guided-missile turret: FireStart sets damage from the saved level and optional buff, then
 * starts a loop that launches one pooled missile per cooldown. Each launch holds the missile at
 * the fire point for 0.7 s while it scales up from zero, then fires it along its up axis. While
 * held, the missile is tracked in projectileTrans and projectileTransParent, so FireStart,
 * FireStop and OnDisable can hide it and return it to its pool parent if the launch is cut short.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class GuideSingle : PlanetObject {
	private Transform myFireTrans;
	private float fireCoolTime;
	private bool isFire;

	[SerializeField]
	private float firePerSec = 0.2f;

	public Transform projectileTrans;
	public Transform projectileTransParent;

	public override void Awake() {
		base.Awake();

		myFireTrans = transform.FindChild("FireTrans");
		myTurretType = ETURRET.GUIDED_SINGLE;
	}

	private void OnEnable() {
		// With the serialized 0.2 shots per second this gives 5 s; FireStart later replaces it
		// with 1 s.
		fireCoolTime = 1 / firePerSec;
	}

	public override void Upgrade() {
		// Passes the current rate back in, so only the cooldown is recomputed; the damage bump
		// lasts until the next FireStart recomputes damage from the level.
		SetFirePerSec(firePerSec);
		damage += 10;
	}

	public void SetFirePerSec(float fireCount) {
		firePerSec = fireCount;
		fireCoolTime = 1 / firePerSec;
	}

	public override void FireStart() {
        // A missile still held at the fire point goes back to its pool and its stored parent before
        // a new round starts.
        if (projectileTrans != null && projectileTransParent != null) {
            projectileTrans.gameObject.SetActive(false);
            projectileTrans.SetParent(projectileTransParent);
            projectileTrans = null;
            projectileTransParent = null;
        }


        // Saved levels start at 1, so the index is 0 at the first level.
        int level = (int)PlayerInfo.Instance.myData.guideSingle_Level - 1;

		// Level 3 (index 2) gives 20 + 2 * 10 = 40 damage.
		damage = 20 + level * 10;

		if (iHaveBuff) {
			// The bonus is 30% plus 5% per buff level above 1: buff level 3 gives 0.40, turning 40
			// damage into 56.
			float buffDamagePer = (30 + (((int)(PlayerInfo.Instance.myData.buff_Level) - 1) * 5)) / 100f;
			damage = damage + (damage * buffDamagePer);
		}
		fireCoolTime = 1;
		// Stops the earlier loop and any launch still in its hold phase before the new loop
		// starts.
		StopAllCoroutines();
		StartCoroutine("FireCoroutine");
	}

	public override void FireStop() {
		if (projectileTrans != null && projectileTransParent != null) {
			projectileTrans.gameObject.SetActive(false);
			projectileTrans.SetParent(projectileTransParent);
            projectileTrans = null;
            projectileTransParent = null;
		}

        StopAllCoroutines();
	}

	private IEnumerator FireCoroutine() {
		float totalTime = 0;

		while (true) {
			totalTime += Time.deltaTime;

			if (totalTime >= fireCoolTime) {
				// Subtracting instead of zeroing carries the overshoot into the next interval, so
				// the average rate stays at one shot per cooldown.
				totalTime -= fireCoolTime;
				// Each launch runs as its own coroutine, so its 0.7 s hold does not delay the
				// loop's timing.
				StartCoroutine(Fire());
			}

			yield return null;
		}
	}

    private void OnDisable()
    {
        if (projectileTrans != null && projectileTransParent != null) {
            projectileTrans.gameObject.SetActive(false);
            projectileTrans.SetParent(projectileTransParent);
            projectileTrans = null;
            projectileTransParent = null;
        }
    }

    private IEnumerator Fire() {
		GameObject newObj = null;
		float totalTime = 0;
        float duration = 0.7f;
		WaitForEndOfFrame wait = new WaitForEndOfFrame();

		if (ObjectPoolManager.TryGetNextObject("ProjectileGuide", myFireTrans.position, myFireTrans.rotation, out newObj)) {
			ProjectileGuide projectile = newObj.GetComponent<ProjectileGuide>();

			// Remembered so that a stop or disable during the hold can put this missile back under
			// its pool parent.
			projectileTrans = newObj.transform;
			projectileTransParent = projectileTrans.parent;
			projectileTrans.localScale = Vector3.zero;
			projectileTrans.DOScale(1, 0.3f).SetEase(Ease.OutCubic);

			Attack attack = newObj.GetComponent<Attack>();
			attack.damage = damage;

			while (true) {
				totalTime += Time.deltaTime;

				// Pinned to the fire point every frame, so the missile turns with the turret until
				// release.
				projectileTrans.position = myFireTrans.position;
				projectileTrans.rotation = myFireTrans.rotation;

				if (totalTime >= duration) {
					break;
				}

				yield return null;
			}

			AudioManager.Instance.PlaySFX("turret_missile_shoot");
			projectile.Fire(projectile.transform.up);
			// Cleared once the missile is released, so later stop or disable calls leave the
			// flying missile alone; the stored parent is kept.
			projectileTrans = null;
		}
	}
}
