using UnityEngine;
using System.Collections;

/// <summary>
/// Fades out for the given time, then loads the level. A call during a fade is ignored. Nothing is
/// drawn: the fade is its timing.
/// </summary>
public class AutoFade : MonoBehaviour {
	static AutoFade instance;
	bool fading;

	public static void LoadLevel(string levelName, float fadeOutTime){
		if(instance == null){
			GameObject go = new GameObject("AutoFade");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<AutoFade>();
		}
		if(instance.fading) return;
		instance.StartCoroutine(instance.Fade(levelName,fadeOutTime));
	}

	IEnumerator Fade(string levelName, float fadeOutTime){
		fading = true;
		yield return new WaitForSeconds(fadeOutTime);
		Application.LoadLevel(levelName);
		// The new level is in place from the next frame on.
		yield return null;
		fading = false;
	}
}
