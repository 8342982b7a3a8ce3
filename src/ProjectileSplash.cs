using UnityEngine;

/// <summary>
/// Spawns a damaging splash object on hit instead of the normal hit particle.
/// </summary>
public class ProjectileSplash : Projectile {

	public GameObject splashObjSrc;
	public float damage = 10f;

	void Awake () {
		// Splash replaces the base class hit particle.
		isHitParticleOn = false;
	}

	public override void OnTriggerEnter2D(Collider2D col) {
		if(splashObjSrc != null){
			GameObject obj = GameObject.Instantiate(splashObjSrc, transform.position, Quaternion.identity) as GameObject;
			obj.transform.localScale = Vector3.one;
			// The splash prefab must carry Attack; damage is set here.
			Attack comp = obj.GetComponent<Attack>();
			comp.damage = damage;
		}

		base.OnTriggerEnter2D(col);
	}

}
