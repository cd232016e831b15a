/*
 * Checks the battle built by the console start's own Build, reading results through the
 * controllers registered on GameController, the stub engine's frames and the captured console log.
 * Sounds, ads and analytics only print, so many assertions search the text that Logged collects by
 * swapping Console.Out. The stub engine, the singleton, PlayerPrefs and Console.Out are all
 * process-wide static state, which is why the tests run one at a time and each Build clears the
 * engine first.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a cleared scene and plays the start's battle scene (mission 0, level 0, Single
// mode unless it builds another) on the stand-in's frames.
public class BattleTests
{
	/// <summary>
	/// xUnit makes a new instance for each test, so this initializer gives every test a freshly
	/// built scene; a test that needs another level or mode replaces it.
	/// </summary>
	Battle battle = Build(0, 0, GamePlayModeHandler.GameMode.Single);
	/// <summary>
	/// Read through GameController on each use, because every Build leaves new controllers
	/// registered there.
	/// </summary>
	static SceneController scene => GameController.Instance.ref_sceneController;
	static PlayerHealth health => GameController.Instance.playerHealth;
	static GameObject[] soldiers => scene.ref_currentLevel.ref_level_Iterations[0].ref_staticEnemies;

	static Battle Build(int mission, int level, GamePlayModeHandler.GameMode mode)
	{
		// Clear removes the previous scene, including its GameController, and empties PlayerPrefs,
		// so the new singleton starts with unlockedLevels at 0.
		Engine.Clear();
		return Battle.Build(mission, level, mode);
	}

	static string Logged(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try {
			action();
		} finally {
			// Restored in finally so a failing action does not leave later output captured.
			Console.SetOut(console);
		}
		return log.ToString();
	}

	static string[] Panels() => GameController.Instance.ref_UIController.transform.Cast<Transform>().Select(t => t.gameObject.name).ToArray();
	/// <summary>
	/// Sorted so the assertions do not depend on spawn order.
	/// </summary>
	static string[] Enemies() => Battle.Enemies().Select(e => e.name).OrderBy(n => n).ToArray();
	static int WaveEnemies() => GameObject.FindGameObjectsWithTag("Enemy").Length;

	/// <summary>
	/// 100 damage matches EnemyHealth's default health, so each hit kills. Soldiers are taken
	/// before wave enemies, and asking for more than exist kills them all.
	/// </summary>
	static void Kill(int count)
	{
		foreach (GameObject e in Battle.Enemies().Take(count)) e.SendMessage("damage", 100);
	}

	[Fact]
	public void BattleStartLoadsTheSelectedLevelAndPlaysMusicAndStartSound()
	{
		string log = Logged(() => Build(1, 1, GamePlayModeHandler.GameMode.Single));
		LevelOrganiser level = scene.ref_missions[1].ref_levels[1];
		Assert.Same(level, scene.ref_currentLevel);
		Assert.True(level.gameObject.activeSelf);
		Assert.True(level.ref_level_Iterations[0].ref_world.activeSelf);
		Assert.False(level.ref_level_Iterations[1].ref_world.activeSelf);
		Assert.Contains(scene.selectedPath, level.ref_paths);
		Assert.Contains("SoundController plays in-game music, looped", log);
		Assert.Contains("Main Camera plays game start", log);
	}

	[Fact]
	public void MockModeLoadsTheInspectorsMissionAndLevel()
	{
		scene.isMock = true;
		scene.missionNO = 1;
		// Instantiate copies the controller's object along with its field values, so the copy
		// wakes with isMock and missionNO already set.
		SceneController mock = ((GameObject)UnityEngine.Object.Instantiate(scene.gameObject)).GetComponent<SceneController>();
		Assert.Same(mock.ref_missions[1].ref_levels[0], mock.ref_currentLevel);
	}

	[Fact]
	public void WavesOfEveryKindComeAfterEachThresholdAndTheLastThresholdIsReused()
	{
		// This Kill(1) removes Soldier0; the later Kill(4) removes Soldier1 and three of the five
		// wave enemies, leaving the two counted next.
		Kill(1);
		Engine.Run(3.5f);
		Assert.Equal(new[] { "AK47(Clone)", "Heli(Clone)", "RPG(Clone)", "Soldier1", "Tank(Clone)", "Truck(Clone)" }, Enemies());
		Kill(4);
		Engine.Run(3.5f);
		Assert.Equal(2, WaveEnemies());
		Kill(1);
		Engine.Run(3.5f);
		Assert.Equal(6, WaveEnemies());
		Kill(5);
		Engine.Run(3.5f);
		Assert.Equal(6, WaveEnemies());
	}

	[Theory]
	[InlineData(0, 1)]
	[InlineData(1, 0)]
	public void APlayedLevelShowsTheClearPanelAndUnlocksOnlyFromTheHighestUnlockedLevel(int level, int unlocked)
	{
		battle = Build(0, level, GamePlayModeHandler.GameMode.Single);
		string log = Logged(() => {
			// Kills up to ten enemies a second until the level reports completion, giving up after
			// 60 tries.
			for (int i = 0; i < 60 && !scene.isGameCompleted; i++) {
				Kill(10);
				Engine.Run(1);
			}
			battle.modes.GenerateEnemy(1);
			Engine.Run(3.5f);
			Kill(10);
			Engine.Run(20);
		});
		Assert.Empty(Battle.Enemies());
		Assert.Equal(scene.ref_currentLevel.ref_level_Iterations[1].ref_petroling[0].position, scene.generatePetrolingPos());
		Assert.True(scene.isGameCompleted);
		Assert.Equal(scene.selectedPath.waypoints[1].position, battle.player.transform.position);
		Assert.False(scene.ref_objects[0].activeSelf);
		Assert.True(scene.ref_animationObj[0].activeSelf);
		Assert.Equal(new[] { "LevelClearPanel1(Clone)" }, Panels());
		Assert.Contains("Main Camera plays level clear", log);
		Assert.Contains("Analytics event: LevelStatus" + level + "/ Clear/" + level, log);
		// From a fresh start unlockedLevels is 0, so clearing level 0 unlocks one level and
		// clearing level 1 unlocks none.
		Assert.Equal(unlocked, GameController.Instance.unlockedLevels);
		Assert.Equal(unlocked, PlayerPrefs.GetInt("unlockedLevels", 0));
	}

	[Fact]
	public void DeathShowsTheFailedPanelOverFrozenTimeAndIsLogged()
	{
		string log = Logged(() => {
			health.DamagePlayer(100, false);
			// With a time scale of 0 each frame adds no time, so these 150 frames still run
			// Updates but no delayed timer comes due.
			Engine.Run(3);
		});
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(new[] { "LevelFailedPanel1(Clone)" }, Panels());
		Assert.Contains("Main Camera plays game over voice", log);
		Assert.Contains("Main Camera plays game end", log);
		Assert.Contains("Analytics event: LevelStatus0/Failed/0", log);
	}

	[Fact]
	public void DeathOpensTheFailedWindowOnceUntilTheHealthIsReset()
	{
		string log = Logged(() => {
			health.DamagePlayer(100, false);
			health.DamagePlayer(10, false);
			health.resetPlayerHealth();
			health.DamagePlayer(100, false);
		});
		// Split gives one more piece than there are matches, so the count is two: one voice for
		// each death, including the one after the reset.
		Assert.Equal(2, log.Split("plays game over voice").Length - 1);
	}

	[Theory]
	[InlineData(0, true)]
	[InlineData(1, false)]
	public void PauseShowsThePanelFreezesTimeAndShowsAnAdUnlessAdsWereBought(int addsBought, bool adShown)
	{
		PlayerPrefs.SetInt("AddsBought", addsBought);
		string log = Logged(() => {
			scene.LevelPauseWindow();
			Engine.Run(0.2f);
		});
		Assert.Equal(new[] { "pausePanel1(Clone)" }, Panels());
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("Analytics screen: pausePanel", log);
		Assert.Equal(adShown, log.Contains("Ad shown"));
	}

	[Fact]
	public void ZoomFlipsItsPermissionAndTweensTheGunCamera()
	{
		scene.allowZoom();
		Assert.False(scene.canZoom);
		scene.zoomGun();
		// The 0.5 s tween needs 25 frames and one second is 50, so the field of view has reached
		// its end.
		Engine.Run(1);
		Assert.Equal(30, Camera.main.fieldOfView);
		scene.resetGunZoom();
		Engine.Run(1);
		Assert.Equal(60, Camera.main.fieldOfView);
	}

	[Fact]
	public void PositionsGoRoundTheAreasPointsAndHeliPositionsCycleFromOneToFive()
	{
		LevelIteration area = scene.ref_currentLevel.ref_level_Iterations[0];
		Vector3[] patrol = { scene.generatePetrolingPos(), scene.generatePetrolingPos(), scene.generatePetrolingPos() };
		Assert.Equal(new[] { area.ref_petroling[0].position, area.ref_petroling[1].position, area.ref_petroling[0].position }, patrol);
		Assert.Equal(area.ref_hiding[0].position, scene.generateHidingPos());
		Assert.Equal(area.ref_tankDest[0].position, scene.generateTankDest());
		// Six calls show the number wrapping from 5 back to 1.
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 1 }, Enumerable.Range(0, 6).Select(i => scene.heliPosNO()));
	}

	[Fact]
	public void CheckpointAlertMakesTheStaticEnemiesFireAndDetachesThem()
	{
		scene.alertCheckPost();
		// Once alerted, a soldier's fire coroutine waits its 2 s fireInterval before each 5-damage
		// hit, so 2.2 s allows one hit from each of the two soldiers: 100 - 2 * 5 = 90.
		Engine.Run(2.2f);
		Assert.All(soldiers, s => Assert.Null(s.transform.parent));
		Assert.Equal(90, health.animal_health);
	}

	[Fact]
	public void ArmourTakesTheWholeHitThenHealthFollowsTheTankRuleAndTheBarColours()
	{
		health.resetArmorHealth();
		health.DamagePlayer(60, false);
		Assert.Equal(Color.yellow, health.armorSlider.color);
		health.DamagePlayer(60, false);
		Assert.Equal(100, health.animal_health);
		health.DamagePlayer(50, true);
		Assert.Equal(80, health.animal_health);
		health.selectedType = PlayerHealth.enemyType.tank;
		health.DamagePlayer(30, true);
		Assert.Equal(0.5f, health.slider.fillAmount);
		Assert.Equal(Color.yellow, health.slider.color);
		string log = Logged(() => health.DamagePlayer(35, false));
		Assert.Equal(Color.red, health.slider.color);
		Assert.Contains("Main Camera plays low health", log);
	}

	[Fact]
	public void ModeWaveAtLevelTwoSpawnsByTheLevelsTablesAndAlertsItUntilTheWavesAreDone()
	{
		battle.modes.GenerateEnemy(2);
		battle.modes.GenerateEnemy(2);
		Engine.Run(5.5f);
		Assert.Equal(new[] { "AK47(Clone)", "AK47(Clone)", "AK47(Clone)", "AK47(Clone)", "RPG(Clone)", "Soldier0", "Soldier1", "Tank(Clone)" }, Enemies());
		Assert.Equal(100 - 4 * 4 - 8 - 20, health.animal_health);
	}

	[Fact]
	public void SingleModeCountsDownToGameOver()
	{
		Engine.Run(1);
		Assert.Equal("Time :59", battle.modes.time_text.text);
		// Sixty more seconds run the 60 s countdown out.
		Engine.Run(60);
		Assert.Equal("GameOver", battle.modes.time_text.text);
	}

	[Fact]
	public void OtherModesHaveNoCountdown()
	{
		battle = Build(0, 0, GamePlayModeHandler.GameMode.Multiple);
		Engine.Run(1);
		Assert.Null(battle.modes.time_text.text);
	}

	[Fact]
	public void AimSliderTurnsIntoUpToEighteenDegreesOfPitch()
	{
		battle.aim.slide.value = 0.5f;
		battle.aim.sliderChange();
		Assert.Equal(9, battle.player.transform.localEulerAngles.x);
	}

	[Fact]
	public void AirStrikeFliesKillsEveryEnemyAndIsRemoved()
	{
		battle.modes.GenerateEnemy(1);
		Engine.Run(3.5f);
		GameObject strike = (GameObject)UnityEngine.Object.Instantiate(battle.airStrike);
		string log = Logged(() => Engine.Run(2));
		Assert.Contains("Main Camera plays air strike", log);
		Assert.Empty(Battle.Enemies());
		// The two static soldiers plus the four wave enemies the strike killed.
		Assert.Equal(2 + 4, scene.tempKilled);
		Engine.Run(3);
		Assert.Equal(new Vector3(0, 50, 150), strike.transform.position);
		Engine.Run(3.5f);
		Assert.True(strike == null);
	}

	[Fact]
	public void AirStrikeWithNoPlayerOnlyLogsIt()
	{
		// Destroy acts at once in the stub engine, so the player is gone before the strike copy
		// wakes.
		UnityEngine.Object.Destroy(battle.player);
		string log = Logged(() => {
			UnityEngine.Object.Instantiate(battle.airStrike);
			Engine.Run(9);
		});
		Assert.Contains("Player not found", log);
		// The two static soldiers of area 1 survive.
		Assert.Equal(2, Battle.Enemies().Length);
	}

	[Fact]
	public void AnEnemyDiesAndIsCountedOnceHoweverOftenItIsHit()
	{
		GameObject soldier = soldiers[1];
		// Two hits of 60 pass the 100 health. The later air-strike death reaches die again, whose
		// isDead check keeps the count at 1.
		soldier.SendMessage("damage", 60);
		Assert.Equal(0, scene.tempKilled);
		soldier.SendMessage("damage", 60);
		soldier.SendMessage("die_with_air_strike");
		Assert.Equal(1, scene.tempKilled);
		Assert.True(soldier == null);
	}
}
