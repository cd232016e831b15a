using UnityEngine;

/// <summary>
/// An enemy's health. It dies once: the death is counted through SceneController.EnemyKilled and the
/// enemy is removed.
/// </summary>
public class EnemyHealth : MonoBehaviour
{
	public int health = 100;
	bool isDead;

	public void alertSelf(){
		GetComponent<EnemyBehavior> ().forward_Fire ();
	}

	public void damage(int amount){
		health -= amount;
		if (health <= 0) {
			die ();
		}
	}

	public void die_with_air_strike(){
		die ();
	}

	void die(){
		if (isDead) {
			return;
		}
		isDead = true;
		GameController.Instance.ref_sceneController.EnemyKilled ();
		Destroy (gameObject);
	}
}
