/*
 * Tilts the player around its X axis to follow a UI slider.
 */
using UnityEngine;
public class SliderChange : MonoBehaviour
{
	public UISlider slide;
	public GameObject player;
	private float sliderValue;
	private void Start()
	{
		this.sliderValue = this.slide.value;
	}
	private void Update()
	{
	}
	public void sliderChange()
	{
		this.sliderValue = this.slide.value;
		// Only X changes: a slider value of 0.5 gives 9 degrees.
		this.player.transform.localEulerAngles = new Vector3(this.sliderValue * 18f, this.player.transform.localEulerAngles.y, this.player.transform.localEulerAngles.z);
	}
}
