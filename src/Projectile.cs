/*
 * Base for pooled projectiles. Fire fixes a normalized direction once and starts Move, which
 * translates the projectile in world space at speedPerSec every frame. Starting 0.2 s after each
 * enable, a check every 0.2 s deactivates the projectile once it is more than 100 pixels outside
 * the main camera's screen. A trigger hit can spawn destroyExplosionSrc and then deactivates it;
 * subclasses override FireBefore and the trigger handler.
 */
using UnityEngine;
using System.Collections;

public class Projectile : MonoBehaviour {

	protected bool isFire;

	public GameObject destroyExplosionSrc;
	public float speedPerSec = 4f;
	protected Vector3 fireDir = Vector3.zero;

	protected bool isHitParticleOn = true;

	public virtual void OnEnable(){
		isFire = false;
		fireDir = Vector3.zero;

		// Coroutines and Invoke timers from a previous use of a pooled object are stopped here.
		StopAllCoroutines();
		CancelInvoke();
		StartCoroutine(CheckOutSideCamera());
	}

	public void Fire(Vector3 dir){
		// Repeat calls are ignored until OnEnable clears isFire.
		if(isFire == true) return;

		isFire = true;
		fireDir = dir.normalized;
		if(gameObject.activeSelf == true){
			FireBefore();
			StartCoroutine("Move");
		}

	}

	protected virtual void FireBefore(){
	}

	private IEnumerator Move(){
		while(true){
			transform.Translate(fireDir * speedPerSec * Time.deltaTime, Space.World);
			yield return null;
		}
	}


	private IEnumerator CheckOutSideCamera(){
		WaitForSeconds wait = new WaitForSeconds(0.2f);
		yield return wait;
		Camera camera = Camera.main;

		while(true){
			Vector3 screenPos = camera.WorldToScreenPoint(transform.position);
			// Example: on a 1920-pixel-wide screen, x must pass 2020 or drop below -100 before the
			// projectile is disabled.
			if( screenPos.x < -100f ||
					screenPos.y < -100f ||
					screenPos.x > camera.pixelWidth + 100 ||
					screenPos.y > camera.pixelHeight + 100){
				Disable();
				yield break;
			}

			yield return wait;
		}
	}

	private void Disable(){
		gameObject.SetActive(false);
	}

	public virtual void OnTriggerEnter2D(Collider2D col) {
		if(isHitParticleOn == true && destroyExplosionSrc != null){
			GameObject obj = GameObject.Instantiate(destroyExplosionSrc, transform.position, Quaternion.identity);
		}
		gameObject.SetActive(false);
	}
}
