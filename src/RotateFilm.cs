/*
 * Films a turntable pan around the object named "player" while record is set, one degree per
 * frame, saving each frame as a screenshot. While recording it turns off camera tracking, the map
 * editor and the listed UI, and slows time to a tenth. The shots go to a folder named after the
 * level and environment. After 399 frames it clears record. On every frame with record off, it
 * restores tracking, UI, editor and normal time scale.
 */
using UnityEngine;
using System.IO;

using Rewired;

public class RotateFilm : MonoBehaviour {

	public Game game;

	public string loadedlevel = "";
	/// <summary>
	/// Frame counter and orbit angle in degrees; reset to 0 whenever recording stops.
	/// </summary>
	int index;

	public Vector3 offset;

	public bool record;

	public bool takescreenshots = true;

	public GameObject target;

	public GameObject[] UIToHide;

	public EnvironmentManager env;

	void Start () {
	}

	void Update () {

		target = GameObject.Find ("player");

		if(target==null) return;

		if(!record) {
			index = 0;
			loadedlevel = "";
			Camera.main.GetComponent<CameraTrack>().enabled = true;

			foreach(GameObject go in UIToHide) {
				go.SetActive(true);
			}
			if(game.GetComponent<MapEditor>()!=null) {
				game.GetComponent<MapEditor>().enabled = true;
			}
			Time.timeScale = 1f;
			return;
		}

		Camera.main.GetComponent<CameraTrack>().enabled = false;

		Time.timeScale = 0.1f;
		foreach(GameObject go in UIToHide) {
			go.SetActive(false);
		}

		game.GetComponent<MapEditor>().enabled = false;
		// An empty loadedlevel marks the first recording frame, so the output folder is rebuilt
		// just once per pan.
		if(record&&loadedlevel==""){
			loadedlevel = game.GetComponent<LoaderSaver>().levelname+"_"+(env==null?"":env.dat.name);
			Debug.Log(loadedlevel);
			try{
				// A recursive delete clears earlier shots; the error thrown when the folder does
				// not exist yet is ignored.
				System.IO.Directory.Delete("pans/"+loadedlevel,true);
			}catch{}
			System.IO.Directory.CreateDirectory("pans/"+loadedlevel);
		}

		// Incrementing before the check means the shots are 0001 to 0399, and frame 400 ends
		// without a shot.
		index++;
		if(index==400){
			record = false;
			index = 0;
			loadedlevel = "";
			return;
		}

		// Rotating the offset index degrees about world up orbits the target at the offset's
		// distance and height.
		transform.position = target.transform.position+ Quaternion.AngleAxis(index, Vector3.up)*offset;
		transform.LookAt(target.transform.position, Vector3.up);

		if(takescreenshots) {
			// The superSize argument 3 captures at three times the screen resolution.
			Application.CaptureScreenshot("pans/"+loadedlevel+"/"+index.ToString("0000")+".png",3);
			Debug.Log(index);
		}
	}
}
