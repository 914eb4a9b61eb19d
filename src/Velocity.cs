/*
 * Moves its object along its own local axes every frame and fades back to the title screen once
 * the object leaves the main camera's view or the player presses Escape or undo; in the credits
 * scene, held input speeds the motion up or reverses it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Rewired;

public class Velocity : MonoBehaviour
{
    public Vector3 velocity;
    private Vector3 runningvelocity;

    /// <summary>
    /// Set once the fade starts, so Update stops moving the object and does not start LoadLevel
    /// again on later frames.
    /// </summary>
    private bool leaving = false;

    // Use this for initialization
    private void Start()
    {
        Game.loadedLevelName = SceneManager.GetActiveScene().name;
        runningvelocity = velocity;
    }

    // Update is called once per frame
    private void Update()
    {
        if (leaving == true)
            return;

        transform.localPosition += (runningvelocity.x * transform.right + runningvelocity.y * transform.up + runningvelocity.z * transform.forward) * Time.deltaTime;
        if (!GetComponent<Renderer>().IsVisibleFrom(Camera.main) || ReInput.players.GetPlayer(0).GetButtonDown("Escape") || ReInput.players.GetPlayer(0).GetButtonDown("undo"))
        {
            leaving = true;
            AutoFade.LoadLevel("TitleScreen", 0.5f);
        }

        if (Game.loadedLevelName == "CreditsScene")
        {
            if (ReInput.players.GetPlayer(0).GetButton("action") || ReInput.players.GetPlayer(0).GetButton("down") || JoyInput.PressedDown())
                runningvelocity = 4 * velocity;
            else if (ReInput.players.GetPlayer(0).GetButton("up") || JoyInput.PressedUp())
                runningvelocity = -4 * velocity;
            else
                runningvelocity = velocity;
        }
    }
}
