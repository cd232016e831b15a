/*
 * Runs one level of a wave-based shooter. On Awake it picks a level from the mission list, or a
 * fixed mission and level when isMock is set, and loads the first area's enemy limits and kill
 * thresholds. EnemyKilled counts kills. When the kills since the last wave reach the current
 * generate_after entry, it spawns a wave through delayed coroutines. Once the area's enemies are
 * all killed and its waves spent, it advances to the next area or ends the level.
 * setworld_Parameters resets the shared counters and rotating indices for each area, and the spawn
 * coroutines and position helpers read them. Pause, failure and clear panels, sounds and analytics
 * are handled here too.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SceneController : MonoBehaviour
{

	public GameObject ref_crosshair;
	public WeaponController ref_weaponController;

	[HideInInspector]
	public LevelOrganiser ref_currentLevel;

    public MissionOrganiser[] ref_missions;
    /// <summary>
    /// When isMock is true, setInitial uses missionNO and levelNO instead of the mission and level
    /// selected in GameController.
    /// </summary>
    public bool isMock; public int levelNO;public int missionNO;
	[HideInInspector]
	public PathManager selectedPath;
    int selectedLevel;
    int selectedMission;

	/// <summary>
	/// Index into ref_level_Iterations of the active area; EnemyKilled advances it.
	/// </summary>
	int current_world;
	int totalLevel_iteration;

	/// <summary>
	/// Reset by every wave and every area change, and compared with generate_after[gen_counter].
	/// </summary>
	int killsSinceWave = 0;

	/// <summary>
	/// Kills in the current area only, reset by setworld_Parameters; tempKilled is never reset in
	/// this class.
	/// </summary>
	int enemyKilled = 0;
	public int tempKilled = 0;
	public GameObject[] ref_objects;
	public GameObject[] ref_animationObj;

	//wave stuff

	public bool isWaveAvailable = false;
	public bool isWaveCompleted = false;
	public bool isGameCompleted = false;

	/// <summary>
	/// Per-wave counts of each enemy type, copied from the current area.
	/// </summary>
	int tank_limit;
	int heli_limit;
	int truck_limit;
	int enemyAK47_limit;
	int enemyRPG_limit;

	int total_staticEnemies = 0;
	/// <summary>
	/// Static enemies plus one wave's units times the wave count, or 0 when the area has no waves.
	/// </summary>
	int total_enemies;
	int totalWaves = 0;

	/// <summary>
	/// Reset by GenerateWave; they stop the spawn coroutines from exceeding the limits.
	/// </summary>
	int tank_counter;
	int heli_counter;
	int truck_counter;
	int enemyAK47_counter;
	int enemyRPG_counter;

	int wave_counter = 0;
	/// <summary>
	/// Kill thresholds that trigger each wave; gen_counter selects the entry and is clamped to the
	/// last one.
	/// </summary>
	int[] generate_after;
	int gen_counter;

	/// <summary>
	/// Round-robin cursors into the area's patrol, hiding and tank destination points.
	/// </summary>
	int pet_index = 0;
	int hiding_index = 0;
	int tankDest_index = 0;

	public GameObject ref_tank;
	public GameObject ref_heli;
	public GameObject ref_truck;
	public GameObject ref_enemyAk47;
	public GameObject ref_enmeyRPG;

	public GameObject ref_playerPosition;
	public Transform ref_LookAtPlayer;

	int gen_After;

	public AudioSource ref_heliAudioSource;
	public AudioSource ref_commonTruckSound;

	public TweenFOV ref_gunFieldOfView;
	public bool canZoom;

	GoogleAnalyticsV4 googleAnalytics;
	int heliPos=0;

	/// <summary>
	/// Copies one area's settings into the fields and clears the per-area counters. wave_counter is
	/// not cleared here, so callers reset it themselves.
	/// </summary>
	void setworld_Parameters(int current_world){
		enemyKilled = 0;
		ref_currentLevel.ref_level_Iterations[current_world].ref_world.SetActive (true);

		tank_limit = ref_currentLevel.ref_level_Iterations [current_world].tank_limit;
		heli_limit = ref_currentLevel.ref_level_Iterations [current_world].heli_limit;
		truck_limit = ref_currentLevel.ref_level_Iterations [current_world].truck_limit;
		enemyAK47_limit = ref_currentLevel.ref_level_Iterations [current_world].enemyAk47;
		enemyRPG_limit = ref_currentLevel.ref_level_Iterations [current_world].enemyRPG;
		total_staticEnemies = ref_currentLevel.ref_level_Iterations [current_world].total_staticEnemies;

		generate_after = ref_currentLevel.ref_level_Iterations [current_world].generate_After;

		isWaveAvailable = ref_currentLevel.ref_level_Iterations [current_world].isWave;
		totalWaves = isWaveAvailable ? ref_currentLevel.ref_level_Iterations [current_world].total_wave : 0;
		// Example: 3 static enemies, limits summing to 8 and total_wave 2 give 3 + 8 × 2 = 19.
		total_enemies = isWaveAvailable ? total_staticEnemies + (tank_limit + heli_limit + truck_limit + enemyAK47_limit + enemyRPG_limit) * ref_currentLevel.ref_level_Iterations [current_world].total_wave : 0	; 
		killsSinceWave = 0;	
		pet_index = 0;
		hiding_index = 0;
		tankDest_index = 0;
		gen_counter = 0;
		Debug.Log ("TOTAL ENEMEIS " + total_enemies + "current World" + current_world);
	}


	/// <summary>
	/// Order matters: ref_currentLevel must be chosen before generatePath and setworld_Parameters
	/// read from it.
	/// </summary>
	void setInitial(){
		canZoom = true;
		isGameCompleted = false;
		wave_counter = 0;
        selectedLevel = GameController.Instance.SelectedLevel;
        selectedMission = GameController.Instance.SelectedMission;
		current_world = 0;
		ref_currentLevel = isMock? ref_missions[missionNO].ref_levels[levelNO]: ref_missions[selectedMission].ref_levels[selectedLevel];
		ref_currentLevel.gameObject.SetActive (true);
		selectedPath = generatePath (ref_currentLevel.ref_paths);
		totalLevel_iteration = ref_currentLevel.ref_level_Iterations.Length;
		setworld_Parameters (current_world);
	}



	/// <summary>
	/// Registers with GameController and loads the level in Awake, so the level data is ready
	/// before Start runs.
	/// </summary>
	void Awake(){
		GameController.Instance.ref_sceneController = this;
		setInitial ();
	}

	void Start () 
	{	
		if(GameController.Instance.soundController != null){
			GameController.Instance.soundController.PlayInGameMusic();
		}
		GameController.Instance.sounds.gameStartSound();
	}

	void Update () 
	{
	}

	public void manageGame(){
	}

	public void allowZoom(){
		// Toggles rather than sets, so each call flips the current state.
		canZoom = !canZoom;
	}

	public void zoomGun(){
		// Enabling the tween after setting its direction makes it run toward the zoomed field of
		// view.
		ref_gunFieldOfView.PlayForward ();
		ref_gunFieldOfView.enabled = true;
	}

	public void resetGunZoom(){
		// Same tween run backwards, returning to the unzoomed field of view.
		ref_gunFieldOfView.PlayReverse ();
		ref_gunFieldOfView.enabled = true;
	}

	public void EnemyKilled(){
		killsSinceWave += 1;
		enemyKilled += 1;
		tempKilled += 1;
		// The threshold comes from generate_after, so that array must hold at least one entry or
		// this indexing throws.
		if (killsSinceWave >= generate_after [gen_counter])
		{ 
			if(isWaveAvailable && wave_counter < totalWaves){
				Debug.Log("I AM GENERATING WAVE");
				GenerateWave();
			}
				
			// This check is only reached when the wave threshold condition passed on this same
			// kill. Any wave spawned just above has already raised wave_counter.
			if (enemyKilled >= total_enemies && wave_counter >= totalWaves && !isGameCompleted) {
				Debug.Log("I AM HERE");
				
				// wave_counter is cleared after setworld_Parameters, which leaves it alone. The
				// camera moves on after 4 s.
				if (current_world + 1 < totalLevel_iteration) {
					current_world += 1;
					setworld_Parameters (current_world);
					wave_counter = 0;
					Invoke ("move2NextDest", 4);
					
				} else {
					// The last area stays current and the game is complete, so later kills end
					// nothing; the camera moves at 3 s and GameComplete runs at 5 s.
					isGameCompleted = true;
					// Invoke finds methods by name string, so renaming either method silently
					// stops the call.
					Invoke("move2NextDest",3);
					Invoke ("GameComplete", 5);
				}
			}
		}
	}
	
	void GameComplete(){
		LevelClearWindow ();
	}

	/// <summary>
	/// Called by name through Invoke from EnemyKilled.
	/// </summary>
	void move2NextDest(){
			GameController.Instance.ref_waypointHandler.move2nextCheckPoint();
	}
	
	/// <summary>
	/// Starts one coroutine per unit. Each waits 3 s, so the whole wave appears together.
	/// </summary>
	void GenerateWave(){
		enemyAK47_counter = 0;
		enemyRPG_counter = 0;
		heli_counter = 0;
		tank_counter = 0;
		truck_counter = 0;
		
		for (int i = 0; i < enemyAK47_limit; i++) {
			StartCoroutine (g_Ak47_terrorist ());
		}

		for (int i = 0; i < enemyRPG_limit; i++) {
			StartCoroutine (g_bazuka_terrorist ());
		}
		
		for (int i = 0; i < heli_limit; i++) {
			StartCoroutine (g_heli ());
		}
		
		for (int i = 0; i < tank_limit; i++) {
			StartCoroutine (g_Tank ());
		}

		for (int i = 0; i < truck_limit; i++) {
			StartCoroutine (g_truck ());
		}

		// Example: generate_after {5, 8}. The first wave sets gen_counter to 1, and every later
		// wave keeps it at 1, so each further wave needs 8 kills.
		killsSinceWave = 0;
		wave_counter += 1;
		gen_counter += 1;
		if (gen_counter >= generate_after.Length) {
			gen_counter = generate_after.Length - 1;
		}
	}

	/// <summary>
	/// With several paths one is picked at random, otherwise the first. An empty array makes this
	/// throw.
	/// </summary>
	PathManager generatePath(PathManager[] ref_paths){
		
		return ref_paths.Length>1?ref_paths[UnityEngine.Random.Range (0, ref_paths.Length)]:ref_paths[0];

		
	}

	/// <summary>
	/// Waits 3 s, then spawns one RPG enemy at a random spawn point of the area that is current at
	/// that moment. The counter caps spawns at the limit. After 0.2 s it calls alertSelf on the new
	/// enemy.
	/// </summary>
	IEnumerator g_bazuka_terrorist(){
		yield return new WaitForSeconds (3);
		if (enemyRPG_counter < enemyRPG_limit) {
			enemyRPG_counter += 1;
			Transform instPos = ref_currentLevel.ref_level_Iterations [current_world].ref_instPos [UnityEngine.Random.Range (0, ref_currentLevel.ref_level_Iterations [current_world].ref_instPos.Length)];
			GameObject s = Instantiate (ref_enmeyRPG, instPos.position, transform.rotation) as GameObject;
			yield return new WaitForSeconds (0.2f);
			s.GetComponent<EnemyHealth>().alertSelf();
		}
	}
	
	/// <summary>
	/// Same pattern as g_bazuka_terrorist, for AK47 enemies.
	/// </summary>
	IEnumerator g_Ak47_terrorist(){
		yield return new WaitForSeconds (3);
		if (enemyAK47_counter < enemyAK47_limit) {
			enemyAK47_counter += 1;
			Transform instPos = ref_currentLevel.ref_level_Iterations [current_world].ref_instPos [UnityEngine.Random.Range (0, ref_currentLevel.ref_level_Iterations [current_world].ref_instPos.Length)];
			GameObject s = Instantiate (ref_enemyAk47, instPos.position, transform.rotation) as GameObject;
			//alert the enemy s;
			yield return new WaitForSeconds (0.2f);
			s.GetComponent<EnemyHealth>().alertSelf();
		}
	}

	/// <summary>
	/// Same spawn pattern, for tanks.
	/// </summary>
	IEnumerator g_Tank(){
		yield return new WaitForSeconds (3);
		if (tank_counter < tank_limit) {
			tank_counter += 1;
			Transform instPos = ref_currentLevel.ref_level_Iterations[current_world].ref_instPos [UnityEngine.Random.Range (0, ref_currentLevel.ref_level_Iterations[current_world].ref_instPos.Length)];
			GameObject s = Instantiate (ref_tank, instPos.position, transform.rotation) as GameObject;
			yield return new WaitForSeconds (0.2f);
			s.GetComponent<EnemyHealth>().alertSelf();

		}

	}

	/// <summary>
	/// Cycles 1 to 5: starting from 0 it returns 1, 2, 3, 4, 5, then 6 wraps to 1.
	/// </summary>
	public int heliPosNO(){
		heliPos++;
		if (heliPos >= 6) {
			heliPos = 1;		
		}
		return heliPos;
	}

	/// <summary>
	/// Same spawn pattern, for helicopters.
	/// </summary>
	IEnumerator g_heli(){
		yield return new WaitForSeconds (3);
		if (heli_counter < heli_limit) {
			heli_counter += 1;
			Transform instPos = ref_currentLevel.ref_level_Iterations[current_world].ref_instPos [UnityEngine.Random.Range (0, ref_currentLevel.ref_level_Iterations[current_world].ref_instPos.Length)];
			GameObject s = Instantiate (ref_heli, instPos.position, transform.rotation) as GameObject;
			yield return new WaitForSeconds (0.2f);
			s.GetComponent<EnemyHealth>().alertSelf();
		}
	}
	
	/// <summary>
	/// Same spawn pattern, for trucks.
	/// </summary>
	IEnumerator g_truck(){
		yield return new WaitForSeconds (3);
		if (truck_counter < truck_limit) {
			truck_counter += 1;
			Transform instPos = ref_currentLevel.ref_level_Iterations[current_world].ref_instPos [UnityEngine.Random.Range (0, ref_currentLevel.ref_level_Iterations[current_world].ref_instPos.Length)];
			GameObject s = Instantiate (ref_truck, instPos.position, transform.rotation) as GameObject;
			yield return new WaitForSeconds (0.2f);
			s.GetComponent<EnemyHealth>().alertSelf();
		}
	}

	/// <summary>
	/// Returns patrol points in turn. The wrap check runs before the read, so a cursor left past
	/// the end of a shorter list restarts at 0. An empty array throws.
	/// </summary>
	public Vector3 generatePetrolingPos(){
		Transform[] petrols = ref_currentLevel.ref_level_Iterations[current_world].ref_petroling;
		pet_index = pet_index >= petrols.Length ? 0 : pet_index;
		var temp =  petrols[pet_index].position;
		pet_index += 1;
		return temp;

	}

	/// <summary>
	/// Same round-robin as generatePetrolingPos, over hiding points.
	/// </summary>
	public Vector3 generateHidingPos(){
		Transform[] pos = ref_currentLevel.ref_level_Iterations[current_world].ref_hiding;
		hiding_index = hiding_index >= pos.Length ? 0 : hiding_index;
		var temp =  pos[hiding_index].position;
		hiding_index += 1;
		return temp;
		
	}

	/// <summary>
	/// Same round-robin, over tank destinations.
	/// </summary>
	public Vector3 generateTankDest(){
		Transform[] pos = ref_currentLevel.ref_level_Iterations[current_world].ref_tankDest;
		tankDest_index = tankDest_index >= pos.Length ? 0 : tankDest_index;
		var temp =  pos[tankDest_index].position;
		tankDest_index += 1;
		return temp;
		
	}

	public void alertCheckPost(){
		// Delays the alert by 0.1 s through a name-based Invoke.
		Invoke ("AlertStaticEnemies", .1f);
	}

	/// <summary>
	/// Destroyed entries are skipped. Static enemies fire forward and the others call alertSelf.
	/// Both kinds are unparented from their holder.
	/// </summary>
	void AlertStaticEnemies(){
		GameObject[] staticEnemies = ref_currentLevel.ref_level_Iterations [current_world].ref_staticEnemies;
		foreach (var s in staticEnemies) {
			if (s != null) {
				if (s.GetComponent<EnemyBehavior> ().isStatic) {
					s.GetComponent<EnemyBehavior>().forward_Fire();
					s.transform.parent=null;
				} else {
					s.GetComponent<EnemyHealth>().alertSelf();
					s.transform.parent=null;
			
				}
			}
		}
	}

	public void LevelPauseWindow()
	{
		StartCoroutine(PausePanel());
	}
	public void LevelFailedWindow()
	{
		StartCoroutine(GameOver());
	}
	
	public void LevelClearWindow()
	{
		StartCoroutine(LevelClear());
	}
	
	/// <summary>
	/// Waits 0.1 s, then adds the pause panel under the UI controller and freezes time with
	/// timeScale 0.
	/// </summary>
	IEnumerator PausePanel()
	{
		yield return new WaitForSeconds(.1f);
		if(gameObject != null)
		{	
			GameObject currentpanel = Instantiate(Resources.Load("GamePlayUI/pausePanel1")) as GameObject;
			currentpanel.transform.parent = GameController.Instance.ref_UIController.transform;
			currentpanel.transform.localPosition = new Vector3(0,0,0);
			currentpanel.transform.localScale = new Vector3(1,1,1);
			Time.timeScale = 0;
			googleAnalytics = FindObjectOfType<GoogleAnalyticsV4> ();
			
			if (googleAnalytics != null) {
				googleAnalytics.LogScreen("pausePanel");
			}
			
			GameObject admob = GameObject.FindGameObjectWithTag("Admob");
			int addsBought = PlayerPrefs.GetInt("AddsBought",0); 
			
			// The ad message is sent only if an object tagged Admob exists and the AddsBought
			// preference is 0.
			if(admob != null && addsBought == 0){
				admob.SendMessage("ShowHeyzapp");
			}   	
		}
	}

	/// <summary>
	/// Starts the clear animations after 1 s and shows the clear panel after 17 s.
	/// </summary>
	IEnumerator LevelClear()
	{
		Invoke("enableAnimationsStuff",1);
		yield return new WaitForSeconds(17);
		print("Level Window must be there");
		ref_heliAudioSource.enabled = false;
		GameObject currentpanel = Instantiate(Resources.Load("GamePlayUI/LevelClearPanel1")) as GameObject;
		currentpanel.transform.parent = GameController.Instance.ref_UIController.transform;
		currentpanel.transform.localPosition = new Vector3(0,0,0);
		currentpanel.transform.localScale = new Vector3(1,1,1);
		GameController.Instance.sounds.gameClearSound();
		// Unlocks the next stage only when the cleared level equals unlockedLevels.
		if (GameController.Instance.SelectedLevel == GameController.Instance.unlockedLevels) {
			GameController.Instance.UnlockNextStage();
		}

		googleAnalytics = FindObjectOfType<GoogleAnalyticsV4> ();
		
		if (googleAnalytics != null) {
			googleAnalytics.LogEvent(new EventHitBuilder()
			                         .SetEventCategory("LevelStatus"+GameController.Instance.SelectedLevel)
			                         .SetEventAction(" Clear")
			                         .SetEventValue(GameController.Instance.SelectedLevel));
		}

		MonoBehaviour.print("LEVEL CLEAR");
	}
	
	/// <summary>
	/// Plays the voice line, then after 2.5 s freezes time and shows the failure panel.
	/// </summary>
	IEnumerator GameOver()
	{
		GameController.Instance.sounds.gameOverVoice();
		yield return new WaitForSeconds(2.5f);
		Time.timeScale = 0;
		GameObject currentpanel = Instantiate(Resources.Load("GamePlayUI/LevelFailedPanel1")) as GameObject;
		currentpanel.transform.parent = GameController.Instance.ref_UIController.transform;
		currentpanel.transform.localPosition = new Vector3(0,0,0);
		currentpanel.transform.localScale = new Vector3(1,1,1);
		GameController.Instance.sounds.gameSEndSound();
		googleAnalytics = FindObjectOfType<GoogleAnalyticsV4> ();
		if (googleAnalytics != null) {
			
			googleAnalytics.LogEvent(new EventHitBuilder()
			                         .SetEventCategory("LevelStatus"+GameController.Instance.SelectedLevel)
			                         .SetEventAction("Failed")
			                         .SetEventValue(GameController.Instance.SelectedLevel));
		}		
	}

	/// <summary>
	/// Mutes the music source, hides every ref_objects entry and shows every ref_animationObj
	/// entry.
	/// </summary>
	public void enableAnimationsStuff(){
		if (GameController.Instance.soundController != null) {
			GameController.Instance.soundController.GetComponent<AudioSource>().volume=0;
		}

		foreach (GameObject o in ref_objects) {
			o.SetActive (false);
		}

		foreach (GameObject o in ref_animationObj) {
			o.SetActive (true);
		}
		GameController.Instance.sounds.gameClearVoice();
	}


	

}
