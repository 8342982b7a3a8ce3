/*
 * Shove turret: after each cooldown it extends FireTrans and stretches loopBarTrans with bounce
 * tweens, enables plateCol for laserDuration seconds, then retracts. While the plate is active,
 * each enemy touching it is pushed and hurt once; enemySet records who was hit and is cleared at
 * every retract. FireStart and FireStop kill running tweens and restore the rest pose, so a cycle
 * cut off mid-way leaves no extended bar.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Shove : PlanetObject {
	private Transform fireTrans;

	public Transform loopBarTrans;
	public Collider2D plateCol;

	private float totalTime;

	/// <summary>
	/// Enemies already hit during the current extension; this stops a repeat trigger entry from
	/// hitting them twice.
	/// </summary>
	private HashSet<Enemy> enemySet = new HashSet<Enemy>();
	private float coolTime = 2;
	private float laserDuration = 0.7f;
	/// <summary>
	/// Scales both the cooldown timer and the tween durations; at 1 each tween takes 0.5 s.
	/// </summary>
	private float speedRatio = 1;

	public override void Awake() {
		base.Awake();

		myTurretType = ETURRET.SHOVE;
		fireTrans = transform.FindChild("FireTrans");

		// Starts disabled, so nothing is shoved before the first extension.
		plateCol.enabled = false;
	}

	private void OnEnable() {
		fireTrans.localPosition = new Vector3(0, 0.54f, 0);
		loopBarTrans.localScale = Vector3.one;
	}

	public override void FireStart() {
		StopCoroutine("CoolTimeCorou");

		int level = (int)PlayerInfo.Instance.myData.shove_Level - 1;

		// Level 4 (index 3) gives 10 + 3 * 5 = 25 damage.
		damage = 10 + level * 5;

		if (iHaveBuff) {
			float buffDamagePer = (30 + (((int)(PlayerInfo.Instance.myData.buff_Level) - 1) * 5)) / 100f;
			damage = damage + (damage * buffDamagePer);
		}

		enemySet.Clear();
		// The cooldown becomes 1 s, so the first push comes 1 s after the start.
		coolTime = 1;
		totalTime = 0;

		// Tweens are killed before the reset, so a half-finished relative move cannot shift the
		// rest position afterwards.
		fireTrans.DOKill();
		fireTrans.localPosition = new Vector3(0, 0.54f, 0);
		loopBarTrans.DOKill();
		loopBarTrans.localScale = Vector3.one;
		plateCol.enabled = false;

		StopCoroutine("CoolTimeCorou");
		StartCoroutine("CoolTimeCorou");
	}

	public override void FireStop() {
		fireTrans.DOKill();
		fireTrans.localPosition = new Vector3(0, 0.54f, 0);
		loopBarTrans.DOKill();
		loopBarTrans.localScale = Vector3.one;
		plateCol.enabled = false;
		StopCoroutine("CoolTimeCorou");
	}

	private IEnumerator CoolTimeCorou() {
		while (true) {
			totalTime += Time.deltaTime * speedRatio;

			if (totalTime >= coolTime) {
				// A relative move of +1 on local Y; the matching -1 below returns it, which is why
				// both start and stop reset the position to 0.54.
				fireTrans.DOLocalMoveY(1, 0.5f * (1 / speedRatio), false).SetRelative(true).SetEase(Ease.OutBounce);
				loopBarTrans.DOScaleY(27, 0.5f * (1 / speedRatio)).SetEase(Ease.OutBounce);
				plateCol.enabled = true;

				// The plate stays active for 0.7 s, and the 0.5 s extend tween finishes within
				// that time.
				yield return new WaitForSeconds(laserDuration);

				fireTrans.DOLocalMoveY(-1, 0.5f * (1 / speedRatio), false).SetRelative(true).SetEase(Ease.OutBounce);
				loopBarTrans.DOScaleY(1, 0.5f * (1 / speedRatio)).SetEase(Ease.OutBounce);
				plateCol.enabled = false;

				// The cooldown counts from the retract, so at speed ratio 1 a cycle takes about 1
				// s + 0.7 s.
				totalTime = 0;
				enemySet.Clear();
			}

			yield return null;
		}
	}

	private void OnTriggerEnter2D(Collider2D col) {
		Enemy enemy = col.GetComponentInParent<Enemy>();
		if (enemy == null) {
			// The parent chain is searched first, then the children.
			enemy = col.GetComponentInChildren<Enemy>();
		}

		if (enemy != null && !enemySet.Contains(enemy)) {
			enemySet.Add(enemy);
			enemy.Shove(1.5f, 0.4f);

			// Health is searched children first, the reverse of the Enemy search.
			EnemyHealth health = col.GetComponentInChildren<EnemyHealth>();
			if (health == null) {
				health = col.GetComponentInParent<EnemyHealth>();
			}

			if (health != null) {
				health.HurtDamage(damage);
			}
		}

	}
}
