using System;
using UnityEngine;

/// <summary>
/// One area of a level: its world, the limits of each wave and the positions its enemies use.
/// </summary>
[Serializable]
public class LevelIteration
{
	public GameObject ref_world;
	public int tank_limit;
	public int heli_limit;
	public int truck_limit;
	public int enemyAk47;
	public int enemyRPG;
	public int total_staticEnemies;
	public int[] generate_After;
	public bool isWave;
	public int total_wave;
	public Transform[] ref_instPos;
	public Transform[] ref_petroling;
	public Transform[] ref_hiding;
	public Transform[] ref_tankDest;
	public GameObject[] ref_staticEnemies;
}
