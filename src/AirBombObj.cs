/*
 * Shockwave that registers with GameManager on enable and pushes away any non-boss enemy whose
 * parent chain holds an Enemy when it enters the trigger. AutoDisappear polls the animation each
 * frame and, once it has played through, waits one physics step, then unregisters and destroys the
 * object.
 */
using UnityEngine;
using System.Collections;

public class AirBombObj : MonoBehaviour {
	Animator anim;

	void Awake () {
		anim = GetComponent<Animator> ();
	}

	void OnEnable () {
		GameManager.Instance.AddDestroyObj (gameObject);
		StartCoroutine (AutoDisappear ());
	}

	IEnumerator AutoDisappear () {
		bool isFirst = true;
		while (true) {
			AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
			if (info.normalizedTime >= 0.8f && isFirst) {
				isFirst = false;
			}
			if (info.normalizedTime >= 1f) {
				yield return new WaitForFixedUpdate ();
				GameManager.Instance.RemoveDestroyObj (gameObject);
				Destroy (gameObject);
			}
			yield return null;
		}
	}
	
	void OnTriggerEnter2D(Collider2D col) {
		if (!col.CompareTag ("EnemyBoss")) {
			Enemy tEnemy = col.GetComponentInParent<Enemy> ();
			if (tEnemy) {
				Vector3 tShoveDir = col.transform.position - transform.position;
				// The push weakens with distance: an enemy 3 units away is shoved by 11 - 3 = 8,
				// and one 11 or more units away gets zero or less.
				float tDist = 11 - tShoveDir.magnitude;
				tEnemy.Shove (tShoveDir.normalized, tDist, 0.3f);
			}
		}
	}
}
