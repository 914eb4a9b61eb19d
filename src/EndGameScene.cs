using UnityEngine;
using Rewired;

public class EndGameScene : MonoBehaviour
{

// Use this for initialization
	void Start ()
	{
		
	}
	
// Update is called once per frame
	void Update ()
	{
		// Ignores input for the first 0.2 seconds so a press carried over from the previous scene
		// does not skip ahead.
		if(Time.timeSinceLevelLoad>0.2f)
		{
			if (ReInput.players.GetPlayer(0).GetButtonDown("Escape")
			    || ReInput.players.GetPlayer(0).GetButtonDown("action")
			    )
			{
				AutoFade.LoadLevel("TheEndScene", 0.5f);
			}
		}
	}
}
