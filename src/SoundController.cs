using UnityEngine;

/// <summary>
/// The in-game music, looped on its own AudioSource.
/// </summary>
public class SoundController : MonoBehaviour
{
	public AudioClip music;

	void Awake(){
		GameController.Instance.soundController = this;
	}

	public void PlayInGameMusic(){
		AudioSource source = GetComponent<AudioSource> ();
		source.clip = music;
		source.loop = true;
		source.Play ();
	}
}
