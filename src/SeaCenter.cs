/*
 * A coroutine moves this object each frame to a 60-unit grid cell near the camera, whose z is
 * shifted by 6. The object keeps a fixed height, so it follows the camera in steps.
 */
using UnityEngine;
using System.Collections;

public class SeaCenter : MonoBehaviour {

	public float distance = 10f;
	public float elevation = -2.408858f;
	Transform camt;

	void Start () {
		camt = Camera.main.transform;
		StartCoroutine(WaterRecalc());
	}

	IEnumerator WaterRecalc () {
		Transform t = transform;
		int d = 60;
		while(true){
			Vector3 pos = camt.position;
			pos.z += 6;

			float pxf = pos.x;
			float pzf = pos.z;
			int px = (int)(pxf/d);
			int pz = (int)(pzf/d);
			// Casting truncates toward zero, so negative coordinates step down a cell: x = -30
			// gives 0, then -1, placing the object at -60.
			if(pxf<0) px -= 1;
			if(pzf<0) pz -= 1;
			t.position = d*px*Vector3.right + d*pz*Vector3.forward + elevation*Vector3.up;

			yield return null;
		}
	}
}
