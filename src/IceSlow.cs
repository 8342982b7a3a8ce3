/*
 * Slow zone that calls SlowOn(0.2) on each enemy entering its trigger and SlowOff when the enemy
 * leaves, tracking current occupants in enemySet. Four seconds after enable, Disppear restores
 * every tracked enemy and unregisters from GameManager. It then fades the sprite to clear over 0.6
 * seconds and destroys the object when the fade completes.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class IceSlow : MonoBehaviour {
	public Transform modelTrans;
	HashSet<Enemy> enemySet = new HashSet<Enemy>();
	SpriteRenderer spriteRenderer;

	void Awake () {
		spriteRenderer = GetComponentInChildren<SpriteRenderer> ();
	}
	
	void OnEnable () {
		GameManager.Instance.AddDestroyObj (gameObject);

		this.Invoke ("Disppear", 4f);
	}

	void OnTriggerEnter2D (Collider2D col) {//敵がはいると減速(スロー)
		Enemy tEnemy = col.GetComponentInParent<Enemy> ();
		if (tEnemy == null) {
			tEnemy = col.GetComponentInChildren<Enemy> ();
		}
		if (tEnemy) {
			if (!enemySet.Contains (tEnemy)) {
				enemySet.Add (tEnemy);
			}
			// SlowOn is called on every entry, including for enemies already in the set.
			tEnemy.SlowOn (0.2f);
		}
	}

	void OnTriggerExit2D (Collider2D col) {//敵が出ると元のスピードに
		Enemy tEnemy = col.GetComponentInParent<Enemy> ();
		if (tEnemy == null) {
			tEnemy = col.GetComponentInChildren<Enemy> ();
		}
		if (tEnemy && enemySet.Contains (tEnemy)) {
			enemySet.Remove (tEnemy);
			tEnemy.SlowOff ();
		}
	}

	//消える
	void Disppear () {
		foreach (Enemy enemy in enemySet) {
			enemy.SlowOff ();
		}
		GameManager.Instance.RemoveDestroyObj (gameObject);
		// Destruction waits for the fade tween to finish, so the object stays visible but
		// unregistered for 0.6 s.
		spriteRenderer.DOColor (Color.clear, 0.6f).OnComplete (() => {
			Destroy (gameObject);
		});
	}
}
