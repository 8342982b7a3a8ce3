/*
 * Damage zone that hits each enemy once on entry and then repeatedly while it stays inside, at
 * damageCountPerSec hits per second, using a per-enemy timer. ReserveDestroy schedules DestroyMe,
 * which stops the loop sound and plays the End animation. AnimSync then unregisters and destroys
 * the object once that animation finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AirDotObj : MonoBehaviour {
	Animator anim;
	float intervalTime;
	AudioSource audioS;
	public float damageCountPerSec = 10f;
	public float damage = 15f;

	/// <summary>
	/// Maps each enemy's health component to the seconds gathered since its last tick; only enemies
	/// that first entered the trigger get ticked while staying.
	/// </summary>
	Dictionary<EnemyHealth, float> enemyHealthSet = new Dictionary<EnemyHealth, float>();

	void Awake () {
		anim = GetComponentInChildren<Animator> ();
		audioS = GetComponent<AudioSource> ();
	}

	void OnEnable () {
		GameManager.Instance.AddDestroyObj (gameObject);
		if (PlayerInfo.Instance.myData.isSoundOn) {
			audioS.Play ();
		}
	}

	void OnTriggerEnter2D (Collider2D col) {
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

	void OnTriggerStay2D (Collider2D col) {
		intervalTime = 1f / damageCountPerSec;
		EnemyHealth health = col.GetComponentInChildren<EnemyHealth> ();
		if (health == null) {
			health = col.GetComponentInParent<EnemyHealth>();
		}
		if (health != null) {
			if (enemyHealthSet.ContainsKey (health)) {
				// The fixed step is added because stay callbacks run on the physics loop; at 10
				// hits per second and a 0.02 s step, a hit lands every fifth callback.
				enemyHealthSet [health] += Time.fixedDeltaTime;
				if (enemyHealthSet [health] >= intervalTime) {
					// Subtracting the interval carries the remainder into the next tick rather
					// than discarding it.
					enemyHealthSet [health] -= intervalTime;
					health.HurtDamage (damage, true);
				}
			}
		}
	}

	float durationTime = 5f;
	public void ReserveDestroy (float durationTime) {
		this.durationTime = durationTime;
		Invoke ("DestroyMe", this.durationTime);
	}

	void DestroyMe () {
		audioS.Stop ();
		StartCoroutine (AnimSync ());
	}

	IEnumerator AnimSync () {
		anim.Play ("End");
		yield return null;
		while (true) {
			AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
			if (info.normalizedTime >= 1f) {
				GameManager.Instance.RemoveDestroyObj (gameObject);
				Destroy (gameObject);
			}
			yield return null;
		}
	}
}
