using UnityEngine;

/// <summary>
/// Inspector data: the level being played.
/// </summary>
public class LoaderSaver : MonoBehaviour {
	public string levelname = "";
}
