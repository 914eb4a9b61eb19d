/*
 * Runs the in-game escape menu with three options: continue, load game, and quit to the title
 * screen. OpenMenu shows the menu over the scene. CloseMenu hides it, restores the text visibility
 * saved on open, and asks the Game to refresh its text. Update moves the selection with up and
 * down, steps over the load entry when there are no saves, and on action either swaps to the load
 * container or starts a flicker coroutine. The leaving flag blocks input while a coroutine runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EscMenuContainer : MonoBehaviour
{
	public GameObject selector;
	public GameObject[] options;
	public int selection = 0;

	public bool leaving;
	public GameObject SceneContainer;
	public GameObject EscMenuGO;
	public GameObject LoadGameContainer;
    public Game game;
	public SaveSelect saveSelect;
	public SaveSelect saveselect;
	public TextMesh loadtext;
	public Color disabledColor;
    public GameObject console;
	public GameObject textholder;
	private bool oldvisible;

	void OnEnable()
	{
		selection = 0;
		SelectionChanged(0);
		// Refreshes the save list on each enable, so the load label colour and Update's skipping
		// of option 1 both match the saves currently on disk.
		saveSelect.saves =SaveGame.AllSaves();
		if (saveSelect.saves.Count > 0)
		{
			loadtext.color = Color.white;
		}else
		{
			loadtext.color = disabledColor;
		}
	}

	public void OpenMenu()
	{
		// Remembers the text visibility on the first open so CloseMenu can restore it.
		if (!SceneContainer.activeSelf) oldvisible = textholder.activeSelf;
		textholder.SetActive(false);
		SceneContainer.SetActive(true);
		EscMenuGO.SetActive (true);
		LoadGameContainer.SetActive (false);
		selection=0;
		SelectionChanged(0);
	}

	public void SelectionChanged(int dir)
	{
		Vector3 newpos = selector.transform.localPosition;
		// Each option sits 6 units below the previous one: selection 0 gives y 14, 1 gives 8, and
		// 2 gives 2.
		newpos.y = 14 - 6 * selection;
		var wpos = selector.transform.parent.position + newpos;
		// A nonzero direction tweens the selector over 0.1 s after stopping any tween still
		// running on it. Zero snaps it into place, as when the menu opens.
		if (dir!=0)
		{
			iTween.Stop(selector,0);
			iTween.MoveTo(selector, wpos, 0.1f);
		}else
		{
			selector.transform.position = wpos;
		}
		for (int i=0;i<options.Length;i++){
			GameObject obj = options[i];
			// The selected option is drawn at the full base scale and the others at 90% of it.
			obj.transform.localScale = (selection==i?1f:0.9f)*1.122255f*Vector3.one;
		}

	}

	void Update()
	{

		if (leaving)
		{
			return;
		}

		if (Rewired.ReInput.players.GetPlayer(0).GetButtonDown("up")
		    ||JoyInput.Up())
		{
			selection--;
			// With no saves the load option is stepped over: moving up from 2 lands on 1, which
			// becomes 0.
			if (saveSelect.saves.Count==0 && selection==1)
			{
				selection=0;
			}
			// Wraps from the top entry to the bottom one.
			if (selection<0)
			{
				selection=2;
			}
			saveselect.asource.PlayOneShot(saveselect.sfx_changeselect,0.5f);
			SelectionChanged(1);
		}
		if (Rewired.ReInput.players.GetPlayer(0).GetButtonDown("down")
		    ||JoyInput.Down())
		{
			selection++;
			if (saveSelect.saves.Count==0 && selection==1)
			{
				selection=2;
			}
			if (selection>2)
			{
				selection=0;
			}
			SelectionChanged(-1);
			saveselect.asource.PlayOneShot(saveselect.sfx_changeselect,0.5f);
		}


		if (Rewired.ReInput.players.GetPlayer(0).GetButtonDown("action"))
		{
			Rumbler.OnSelect();
			saveselect.asource.PlayOneShot(saveselect.sfx_action,0.5f);
			if (selection==0)
			{
				leaving=true;
				// leaving stays true until FlickerContinue closes the menu, so no further input is
				// read in the meantime.
				StartCoroutine("FlickerContinue");
			}else if (selection==1)
			{
				EscMenuGO.SetActive(false);
				LoadGameContainer.SetActive(true);
			}else
			{
				StartCoroutine("FlickerClose");
				leaving=true;
			}
		}
		if (Rewired.ReInput.players.GetPlayer(0).GetButtonDown("Escape")
		    ||Rewired.ReInput.players.GetPlayer(0).GetButtonDown("undo"))
		{
			saveselect.asource.PlayOneShot(saveselect.sfx_close,0.1f);
			CloseMenu();
		}

	}

	public IEnumerator FlickerContinue()
	{
		var interval = 0.03f;
		var t = 0f;
		selector.SetActive(false);
		options[1].SetActive(false);
		options[2].SetActive(false);
		// Toggles the continue option every 0.03 s. t passes 0.1 after four toggles, which leaves
		// the option visible before everything is restored.
		while (true){
			yield return Yielders.GetSecondsFloat(interval);
			options[0].SetActive( !options[0].activeSelf);
			t+=interval;
			if (t>0.1f)
			{
				break;
			}
		}
		options[0].SetActive(true);
		options[1].SetActive(true);
		options[2].SetActive(true);

		selector.SetActive(true);

		leaving = false;
		CloseMenu();
	}

	public IEnumerator FlickerClose()
	{
		var interval = 0.03f;
		var t = 0f;
		selector.SetActive(false);
		options[0].SetActive(false);
		options[1].SetActive(false);
		while (true){
			yield return Yielders.GetSecondsFloat(interval);
			options[2].SetActive( !options[2].activeSelf);
			t+=interval;
			// The quit option blinks for a little over 0.6 s, roughly twenty toggles, then is
			// hidden while the title screen fades in. leaving is never reset on this path.
			if (t>0.6f)
			{
				options[2].SetActive( false);
				AutoFade.LoadLevel("TitleScreen", 0.5f);
				break;
			}
		}
	}

	public void CloseMenu()
	{
		textholder.SetActive(oldvisible);
		SceneContainer.SetActive (false);
		// Resets the main list to active and the load container to inactive, so the next open
		// starts on the main list.
		EscMenuGO.SetActive(true);
		LoadGameContainer.SetActive(false);
		game.CheckBriefingText();
		game.SetText();
	}
}
