using UnityEngine;

/// <summary>
/// Enemy hit points. Damage comes from HurtDamage (lasers, flames, fields) or from the Attack of
/// whatever touches it (projectiles, explosions, the moon). At 0 it pays its coins and score
/// and dies. ALLKILL calls DieInvoke and GiveCoinScore by name through Invoke.
/// </summary>
public class EnemyHealth : MonoBehaviour {

	[HideInInspector]
	public float hp;
	[HideInInspector]
	public float maxHp;

	// Hit points at wave 1; the spawner raises them with the wave (SetHpRatio).
	[SerializeField]
	private float baseHp = 20f;
	[SerializeField]
	private int coin = 1;
	[SerializeField]
	private int score = 10;

	private Enemy enemy;
	private bool isPaid;

	void Awake () {
		enemy = GetComponent<Enemy> ();
	}

	/// <summary>
	/// Reset for reuse; calls still pending from an earlier life are dropped.
	/// </summary>
	void OnEnable () {
		CancelInvoke ();
		isPaid = false;
		maxHp = baseHp;
		hp = maxHp;
	}

	/// <summary>
	/// Whole hit points, as the boss's HP text shows them.
	/// </summary>
	public void SetHpRatio (float ratio) {
		maxHp = Mathf.Round (baseHp * ratio);
		hp = maxHp;
	}

	void OnTriggerEnter2D (Collider2D col) {
		Attack attack = col.GetComponent<Attack> ();
		if (attack != null) {
			HurtDamage (attack.damage);
		}
	}

	public void HurtDamage (float damage) {
		HurtDamage (damage, true);
	}

	/// <summary>
	/// isShowText: whether the damage number pops up (every caller shows it).
	/// </summary>
	public void HurtDamage (float damage, bool isShowText) {
		if (enemy.isDie || hp <= 0) return;

		hp = Mathf.Max (0, hp - damage);
		if (isShowText) {
			GameManager.Instance.AddDamageText (transform.position, Quaternion.identity, damage);
		}

		if (hp <= 0) {
			GiveCoinScore ();
			DieInvoke ();
		}
	}

	/// <summary>
	/// Pays once per life, and only during a game (not for the preview's dummy).
	/// </summary>
	void GiveCoinScore () {
		if (isPaid || !GameManager.Instance.isGameStart) return;
		isPaid = true;
		PlayerInfo.Instance.AddCoin (coin);
		PlayerInfo.Instance.AddScore (score);
	}

	/// <summary>
	/// The preview's dummy comes back at full health. Otherwise the enemy leaves (back to the
	/// pool) and the spawner counts the kill; a payment that ALLKILL left pending is made first.
	/// </summary>
	void DieInvoke () {
		if (enemy.isPreview) {
			hp = maxHp;
			enemy.collider2D.enabled = true;
			return;
		}
		if (enemy.isDie) return;

		enemy.isDie = true;
		if (IsInvoking ("GiveCoinScore")) {
			CancelInvoke ("GiveCoinScore");
			GiveCoinScore ();
		}
		gameObject.SetActive (false);
		EnemySpawnManager.Instance.DieEnemy (this);
	}
}
