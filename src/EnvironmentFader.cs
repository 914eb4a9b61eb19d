using UnityEngine;

/// <summary>
/// Inspector data: the time of day, 0 to 5.
/// </summary>
public class EnvironmentFader : MonoBehaviour {
	public int timeofday;
}
