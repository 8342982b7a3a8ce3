/*
 * Laser pod that, once fired, moves outward, grows, extends its cannon and beam, then sweeps 90
 * degrees before shrinking and deactivating itself. Each stage starts from the previous tween's
 * completion or wait: Fire to CannonOn, CannonOn to RotateCW, and RotateCW to Disable. OnEnable
 * resets the cannon, beam and head so a reused pod starts folded, and OnDisable kills tweens on
 * all four transforms. Enemies take one hit on contact, then damageCountPerSec hits per second
 * while touching the beam.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class RotateLaserObj : MonoBehaviour {
	[HideInInspector]
	public Transform transform;
	public Transform laserCannonTrans;
	public Transform laserObjTrans;
	public Transform laserHeadTrans;
	public AnimationCurve animCurve;
	float intervalTime;
	public float damage = 1f;
	/// <summary>
	/// Seconds gathered per enemy since its last tick; an entry is added on first contact.
	/// </summary>
	Dictionary<EnemyHealth, float> enemyHealthSet = new Dictionary<EnemyHealth, float>();
	float damageCountPerSec = 5f;

	void Awake () {
		transform = GetComponent<Transform> ();
	}

	void OnEnable () {
		laserCannonTrans.localPosition = new Vector3 (0f, -0.07f, 0f);
		laserObjTrans.localScale = Vector3.one;
		laserHeadTrans.localScale = new Vector3 (1f, 0f, 1f);
	}

	//地球を中心にした方向にフリスビー状に発射
	public void Fire (Vector3 dir) {
		// SetRelative makes the move an offset, so a unit dir carries the pod 2 units from its
		// current spot over 0.3 s.
		transform.DOMove (dir * 2f, 0.3f).SetRelative ().OnComplete (() => {
			StartCoroutine (CannonOn ());
		});
		AudioManager.Instance.PlaySFX ("podlaser_deploy");
	}

	void OnDisable () {
		transform.DOKill ();
		laserObjTrans.DOKill();
		laserHeadTrans.DOKill ();
		laserCannonTrans.DOKill ();
	}

	IEnumerator CannonOn () {
		//大きさ変わる
		transform.DOScale (2f, 0.2f);
		yield return new WaitForSeconds (0.2f);
		//位置変わる
		laserCannonTrans.DOLocalMoveY (0.1f, 0.2f);
		yield return new WaitForSeconds (0.3f);
		//タイプ変わる
		laserHeadTrans.DOScaleY (1f, 0.1f);
		//レーザービーム出てくる
		laserObjTrans.DOScaleY (130f, 0.3f).OnComplete (() => {
			//回転
			StartCoroutine (RotateCW ());
		});
	}

	IEnumerator RotateCW () {
		float totalTime = 0f;
		float duration = 1.5f;
		float startEulerZ = transform.rotation.eulerAngles.z;
		// A negative Z turn of 90 degrees is a clockwise sweep when viewed from the default 2D
		// camera.
		float endEulerZ = startEulerZ - 90f;
		Quaternion startQuat = transform.localRotation;

		AudioManager.Instance.PlaySFX ("podlaser_laser");

		while (true) {
			totalTime += Time.deltaTime;

			float ratio = totalTime / duration;
			// Easing comes from animCurve: at 0.75 s of 1.5 s, ratio is 0.5 and the pod is turned
			// by 90 times the curve's value at 0.5.
			float realRatio = animCurve.Evaluate (ratio);
			transform.localRotation = Quaternion.Slerp (Quaternion.Euler(0, 0, startEulerZ), Quaternion.Euler(0, 0, endEulerZ), realRatio);

			if (totalTime >= duration) {
				break;
			}
			yield return null;
		}

		Disable ();
	}

	void Disable () {
		// Stopping coroutines first ends any sweep still running before the shrink tween hides the
		// pod.
		StopAllCoroutines ();
		transform.DOScale (0f, 0.4f).SetEase (Ease.InBack).OnComplete (() => {
			// Deactivating instead of destroying lets the pod be enabled again, and OnEnable then
			// restores its parts.
			gameObject.SetActive (false);
		});
	}

	void OnTriggerEnter2D (Collider2D col) {//一回ダメージ
		EnemyHealth health = col.GetComponentInChildren<EnemyHealth>();
		if (health == null) {
			health = col.GetComponentInParent<EnemyHealth>();
		}
		if (health != null) {
			health.HurtDamage (damage, true);
			if (!enemyHealthSet.ContainsKey (health)) {
				enemyHealthSet.Add (health, 0f);
			}
			
		}
	}
	
	void OnTriggerStay2D (Collider2D col) {//一定時間ダメージ
		// At 5 hits per second the interval is 0.2 s, so with a 0.02 s fixed step an enemy in the
		// beam takes a hit every 10 stay callbacks.
		intervalTime = 1f / damageCountPerSec;
		EnemyHealth health = col.GetComponentInChildren<EnemyHealth> ();
		if (health == null) {
			health = col.GetComponentInParent<EnemyHealth>();
		}
		if (health != null) {
			if (enemyHealthSet.ContainsKey (health)) {
				enemyHealthSet [health] += Time.fixedDeltaTime;
				if (enemyHealthSet [health] >= intervalTime) {
					enemyHealthSet [health] -= intervalTime;
					health.HurtDamage (damage, true);
				}
			}
		}
	}
}
