using UnityEngine;

/// <summary>
/// One level: its paths and its areas, filled in the inspector.
/// </summary>
public class LevelOrganiser : MonoBehaviour
{
	public PathManager[] ref_paths;
	public LevelIteration[] ref_level_Iterations;
}
