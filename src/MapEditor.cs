using UnityEngine;

/// <summary>
/// The level editor's component; only whether it is enabled is used.
/// </summary>
public class MapEditor : MonoBehaviour {
}
