using UnityEngine;
using System.Collections;
using DG.Tweening;

/// <summary>
/// Enemy movement: walks straight to targetTrans (the planet) once the spawner starts it, can be
/// shoved and slowed, and vanishes when it reaches the planet (the planet takes the hit in its own
/// trigger). A kind with mineSrc lays EnemyMine on its way. The preview's dummy never walks; it
/// only moves side to side or up and down.
/// </summary>
public class Enemy : MonoBehaviour {

	public Transform targetTrans;
	[HideInInspector]
	public bool isDie;
	[HideInInspector]
	public Collider2D collider2D;
	/// <summary>
	/// Set by the preview calls: the dummy comes back to life instead of dying.
	/// </summary>
	[HideInInspector]
	public bool isPreview;

	[SerializeField]
	private float speed = 0.6f;

	// Mine-laying kind only: a mine every mineInterval seconds while walking.
	[SerializeField]
	private GameObject mineSrc;
	[SerializeField]
	private float mineInterval = 3f;

	// Preview dummy: speed and half range of its back-and-forth move.
	[SerializeField]
	private float previewSpeed = 1f;
	[SerializeField]
	private float previewRange = 1f;

	private bool isMove;
	private bool isShove;
	private bool isArrive;
	private float slowRatio = 1f;
	private float mineTime;

	private Vector3 previewAxis = Vector3.zero;
	private float previewMin;
	private float previewSign = 1f;
	private Vector3 previewStartPos;
	private bool hasPreviewStartPos;

	void Awake () {
		collider2D = GetComponentInChildren<Collider2D> ();
	}

	/// <summary>
	/// Reset for reuse from the pool; it stands still until MoveStart (or a preview call).
	/// </summary>
	void OnEnable () {
		isDie = false;
		isMove = false;
		isShove = false;
		isArrive = false;
		isPreview = false;
		previewAxis = Vector3.zero;
		slowRatio = 1f;
		mineTime = 0f;
		collider2D.enabled = true;
	}

	void OnDisable () {
		transform.DOKill ();
	}

	public void MoveStart (Transform target) {
		targetTrans = target;
		isMove = true;
	}

	void Update () {
		if (isArrive) {
			gameObject.SetActive (false);
			return;
		}

		if (previewAxis != Vector3.zero) {
			PreviewMove ();
			return;
		}

		if (!isMove || isShove || targetTrans == null) return;

		Vector3 diff = targetTrans.position - transform.position;
		diff.z = 0;
		float step = speed * slowRatio * Time.deltaTime;
		if (diff.magnitude <= step) {
			transform.position += diff;
		} else {
			transform.position += diff.normalized * step;
		}

		if (mineSrc != null) {
			mineTime += Time.deltaTime;
			if (mineTime >= mineInterval) {
				mineTime -= mineInterval;
				LayMine (diff.normalized);
			}
		}
	}

	/// <summary>
	/// The mine is thrown 2 units on toward the planet (EnemyMine.Fire).
	/// </summary>
	private void LayMine (Vector3 dir) {
		GameObject mineObj = EnemySpawnManager.Instance.GetObject (mineSrc, transform.position);
		EnemyMine mine = mineObj.GetComponent<EnemyMine> ();
		mineObj.transform.localScale = Vector3.one * mine.targetScale;
		AudioManager.Instance.PlaySFX ("mine_deploy");
		mine.Fire (dir);
	}

	/// <summary>
	/// Only a normal enemy ends at the planet; a boss stays on it (the planet hurts itself every
	/// 0.5 s while the boss touches it). It leaves on the next frame, so that the planet's own
	/// trigger still sees it.
	/// </summary>
	void OnTriggerEnter2D (Collider2D col) {
		if (isDie || col.GetComponent<Planet> () == null) return;
		if (CompareTag ("EnemyBoss")) return;

		isDie = true;
		isMove = false;
		isArrive = true;
	}

	/// <summary>
	/// Moves by dir * distance over duration (at once when duration is 0); walking waits meanwhile.
	/// </summary>
	public void Shove (Vector3 dir, float distance, float duration) {
		transform.DOKill ();
		if (duration <= 0f) {
			isShove = false;
			transform.position += dir * distance;
			return;
		}

		isShove = true;
		transform.DOMove (dir * distance, duration).SetRelative (true).SetEase (Ease.OutCubic)
			.OnComplete (() => {
				isShove = false;
			});
	}

	/// <summary>
	/// Shoves away from the target (the planet).
	/// </summary>
	public void Shove (float distance, float duration) {
		Vector3 dir = transform.position - targetTrans.position;
		dir.z = 0;
		Shove (dir.normalized, distance, duration);
	}

	public void SlowOn (float ratio) {
		slowRatio = ratio;
	}

	public void SlowOff () {
		slowRatio = 1f;
	}

	public void StopMove () {
		isMove = false;
		previewAxis = Vector3.zero;
		isShove = false;
		transform.DOKill ();
	}

	public void StartPreviewMove () {
		PreviewStart (Vector3.right, -previewRange);
	}

	public void StartPreviewMoveVertical () {
		PreviewStart (Vector3.down, 0f);
	}

	public void StopPreviewMove () {
		PreviewStart (Vector3.zero, 0f);
	}

	/// <summary>
	/// Every preview call starts again from the dummy's first place. The dummy then goes along
	/// previewAxis between previewMin and previewMin + 2 * previewRange (sideways: around its
	/// place; vertical: down toward the turret and back up).
	/// </summary>
	private void PreviewStart (Vector3 axis, float min) {
		if (!hasPreviewStartPos) {
			hasPreviewStartPos = true;
			previewStartPos = transform.localPosition;
		}
		isPreview = true;
		isMove = false;
		isShove = false;
		transform.DOKill ();
		transform.localPosition = previewStartPos;
		previewAxis = axis;
		previewMin = min;
		previewSign = 1f;
	}

	private void PreviewMove () {
		if (isShove) return;
		transform.localPosition += previewAxis * previewSign * previewSpeed * Time.deltaTime;

		// Measured from where the dummy really is, so shoves and pulls count.
		float along = Vector3.Dot (transform.localPosition - previewStartPos, previewAxis);
		if (along >= previewMin + previewRange * 2f) {
			previewSign = -1f;
		} else if (along <= previewMin) {
			previewSign = 1f;
		}
	}
}
