/*
 * A boomerang that, once fired, turns its heading 75 degrees per second while accelerating, so its
 * path curves back around. UpdateCoroutine rotates the transform and copies its up vector into
 * fireDir, which base Move follows. FixedUpdateCoroutine spins the model faster as speed rises.
 * Both routines idle until isFire is set, and trigger contact is ignored, so only leaving the
 * screen ends the flight.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class ProjectileBoomerang : Projectile {

	[SerializeField]
	private Transform modelTrans;
	[SerializeField]
	private AnimationCurve rotAnimCurve = new AnimationCurve(
			new Keyframe(0f, -1f), 
			new Keyframe(0.5f, 1f), 
			new Keyframe(1f, 2f));

	[SerializeField]
	private AnimationCurve speedAnimCurve = new AnimationCurve(
			new Keyframe(0f, 1f), 
			new Keyframe(0.5f, -1f), 
			new Keyframe(1f, 1f)); 

	public override void OnEnable(){
		base.OnEnable();
		// Speed is reset here because UpdateCoroutine keeps raising it during flight.
		speedPerSec = 5f;
		modelTrans.localRotation = Quaternion.identity;
		// Started again in FireBefore, which stops this copy first, so one copy runs after firing.
		StartCoroutine("UpdateCoroutine");
		StartCoroutine("FixedUpdateCoroutine");
	}

	private IEnumerator UpdateCoroutine(){
		int curveCount = 0;

		float duration = 3f;
		float speedDuration = 1.5f; 
		float totalTime = duration / 4f;
		float speedtotalTime = speedDuration / 8f;

		float startAngle = transform.rotation.eulerAngles.z;		
		float endAngle = startAngle + 180f;
		float startSpeed = speedPerSec; // 탄생 스피드임. 

		while(true){
			if(isFire == false){
				yield return null;
				continue;
			}

			// Speed rises by 2 units per second.
			speedPerSec += Time.deltaTime * 2 ;
			transform.Rotate(0f, 0f, 75f * Time.deltaTime);
			fireDir = transform.up;

			yield return null;
		}
	}

	private IEnumerator FixedUpdateCoroutine(){

		WaitForFixedUpdate wait = new WaitForFixedUpdate();
		while(true){
			if(isFire == false){
				yield return null;
				continue;
			}

			// Spin rate example: at speed 5, Lerp gives 1200 + 600 × 5/9, about 1533 degrees per
			// second; at speed 9 or more it stays at 1800.
			modelTrans.Rotate(0, 0, Mathf.Lerp(1200, 1800, speedPerSec / 9f) * Time.fixedDeltaTime);
			yield return wait;
		}
	}

	protected override void FireBefore(){
		StopCoroutine("UpdateCoroutine");
		StartCoroutine("UpdateCoroutine");
		transform.DOScale(1f, 3f);
	}

	public override void OnTriggerEnter2D(Collider2D col) {
	}
}
