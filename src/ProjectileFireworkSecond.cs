/*
 * A firework shard that flies straight for the given delay, then spawns exploObjSrc at 1.5x scale
 * with this damage. It deactivates one frame later and ignores trigger contact.
 */
using UnityEngine;
using System.Collections;

public class ProjectileFireworkSecond : Projectile {

	public GameObject exploObjSrc;
	public float damage = 10f;


	public void Fire(Vector3 dir, float duration){
		if(isFire == true) return;

		isFire = true;
		fireDir = dir.normalized;
		if(gameObject.activeSelf == true){
			StartCoroutine("Move");
		}

		// The CancelInvoke in base OnEnable drops this timer if the shard is reused before it
		// fires.
		Invoke("ActiveExplosion", duration);

	}

	private void ActiveExplosion(){
		if(exploObjSrc != null){

			GameObject exploObj = GameObject.Instantiate(exploObjSrc, transform.position, Quaternion.identity);
			if(exploObj != null){
				exploObj.transform.localScale = Vector3.one * 1.5f;
				Attack attack = exploObj.GetComponent<Attack>();
				if(attack != null){
					attack.damage = damage;
				}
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
