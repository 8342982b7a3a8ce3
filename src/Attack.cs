/*
 * Holds a damage amount that spawners set on instantiated explosion objects.
 */
using UnityEngine;

public class Attack : MonoBehaviour {
	public float damage = 10f;

	public Attack(float damage){
		this.damage = damage;
	}
}
