using UnityEngine;

/// <summary>
/// The spawn points of each level, one array per level, filled in the inspector.
/// </summary>
public class EnemyPlacement : MonoBehaviour
{
	public Transform[][] levelSpawnPoints;

	void Awake(){
		GameController.Instance.enemy_placement = this;
	}

	public Transform[] getSpawnPOS(int level){
		return levelSpawnPoints [level];
	}
}
