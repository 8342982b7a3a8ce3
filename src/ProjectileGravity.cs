/*
 * Flies straight for the given delay, then spawns gravityObjSrc at unit scale and passes
 * durationTime to its Gravity component's ReserveDestroy. It deactivates one frame later and
 * ignores trigger contact.
 */
using UnityEngine;
using System.Collections;

public class ProjectileGravity : Projectile {

	public GameObject gravityObjSrc;
	public float durationTime = 3f;

	public void Fire(Vector3 dir, float duration){
		if(isFire == true) return;

		isFire = true;
		fireDir = dir.normalized;
		if(gameObject.activeSelf == true){
			StartCoroutine("Move");
		}

		// The CancelInvoke in base OnEnable drops this pending call if the object is reused first.
		Invoke("ActiveGravity", duration);

	}

	private void ActiveGravity(){
		if(gravityObjSrc != null){

			GameObject gravityObj = GameObject.Instantiate(gravityObjSrc, transform.position, Quaternion.identity);
			if(gravityObj != null){
				gravityObj.transform.localScale = Vector3.one;
			}
			// Reads gravityObj before its null result is checked.
			Gravity gravity = gravityObj.GetComponent<Gravity>();
			if(gravity != null){
				gravity.ReserveDestroy(durationTime);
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
