using UnityEngine;

/// <summary>
/// The game's sound effects, on the main camera: each plays its own clip once on the camera's AudioSource.
/// </summary>
public class Sounds : MonoBehaviour
{
	public AudioClip healthLowClip;
	public AudioClip startClip;
	public AudioClip clearClip;
	public AudioClip overVoiceClip;
	public AudioClip endClip;
	public AudioClip clearVoiceClip;
	public AudioClip airStrikeClip;

	void Awake(){
		GameController.Instance.sounds = this;
	}

	public void playerHealthRuduce(){ play (healthLowClip); }
	public void gameStartSound(){ play (startClip); }
	public void gameClearSound(){ play (clearClip); }
	public void gameOverVoice(){ play (overVoiceClip); }
	public void gameSEndSound(){ play (endClip); }
	public void gameClearVoice(){ play (clearVoiceClip); }
	public void play_air_strike_sound(){ play (airStrikeClip); }

	void play(AudioClip clip){
		GetComponent<AudioSource> ().PlayOneShot (clip);
	}
}
