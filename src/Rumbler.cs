/*
 * Keeps controller vibration for player 0 as two decaying levels, fast and slow, held in static
 * fields. Blip, OnSelect and BigRumble raise one level unless the pad has been idle for more than
 * 5 seconds. They also store an enumerator over the player's joysticks. FixedUpdate decays both
 * levels, takes the larger one capped at 1, and pushes it to the stored joysticks only when it
 * changed.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class Rumbler : MonoBehaviour {

	public static float fastRumbleAmount;
	public static float slowRumbleAmount;
	public float fastRumbleLerpSpeed = 20f;
	public float slowRumbleLerpSpeed = 1f;

	private static IEnumerator<Joystick> joy_enum;

	private float lastrumble;

	public static float blipAmount = 10f;
	public static float selectAmount = 20f;
	public static float rumbleAmount = 1f;

	public static void Stop() {
		fastRumbleAmount = 0;
		slowRumbleAmount = 0;
	}

	public static void Blip() {
		Player p = ReInput.players.GetPlayer(0);
		// Skips when the summed idle time of the two axes exceeds 5 seconds, so either axis alone
		// idle that long is enough.
		if(p.GetAxisTimeInactive("Horizontal")+p.GetAxisTimeInactive("Vertical")>5)
			return;
		// Max keeps a stronger pending rumble from being lowered by a weaker trigger.
		fastRumbleAmount = Mathf.Max(fastRumbleAmount, blipAmount);
		joy_enum = p.controllers.Joysticks.GetEnumerator();
	}

	static bool InactivePad() {
		Player p = ReInput.players.GetPlayer(0);
		// The minimum exceeds 5 only when every listed axis and button has been idle for more than
		// 5 seconds.
		var time = Mathf.Min(new float[]{p.GetAxisTimeInactive("Horizontal"), p.GetAxisTimeInactive("Vertical"),
		                                 p.GetButtonTimeUnpressed("up"), p.GetButtonTimeUnpressed("down"),
		                                 p.GetButtonTimeUnpressed("left"), p.GetButtonTimeUnpressed("right"),
		                                 p.GetButtonTimeUnpressed("action"), p.GetButtonTimeUnpressed("undo"), 
		                                 p.GetButtonTimeUnpressed("Escape")});
		return time > 5f;
	}

	public static void OnSelect() {
		if(InactivePad())
			return;
		Player p = ReInput.players.GetPlayer(0);
		fastRumbleAmount = Mathf.Max(fastRumbleAmount, selectAmount);
		joy_enum = p.controllers.Joysticks.GetEnumerator();
	}

	public static void BigRumble() {
		Player p = ReInput.players.GetPlayer(0);
		if(p.GetAxisTimeInactive("Horizontal")+p.GetAxisTimeInactive("Vertical")>5)
			return;
		slowRumbleAmount = Mathf.Max(slowRumbleAmount, rumbleAmount);
		joy_enum = ReInput.players.GetPlayer(0).controllers.Joysticks.GetEnumerator();
	}

	void Start () {
	
	}

	void FixedUpdate () {
		
		Player p = ReInput.players.GetPlayer(0);

		// With a 0.02 s fixed step and speed 20, the lerp keeps 60% each step: a blip of 10 stays
		// capped at 1 for five steps and reaches 0 after ten.
		fastRumbleAmount = Mathf.Lerp(fastRumbleAmount, 0f, Time.fixedDeltaTime * fastRumbleLerpSpeed);
		if(fastRumbleAmount < 0.1f) fastRumbleAmount = 0;

		// At speed 1 the factor is 0.98 per 0.02 s step, so a rumble of 1 takes about 114 steps
		// (roughly 2.3 s) to drop below 0.1.
		slowRumbleAmount = Mathf.Lerp(slowRumbleAmount, 0f, Time.fixedDeltaTime * slowRumbleLerpSpeed);
		if(slowRumbleAmount < 0.1f) slowRumbleAmount = 0;
		
		var rumble = Mathf.Min(Mathf.Max(fastRumbleAmount, slowRumbleAmount), 1f);
		// Vibration is sent only on a change, and Reset rewinds the stored enumerator so it can be
		// walked again.
		if(rumble != lastrumble) {
			joy_enum.Reset();
			while(joy_enum.MoveNext()) {
				Joystick j = joy_enum.Current;
				if(!j.supportsVibration)continue;
				
				if(j.vibrationMotorCount > 0) j.SetVibration(0, rumble);
				if(j.vibrationMotorCount > 1) j.SetVibration(1, rumble);
			}
		}
		
		lastrumble = rumble;
	}
}
