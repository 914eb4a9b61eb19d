using UnityEngine;

/// <summary>
/// Inspector data: whether the title's grills burn, and whether the title song plays reversed.
/// </summary>
public class EnvironmentSetter : MonoBehaviour {
	public bool bbqsOn;
	public static bool reverseAudio;
}
