// Stand-in for the ad plug-in's component on the object tagged "Admob", not an ad service: it shows
// nothing and logs that an ad was shown.
using UnityEngine;

public class AdsManager : MonoBehaviour
{
	public void ShowHeyzapp() { Debug.Log("Ad shown"); }
}
