/*
 * Vortex that pulls enemies to its centre. Each enemy entering the trigger is shoved the full
 * distance to the centre once and added to enemyList. Update repeats that pull every intervalTime
 * seconds for living entries, and FixedCorou prunes dead ones each physics step. ReserveDestroy
 * schedules DestroyMe, which points the remaining enemies at the planet, unregisters, spawns the
 * end effect and destroys the vortex.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Gravity : MonoBehaviour {
	public GameObject gravityEndSrc;//旋渦が消えるとき発生するエフェクト
	List<Enemy> enemyList = new List<Enemy>();
	public float durationTime = 4f;
	float intervalTime = 1f;
	float totalTime;

	void OnTriggerEnter2D (Collider2D col) {
		Enemy tEnemy = col.GetComponentInParent<Enemy> ();
		if (tEnemy == null) {
			tEnemy = col.GetComponentInChildren<Enemy> ();
		}
		if (tEnemy) {
			// Because of the list check, an enemy gets the entry pull only once while it stays
			// listed, even if it leaves and re-enters.
			if (!enemyList.Contains (tEnemy)) {
				Vector3 tShoveDir = this.transform.position - tEnemy.transform.position;//敵から旋渦への方向
				tEnemy.Shove (tShoveDir.normalized, tShoveDir.magnitude, 0f);//一気に引き寄せられる
				enemyList.Add (tEnemy);
			}
		}
	}

	void OnEnable () {
		StartCoroutine (FixedCorou());
		GameManager.Instance.AddDestroyObj (gameObject);
		AudioManager.Instance.PlaySFX ("obj_skill_gravity");
	}

	IEnumerator FixedCorou () {
		WaitForFixedUpdate wait = new WaitForFixedUpdate();
		while (true) {
			for (int i = 0; i < enemyList.Count; i++) {
				if (enemyList[i].isDie) {
					enemyList.Remove (enemyList[i]);
					// Stepping the index back keeps the element that shifted into this slot from
					// being skipped.
					i -= 1;
				}
			}
			yield return wait;
		}
	}

	void Update () {
		totalTime += Time.deltaTime;
		//一定時間ずつで旋渦で敵を引き寄せる
		if (totalTime >= intervalTime) {
			// Resetting to zero drops any overshoot, so pulls come at least intervalTime apart.
			totalTime = 0f;
			foreach (var enemy in enemyList) {
				//中心に引き寄せられる
				if (enemy != null && !enemy.isDie) {
					Vector3 tShoveDir = this.transform.position - enemy.transform.position;
					enemy.Shove (tShoveDir.normalized, tShoveDir.magnitude, 0f);
				}
			}
		}
	}

	void RetargetEnemies () {
		foreach (var enemy in enemyList) {
			if (enemy != null && !enemy.isDie) {
				// Points each surviving enemy at the planet again, since the vortex is about to
				// disappear.
				enemy.targetTrans = GameManager.Instance.myPlanet.transform;
			}
		}
	}

	//消える
	public void ReserveDestroy (float durationTime) {
		this.durationTime = durationTime;
		Invoke ("DestroyMe", this.durationTime);
	}

	void DestroyMe () {
		RetargetEnemies ();
		GameManager.Instance.RemoveDestroyObj (gameObject);
		//旋渦のエフェクト生成
		if (gravityEndSrc) {
			Instantiate (gravityEndSrc, transform.position, Quaternion.identity);
		}
		Destroy (gameObject);
	}
}
