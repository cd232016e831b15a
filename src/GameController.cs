using UnityEngine;

/// <summary>
/// Holds the scene's controllers, each registered by its own Awake, the player's selection of mission
/// and level, and the highest unlocked level, kept in PlayerPrefs.
/// </summary>
public class GameController : Singleton<GameController>
{
	public GameObject gamePlayModeHandler;
	public PlayerHealth playerHealth;
	public SceneController ref_sceneController;
	public Sounds sounds;
	public SoundController soundController;
	public EnemyPlacement enemy_placement;
	public WaypointHandler ref_waypointHandler;
	public UIController ref_UIController;
	public int SelectedMission;
	public int SelectedLevel;
	public int unlockedLevels;

	void Awake(){
		unlockedLevels = PlayerPrefs.GetInt ("unlockedLevels", 0);
	}

	public void UnlockNextStage(){
		unlockedLevels += 1;
		PlayerPrefs.SetInt ("unlockedLevels", unlockedLevels);
	}
}
