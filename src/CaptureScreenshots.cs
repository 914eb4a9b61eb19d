/*
 * Saves a screenshot every frame into a freshly emptied trailershots folder.
 */
using UnityEngine;
using System.IO;
public class CaptureScreenshots : MonoBehaviour {

	int frame=0;

	// Use this for initialization
	void Start () {
		if (Directory.Exists("trailershots"))
			Directory.Delete("trailershots", true);
		Directory.CreateDirectory("trailershots");
	}

	void Update () {
		// Frame 42 writes trailershots/00042.png, and the 3 enlarges the capture threefold.
		Application.CaptureScreenshot("trailershots/"+frame.ToString("00000")+".png", 3);
		frame++;
	}
}
