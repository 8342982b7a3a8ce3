/*
 * Plays a one-shot wipe effect. When a non-boss enemy touches its trigger, the enemy's collider is
 * disabled and it stops moving, and its death and coin reward are scheduled delayTime seconds
 * later. OnEnable registers the object with GameManager and starts AnimSync. AnimSync waits for
 * the animation to play through, pauses enemy spawning for 2 seconds and shakes the camera, then
 * unregisters and destroys the object 0.9 seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ALLKILL : MonoBehaviour {
	Animator anim;

	public float delayTime = 0.8f;
	
	void Awake () {
		anim = GetComponent<Animator> ();
	}

	void OnEnable () {
		StartCoroutine (AnimSync ());

		GameManager.Instance.AddDestroyObj (gameObject);

		delayTime = 0.8f;

		AudioManager.Instance.PlaySFX ("turret_allkill");
	}

	IEnumerator AnimSync () {
		yield return null;
		while (true) {
			AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
			if (info.normalizedTime >= 1f) {
				break;
			}
			yield return null;
		}
		EnemySpawnManager.Instance.EnemySpawnPause (2f);
		GameManager.Instance.ShakeCamera ();
		yield return new WaitForSeconds (0.9f);
		GameManager.Instance.RemoveDestroyObj (gameObject);
		Destroy (gameObject);
	}

	void OnTriggerEnter2D(Collider2D col) {
		if (!col.CompareTag ("EnemyBoss")) {
			Enemy tEnemy = col.GetComponentInParent<Enemy> ();
			if (tEnemy == null) {
				tEnemy = col.GetComponentInChildren<Enemy> ();
			}
			if (tEnemy) {
				// Disabling the enemy's collider stops it from producing more trigger contacts
				// while its death is pending.
				tEnemy.collider2D.enabled = false;
				tEnemy.StopMove ();
			}

			var tEnemyHealth = col.GetComponentInParent<EnemyHealth> ();
			if (tEnemyHealth == null) {
				tEnemyHealth = col.GetComponentInChildren<EnemyHealth> ();
			}
			if (tEnemyHealth != null) {
				// Both calls are invoked on the enemy's own component, so they still run after
				// this effect has been destroyed.
				tEnemyHealth.Invoke ("DieInvoke", delayTime);
				tEnemyHealth.Invoke ("GiveCoinScore", delayTime);
			}
		}
	}
}
