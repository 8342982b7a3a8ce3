/*
 * Flies for the given delay, then bursts. It takes three ProjectileFireworkSecond objects from the
 * pool and fires them along leftTrans, rightTrans and its own up direction, each for 0.35 s with
 * this damage. It then spawns exploObjSrc at 2.5x scale and deactivates one frame later.
 */
using UnityEngine;
using System.Collections;

public class ProjectileFirework : Projectile {

	[SerializeField]
	private Transform leftTrans;
	[SerializeField]
	private Transform rightTrans;

	public GameObject exploObjSrc;
	public float damage = 10f;


	public void Fire(Vector3 dir, float duration){
		if(isFire == true) return;

		isFire = true;
		fireDir = dir.normalized;
		if(gameObject.activeSelf == true){
			StartCoroutine("Move");
		}

		Invoke("ActiveExplosion", duration);

	}

	private void ActiveExplosion(){


		for (int i = 0; i < 3; i++) {

			GameObject newObj;
			if(ObjectPoolManager.TryGetNextObject("ProjectileFireworkSecond", transform.position, transform.rotation, out newObj) == true){
				
				ProjectileFireworkSecond projectile = newObj.GetComponent<ProjectileFireworkSecond>(); 
				// Default for the third shard (i = 2), which keeps this projectile's own heading.
				Transform dirTrans = transform;

				switch (i) {
				case 0:
					dirTrans = leftTrans;
					break;
				case 1:
					dirTrans = rightTrans;
					break;
				}

				newObj.transform.rotation = dirTrans.rotation;
				if(projectile != null){
					// Damage can be assigned after Fire, since the shard reads it only when its
					// 0.35 s timer ends.
					projectile.Fire(dirTrans.up, 0.35f);
					projectile.damage = damage;
				}
			}

		}
		GameObject exploObj = GameObject.Instantiate(exploObjSrc, transform.position, Quaternion.identity);
		if(exploObj != null){

			exploObj.transform.localScale = Vector3.one * 2.5f;
			Attack attack = exploObj.GetComponent<Attack>();
				if(attack != null){
					attack.damage = damage;
				}
		}
		if(gameObject.activeSelf == true){
			StartCoroutine(Disappear());
		}
	}

	private IEnumerator Disappear(){
		yield return null;
		gameObject.SetActive(false);
	}

	public override void OnTriggerEnter2D(Collider2D col) {
	}
}
