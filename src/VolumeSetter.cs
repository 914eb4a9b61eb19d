/*
 * Keeps one persistent instance holding the mixer and converts the stored 0 to 10 volume settings
 * into decibel values on it. It also hides the cursor whenever focus changes.
 */
using UnityEngine;
using UnityEngine.Audio;

public class VolumeSetter : MonoBehaviour {

	static VolumeSetter instance;
	public AudioMixer mixer;



	// Use this for initialization
	void Start () {
		instance=this;
		DontDestroyOnLoad(gameObject);
		UpdateSettings(mixer);
	}
	
	public static void UpdateSettings(AudioMixer mixer=null)
	{
		if (mixer==null)
		{
			// With no argument it uses the mixer of the instance set in Start, so any call made
			// before Start must pass a mixer in.
			mixer=instance.mixer;
		}

		float sfxval = PlayerPrefs.GetInt("sfxVol",10)/10f;
		// Maps 0 to 10 onto -80 to 0 dB, through a square root for effects and a fifth root for
		// music. A setting of 5 gives about -23 dB for effects and about -10 dB for music.
		sfxval = Mathf.Sqrt(sfxval);
		sfxval = -80+80*sfxval;

		float musicval = PlayerPrefs.GetInt("musVol",10)/10f;
		musicval = Mathf.Pow(musicval,0.2f);
		musicval = -80+80*musicval;

		mixer.SetFloat("SFXGroup",sfxval);
		mixer.SetFloat("SynthMusic",musicval);
	}
	
	void OnApplicationFocus(bool focusStatus)
	{
		UnityEngine.Cursor.visible = false;
	}
}
