/*
 * Destroys its own object at start once any level is completed, or whenever KillMe is called.
 */
using UnityEngine;

public class Suicide : MonoBehaviour
{

	public Game game;

	public void Start()
	{
		if (game.gamestate.levelcompleted.Count > 0)
		{
			Destroy (gameObject);
		}
	}

	public void KillMe()
	{
		Destroy (gameObject);
	}

}
