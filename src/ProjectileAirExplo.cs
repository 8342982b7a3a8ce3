/*
 * Flies straight for the given delay, then spawns exploObjSrc at 2.5x scale with this damage on
 * its Attack. It deactivates one frame later and ignores trigger contact.
 */
using UnityEngine;
using System.Collections;

public class ProjectileAirExplo : Projectile {

	public GameObject exploObjSrc;
	public float damage = 10f;

	public void Fire(Vector3 dir, float duration){
		if(isFire == true) return;

		isFire = true;
		fireDir = dir.normalized;
		if(gameObject.activeSelf == true){
			StartCoroutine("Move");
		}

		// The CancelInvoke in base OnEnable cancels a pending explosion if the object is reused
		// before it fires.
		Invoke("ActiveExplosion", duration);

	}

	private void ActiveExplosion(){
		if(exploObjSrc != null){

			GameObject exploObj = GameObject.Instantiate(exploObjSrc, transform.position, Quaternion.identity);
			if(exploObj != null){				
				exploObj.transform.localScale = Vector3.one * 2.5f;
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
