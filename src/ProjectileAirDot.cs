/*
 * Fire flies straight and, after the given delay, spawns dotDmgObjSrc at its position. It passes
 * the damage and durationTime to the spawned AirDotObj, then deactivates one frame later. Trigger
 * contact does nothing, so the projectile never stops early on impact.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Flies for the given time, then leaves a damage-over-time field that lasts durationTime and
/// carries this damage.
/// </summary>
public class ProjectileAirDot : Projectile {

	public GameObject dotDmgObjSrc;
	public float damage = 10f;
	public float durationTime = 3f;

	public void Fire(Vector3 dir, float duration){
		if(isFire == true) return;

		isFire = true;
		fireDir = dir.normalized;
		if(gameObject.activeSelf == true){
			StartCoroutine("Move");
		}

		// If the object is re-enabled from the pool first, the CancelInvoke in base OnEnable drops
		// this timer.
		Invoke("ActiveDotDamage", duration);

	}

	private void ActiveDotDamage(){
		if(dotDmgObjSrc != null){
			GameObject dotDmgObj = GameObject.Instantiate(dotDmgObjSrc, transform.position, Quaternion.identity);
			if(dotDmgObj != null){
				dotDmgObj.transform.localScale = Vector3.one;
				AirDotObj airDotObj = dotDmgObj.GetComponent<AirDotObj>();
				if(airDotObj != null){
					airDotObj.damage = damage;
					airDotObj.ReserveDestroy(durationTime);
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
