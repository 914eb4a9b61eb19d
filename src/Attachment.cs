/*
 * A Unity component holding one public string, targetislandname, and no behaviour.
 */
using UnityEngine;

public class Attachment : MonoBehaviour {
	public string targetislandname;
}
