/*
 * Drives the three-slot save picker. Row 0 holds the slots, and row 1 holds a clear button under
 * each slot that has data. Start reads each slot's sausage count and date through SaveGame, and
 * preselects the most recently dated slot. Choosing a slot sets `SaveGame.slot`, plays a squeeze
 * animation and flicker, and loads WorldExplore two seconds later. Choosing clear switches to a
 * yes/no confirm mode. While that mode is on, Update handles only the confirm prompt.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class SlotSelect : MonoBehaviour {
	public GameObject[] UnselectedSlots;
	public GameObject[] SelectedSlots;
	public GameObject[] UnselectedCancels;
	public GameObject[] SelectedCancels;
	public Animator[] animators;
	public AudioClip sfx_changeselection;
	public AudioClip sfx_action;
	public AudioClip sfx_clear;
	public AudioSource asource;
	public float actionVol = 1;
	public float clearVol = 0.5f;
	public bool leaving;
	/// <summary>
	/// `row` and `col` index a 2×3 grid. Row 1 is only ever entered on a column whose `hasdat` is
	/// true.
	/// </summary>
	int row = 0;
	int col = 0;
	/// <summary>
	/// Per-slot flags and dates filled by ReloadSlotDat. A slot counts as having data when its
	/// sausage count is above zero.
	/// </summary>
	bool[] hasdat = new bool[3];
	DateTime[] dates = new DateTime[3];
	public GameObject everythingelsepanel;
	public GameObject confirmpanel;
	public TextMesh[] confirmyes;
	public TextMesh[] confirmno;
	public bool confirmdelete;
	public int confirmdeleteselection;
	public GameObject[] residue;
	/// <summary>
	/// Shows the selected or unselected variant of each slot and clear button. Clear buttons of
	/// empty slots are hidden in both variants, so they can never appear selected.
	/// </summary>
	void SetSelection(){
		for (int i = 0; i < 3; i++) {
			bool select = row == 0 && col == i;
			SelectedSlots[i].SetActive(select);
			UnselectedSlots[i].SetActive(!select);
		}
		for (int i = 0; i < 3; i++) {
			if(hasdat[i]){
				bool select= row == 1 && col == i;
				SelectedCancels[i].SetActive(select);
				UnselectedCancels[i].SetActive(!select);
			} else {
				SelectedCancels[i].SetActive(false);
				UnselectedCancels[i].SetActive(false);
			}
		}
	}
	void ReloadSlotDat(){
		for (int i = 0; i < 3; i++) {
			// The selected variants keep their cylinder and text under an extra child named
			// "Slot1_d", "Slot2_d" or "Slot3_d", hence the two different lookup paths.
			Renderer unselectCyl = UnselectedSlots[i].transform.FindChild("zCylinder2").GetComponent<Renderer>();
			Renderer selectCyl = SelectedSlots[i].transform.FindChild("Slot"+(1+i)+"_d").FindChild("zCylinder2").GetComponent<Renderer>();
			TextMesh unselectText = UnselectedSlots[i].transform.FindChild("sausagecount").GetComponent<TextMesh>(); 
			TextMesh selectText = SelectedSlots[i].transform.FindChild("Slot"+(1+i)+"_d").FindChild("sausagecount").GetComponent<TextMesh>();
			int count = SaveGame.GetRecentSausageCount(i, out dates[i]);

			// A strict comparison keeps the earlier slot on ties. For example, if slot 2's date is
			// newer than slot 0's, `col` becomes 2 on the first load.
			if(dates[i] > dates[col]) col = i;

			unselectText.text = count.ToString("000");
			selectText.text = count.ToString("000");

			hasdat[i] = count>0;
			// A count of zero blanks the text and hides the cylinder and residue, so an empty slot
			// looks empty.
			if(count==0){
				unselectText.text = "";
				selectText.text = "";

				unselectCyl.enabled = false;
				selectCyl.enabled = false;
				residue[i].SetActive(false);
			} else {
				unselectCyl.enabled = true;
				selectCyl.enabled = true;
				residue[i].SetActive(true);
			}
		}
	}
	void Start () {
		ReloadSlotDat();
		SetSelection();
	}
	void Update () {
		if(leaving) return;
		// Confirm mode re-asserts the panel visibility every frame and returns early, so no grid
		// navigation happens behind the prompt.
		if(confirmdelete){
			everythingelsepanel.SetActive(false);
			confirmpanel.SetActive(true);
			if(Rewired.ReInput.players.GetPlayer(0).GetButtonDown("up") || JoyInput.Up()){
				if(confirmdeleteselection!=0) {
					confirmdeleteselection=0;
					asource.PlayOneShot(sfx_changeselection,0.5f);
				}
			}
			if(Rewired.ReInput.players.GetPlayer(0).GetButtonDown("down") || JoyInput.Down()){
				if(confirmdeleteselection!=1) {
					confirmdeleteselection=1;
					asource.PlayOneShot(sfx_changeselection,0.5f);
				}
			}
			foreach (var yes in confirmyes) {
				if(confirmdeleteselection==0) yes.text = "[ I'm Sure ]"; else yes.text = "I'm Sure";
			}
			foreach (var no in confirmno) {
				if(confirmdeleteselection==1) no.text = "[ Nopers ]";	else no.text = "Nopers";
			}
			
			if(Rewired.ReInput.players.GetPlayer(0).GetButtonDown("action")){
				// After deleting, the cursor goes back to row 0 and the slot data is reloaded.
				// This matters because the cleared slot no longer has a clear button.
				if(confirmdeleteselection==0){
					Rumbler.OnSelect();					asource.PlayOneShot(sfx_clear,clearVol);
					SaveGame.DeleteSlot(col);
					iTween.ShakePosition(SelectedSlots[col],Vector3.one*0.5f,0.3f);
					row=0;
					ReloadSlotDat();
					SetSelection();
					confirmdelete=false;
				} else {
					asource.PlayOneShot(sfx_changeselection,0.5f);
					confirmdelete = false;
				}
			}
			if(Rewired.ReInput.players.GetPlayer(0).GetButtonDown("Escape") ||Rewired.ReInput.players.GetPlayer(0).GetButtonDown("undo")){
				confirmdelete = false;
			}
			return;
		} 

		confirmpanel.SetActive(false);
		everythingelsepanel.SetActive(true);

		if(Rewired.ReInput.players.GetPlayer(0).GetButtonDown("up") || JoyInput.Up()){
			if(row==1) {
				row = 0;
				asource.PlayOneShot(sfx_changeselection,0.5f);

				SetSelection();
			}
		}
		if(Rewired.ReInput.players.GetPlayer(0).GetButtonDown("down") || JoyInput.Down()){
			// Down is refused on an empty slot, since that slot has no clear button to land on.
			if(row==0 && hasdat[col]) {
				row = 1;
				asource.PlayOneShot(sfx_changeselection,0.5f);
				SetSelection();
			}
		}
		if(Rewired.ReInput.players.GetPlayer(0).GetButtonDown("left") || JoyInput.Left()){
			if(col>0) {
				col--;
				// In row 1 the cursor skips empty slots. For example, from col 2 with slot 1 empty
				// and slot 0 filled, it goes 2→1→0. If slot 0 is also empty, it steps back to 2.
				if(row==1){
					if(!hasdat[col]){
						if(col>0 && hasdat[col-1]) col--;
						else col++;
					}
				}
				asource.PlayOneShot(sfx_changeselection,0.5f);
				SetSelection();
				// The newly selected slot drops in from two units above its resting position.
				iTween.MoveFrom(SelectedSlots[col],SelectedSlots[col].transform.position+2*Vector3.up,0.2f);
			}

		}
		if(Rewired.ReInput.players.GetPlayer(0).GetButtonDown("right") || JoyInput.Right()){
			if(col<2) {
				asource.PlayOneShot(sfx_changeselection,0.5f);
				col++;
				if(row==1){
					if(!hasdat[col]){
						if(col<2 && hasdat[col+1]) col++;
						else col--;
					}
				}
				SetSelection();
				iTween.MoveFrom(SelectedSlots[col],SelectedSlots[col].transform.position+2*Vector3.up,0.2f);
			}
		}
		if(Rewired.ReInput.players.GetPlayer(0).GetButtonDown("action")){
			if(row==0){
				Rumbler.OnSelect();				SaveGame.slot = col;
				asource.PlayOneShot(sfx_action,actionVol);
				// Picking an empty slot still calls DeleteSlot on it before play starts.
				if(!hasdat[col]){
						SaveGame.DeleteSlot(col);
				}

				Invoke("Action",2);
				animators[col].SetTrigger("Squeeze");
				StartCoroutine("FlickerSelection");
				// `leaving` blocks all further input while the squeeze animation plays and the
				// delayed Action runs.
				leaving = true;

			} else {
				asource.PlayOneShot(sfx_clear,clearVol);
				confirmdelete = true;
				confirmdeleteselection = 1;
			}
		}
		if(Rewired.ReInput.players.GetPlayer(0).GetButtonDown("Escape") ||Rewired.ReInput.players.GetPlayer(0).GetButtonDown("undo")){
			AutoFade.LoadLevel ("TitleScreen", 0.5f);
			leaving = true;

		}
	}
	 /// <summary>
	 /// Toggles the selected slot every 0.03 s until more than 0.3 s have passed, which is about
	 /// ten toggles. It then leaves the slot visible.
	 /// </summary>
	 public IEnumerator FlickerSelection(){
		float interval = 0.03f;
		float t = 0;
			while(true){
				yield return new WaitForSeconds(interval);
				t += interval;
				if(t>0.3f){
					SelectedSlots[col].SetActive(true);
					
					break;
				}

				
				SelectedSlots[col].SetActive(!SelectedSlots[col].activeSelf);
			}
	 }
	 public void Action(){

	 		AutoFade.LoadLevel ("WorldExplore", 0.5f);
	 }
}
