// Stand-in for the GoogleAnalyticsV4 plug-in, not the plug-in itself: it sends nothing and logs each hit.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public void LogScreen(string title) { Debug.Log("Analytics screen: " + title); }
	public void LogEvent(EventHitBuilder hit) { Debug.Log("Analytics event: " + hit.category + "/" + hit.action + "/" + hit.value); }
}

public class EventHitBuilder
{
	internal string category, action;
	internal long value;

	public EventHitBuilder SetEventCategory(string eventCategory) { category = eventCategory; return this; }
	public EventHitBuilder SetEventAction(string eventAction) { action = eventAction; return this; }
	public EventHitBuilder SetEventValue(long eventValue) { value = eventValue; return this; }
}
