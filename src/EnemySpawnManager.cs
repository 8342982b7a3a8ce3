using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Spawns the enemies of a game around the screen, just outside the camera, and walks them to the
/// planet. Seventy kills end a wave (GameManager.WaveStart); every UniqueBossIntervalCount-th wave
/// brings the unique boss after the WARNING, and the wave ends with its death. Every
/// patternInterval-th spawn is a pattern: a fan of enemies from one side, announced by the
/// WarningEnemyPattern. Enemies and their mines are pooled here, as children of this object.
/// </summary>
public class EnemySpawnManager : MonoBehaviour {

	public static EnemySpawnManager Instance { get; private set; }

	private const int WaveKillCount = 70;

	public int UniqueBossIntervalCount = 20;
	[HideInInspector]
	public int dieEnemyCount;
	[HideInInspector]
	public bool isSpawnUniqueBoss;
	[HideInInspector]
	public EnemyHealth uniqueBossEnemyHealth;

	// Enemy kinds: one more of the list comes in every waveForNextKind waves.
	[SerializeField]
	private List<GameObject> normalEnemySrcs = new List<GameObject>();
	[SerializeField]
	private int waveForNextKind = 3;
	// The mine layer comes from mineLayerWave on, as one spawn in mineLayerChance.
	[SerializeField]
	private GameObject mineLayerSrc;
	[SerializeField]
	private int mineLayerWave = 3;
	[SerializeField]
	private float mineLayerChance = 0.1f;
	[SerializeField]
	private GameObject uniqueBossSrc;

	[SerializeField]
	private WarningEnemyPattern warningPattern;
	[SerializeField]
	private int patternInterval = 20;
	[SerializeField]
	private int patternCount = 5;
	[SerializeField]
	private float patternSpread = 40f;
	[SerializeField]
	private float patternWarningTime = 1.5f;

	// Seconds between spawns: spawnInterval at wave 1, spawnIntervalStep less each wave, at
	// least minSpawnInterval. Hit points grow by hpUpPerWave of the base each wave. Infinity
	// mode counts 20 waves further on, as the planet's damage does.
	[SerializeField]
	private float spawnInterval = 1f;
	[SerializeField]
	private float spawnIntervalStep = 0.04f;
	[SerializeField]
	private float minSpawnInterval = 0.25f;
	[SerializeField]
	private float hpUpPerWave = 0.2f;
	[SerializeField]
	private float spawnMargin = 0.5f;
	[SerializeField]
	private float bossWarningTime = 2f;
	[SerializeField]
	private float clearDelay = 2f;
	[SerializeField]
	private float firstClearVictoryTime = 3f;

	private Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();
	private float pauseTime;
	private int spawnCount;

	void Awake () {
		Instance = this;
	}

	/// <summary>
	/// A new game: the field is cleared, the count and boss state start over.
	/// </summary>
	public void SpawnStart () {
		AllEnemyDisppear (true);
		dieEnemyCount = 0;
		isSpawnUniqueBoss = false;
		uniqueBossEnemyHealth = null;
		pauseTime = 0f;
		spawnCount = 0;
		StartCoroutine ("SpawnCorou");
	}

	/// <summary>
	/// The game is over: no more spawning, and the field is cleared (a boss would stay on the
	/// planet otherwise).
	/// </summary>
	public void SpawnStop () {
		AllEnemyDisppear (true);
	}

	/// <summary>
	/// No new enemy for seconds (the ones on the field go on).
	/// </summary>
	public void EnemySpawnPause (float seconds) {
		pauseTime = Mathf.Max (pauseTime, seconds);
	}

	/// <summary>
	/// Every enemy and mine leaves the field; isSpawnStop also stops the spawning.
	/// </summary>
	public void AllEnemyDisppear (bool isSpawnStop) {
		if (isSpawnStop) {
			StopCoroutine ("SpawnCorou");
			StopCoroutine ("UniqueBossCorou");
		}
		foreach (var pool in pools.Values) {
			foreach (var obj in pool) {
				obj.SetActive (false);
			}
		}
	}

	private int EffectiveWave () {
		int wave = (int)GameManager.Instance.WaveNum;
		if (GameManager.Instance.gameMode == EGAMEMODE.INFINITYMODE) {
			wave += 20;
		}
		return wave;
	}

	IEnumerator SpawnCorou () {
		float totalTime = 0f;
		while (true) {
			if (pauseTime > 0f) {
				pauseTime -= Time.deltaTime;
			} else {
				totalTime += Time.deltaTime;
				float interval = Mathf.Max (minSpawnInterval, spawnInterval - (EffectiveWave () - 1) * spawnIntervalStep);
				if (totalTime >= interval) {
					totalTime -= interval;
					spawnCount++;
					if (spawnCount % patternInterval == 0 && normalEnemySrcs.Count > 0) {
						// The pattern's side is shown first, then the fan comes from there.
						float angle = Random.Range (0f, 360f);
						ShowWarning (angle);
						yield return new WaitForSeconds (patternWarningTime);
						GameObject src = PickNormalSrc ();
						for (int i = 0; i < patternCount; i++) {
							float t = patternCount > 1 ? (float)i / (patternCount - 1) - 0.5f : 0f;
							SpawnEnemy (src, angle + t * patternSpread);
						}
						totalTime = 0f;
					} else {
						SpawnEnemy (PickSrc (), Random.Range (0f, 360f));
					}
				}
			}
			yield return null;
		}
	}

	private GameObject PickNormalSrc () {
		int kinds = Mathf.Min (normalEnemySrcs.Count, 1 + (EffectiveWave () - 1) / waveForNextKind);
		return normalEnemySrcs[Random.Range (0, kinds)];
	}

	private GameObject PickSrc () {
		if (mineLayerSrc != null && EffectiveWave () >= mineLayerWave && Random.value < mineLayerChance) {
			return mineLayerSrc;
		}
		return PickNormalSrc ();
	}

	/// <summary>
	/// Centre of the view and the radius of a circle just outside its corners.
	/// </summary>
	private Vector3 ViewCenter (out float radius) {
		Camera cam = Camera.main;
		float halfH = cam.orthographicSize;
		float halfW = halfH * cam.pixelWidth / cam.pixelHeight;
		radius = Mathf.Sqrt (halfW * halfW + halfH * halfH) + spawnMargin;
		Vector3 center = cam.transform.position;
		center.z = 0;
		return center;
	}

	private static Vector3 AngleDir (float angle) {
		return new Vector3 (Mathf.Cos (angle * Mathf.Deg2Rad), Mathf.Sin (angle * Mathf.Deg2Rad), 0);
	}

	/// <summary>
	/// The warning stands inside the view on the pattern's side, pointing out to it.
	/// </summary>
	private void ShowWarning (float angle) {
		if (warningPattern == null) return;
		Camera cam = Camera.main;
		float radius;
		Vector3 center = ViewCenter (out radius);
		float halfW = cam.orthographicSize * cam.pixelWidth / cam.pixelHeight;
		float inner = Mathf.Min (halfW, cam.orthographicSize) * 0.8f;
		warningPattern.gameObject.SetActive (false);
		warningPattern.transform.position = center + AngleDir (angle) * inner;
		warningPattern.transform.up = AngleDir (angle);
		warningPattern.gameObject.SetActive (true);
	}

	private GameObject SpawnEnemy (GameObject src, float angle) {
		float radius;
		Vector3 center = ViewCenter (out radius);
		GameObject obj = GetObject (src, center + AngleDir (angle) * radius);
		obj.GetComponent<EnemyHealth> ().SetHpRatio (1f + (EffectiveWave () - 1) * hpUpPerWave);
		obj.GetComponent<Enemy> ().MoveStart (GameManager.Instance.myPlanet.transform);
		return obj;
	}

	/// <summary>
	/// An inactive copy of src from its pool (a new one when all are busy), active at pos.
	/// </summary>
	public GameObject GetObject (GameObject src, Vector3 pos) {
		List<GameObject> pool;
		if (!pools.TryGetValue (src, out pool)) {
			pool = new List<GameObject> ();
			pools.Add (src, pool);
		}

		GameObject obj = null;
		foreach (var pooled in pool) {
			if (!pooled.activeSelf) {
				obj = pooled;
				break;
			}
		}
		if (obj == null) {
			obj = Instantiate (src, pos, Quaternion.identity);
			obj.transform.SetParent (transform);
			pool.Add (obj);
		}

		obj.transform.position = pos;
		obj.SetActive (true);
		return obj;
	}

	/// <summary>
	/// Called by EnemyHealth when an enemy dies in a game.
	/// </summary>
	public void DieEnemy (EnemyHealth health) {
		if (!GameManager.Instance.isGameStart) return;

		if (health == uniqueBossEnemyHealth) {
			UniqueBossDie ();
			return;
		}
		// During the boss wave only the boss ends the wave.
		if (isSpawnUniqueBoss) return;

		dieEnemyCount++;
		if (dieEnemyCount >= WaveKillCount) {
			dieEnemyCount = 0;
			GameManager.Instance.WaveStart ();
			if ((int)GameManager.Instance.WaveNum % UniqueBossIntervalCount == 0) {
				isSpawnUniqueBoss = true;
				StartCoroutine ("UniqueBossCorou");
			}
		}
	}

	IEnumerator UniqueBossCorou () {
		UIManager.Instance.WARNINGOn ();
		yield return new WaitForSeconds (bossWarningTime);
		AudioManager.Instance.PlaySFX ("boss_spawn");
		GameObject boss = SpawnEnemy (uniqueBossSrc, 90f);
		uniqueBossEnemyHealth = boss.GetComponent<EnemyHealth> ();
	}

	/// <summary>
	/// Infinity mode goes on to the next wave. A normal run ends: the first kill ever plays the
	/// first-clear story (which goes home); later kills end the run as a clear, with its time.
	/// </summary>
	private void UniqueBossDie () {
		if (GameManager.Instance.gameMode == EGAMEMODE.INFINITYMODE) {
			isSpawnUniqueBoss = false;
			uniqueBossEnemyHealth = null;
			dieEnemyCount = 0;
			GameManager.Instance.BossEnd ();
			return;
		}

		AllEnemyDisppear (true);
		if (!PlayerInfo.Instance.myData.killUniqueBoss) {
			PlayerInfo.Instance.myData.killUniqueBoss = true;
			PlayerInfo.Instance.SaveData ();
			GameManager.Instance.isGameStart = false;
			GameManager.Instance.BossEnd ();
			StartCoroutine (FirstClearCorou ());
		} else {
			// As the planet's death does: the clock, the ring and the turrets stop first.
			GameManager.Instance.GameOver ();
			GameManager.Instance.BossEnd ();
			StartCoroutine (ClearCorou ());
		}
		isSpawnUniqueBoss = false;
		uniqueBossEnemyHealth = null;
	}

	IEnumerator FirstClearCorou () {
		UIManager.Instance.FirstClearVictoryOn ();
		yield return new WaitForSeconds (firstClearVictoryTime);
		UIManager.Instance.FirstClearVictoryOff ();
		UIManager.Instance.FirstClearTextOn ();
	}

	IEnumerator ClearCorou () {
		yield return new WaitForSeconds (clearDelay);
		UIManager.Instance.GameOver (true);
	}
}
