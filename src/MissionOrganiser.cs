/*
 * Holds references to a set of level organisers in the Inspector.
 */
using UnityEngine;
public class MissionOrganiser : MonoBehaviour
{
	public LevelOrganiser[] ref_levels;
	private void Start()
	{
	}
	private void Update()
	{
	}
}
