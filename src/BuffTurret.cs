/*
 * Turret that, one frame after being enabled, finds itself in the planet's planetList and sets
 * iHaveBuff on its neighbours on each side. It plays have or havenot on the matching tentacle,
 * depending on whether that slot holds an object. The list is treated as a ring. The other turrets
 * read iHaveBuff in FireStart to raise their damage.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class BuffTurret : PlanetObject {
	float totalTime;
	private Transform myFireTrans;

	[SerializeField]
	private Animator leftTentacleAnim;
	[SerializeField]
	private Animator rightTentacleAnim;
	private float coolTime = 5f;
	private float laserDuration = 0.7f;

	public override void Awake () {
		base.Awake ();
		myFireTrans = transform.FindChild ("FireTrans");
		myTurretType = ETURRET.BUFF;
	}

	public void OnEnable () {
		StartCoroutine (OnEnableNextFrame ());
	}

	IEnumerator OnEnableNextFrame () {
		yield return null;
		LeftCheck ();
		RightCheck ();
	}

	public void LeftCheck () {
		int myIdx = GameManager.Instance.myPlanet.planetList.IndexOf (this);
		// If this turret is not in the list, the tentacle shows havenot and no neighbour is
		// buffed.
		if (myIdx == -1) {
			leftTentacleAnim.Play ("havenot");
			return;
		}
		//左隣
		int left = myIdx - 1;
		if (left < 0) {
			// Wraps around: with 6 slots, index 0's left neighbour is index 5.
			left = GameManager.Instance.myPlanet.planetList.Count - 1;
		}
		PlanetObject leftObj = GameManager.Instance.myPlanet.planetList [left];
		if (leftObj != null) {
			leftTentacleAnim.Play("have");
			leftObj.iHaveBuff = true;
		} else {
			leftTentacleAnim.Play("havenot");
		}
	}

	public void RightCheck () {
		int myIdx = GameManager.Instance.myPlanet.planetList.IndexOf (this);
		if (myIdx == -1) {
			rightTentacleAnim.Play ("havenot");
			return;
		}
		//右隣
		int right = myIdx + 1;
		if (right >= GameManager.Instance.myPlanet.planetList.Count) {
			// With 6 slots, index 5's right neighbour is index 0; with a single slot, both
			// neighbours are this turret itself.
			right = 0;
		}
		
		PlanetObject rightObj = GameManager.Instance.myPlanet.planetList [right];
		if (rightObj != null) {
			rightTentacleAnim.Play("have");
			rightObj.iHaveBuff = true;
		} else {
			rightTentacleAnim.Play("havenot");
		}
	}
}
