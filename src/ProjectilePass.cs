/*
 * A projectile whose empty trigger handler lets it pass through everything it touches.
 */
using UnityEngine;

public class ProjectilePass : Projectile {

	public override void OnTriggerEnter2D(Collider2D col) {
	}
}
