using UnityEngine;

/// <summary>
/// On the player: moves it along the waypoints of the path that SceneController picked, one per call.
/// </summary>
public class WaypointHandler : MonoBehaviour
{
	int checkPoint;

	void Awake(){
		GameController.Instance.ref_waypointHandler = this;
	}

	public void move2nextCheckPoint(){
		transform.position = GameController.Instance.ref_sceneController.selectedPath.waypoints [checkPoint].position;
		checkPoint += 1;
	}
}
