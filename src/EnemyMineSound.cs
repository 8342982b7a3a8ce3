/*
 * Plays the mine alarm effect through the shared AudioManager whenever Sound is called.
 */
using UnityEngine;

public class EnemyMineSound : MonoBehaviour {
	public void Sound(){
		AudioManager.Instance.PlaySFX("mine_alarm");
	}
}
