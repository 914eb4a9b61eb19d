using UnityEngine;

/// <summary>
/// Turns its object about its own up axis, amount degrees a second.
/// </summary>
public class RotateAboutNonJankey : MonoBehaviour {
	public float amount;

	void Update(){
		transform.localRotation = transform.localRotation*Quaternion.AngleAxis(amount*Time.deltaTime,Vector3.up);
	}
}
