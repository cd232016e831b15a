// Stand-in for the NGUI widgets that the game's scripts call (UILabel, UISlider, TweenFOV), not NGUI itself:
// nothing is drawn; the tween moves its camera's field of view over the frames.
using System;
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text;
}

public class UISlider : MonoBehaviour
{
	public float value;
}

// Tweens the field of view of the Camera on its own object between from and to, then disables itself.
public class TweenFOV : MonoBehaviour
{
	public float from = 60;
	public float to = 60;
	public float duration = 1;
	float factor;
	float direction = 1;

	public void PlayForward() { Play(1); }
	public void PlayReverse() { Play(-1); }

	void Play(float towards)
	{
		direction = towards;
		enabled = true;
	}

	void Update()
	{
		factor = Math.Clamp(factor + direction * Time.deltaTime / duration, 0, 1);
		GetComponent<Camera>().fieldOfView = from + (to - from) * factor;
		if (factor == (direction > 0 ? 1 : 0)) enabled = false;
	}
}
