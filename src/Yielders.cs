/*
 * Caches coroutine wait objects so repeated yields of the same duration reuse one instance instead
 * of allocating anew. Durations are keyed by whole deciseconds, whole seconds or exact float
 * values in three separate dictionaries, each entry created on its first request and then returned
 * on every later one.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Yielders
{
	static readonly WaitForEndOfFrame _endOfFrame = new WaitForEndOfFrame();
	public static readonly WaitForFixedUpdate fixedUpdate = new WaitForFixedUpdate();
	static readonly Dictionary<int, WaitForSeconds> _timeIntervalDeci = new Dictionary<int, WaitForSeconds>(100);
	static readonly Dictionary<int, WaitForSeconds> _timeIntervalSeconds = new Dictionary<int, WaitForSeconds>(100);
	static readonly Dictionary<float, WaitForSeconds> _timeIntervalFloats = new Dictionary<float, WaitForSeconds>(100);
	
	public static WaitForEndOfFrame EndOfFrame {
		get { return _endOfFrame; }
	}
	/// <summary>
	/// Tenths of a second: GetDeci(15) builds and caches a 1.5-second wait.
	/// </summary>
	public static WaitForSeconds GetDeci(int deciseconds)
	{
		if (!_timeIntervalDeci.ContainsKey(deciseconds))
			_timeIntervalDeci.Add(deciseconds, new WaitForSeconds(deciseconds / 10f));
	
		return _timeIntervalDeci[deciseconds];
	}

	//get wait yield time
	public static WaitForSeconds GetSeconds(int seconds)
	{
		if (!_timeIntervalSeconds.ContainsKey(seconds))
			_timeIntervalSeconds.Add(seconds, new WaitForSeconds(seconds));
	
		return _timeIntervalSeconds[seconds];
	}

	/// <summary>
	/// Float keys match only exactly equal values, so a computed 0.1000001 gets its own entry apart
	/// from 0.1f.
	/// </summary>
	public static WaitForSeconds GetSecondsFloat(float seconds)
	{
		if (!_timeIntervalFloats.ContainsKey(seconds))
			_timeIntervalFloats.Add(seconds, new WaitForSeconds(seconds));

		return _timeIntervalFloats[seconds];
	}
}
