using UnityEngine;

/// <summary>
/// The UI root that the panels are put under.
/// </summary>
public class UIController : MonoBehaviour
{
	void Awake(){
		GameController.Instance.ref_UIController = this;
	}
}
