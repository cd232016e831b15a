using System.Collections;
using UnityEngine;

/// <summary>
/// How an enemy fights: once it opens fire it hits the player every fireInterval seconds while it lives.
/// </summary>
public class EnemyBehavior : MonoBehaviour
{
	public bool isStatic;
	public float damage = 5;
	public float fireInterval = 2;
	public bool via_tank;

	public void forward_Fire(){
		StartCoroutine (fire ());
	}

	IEnumerator fire(){
		while (true) {
			yield return new WaitForSeconds (fireInterval);
			GameController.Instance.playerHealth.DamagePlayer (damage, via_tank);
		}
	}
}
