/*
 * Highlights one of six syllables in time with a music clip using a table of cue times, and pulses
 * the fork objects whenever a new syllable lights up. When reverse audio is set, Awake swaps in
 * the reversed clip and time is measured back from the clip's end.
 */
using UnityEngine;

public class Lyrics : MonoBehaviour
{
	public AudioClip reversedTitle;
	public AudioSource clip;
	public GameObject[] syllables;
	public GameObject[] syllables_highlighted;
	public GameObject dots;
	public GameObject[] forks;
	public bool disableForkScale;
	bool reversed;

	/// <summary>
	/// Cue times in ascending order. Update takes the last entry not after the current time, and
	/// only an even index lights a syllable, number (index/2)%6. A duplicated time makes the odd
	/// entry between the pair zero-length, so one highlight follows the next with no gap.
	/// </summary>
	float[] offsets = new float[]{
		0.586f,
		1.12f,1.12f,
		1.95f,1.95f,
		2.225f,2.225f,
		2.761f,2.761f,
		3.024f,3.024f,
		3.9f,
		4.962f,
		5.49f,5.49f,
		6.268f,6.268f,
		6.543f,6.543f,
		7.069f,7.069f,
		7.368f,7.368f,
		8f,
		8.387f,
		8.665f,8.665f,
		8.935f,8.935f,
		9.443f,9.443f,
		10.213f,10.213f,
		10.744f,10.744f,
		11.8f,
		12.581f,
		12.852f,12.852f,
		13.091f,13.091f,
		13.622f,13.622f,
		14.402f,14.402f,
		14.952f,14.952f,
		16.3f
	};

	float scaletime = 1f;

	void Update ()
	{
		bool hideall = false;
		float t = reversed ? clip.clip.length-clip.time : clip.time;
		if (t >= offsets[offsets.Length-1])
		{
			dots.SetActive(true);
		}else{
			dots.SetActive(false);
		}
		// Before the first cue the loop yields -1, which is odd, so nothing is highlighted. Past
		// the last cue the default keeps the final index.
		var index = offsets.Length-1;
		for (int i = 0; i < offsets.Length; i++)
		{
			if (t<offsets[i])
			{
				index = i-1;
				break;
			}
		}

		int hiIndex = -1;
		if (index%2 == 0)
		{
			hiIndex = (index/2)%6;
		}

		for (int i = 0; i < 6; i++)
		{
			var wasHighlight = syllables_highlighted[i].activeSelf;
			var isHighlight = (!hideall) && hiIndex == i;
			syllables[i].SetActive(!hideall && hiIndex != i);
			syllables_highlighted[i].SetActive(isHighlight);
			if (isHighlight && !wasHighlight)
			{
				// Setting scaletime to 0.9 makes the forks jump to 1.1 times their base size. The
				// clamp at the end of Update returns it to 1 within about 0.1 s.
				scaletime=0.9f;
					iTween.ShakePosition(syllables_highlighted[i], 0.02f*Vector3.one,0.1f);
			}
		}

		if (!disableForkScale)
		{
			foreach (var fork in forks)
			{
				fork.transform.localScale = 0.1714731f*Vector3.Lerp(2f*Vector3.one,Vector3.one,scaletime);
			}
		}

		scaletime = Mathf.Clamp01(scaletime+Time.deltaTime);

	}

	void Awake ()
	{
		if (EnvironmentSetter.reverseAudio)
		{
			Debug.Log ("reversed");
			reversed = true;
			clip.clip = reversedTitle;
			// Starts 3 s into the reversed clip. Length minus time then walks the cues backwards
			// through the song.
			clip.time = 3f;
			clip.Play();
		}
	}
}
