using UnityEngine;

/// <summary>
/// Inspector data: the environment in use.
/// </summary>
public class EnvironmentManager : MonoBehaviour {
	public EnvironmentDat dat;
}
