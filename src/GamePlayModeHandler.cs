/*
 * Spawns enemies in waves for the selected level and, in Single mode, runs an on-screen countdown.
 * Awake registers this object with GameController, Start loads the level's spawn points and
 * per-level caps, and each GenerateEnemy call launches one wave of delayed spawn coroutines that
 * share the per-type counters. Every table is indexed by level number, so the level must be 0 to
 * 30.
 */
using System;
using System.Collections;
using UnityEngine;
public class GamePlayModeHandler : MonoBehaviour
{
	public enum GameMode
	{
		None,
		Single,
		Multiple,
		TimeBase,
		Endless
	}
	/// <summary>
	/// Countdown seconds; Update lowers it only while timer_start is set.
	/// </summary>
	public float time;
	public int remaining_time;
	private bool timer_start;
	public UILabel time_text;
	/// <summary>
	/// Enemies already tagged in the scene plus the size of the latest wave.
	/// </summary>
	public int enemyLimit;
	public bool enemyWaves_completed;
	public Transform[] spawnpoints;
	private int wave_counter;
	/// <summary>
	/// Cleared when a wave starts and set again on that wave's final loop pass.
	/// </summary>
	public bool wave_canGenerate;
	public int total_terrorist;
	public int total_tanks;
	public int total_heli;
	public int[] tank_limit;
	public int[] heli_limit;
	public int[] terroist_limit;
	public int[] bazuka_terroist_limit;
	public int[] waves_limit;
	public int[] total_enemiesLimit;
	/// <summary>
	/// Per-type counts for the current wave, shared by every coroutine of that type and compared
	/// with the level's cap.
	/// </summary>
	public int bazuka_counter;
	public int terrorist_counter;
	public int tank_counter;
	public int heli_counter;
	public GameObject enemyType1;
	public GameObject enemyType2;
	public GameObject enemy_bazuka;
	public GameObject enemy_tank;
	public GameObject enemy_heli;
	public GamePlayModeHandler.GameMode selectMode;
	public string selectedMode_is;
	public int temp_CurrentLevel;
	private void Awake()
	{
		this.bazuka_counter = 0;
		this.terrorist_counter = 0;
		this.tank_counter = 0;
		this.heli_counter = 0;
		this.wave_counter = 0;
		this.wave_canGenerate = true;
		// Starts as the number of enemies already placed in the scene.
		this.enemyLimit = GameObject.FindGameObjectsWithTag("Enemy").Length;
		this.enemyWaves_completed = false;
		this.remaining_time = 2;
		this.wave_counter = 0;
		Singleton<GameController>.Instance.gamePlayModeHandler = base.gameObject;
	}
	private void Start()
	{
		this.spawnpoints = Singleton<GameController>.Instance.enemy_placement.getSpawnPOS(Singleton<GameController>.Instance.SelectedLevel);
		// Each table has 31 entries indexed by level; entry 0 is zero in every table, so level 0
		// spawns nothing.
		this.tank_limit = new int[]
		{
			0,
			0,
			1,
			1,
			1,
			2,
			2,
			2,
			2,
			2,
			2,
			3,
			3,
			3,
			3,
			4,
			4,
			4,
			4,
			4,
			5,
			5,
			6,
			6,
			6,
			7,
			7,
			7,
			8,
			9,
			10
		};
		this.heli_limit = new int[]
		{
			0,
			0,
			0,
			0,
			1,
			1,
			1,
			1,
			2,
			2,
			2,
			2,
			2,
			3,
			3,
			3,
			3,
			3,
			3,
			3,
			3,
			4,
			4,
			4,
			4,
			4,
			4,
			6,
			6,
			6,
			8
		};
		this.terroist_limit = new int[]
		{
			0,
			4,
			4,
			5,
			5,
			5,
			6,
			6,
			6,
			6,
			6,
			6,
			6,
			6,
			5,
			5,
			5,
			5,
			5,
			5,
			5,
			5,
			5,
			5,
			4,
			4,
			4,
			4,
			4,
			4,
			4
		};
		this.bazuka_terroist_limit = new int[]
		{
			0,
			0,
			1,
			1,
			2,
			2,
			2,
			3,
			3,
			3,
			3,
			3,
			3,
			3,
			4,
			4,
			4,
			4,
			4,
			4,
			4,
			4,
			4,
			4,
			5,
			5,
			5,
			5,
			5,
			5,
			5
		};
		this.total_enemiesLimit = new int[]
		{
			0,
			4,
			6,
			7,
			9,
			10,
			11,
			12,
			13,
			13,
			13,
			14,
			14,
			15,
			15,
			16,
			16,
			16,
			16,
			16,
			17,
			18,
			19,
			19,
			19,
			20,
			20,
			22,
			23,
			24,
			27
		};
		this.waves_limit = new int[]
		{
			0,
			1,
			1,
			2,
			2,
			2,
			3,
			3,
			3,
			4,
			4,
			5,
			5,
			5,
			5,
			6,
			6,
			5,
			5,
			4,
			6,
			6,
			6,
			7,
			7,
			9,
			9,
			9,
			9,
			9,
			10
		};
		this.selectedMode_is = this.selectMode.ToString();
		// Only Single mode starts the countdown.
		if (this.selectMode.Equals(GamePlayModeHandler.GameMode.Single))
		{
			this.timer_start = true;
		}
	}
	public void GenerateEnemy(int current_Level)
	{
		this.temp_CurrentLevel = current_Level;
		// Returns once the last wave has been generated or while a wave is still marked in
		// progress.
		if (this.enemyWaves_completed || !this.wave_canGenerate)
		{
			return;
		}
		if (this.enemyLimit <= 0)
		{
			this.enemyLimit = 0;
		}
		this.wave_canGenerate = false;
		int total_enemies = this.total_enemiesLimit[this.temp_CurrentLevel];
		print("Total enemis are" + total_enemies);
		// Recounted each wave, so it replaces rather than adds to the earlier value.
		this.enemyLimit = GameObject.FindGameObjectsWithTag("Enemy").Length;
		this.enemyLimit += total_enemies;
		this.wave_counter++;
		print("current WAVE counter iS " + this.wave_counter + " total waves are " + this.waves_limit[this.temp_CurrentLevel]);
		// At level 3 the cap is 2, so the second call still spawns a wave and then blocks any
		// later ones.
		if (this.wave_counter >= this.waves_limit[this.temp_CurrentLevel])
		{
			this.enemyWaves_completed = true;
			print("All waves are completed");
		}
		// Each pass starts one coroutine per type, giving four per enemy; the caps decide what
		// appears. At level 2 the total is 6, which yields 1 bazuka, 4 terrorists, 1 tank and no
		// helicopter.
		for (int i = 1; i <= total_enemies; i++)
		{
			// The counters are zeroed before any coroutine has passed its 3-second wait, so every
			// spawn in this wave counts from zero. With a total of 0 this pass never runs and
			// wave_canGenerate stays false.
			if (i == total_enemies)
			{
				this.wave_canGenerate = true;
				this.bazuka_counter = 0;
				this.terrorist_counter = 0;
				this.tank_counter = 0;
				this.heli_counter = 0;
			}
			base.StartCoroutine(this.g_bazuka_terrorist());
			base.StartCoroutine(this.g_terrorist());
			base.StartCoroutine(this.g_Tank());
			base.StartCoroutine(this.g_Heli());
		}
	}
	private IEnumerator g_bazuka_terrorist()
	{
		// The counter check waits until after this delay, so all coroutines of one wave compete
		// for the same cap.
		yield return new WaitForSeconds(3f);
		// The upper bound is exclusive, giving a valid index as long as spawnpoints is not empty.
		int spawn = UnityEngine.Random.Range(0, this.spawnpoints.Length);
		int random_enemy = UnityEngine.Random.Range(0, 14);
		if (this.bazuka_counter < this.bazuka_terroist_limit[this.temp_CurrentLevel])
		{
			this.bazuka_counter++;
			GameObject bazuka = UnityEngine.Object.Instantiate(this.enemy_bazuka, this.spawnpoints[spawn].transform.position, base.transform.rotation) as GameObject;
			// Waits briefly after spawning before alerting the new enemy.
			yield return new WaitForSeconds(0.2f);
			bazuka.GetComponent<EnemyHealth>().alertSelf();
		}
		yield break;
	}
	private IEnumerator g_Heli()
	{
		yield return new WaitForSeconds(3f);
		int spawn = UnityEngine.Random.Range(0, this.spawnpoints.Length);
		// Same pattern as the bazuka spawner, capped by heli_limit.
		if (this.heli_counter < this.heli_limit[this.temp_CurrentLevel])
		{
			this.heli_counter++;
			GameObject heli = UnityEngine.Object.Instantiate(this.enemy_heli, this.spawnpoints[spawn].transform.position, base.transform.rotation) as GameObject;
			yield return new WaitForSeconds(0.2f);
			heli.GetComponent<EnemyHealth>().alertSelf();
		}
		yield break;
	}
	private IEnumerator g_Tank()
	{
		yield return new WaitForSeconds(3f);
		int spawn = UnityEngine.Random.Range(0, this.spawnpoints.Length);
		if (this.tank_counter < this.tank_limit[this.temp_CurrentLevel])
		{
			this.tank_counter++;
			GameObject tank = UnityEngine.Object.Instantiate(this.enemy_tank, this.spawnpoints[spawn].transform.position, base.transform.rotation) as GameObject;
			yield return new WaitForSeconds(0.2f);
			tank.GetComponent<EnemyHealth>().alertSelf();
		}
		yield break;
	}
	private IEnumerator g_terrorist()
	{
		yield return new WaitForSeconds(3f);
		int spawn = UnityEngine.Random.Range(0, this.spawnpoints.Length);
		int random_enemy = UnityEngine.Random.Range(0, 14);
		if (this.terrorist_counter < this.terroist_limit[this.temp_CurrentLevel])
		{
			this.terrorist_counter++;
			GameObject terrorist = UnityEngine.Object.Instantiate(this.enemyType1, this.spawnpoints[spawn].transform.position, base.transform.rotation) as GameObject;
			yield return new WaitForSeconds(0.2f);
			terrorist.GetComponent<EnemyHealth>().alertSelf();
		}
		yield break;
	}
	private void Update()
	{
		if (this.timer_start)
		{
			this.time -= Time.deltaTime;
			// Rounds to the nearest whole second, so 0.4 seconds left already reads 0.
			this.remaining_time = Convert.ToInt32(this.time);
			if (this.remaining_time > 0)
			{
				this.time_text.text = "Time :" + this.remaining_time.ToString();
			}
			else if (this.remaining_time == 0)
			{
				// Stops the timer so the GameOver text stays.
				this.time_text.text = "GameOver";
				this.timer_start = false;
			}
		}
	}
}
