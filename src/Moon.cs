using UnityEngine;

/// <summary>
/// The planet's moon: during a game it circles the planet with its tail on and hurts the enemies
/// it touches through its Attack, whose damage follows moon_Level. Out of a game it rests above
/// the planet. Fields are set in the scene, since the moon may never have been active when the
/// planet calls it.
/// </summary>
public class Moon : MonoBehaviour {

	public Attack attack;
	public GameObject TailObj;
	[SerializeField]
	private GameObject modelObj;

	// Degrees per second around the planet (negative: clockwise), the orbit's radius and the angle
	// of the resting place (90: straight above the planet).
	[SerializeField]
	private float orbitSpeed = -120f;
	[SerializeField]
	private float orbitRadius = 1.2f;
	[SerializeField]
	private float restAngle = 90f;

	private bool isOrbit;
	private float angle = 90f;

	void Update () {
		if (!isOrbit) return;
		angle += orbitSpeed * Time.deltaTime;
		SetPosition ();
	}

	private void SetPosition () {
		transform.localPosition = new Vector3 (Mathf.Cos (angle * Mathf.Deg2Rad), Mathf.Sin (angle * Mathf.Deg2Rad), 0) * orbitRadius;
	}

	/// <summary>
	/// Damage 30 at level 1, 10 more a level.
	/// </summary>
	public void RefreshMoon () {
		attack.damage = 30 + ((int)PlayerInfo.Instance.myData.moon_Level - 1) * 10;
	}

	public void GameStart () {
		angle = restAngle;
		SetPosition ();
		isOrbit = true;
		TailObj.SetActive (true);
	}

	/// <summary>
	/// Stops circling and goes back to its resting place.
	/// </summary>
	public void Stop () {
		isOrbit = false;
		angle = restAngle;
		SetPosition ();
	}

	/// <summary>
	/// Back at rest and whole again after a game (Die hid it).
	/// </summary>
	public void Reset () {
		Stop ();
		TailObj.SetActive (false);
		modelObj.SetActive (true);
		attack.GetComponent<Collider2D> ().enabled = true;
	}

	/// <summary>
	/// The planet is dying: the moon stops where it is.
	/// </summary>
	public void GameOver () {
		isOrbit = false;
		TailObj.SetActive (false);
	}

	/// <summary>
	/// The planet exploded: the moon goes with it, and hurts nothing more.
	/// </summary>
	public void Die () {
		modelObj.SetActive (false);
		attack.GetComponent<Collider2D> ().enabled = false;
	}
}
