/*
 * A player mine that slides out on Fire, grows to targetScale and arms after 0.2 s. On any trigger
 * contact it plays a sound, spawns mineExplosionObj carrying its damage and exploScale, and
 * deactivates itself. OnEnable disables the collider and resets the sorting order, so a reused
 * mine starts unarmed and is drawn on top until it settles.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Mine : MonoBehaviour {

	[HideInInspector]
	public Transform transform;
	private SpriteRenderer spriteRenderer;
	public GameObject mineExplosionObj;

	private Collider2D collider2D;
	private Vector3 moveDir;

	public float targetScale = 1f;
	public float exploScale = 1f;
	public float damage = 10f;

	void Awake(){
		collider2D = GetComponentInChildren<Collider2D>();
		transform = GetComponent<Transform>();
		spriteRenderer = GetComponentInChildren<SpriteRenderer>();
	}

	void OnEnable(){
		transform.DOKill();
		collider2D.enabled = false;
		spriteRenderer.sortingOrder = 20;
	}

	public void Fire(Vector3 dir){
		transform.DOKill();
		transform.DOMove(dir * 2.2f, 0.5f).SetEase(Ease.OutCubic).SetRelative(true)
			.OnComplete( () =>
			{
				TryFireCorou();
			});
	}



	private void TryFireCorou(){
		// The tween callback may arrive after the mine was deactivated, when a coroutine cannot be
		// started.
		if(gameObject.activeSelf == false ){
			return;
		}
		StartCoroutine(FireCorou());
	}

	private IEnumerator FireCorou(){
		AudioManager.Instance.PlaySFX("mine_deploy");
		// Once deployed, the mine drops behind other sprites.
		spriteRenderer.sortingOrder = -1;
		transform.DOKill();
		transform.DOScale(targetScale, 0.7f).SetEase(Ease.OutElastic);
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

		gameObject.SetActive(false);
	}



}
