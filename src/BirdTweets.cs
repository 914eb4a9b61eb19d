/*
 * Plays a random bird clip at low volume after each wait, with the wait chosen by the
 * EnvironmentFader's time of day, and holds off playing while a game state exists and is not in
 * the overworld.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(EnvironmentFader))]
public class BirdTweets : MonoBehaviour {
	EnvironmentFader fader;
	public AudioSource asource;
	Game game;
	public AudioClip[] Tweets;

	// Use this for initialization
	void Start () {
		fader = GetComponent<EnvironmentFader>();
		game = GetComponent<Game>();
		StartCoroutine("TweetLoop");
	}

	public IEnumerator TweetLoop() {
		while(true) {
			
			switch(fader.timeofday) {
				case 0:
				case 1:
					// The argument is 100 times a random factor, so a factor of 1.5 passes 150.
					yield return Yielders.GetDeci((int)(100f*Random.Range(1f, 2f)));
					break;
				case 2:
					yield return Yielders.GetDeci((int)(100f*Random.Range(10f, 30f)));
					break;
				case 3:
				case 4:
					yield return Yielders.GetDeci(1000);
					break;
				case 5:
					yield return Yielders.GetDeci((int)(100f*Random.Range(2f, 10f)));
					break;
			}

			// don't play tweets if game is paused or won-- but still count the wait
			while ((game.gamestate != null && !game.gamestate.overworld)) {
				yield return Yielders.GetSecondsFloat(3.24f);
			}
			// At times of day 3 and 4 the loop only waits and never plays.
			if (fader.timeofday == 3 || fader.timeofday == 4) continue;
			if (game.gamestate != null && !game.gamestate.won) PlayRandomBirdSound();
		}
	}

	void PlayRandomBirdSound() {
		// Integer Random.Range excludes its maximum, so the index stays below Tweets.Length.
		asource.PlayOneShot(Tweets[Random.Range(0,Tweets.Length)],0.1f);
	}
}
