/*
 * Holds public references to tileset textures and a blank cube mesh.
 */
using UnityEngine;

public class EditorCache : MonoBehaviour {
	public Texture2D[] tilesets;
	public Mesh blankcube;
}
