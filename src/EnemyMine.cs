/*
 * A mine that slides out on Fire, grows and arms its trigger, and explodes on contact or by itself
 * three seconds after each enable. OnEnable resets the tween, collider, sorting order and
 * animation speed, then schedules SelfExplosion. Fire tweens the mine outward and, if it is still
 * active, runs FireCorou. Both explosion paths play a sound, spawn mineExplosionObj with this
 * damage and exploScale, and deactivate the object. OnDisable cancels the pending timer.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class EnemyMine : MonoBehaviour {

	[HideInInspector]
	public Transform transform;
	private SpriteRenderer spriteRenderer;
	public GameObject mineExplosionObj;

	private Animator anim;

	private Collider2D collider2D;
	private Vector3 moveDir;

	public float targetScale = 1f;
	public float exploScale = 1f;
	public float damage = 10f;

	void Awake(){
		collider2D = GetComponentInChildren<Collider2D>();
		transform = GetComponent<Transform>();
		spriteRenderer = GetComponentInChildren<SpriteRenderer>();
		anim = GetComponentInChildren<Animator>();
	}

	void OnEnable(){
		transform.DOKill();
		collider2D.enabled = false;
		spriteRenderer.sortingOrder = 20;
		anim.speed = 1f;

		if(IsInvoking("SelfExplosion") == true){
			CancelInvoke("SelfExplosion");
		}
		// The fuse counts from enable, not from Fire, so a reused mine gets a fresh three seconds.
		Invoke("SelfExplosion", 3f);
	}

	public void Fire(Vector3 dir){
		transform.DOKill();
		transform.DOMove(dir * 2f, 0.5f).SetEase(Ease.OutCubic).SetRelative(true)
			.OnComplete( () =>
			{
				TryFireCorou();
			});
	}


	private void SelfExplosion(){
		StartCoroutine(SelfExplosionCorou());
	}


	private IEnumerator SelfExplosionCorou(){
		float totalTime = 0f;
		float duration = 2f;

		anim.Play("EnemyMineBlink");
		while(true){

			totalTime += Time.deltaTime;
			// Ratio runs from 0 to 1 over two seconds and raises blink speed from 1 to 11; at one
			// second, ratio 0.5 gives speed 6.
			float ratio = (totalTime - 0) / (duration - 0);
			anim.speed = 1 + (ratio * 10);
			if (ratio >= 1.0f){
				break;
			}
			yield return null;
		}
		AudioManager.Instance.PlaySFX("mine_explosion");

		if(mineExplosionObj != null){
			GameObject explosionObj = GameObject.Instantiate(mineExplosionObj, transform.position, Quaternion.identity);
			if(explosionObj != null){
				Attack attack = explosionObj.GetComponent<Attack>();
				attack.damage = damage;
				explosionObj.transform.localScale = new Vector3(exploScale, exploScale, exploScale);
			}
		}

		gameObject.SetActive(false);
	}

	void OnDisable(){
		if(IsInvoking("SelfExplosion") == true){
			CancelInvoke("SelfExplosion");
		}
	}



	private void TryFireCorou(){
		// The tween callback can arrive after the mine was deactivated, and Unity refuses to start
		// a coroutine on an inactive object.
		if(gameObject.activeSelf == false ){
			return;
		}
		StartCoroutine(FireCorou());
	}

	private IEnumerator FireCorou(){
		spriteRenderer.sortingOrder = -1;
		transform.DOKill();
		transform.DOScale(3.5f, 0.7f).SetEase(Ease.OutElastic);
		// The collider stays off for 0.2 s, so the mine cannot trigger while it is still growing.
		yield return new WaitForSeconds(0.2f);
		collider2D.enabled = true;
	}

	void OnTriggerEnter2D(Collider2D col) {
		AudioManager.Instance.PlaySFX("mine_explosion");
		if(mineExplosionObj != null){
			GameObject explosionObj = GameObject.Instantiate(mineExplosionObj, transform.position, Quaternion.identity);
			if(explosionObj != null){
				Attack attack = explosionObj.GetComponent<Attack>();
				attack.damage = damage;
				explosionObj.transform.localScale = new Vector3(exploScale, exploScale, exploScale);
			}
		}

		if(IsInvoking("SelfExplosion") == true){
			CancelInvoke("SelfExplosion");
		}

		gameObject.SetActive(false);
	}



}
