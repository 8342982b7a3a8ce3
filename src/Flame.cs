/*
 * A flame that drifts out on Fire, burns each enemy it touches, and fades out 1.5 s later. An
 * entering enemy takes one hit at once and is added to enemyHealthSet with a zero timer.
 * FixedUpdate advances each timer and hits again every intervalTime, dropping enemies that became
 * inactive, while OnTriggerExit2D drops enemies that leave. OnEnable restores the colour and the
 * rate and clears the set, so a reused object starts clean.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Flame : MonoBehaviour {

	private float intervalTime = 0f;

	[HideInInspector]
	public Transform transform;
	private SpriteRenderer spriteRenderer;
	private Collider2D collider2D;
	private Animator anim;

	public float damageCountPerSec = 3f;
	/// <summary>
	/// Maps each enemy in contact to the seconds it has accumulated toward its next tick.
	/// </summary>
	private Dictionary<EnemyHealth, float> enemyHealthSet = new Dictionary<EnemyHealth, float>();

	public float damage = 10f;


	private List<EnemyHealth> enemyHealthRemoveList = new List<EnemyHealth>();

	void Awake(){
		collider2D = GetComponentInChildren<Collider2D>();
		transform = GetComponent<Transform>();
		spriteRenderer = GetComponentInChildren<SpriteRenderer>();
		anim = GetComponentInChildren<Animator>();



	}

	void OnEnable(){
		transform.DOKill();
		spriteRenderer.color = Color.white;
		damageCountPerSec = 3f;

		var randVal = Random.value;
		if(randVal <= 0.5f){
			anim.Play("fire01");
		}else{
			anim.Play("fire02");
		}
		enemyHealthSet.Clear();
	}



	// Dot 데미지 
	public void Fire(Vector3 dir){

		transform.DOKill();

		transform.DOMove(dir * 1.2f, 0.6f).SetEase(Ease.OutCubic).SetRelative(true);
		transform.DOScale(1f, 0.2f).SetEase(Ease.InCirc);
		// With the default 3 ticks per second, the interval is about 0.333 s; before Fire runs,
		// intervalTime is 0.
		intervalTime = 1f/damageCountPerSec;

		if(IsInvoking("Disable") == true){
			CancelInvoke("Disable");
		}
		Invoke("Disable", 1.5f);
	}


	private void TryFireCorou(){
		if(gameObject.activeSelf == false ){
			return;
		}
		StartCoroutine(FireCorou());
	}

	/// <summary>
	/// Fades alpha to zero over 0.3 s and deactivates only when the fade completes.
	/// </summary>
	private void Disable(){
		spriteRenderer.DOColor(new Color(1f, 1f, 1f, 0f), 0.3f)
			.OnComplete( () => {
				gameObject.SetActive(false); 
			}
		);
	}

	void OnDisable(){
		if(IsInvoking("Disable") == true){
			CancelInvoke("Disable");
		}
	}

	private IEnumerator FireCorou(){

		WaitForSeconds wait = new WaitForSeconds(0.5f); 
		while(true){
			Vector3 dir = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f); 
			dir.Normalize();

			transform.DOKill();
			transform.DOMove(dir * 0.1f, 0.5f).SetRelative(true);
			yield return wait;
		}
	}

	void OnTriggerEnter2D(Collider2D col) {
		EnemyHealth health = col.GetComponentInChildren<EnemyHealth>();
		if(health == null){
			health = col.GetComponentInParent<EnemyHealth>();
		}

		if(health != null){
			health.HurtDamage(damage);


			if(enemyHealthSet.ContainsKey(health) == false){
				enemyHealthSet.Add(health, 0f);
			}
		}
	}


	void OnTriggerExit2D(Collider2D col) {

		EnemyHealth health = col.GetComponentInChildren<EnemyHealth>();
		if(health == null){
			health = col.GetComponentInParent<EnemyHealth>();
		}

		if(health != null){
			if(enemyHealthSet.ContainsKey(health) == true){
				enemyHealthSet.Remove(health);
			}
		}
	}

	void FixedUpdate(){

		enemyHealthRemoveList.Clear();
		// The keys are copied so that values can be written back into the dictionary while
		// iterating.
		List<EnemyHealth> keys = new List<EnemyHealth>(enemyHealthSet.Keys);
		foreach (EnemyHealth health in keys){
			if(health.gameObject.activeSelf == true){
				float enemyDelyTime = enemyHealthSet[health];
				enemyDelyTime += Time.fixedDeltaTime;

				// Example: a timer of 0.32 plus a 0.02 step reaches 0.34, which passes 0.333, so
				// one hit lands and about 0.007 carries over.
				if(enemyDelyTime >= intervalTime){
					enemyDelyTime -= intervalTime;

					health.HurtDamage(damage);
				}
				enemyHealthSet[health] = enemyDelyTime;
			}else{
				// Inactive enemies are collected here and removed after the loop, not during it.
				enemyHealthRemoveList.Add(health);
			}
		}

		foreach(EnemyHealth health in enemyHealthRemoveList){
			if(enemyHealthSet.ContainsKey(health) == true){
				enemyHealthSet.Remove(health);
			}
		}
	}
}
