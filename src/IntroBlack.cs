/*
 * Hides the cursor every frame, reapplies the current resolution at start when full screen, and
 * loads the next scene after half a second.
 */
using UnityEngine;
public class IntroBlack : MonoBehaviour {

	public void ChangeScene()
	{
		Application.LoadLevel("PresentsTextAnim");
	}
	void Start () {
		if (Screen.fullScreen){
			Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, Screen.fullScreen, Screen.currentResolution.refreshRate);
		}
		Invoke("ChangeScene",0.5f);

		Cursor.visible = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		Cursor.visible = false;
	}
}
