// The start, doing Unity's part for the battle scene and no more: it sets the menu's selection, builds
// the scene in code with the game's classes and their inspector values (as Unity would load it from the
// scene file), activates it, and runs the player's typed commands, one a line, on the stand-in's frames.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Battle
{
	/// <summary>
	/// Parent of every object that Add makes without a parent of its own, so activating it wakes
	/// the whole built scene at once.
	/// </summary>
	GameObject root;
	/// <summary>
	/// Public so the tests can reach the player, the UI root, the air-strike prefab, the scene
	/// controller, the mode handler and the aim slider directly.
	/// </summary>
	public GameObject player;
	public GameObject uiRoot;
	public GameObject airStrike;
	public SceneController scene;
	public GamePlayModeHandler modes;
	public SliderChange aim;

	/// <summary>
	/// Expects a mission number, a level number and a GameMode name. int.Parse throws on a
	/// non-number, while Enum.TryParse also accepts a numeric mode. Commands are then read from
	/// standard input until it ends, each run as soon as it is read, so a piped file can play a
	/// whole battle.
	/// </summary>
	public static int Main(string[] args)
	{
		if (args.Length < 3 || !Enum.TryParse(args[2], out GamePlayModeHandler.GameMode mode)) {
			Console.WriteLine("usage: dotnet run --project example -- MISSION LEVEL MODE (MODE: None, Single, Multiple, TimeBase, Endless)");
			return 1;
		}
		Battle battle = Build(int.Parse(args[0]), int.Parse(args[1]), mode);
		string line;
		while ((line = Console.ReadLine()) != null) {
			battle.Command(line);
		}
		return 0;
	}

	public static Battle Build(int mission, int level, GamePlayModeHandler.GameMode mode)
	{
		// Storing the selection goes through the GameController singleton, which creates it and
		// runs its Awake (reading unlockedLevels from PlayerPrefs) before any scene object exists.
		GameController.Instance.SelectedMission = mission;
		GameController.Instance.SelectedLevel = level;
		Battle b = new Battle();
		b.root = new GameObject("Battle");
		// AddComponent wakes a component at once only if its object is active in the hierarchy.
		// Keeping the root off therefore defers every Awake until all the inspector values below
		// are set, as loading a scene file would.
		b.root.SetActive(false);
		b.Populate(mode);
		// Waking runs depth first, in the order objects were added under the root: Player before
		// the camera under it, SceneController after everything added before it, and the missions
		// last. Inactive levels, areas and the celebration stay asleep.
		b.root.SetActive(true);
		// One frame, so each woken behaviour gets its Start and first Update before the first
		// command is read.
		Engine.Step();
		return b;
	}

	void Populate(GamePlayModeHandler.GameMode mode)
	{
		player = Add("Player", null, "Player");
		PlayerHealth health = player.AddComponent<PlayerHealth>();
		health.slider = Add("HealthBar").AddComponent<Image>();
		health.armorSlider = Add("ArmorBar").AddComponent<Image>();
		player.AddComponent<WaypointHandler>();

		// A child of the player, so it keeps its offset as the player moves. The MainCamera tag is
		// how Camera.main finds it, and Sounds plays on its AudioSource, which is why the log
		// reads "Main Camera plays ...".
		GameObject camera = Add("Main Camera", player, "MainCamera");
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioSource>();
		Sounds sounds = camera.AddComponent<Sounds>();
		sounds.healthLowClip = Clip("low health");
		sounds.startClip = Clip("game start");
		sounds.clearClip = Clip("level clear");
		sounds.overVoiceClip = Clip("game over voice");
		sounds.endClip = Clip("game end");
		sounds.clearVoiceClip = Clip("level clear voice");
		sounds.airStrikeClip = Clip("air strike");
		// Zoom tween from 60 to 30 degrees over 0.5 s, which is 25 frames of 0.02 s. It starts
		// disabled because an enabled tween would run towards 30 on the first Update.
		TweenFOV zoom = camera.AddComponent<TweenFOV>();
		zoom.from = 60;
		zoom.to = 30;
		zoom.duration = 0.5f;
		zoom.enabled = false;

		GameObject music = Add("SoundController");
		music.AddComponent<AudioSource>();
		// SoundController looks up the AudioSource on its own object, so both are added here.
		music.AddComponent<SoundController>().music = Clip("in-game music");

		uiRoot = Add("UI Root");
		uiRoot.AddComponent<UIController>();
		GameObject slider = Add("AimSlider");
		// SliderChange gets the slider on its own object and the player it turns; the tests expect
		// a value of 0.5 to give a pitch of 9 degrees.
		aim = slider.AddComponent<SliderChange>();
		aim.slide = slider.AddComponent<UISlider>();
		aim.player = player;

		// Given only a tag and a position, with no component, so it is reached by its tag.
		Add("AirStrikeStart", null, "air_strike_start_pos").transform.position = new Vector3(0, 50, -150);
		Add("Admob", null, "Admob").AddComponent<AdsManager>();
		Add("GoogleAnalytics").AddComponent<GoogleAnalyticsV4>();
		// Built as a prefab, outside the scene, so air_strike_movement does not wake here. Each
		// "airstrike" command or test Instantiate makes a woken copy.
		airStrike = Engine.Prefab("AirStrike");
		airStrike.AddComponent<air_strike_movement>();

		// Prefabs for wave enemies, all tagged Enemy, with per-hit damage of 4, 8, 15 (through a
		// tank), 10 and 5. As prefabs they are not found by tag until copied. The truck is handed
		// only to SceneController.
		GameObject ak47 = Enemy(Engine.Prefab("AK47"), "Enemy", 4);
		GameObject rpg = Enemy(Engine.Prefab("RPG"), "Enemy", 8);
		GameObject tank = Enemy(Engine.Prefab("Tank"), "Enemy", 15, true);
		GameObject heli = Enemy(Engine.Prefab("Heli"), "Enemy", 10);
		GameObject truck = Enemy(Engine.Prefab("Truck"), "Enemy", 5);

		modes = Add("GamePlayModeHandler").AddComponent<GamePlayModeHandler>();
		modes.selectMode = mode;
		modes.time = 60;
		modes.time_text = Add("TimeLabel").AddComponent<UILabel>();
		modes.enemyType1 = ak47;
		modes.enemy_bazuka = rpg;
		modes.enemy_tank = tank;
		modes.enemy_heli = heli;
		// getSpawnPOS(level) indexes this array by level number, so only levels 0 and 1 have
		// points. Each has two, at x 0 and 10, at z 300 for level 0 and z 400 for level 1.
		Add("EnemyPlacement").AddComponent<EnemyPlacement>().levelSpawnPoints = new[] { Points("Spawn", 2, 300, root), Points("Spawn", 2, 400, root) };

		scene = Add("SceneController").AddComponent<SceneController>();
		scene.ref_enemyAk47 = ak47;
		scene.ref_enmeyRPG = rpg;
		scene.ref_tank = tank;
		scene.ref_heli = heli;
		scene.ref_truck = truck;
		scene.ref_gunFieldOfView = zoom;
		scene.ref_heliAudioSource = Add("HeliSound").AddComponent<AudioSource>();
		scene.ref_objects = new[] { Add("Crosshair") };
		GameObject celebration = Add("Celebration");
		// Inactive at the start; the tests expect it shown, and the crosshair hidden, once a level
		// is cleared.
		celebration.SetActive(false);
		scene.ref_animationObj = new[] { celebration };
		// Two missions of two levels each, so the scene holds levels only for missions 0 and 1 and
		// levels 0 and 1.
		scene.ref_missions = new[] { Mission(0), Mission(1) };
	}

	MissionOrganiser Mission(int number)
	{
		MissionOrganiser mission = Add("Mission" + number).AddComponent<MissionOrganiser>();
		mission.ref_levels = new[] { Level(mission.gameObject, 0), Level(mission.gameObject, 1) };
		return mission;
	}

	// A level starts inactive; SceneController activates the chosen one, and each area's world in turn.
	LevelOrganiser Level(GameObject mission, int number)
	{
		GameObject o = Add("Level" + number, mission);
		o.SetActive(false);
		LevelOrganiser level = o.AddComponent<LevelOrganiser>();
		PathManager path = Add("Path", o).AddComponent<PathManager>();
		path.waypoints = Points("Waypoint", 2, 100, o);
		level.ref_paths = new[] { path };
		level.ref_level_Iterations = new[] { Area(o, 1, true), Area(o, 2, false) };
		return level;
	}

	// Area 1 has two static enemies (one isStatic) and three waves of one enemy of each kind;
	// area 2 has one enemy and its waves off.
	LevelIteration Area(GameObject level, int number, bool waves)
	{
		GameObject world = Add("Area" + number, level);
		world.SetActive(false);
		// Positions are set from the area number: spawn at z = number * 100 + 50, patrol +60,
		// hiding +70, tank destination +80. Area 1 therefore uses z 150, 160, 170 and 180, and
		// area 2 uses 250 to 280, each at x 0 and 10.
		LevelIteration area = new LevelIteration {
			ref_world = world,
			enemyAk47 = 1, enemyRPG = 1, tank_limit = 1, heli_limit = 1, truck_limit = 1,
			isWave = waves,
			total_wave = 3,
			generate_After = new[] { 1, 5 },
			total_staticEnemies = waves ? 2 : 1,
			ref_instPos = Points("Spawn", 2, number * 100 + 50, world),
			ref_petroling = Points("Patrol", 2, number * 100 + 60, world),
			ref_hiding = Points("Hiding", 2, number * 100 + 70, world),
			ref_tankDest = Points("TankDest", 2, number * 100 + 80, world),
		};
		// Static soldiers are built inside the area's world, so they stay asleep and are not found
		// by Enemies() until that world is activated. Each is tagged enemy_soldier and hits for 5.
		area.ref_staticEnemies = Enumerable.Range(0, area.total_staticEnemies).Select(i => Enemy(Add("Soldier" + i, world), "enemy_soldier", 5)).ToArray();
		area.ref_staticEnemies[0].GetComponent<EnemyBehavior>().isStatic = waves;
		return area;
	}

	/// <summary>
	/// New objects start at the origin, so setting the parent keeps them there; without a parent
	/// they go under the root.
	/// </summary>
	GameObject Add(string name, GameObject parent = null, string tag = "Untagged")
	{
		GameObject o = new GameObject(name) { tag = tag };
		o.transform.parent = (parent ?? root).transform;
		return o;
	}

	/// <summary>
	/// Makes count transforms named name0, name1 and so on, spaced 10 apart on x at the given z.
	/// For example, Points("Spawn", 2, 150, world) gives (0, 0, 150) and (10, 0, 150). The position
	/// setter keeps these world values whatever the parent is.
	/// </summary>
	Transform[] Points(string name, int count, float z, GameObject parent)
	{
		return Enumerable.Range(0, count).Select(i => {
			Transform t = Add(name + i, parent).transform;
			t.position = new Vector3(i * 10, 0, z);
			return t;
		}).ToArray();
	}

	/// <summary>
	/// Used for prefabs and scene objects alike; the tag decides which list Enemies() puts the
	/// object in. EnemyHealth starts at its default of 100 health. On an active object, both
	/// components wake as they are added.
	/// </summary>
	static GameObject Enemy(GameObject o, string tag, float damage, bool viaTank = false)
	{
		o.tag = tag;
		o.AddComponent<EnemyHealth>();
		EnemyBehavior behavior = o.AddComponent<EnemyBehavior>();
		behavior.damage = damage;
		behavior.via_tank = viaTank;
		return o;
	}

	/// <summary>
	/// A clip is only a name here; the stub AudioSource logs that name, and the tests match on it.
	/// </summary>
	static AudioClip Clip(string name)
	{
		return new AudioClip { name = name };
	}

	/// <summary>
	/// Static soldiers come first, then wave enemies. Only objects active in the scene count, so
	/// prefabs and the soldiers of inactive areas are left out. The shoot command and the tests'
	/// Kill take enemies from the front of this order.
	/// </summary>
	public static GameObject[] Enemies()
	{
		return GameObject.FindGameObjectsWithTag("enemy_soldier").Concat(GameObject.FindGameObjectsWithTag("Enemy")).ToArray();
	}

	public void Command(string line)
	{
		// Splits on spaces, skipping repeats. The optional second word is read with the invariant
		// culture, so "wait 1.5" means 1.5 seconds; a word that does not parse leaves value at 0.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) {
			return;
		}
		float value = 0;
		if (words.Length > 1) {
			float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		}
		GameController game = GameController.Instance;
		switch (words[0]) {
		// Runs Round(seconds / 0.02) frames, so "wait 1.5" is 75 frames.
		case "wait": Engine.Run(value); break;
		case "shoot":
			GameObject enemy = Enemies().FirstOrDefault();
			Console.WriteLine(enemy == null ? "no enemy to shoot" : "shot " + enemy.name);
			// The value is truncated to an int for EnemyHealth.damage, so "shoot" alone deals 0.
			enemy?.SendMessage("damage", (int)value);
			break;
		case "airstrike": UnityEngine.Object.Instantiate(airStrike); break;
		case "alert": scene.alertCheckPost(); break;
		case "pause": scene.LevelPauseWindow(); break;
		case "allowzoom": scene.allowZoom(); break;
		case "zoom": scene.zoomGun(); break;
		case "unzoom": scene.resetGunZoom(); break;
		// Sets the slider as the UI would, then calls sliderChange, since no UI event fires it
		// here.
		case "slider":
			aim.slide.value = value;
			aim.sliderChange();
			break;
		case "armor": game.playerHealth.resetArmorHealth(); break;
		case "revive": game.playerHealth.resetPlayerHealth(); break;
		case "wave": modes.GenerateEnemy((int)value); break;
		case "positions":
			Console.WriteLine("patrol " + scene.generatePetrolingPos() + ", hiding " + scene.generateHidingPos() + ", tank " + scene.generateTankDest() + ", heli " + scene.heliPosNO());
			break;
		case "status":
			PlayerHealth health = game.playerHealth;
			Console.WriteLine("health " + health.animal_health + " (bar " + health.slider.fillAmount + " " + health.slider.color + "), armour " + health.armorhealth + " (bar " + health.armorSlider.fillAmount + " " + health.armorSlider.color + ")");
			Console.WriteLine("player at " + player.transform.position + ", aim pitch " + player.transform.localEulerAngles.x);
			Console.WriteLine("enemies: " + string.Join(", ", Enemies().Select(e => e.name)));
			// Counts the areas whose world is active out of the current level's areas, such as
			// "area 1 of 2" at the start.
			Console.WriteLine("area " + scene.ref_currentLevel.ref_level_Iterations.Count(a => a.ref_world.activeSelf) + " of " + scene.ref_currentLevel.ref_level_Iterations.Length + ", kills " + scene.tempKilled + ", game completed " + scene.isGameCompleted);
			Console.WriteLine("time label: " + modes.time_text.text);
			Console.WriteLine("gun field of view " + Camera.main.fieldOfView + ", zoom allowed " + scene.canZoom);
			Console.WriteLine("time scale " + Time.timeScale + ", unlocked levels " + game.unlockedLevels);
			// Lists the UI root's children, where the tests expect opened panels to appear as
			// clones.
			Console.WriteLine("panels: " + string.Join(", ", uiRoot.transform.Cast<Transform>().Select(t => t.gameObject.name)));
			break;
		default: Console.WriteLine("unknown command: " + words[0]); break;
		}
	}
}
