/*
 * On any trigger hit, spawns splashObjSrc carrying this damage, then runs the base handler, whose
 * own hit particle is turned off in Awake.
 */
using UnityEngine;

public class ProjectileSplash : Projectile {

	public GameObject splashObjSrc;
	public float damage = 10f;

	void Awake () {
		isHitParticleOn = false;
	}

	public override void OnTriggerEnter2D(Collider2D col) {
		if(splashObjSrc != null){
			GameObject splashObj = GameObject.Instantiate(splashObjSrc, transform.position, Quaternion.identity);
			splashObj.transform.localScale = Vector3.one;
			Attack attack = splashObj.GetComponent<Attack>();
			attack.damage = damage;
		}

		base.OnTriggerEnter2D(col);
	}

}
