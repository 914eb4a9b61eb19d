using UnityEngine;

/// <summary>
/// While enabled, keeps the camera at its starting offset from the object named "player".
/// </summary>
public class CameraTrack : MonoBehaviour {
	Transform target;
	Vector3 offset;

	void Start(){
		GameObject player = GameObject.Find("player");
		if(player == null) return;
		target = player.transform;
		offset = transform.position-target.position;
	}

	void Update(){
		if(target == null) return;
		transform.position = target.position+offset;
	}
}
