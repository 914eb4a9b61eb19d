using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The world in play: built from the level files, then continued from the chosen save, else the
/// slot's latest, else the fresh world.
/// </summary>
public class Game : MonoBehaviour {
	public static string loadedLevelName;
	public GameState gamestate;
	public string worldname;
	public List<string> levels;
	public List<Coord> offsets;
	public EscMenuContainer escmenu;
	public TextMesh leveltext;
	public GameObject briefing;
	bool menuWasOpen;

	void Awake(){
		MetaGameState world = Merger.MergeLevels(worldname,levels,offsets);
		string save;
		if(SaveSelect.targettimestamp != -1){
			save = SaveGame.LoadTimestamp(SaveSelect.targettimestamp);
			SaveSelect.targettimestamp = -1;
		} else {
			save = SaveGame.LoadLatest();
		}
		gamestate = save.Length > 0 ? GameState.Load(save,world,false) : world.gamestate;
		SetText();
		CheckBriefingText();
	}

	void Update(){
		// The menu state of the last frame is used, so the Escape that closes the menu does not
		// open it again whichever script reads it first.
		bool open = escmenu.SceneContainer.activeSelf;
		if(!open && !menuWasOpen && Rewired.ReInput.players.GetPlayer(0).GetButtonDown("Escape")){
			escmenu.OpenMenu();
			open = true;
		}
		menuWasOpen = open;
	}

	public void SetText(){
		IslandDat island;
		gamestate.metagame.islands.TryGetValue(GetComponent<LoaderSaver>().levelname,out island);
		leveltext.text = island == null ? string.Empty : island.displayname;
	}

	public void CheckBriefingText(){
		briefing.SetActive(gamestate.levelcompleted.Count == 0);
	}
}
