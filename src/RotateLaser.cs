/*
 * Rotating-laser turret: FireStart sets damage and a 2 s cooldown, and the loop launches one
 * pooled RotateLaser object per cooldown. Each object is held at the fire point for 0.7 s while it
 * scales up, receives the turret's damage, and is fired along its up axis. projectileTrans tracks
 * the object so FireStart and FireStop can hide it.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class RotateLaser : PlanetObject {
	private Transform myFireTrans;
	private float fireCoolTime;
	private bool isFire;

    public Transform projectileTrans;
    public Transform projectileTransParent;

    [SerializeField]
	private float firePerSec = 0.2f;

    /// <summary>
    /// FireStart sets these, but this class never passes them to the launched object.
    /// </summary>
    private float targetScale = 1.5f;
    private float exploScale = 1.5f;

    public override void Awake()
    {
        base.Awake();

        myFireTrans = transform.FindChild("FireTrans");
        myTurretType = ETURRET.ROTATELASER;
    }

	private void OnEnable() {
		fireCoolTime = 1 / firePerSec;
	}

	public override void Upgrade() {
		// Re-applies the current rate; the 2 s cooldown from FireStart replaces the result.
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

        int level = (int)PlayerInfo.Instance.myData.rotateLaser_Level - 1;
        // Level 2 (index 1) gives 80 + 75 = 155; buff level 1 adds 30% for 201.5.
        damage = 80 + level * 75;

        if (iHaveBuff)
        {
            float buffDamagePer = (30 + (((int)(PlayerInfo.Instance.myData.buff_Level) - 1) * 5)) / 100f;
            damage = damage + (damage * buffDamagePer);
        }

        targetScale = 1.5f;
        exploScale = 3;
        fireCoolTime = 2;


        // Ends the loop and any hold still running before the new run starts.
        StopAllCoroutines();
		StartCoroutine("FireCoroutine");

        // Cleared after the hide, so the next launch is tracked from scratch.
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
        // Runs only when both fields are set; nothing in this class assigns projectileTransParent.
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


		if (ObjectPoolManager.TryGetNextObject("RotateLaser", myFireTrans.position, myFireTrans.rotation, out newObj)) {
            RotateLaserObj projectile = newObj.GetComponent<RotateLaserObj>();


			// This reference is not cleared after the launch below, so FireStop and FireStart also
			// hide the last object already fired.
			projectileTrans = newObj.transform;

			projectileTrans.localScale = Vector3.zero;
			projectileTrans.DOScale(1, 0.3f).SetEase(Ease.OutCubic);


            projectile.damage = damage;

            while (true) {
				totalTime += Time.deltaTime;

				// Keeps the object on the moving fire point until release.
				projectileTrans.position = myFireTrans.position;
				projectileTrans.rotation = myFireTrans.rotation;

				if (totalTime >= duration) {
					break;
				}

				yield return null;
			}

			AudioManager.Instance.PlaySFX("turret_missile_shoot");
			projectile.Fire(projectile.transform.up);
		}
	}
}
