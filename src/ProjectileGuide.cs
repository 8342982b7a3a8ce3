using UnityEngine;

/// <summary>
/// Homing projectile: its first trigger contact picks a target instead of hitting it.
/// </summary>
public class ProjectileGuide : Projectile {

	private Transform target;

	public GameObject findTargetColliderObj;

	void Update () {
		if(isFire == false){
			return;
		}

		if(target != null){
			// A target sitting exactly at the world origin is skipped.
			if(target.position != Vector3.zero){
				//targetPos 계산의 벡터를 정규화 시키지 말것. 정규화 시키는 순간 벡터가 모두 같아지므로 타겟의 범위가있는데 계산은 방향으로 하자는 의도가 무색하게됨
				Vector3 targetPos = target.position - transform.position;  
				if(targetPos != Vector3.zero){
					// Turns toward the target at a rate of 4 times deltaTime per frame; lerping
					// the direction keeps the turn gradual.
					fireDir = Vector3.Lerp(fireDir, targetPos.normalized, Time.deltaTime*4).normalized;
					transform.up = fireDir;
				}
			}
		}


	}


	public override void OnEnable() {
		base.OnEnable();
		findTargetColliderObj.SetActive(true);
		target = null;
	}

	public override void OnTriggerEnter2D(Collider2D col) {

		// The first contact only sets the target and turns off the search collider; later contacts
		// hit normally.
		if(target == null){
			target = col.transform;
			findTargetColliderObj.SetActive(false);
			return;
		}


		base.OnTriggerEnter2D(col);
	}
}
