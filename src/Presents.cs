/*
 * Hides the cursor and fades to the title screen five seconds after start.
 */
using UnityEngine;
using System;

public class Presents : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		Cursor.visible = false;
		Invoke("Action",5f);
	}

	public void Action ()
	{
		AutoFade.LoadLevel("TitleScreen", 0.5f);
	}
}
