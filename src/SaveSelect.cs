/*
 * Lists the saved games, newest key first, in a six-panel window that scrolls around a selected
 * index, and loads the chosen one. `saves` must be filled before the object is enabled, because
 * OnEnable builds and sorts `keys` from it and then draws the panels. Up and down move `index` one
 * step per tween period. Action stores the chosen key in the static `targettimestamp`, then fades
 * to the WorldExplore scene. Escape or undo hands control to the escape menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SaveSelect : MonoBehaviour {
	public float tweentime = 0.15f;
	public GameObject loadgameplayer;
	public Animation loadgameplayermodel;
	public static long targettimestamp = -1;
	void OnEnable(){
		// Sorting and then reversing gives descending key order, so `keys[0]` is the largest
		// timestamp.
		keys = saves.Keys.ToList();
		Debug.Log("SAVES "+ saves.Count+" - KEYS "+keys.Count);
		keys.Sort();
		keys.Reverse();
		UpdateBoxes(0);
	}
	public Dictionary<long,SaveGame.SaveDat> saves;
	public List<long> keys;
	public GameObject[] panels;
	public TextMesh[] sausagecounts;
	public TextMesh[] dates;
	public Game game;
	int index;
	float tweening;
	/// <summary>
	/// Panel i shows `keys[i + index - 2]`, so panel 2 always holds the selected save. Slots
	/// outside the list are hidden. For example, with index 0, panels 0 and 1 map to -2 and -1 and
	/// are switched off. `direction` picks which neighbour panel also scales in: 1 for panel 3 and
	/// -1 for panel 1.
	/// </summary>
	private void UpdateBoxes(int direction){
		Debug.Log("updateboxes");
		for (int i = 0; i < 6; i++) {
			int sessionindex = i + index - 2;
			if(sessionindex < 0 || sessionindex >= keys.Count){
				Debug.Log("hiding index"+sessionindex+","+keys.Count);
				panels[i].SetActive(false);
			} else {
				Debug.Log("displaying"+sessionindex);
				panels[i].SetActive(true);
				long timestamp = keys[sessionindex];
				SaveGame.SaveDat dat = saves[timestamp];
				GameState g = dat.gamestate;
				sausagecounts[i].text = g.sausagescooked.ToString("000");
				string cur = game.gamestate.metagame.islands[dat.lastSolved].displayname;
				dates[i].text = cur;

			}
		}
		iTween.ScaleFrom(panels[2],0.8f*Vector3.one,tweentime);
		if(direction==-1) iTween.ScaleFrom(panels[1],0.7f*Vector3.one,tweentime);
		if(direction==1) iTween.ScaleFrom(panels[3],0.7f*Vector3.one,tweentime);
		// Update ignores up and down while this countdown is above zero, which rate-limits
		// scrolling.
		tweening = tweentime;
	}
	public AudioClip sfx_changeselect;
	public AudioClip sfx_action;
	public AudioClip sfx_close;
	public AudioSource asource;
	private bool loading;
	/// <summary>
	/// Clears every panel except the selected one, then shakes it before the scene fade. The panel
	/// object itself is switched off 0.3 s later, through DisablePanel.
	/// </summary>
	void LoadLevel(){
		targettimestamp = keys[index];
		loading = true;
		loadgameplayer.SetActive(false);
		panels[0].SetActive(false);
		panels[1].SetActive(false);
		iTween.ShakePosition(panels[2],0.1f*Vector3.one,0.3f);
		panels[3].SetActive(false);
		panels[4].SetActive(false);
		panels[5].SetActive(false);
		AutoFade.LoadLevel ("WorldExplore", 0.5f);
		Invoke("DisablePanel",0.3f);
	}
	public EscMenuContainer escmenu;
	public void DisablePanel(){
		this.gameObject.SetActive(false);
	}
	void Update(){
		if(loading || escmenu.leaving) return;
		if(tweening>0) tweening -= Time.deltaTime;
		else {
			// GetButton reads held input, so holding up keeps stepping once per `tweentime`.
			// Moving up passes direction 1 because the previous selection is now in panel 3.
			if(Rewired.ReInput.players.GetPlayer(0).GetButton("up") || JoyInput.Up()){
				if(index>0) {
					index--;
					UpdateBoxes(1);
					asource.PlayOneShot(sfx_changeselect,0.5f);
					iTween.ShakeRotation(loadgameplayermodel.gameObject,2f*Vector3.one,0.2f);
				}
			}

			if(Rewired.ReInput.players.GetPlayer(0).GetButton("down") || JoyInput.Down()){
				if(index<keys.Count-1){
					index++;

					UpdateBoxes(-1);
					asource.PlayOneShot(sfx_changeselect,0.5f);
					iTween.ShakeRotation(loadgameplayermodel.gameObject,2f*Vector3.one,0.2f);
				}
			}
		}

		// Action is checked outside the tweening gate, so it works even in the middle of a scroll.
		if(Rewired.ReInput.players.GetPlayer(0).GetButtonDown("action")){
			Rumbler.OnSelect();			LoadLevel();
			asource.PlayOneShot(sfx_action,0.5f);
		}
		if(Rewired.ReInput.players.GetPlayer(0).GetButtonDown("Escape")||Rewired.ReInput.players.GetPlayer(0).GetButtonDown("undo")){
			escmenu.OpenMenu();
			escmenu.selection = 1;
			escmenu.SelectionChanged(0);
		}
	}

}
