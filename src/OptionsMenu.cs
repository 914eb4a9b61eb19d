/*
 * Drives a text-based options screen with five rows: resolution, fullscreen toggle, effects
 * volume, music volume and main menu. UpdateLabel renders every row into one TextMesh and wraps
 * the current row in per-character rich-text colours. A coroutine advances those colours to
 * animate them. Update handles held directions with repeat timers, changes the chosen resolution
 * or the volumes stored in PlayerPrefs, and pushes volume changes to the mixer through
 * VolumeSetter. Action applies a resolution, toggles fullscreen, or makes every row cycle before
 * returning to the title screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Audio;
using System.Linq;
using System.Text;

public class OptionsMenu : MonoBehaviour {

	public AudioMixer mixer;

	int index;
	Resolution[] resolutions;
	public AudioClip blip;
	public float avol = 0.2f;
	public AudioSource asource;

	int selectedResolutionIndex;
	int initResIndex = -1;
	int cycleIndex;
	public string[] colors = new string[]{};
	public TextMesh resolutionText;

	public AudioClip leavesound;

	bool leaving;

	public float cycleinterval = 0.1f;

	StringBuilder text = new StringBuilder();

	void Blip()
	{
		asource.PlayOneShot(blip,avol);
	}

	void Awake() {
		resolutions = Screen.resolutions;
		Resolution r;
		r = new Resolution();
		r.width = Screen.width;
		r.height = Screen.height;
		r.refreshRate = Screen.currentResolution.refreshRate;
		// Picks the listed resolution closest to the current window by the summed absolute
		// difference of width, height and refresh rate. For a 1280x720 60 Hz window, 1280x720@59
		// scores 1 and beats 1920x1080@60 at 1000. initResIndex records the match so the label can
		// tell when the choice differs from what is applied.
		int minError = int.MaxValue;
		for (int i = 0; i < resolutions.Length; i++)
		{
			var res = resolutions[i];
			int error = Mathf.Abs(r.width - res.width) +
				Mathf.Abs(r.height - res.height) +
					Mathf.Abs(r.refreshRate - res.refreshRate);
			if (error<minError)
			{
				minError = error;
				selectedResolutionIndex=i;
				initResIndex=i;
			}
		}
		UpdateLabel(false);
		StartCoroutine("ColorCycle");
	}

	IEnumerator ColorCycle()
	{
		while(true)
		{
			yield return new WaitForSeconds(cycleinterval);
			cycleIndex++;
			UpdateLabel(false);
		}
	}

	string Selectify(string s)
	{
		var result = new StringBuilder();
		var i = 0;
		foreach (var c in s)
		{
			// The colour depends on character position plus cycleIndex, so each step of cycleIndex
			// shifts the colours one character along. "ff" is appended to each entry as the alpha
			// part of the hex code.
			var col = colors[(cycleIndex+i)%(colors.Length)];
			i++;
			result.Append("<color=#"+col+"ff>"+c+"</color>");
		}
		return result.ToString();
	}

	bool selectAll;
	
	void UpdateLabel(bool blip=true)
	{
		if (blip)
		{
			Blip();
		}
		// Reuses one StringBuilder, so setting its length to zero rebuilds the whole label on each
		// call.
		text.Length=0;
		if (selectAll)
		{
			text.Append("<color=grey>"+Selectify("Resolution")+"\n");
		}else{
			text.Append("<color=grey>Resolution\n");
		}
		Resolution res = resolutions[selectedResolutionIndex];
		// The refresh rate is shown only when positive, for example <1920x1080 (60Hz)>.
		string resodsc = "<"+res.width+"x"+res.height+(res.refreshRate>0?" ("+res.refreshRate+"Hz)":string.Empty)+">";
		if (index==0 || selectAll)
		{
			resodsc = Selectify (resodsc);
		}
		if (initResIndex!=selectedResolutionIndex)
		{
			resodsc += " press Action to apply";
		}
		text.Append(resodsc+"\n");
		var str = "Toggle Fullscreen";
		if (index==1)
		{
			text.Append(Selectify(str)+"\n");
		}else if (selectAll)
		{
			text.Append(Selectify(str)+"\n");
		}
		else{
			text.Append(str+"\n");
		}

		var vol = PlayerPrefs.GetInt("sfxVol",10);
		// The arrow marks show which way the value can still move. At 10 only the left mark
		// appears ("<Sfx Vol: 10"), and at 0 only the right one ("Sfx Vol: 00>").
		str = "Sfx Vol: "+vol.ToString("00");
		if (vol>0)
		{
			str = "<"+str;
		}
		if (vol<10)
		{
			str+=">";
		}
		if (index==2 || selectAll)
		{
			text.Append(Selectify(str)+"\n");
		}else{
			text.Append(str+"\n");
		}

		var muvol = PlayerPrefs.GetInt("musVol",10);
			str = "Music Vol: "+muvol.ToString("00");
		if (muvol>0)
		{
			str = "<"+str;
		}
		if (muvol<10)
		{
			str+=">";
		}
		if (index==3 || selectAll)
		{
			text.Append(Selectify(str)+"\n");
		}else{
			text.Append(str+"\n");
		}

			str = "Main Menu";
		if (index==4 || selectAll)
		{
			text.Append(Selectify(str)+"\n");
		}else{
			text.Append(str+"\n");
		}
		text.Append("</color>");
		resolutionText.text = text.ToString();
	}

	IEnumerator Leave()
	{
		// leaving is never cleared, so Update ignores input until the scene changes.
		leaving=true;
		asource.PlayOneShot(leavesound,avol);
		yield return new WaitForSeconds(0.3f);
		AutoFade.LoadLevel("TitleScreen", 0.5f);
	}

	public float repeatinterval = 0.2f;
	float downtimer;
	float uptimer;
	float lefttimer;
	float righttimer;

	void Update()
	{
		if (leaving)
		{
			return;
		}
		if (Rewired.ReInput.players.GetPlayer(0).GetButton("up")
		    || JoyInput.PressedUp()
		    )
		{
			// Held-key repeat: the timer is zero on the first press, so the move happens at once,
			// then repeats every repeatinterval seconds while the key is held. Releasing the key
			// resets the timer.
			uptimer-=Time.deltaTime;
			if (uptimer<=0)
			{
				uptimer=repeatinterval;
				if (index>0)
				{
					index--;
					UpdateLabel(true);
				}
			}
		}else{
			uptimer=0;
		}
		if (Rewired.ReInput.players.GetPlayer(0).GetButton("down")
		    || JoyInput.PressedDown()
		    )
		{
			downtimer-=Time.deltaTime;
			if (downtimer<=0)
			{
				downtimer=repeatinterval;
				if (index<4)
				{
					index++;
					UpdateLabel(true);
				}
			}
		}else{
			downtimer=0;
		}

		if (Rewired.ReInput.players.GetPlayer(0).GetButton("left")
		    || JoyInput.PressedLeft()
		    )
		{
			lefttimer-=Time.deltaTime;
			if (lefttimer<=0)
			{
				lefttimer=repeatinterval;
				// Left wraps the resolution index backwards. With 3 entries, index 0 becomes
				// (3+0-1)%3 = 2.
				if (index==0 && resolutions.Count()>1)
				{
					selectedResolutionIndex=(resolutions.Count()+selectedResolutionIndex-1)%resolutions.Count();
					UpdateLabel();
				}else if (index==2)
				{
					// Volumes are stored as integers from 0 to 10, and the mixer is updated right
					// after each change.
					var sfxvol = PlayerPrefs.GetInt("sfxVol",10);
					if (sfxvol>0)
					{
						sfxvol--;
						PlayerPrefs.SetInt("sfxVol",sfxvol);
						UpdateLabel(true);
						VolumeSetter.UpdateSettings(mixer);
					}
				}else if (index==3)
				{
					var muvol = PlayerPrefs.GetInt("musVol",10);
					if (muvol>0)
					{
						muvol--;
						PlayerPrefs.SetInt("musVol",muvol);
						UpdateLabel(true);
						VolumeSetter.UpdateSettings(mixer);
					}
				}
			}
		}else{
			lefttimer=0;
		}
		if (Rewired.ReInput.players.GetPlayer(0).GetButton("right")
		    || JoyInput.PressedRight()
		    )
		{
			righttimer-=Time.deltaTime;
			if (righttimer<=0)
			{
				righttimer=repeatinterval;
				if (index ==0)
				{
					// Right wraps forward, so with 3 entries index 2 becomes 0.
					selectedResolutionIndex=(resolutions.Count()+selectedResolutionIndex+1)%resolutions.Count();
					UpdateLabel();
				}else if (index==2)
				{
					var sfxvol = PlayerPrefs.GetInt("sfxVol",10);
					if (sfxvol<10)
					{
						sfxvol++;
						PlayerPrefs.SetInt("sfxVol",sfxvol);
						UpdateLabel(true);
						VolumeSetter.UpdateSettings(mixer);
					}
				}else if (index==3)
				{
					var muvol = PlayerPrefs.GetInt("musVol",10);
					if (muvol<10)
					{
						muvol++;
						PlayerPrefs.SetInt("musVol",muvol);
						UpdateLabel(true);
						VolumeSetter.UpdateSettings(mixer);
					}
				}
			}
		}else{
			righttimer=0;
		}
		if (Rewired.ReInput.players.GetPlayer(0).GetButtonDown("Escape") || 	Rewired.ReInput.players.GetPlayer(0).GetButtonDown("undo")
				   )
		{
			StartCoroutine("Leave");
		}
		if (Rewired.ReInput.players.GetPlayer(0).GetButtonDown("action"))
		{
			Rumbler.Blip();
			switch (index)
			{
			case 0:
				Resolution r0 = resolutions[selectedResolutionIndex];
				Screen.SetResolution(r0.width, r0.height, Screen.fullScreen, r0.refreshRate);
				initResIndex=selectedResolutionIndex;
				break;
			case 1:
				Resolution r = resolutions[selectedResolutionIndex];
				// Toggling fullscreen also applies the selected resolution, so that resolution
				// counts as applied.
				Screen.SetResolution(r.width, r.height, !Screen.fullScreen, r.refreshRate);
				initResIndex=selectedResolutionIndex;
				break;
			case 4:
				// selectAll makes every row cycle colour, and the tiny interval makes the cycle
				// advance about once a frame during the 0.3 s exit.
				selectAll=true;
				cycleinterval=0.001f;
				StartCoroutine("Leave");
				break;
			}
		}
	}
}
