/*
 * Mine-laying turret: FireStart sets damage, mine size values and a 2.3 s cooldown, then a loop
 * launches one pooled Mine per cooldown. Each mine receives its damage, target scale and explosion
 * scale, is held at the fire point for 0.7 s while it scales up from zero, and is then fired along
 * its up axis. projectileTrans tracks the mine during its hold so FireStop and FireStart can hide
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class MineTurret : PlanetObject {
	private Transform myFireTrans;
	private float fireCoolTime;
	private bool isFire;

	[SerializeField]
	private float firePerSec = 0.2f;

    /// <summary>
    /// Passed to each mine; FireStart sets them to 1.5 and 3.5.
    /// </summary>
    private float targetScale = 1.5f;
    private float exploScale = 1.5f;

    public Transform projectileTrans;
    public Transform projectileTransParent;

    public override void Awake()
    {
        base.Awake();

        myFireTrans = transform.FindChild("FireTrans");
        myTurretType = ETURRET.MINE;
    }

	private void OnEnable() {
		fireCoolTime = 1 / firePerSec;
	}

	public override void Upgrade() {
		// Re-applies the current rate, so only the cooldown is recomputed; FireStart later sets it
		// to 2.3 s.
		SetFirePerSec(firePerSec);
		damage += 10;
	}

	public void SetFirePerSec(float fireCount) {
		firePerSec = fireCount;
		fireCoolTime = 1 / firePerSec;
	}

	public override void FireStart() {
        if (projectileTrans != null)
            projectileTrans.gameObject.SetActive(false);

        int level = (int)PlayerInfo.Instance.myData.mine_Level - 1;

		// Level 3 (index 2) gives 120 + 2 * 80 = 280; buff level 1 adds 30% for 364.
		damage = 120 + level * 80;

        if (iHaveBuff)
        {
            float buffDamagePer = (30f + (((int)(PlayerInfo.Instance.myData.buff_Level) - 1) * 5)) / 100f;
            damage = damage + (damage * buffDamagePer);
        }

        targetScale = 1.5f;
        exploScale = 3.5f;
        fireCoolTime = 2.3f;


        // Ends the old loop and any hold still running, so that hold cannot keep moving the mine
        // hidden above.
        StopAllCoroutines();
		StartCoroutine("FireCoroutine");

        // Cleared after the hide, so the next run starts with no tracked mine.
        projectileTrans = null;
    }

	public override void FireStop() {
        if (projectileTrans != null)
            projectileTrans.gameObject.SetActive(false);

        StopAllCoroutines();
	}

	private IEnumerator FireCoroutine() {
		float totalTime = 0;

		while (true) {
			totalTime += Time.deltaTime;

			if (totalTime >= fireCoolTime) {
				totalTime -= fireCoolTime;
				StartCoroutine(Fire());
			}

			yield return null;
		}
	}

    private void OnDisable()
    {
        // Runs only when both fields are set; Fire assigns projectileTrans, but nothing in this
        // class assigns projectileTransParent.
        if (projectileTrans != null && projectileTransParent != null) {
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

		if (ObjectPoolManager.TryGetNextObject("Mine", myFireTrans.position, myFireTrans.rotation, out newObj)) {
			Mine projectile = newObj.GetComponent<Mine>();


            projectileTrans = newObj.transform;

            projectileTrans.localScale = Vector3.zero;
            projectileTrans.DOScale(1, 0.3f).SetEase(Ease.OutCubic);

            // Set before the hold, so the mine carries these values from the moment it appears.
            projectile.damage = damage;
            projectile.targetScale = targetScale;
            projectile.exploScale = exploScale;

			while (true) {
				totalTime += Time.deltaTime;

				// Keeps the mine on the moving fire point until release.
				projectileTrans.position = myFireTrans.position;
				projectileTrans.rotation = myFireTrans.rotation;

				if (totalTime >= duration) {
					break;
				}

				yield return null;
			}

			AudioManager.Instance.PlaySFX("turret_missile_shoot");
			projectile.Fire(projectile.transform.up);
			// A released mine is no longer hidden by FireStop or FireStart.
			projectileTrans = null;
		}
	}
}
