/*
 * Holds the game's sound clips and their volumes as inspector-set fields and has no behaviour of
 * its own. Array fields hold several variants of one sound. SfxSkin groups left and right
 * footsteps, backpedal and sausage roll, slide and fall clips with a step volume under a name, one
 * skin per entry of sfx_terrains.
 */
using UnityEngine;

public class SfxManager : MonoBehaviour
{

	public AudioClip sfx_cook;
	public float cookvol = 1f;
	public AudioClip sfx_burn;
	public float burnvol = 1f;
	/// <summary>
	/// Several clips of the same kind of sound; which one plays is decided outside this class.
	/// </summary>
	public AudioClip[] sfx_splash;
	public float splashvol = 1f;
	public AudioClip sfx_land;
	public AudioClip sfx_levelenter;
	public AudioClip sfx_leave;
	public float leaveVol = 0.5f;
	public AudioClip sfx_cantmove;
	public float cantMoveVol = 0.02f;
	public AudioClip sfx_cantmove_soft;
	public AudioClip sfx_won;
	public AudioClip[] sfx_exitappear;
	public float exitappearvol = 0.2f;
	public AudioClip sfx_playerturn;
	public float turnvol = 0.5f;
	public AudioClip sfx_climbup;


	public AudioClip sfx_ouch;
	public AudioClip sfx_losefork;
	public AudioClip sfx_getfork;
	public AudioClip[] sfx_fork;
	public AudioClip sfx_unfork;
	public AudioClip sfx_drown;
	public AudioClip[] sfx_rustle;
	public AudioClip sfx_islandslide;


	public AudioClip[] sfx_eatsounds;

	public AudioClip[] sfx_bluespawn;
	public float sfx_bluespawnvol=0.5f;
	public AudioClip sfx_readblip;
	public float sfx_readblipvol=0.5f;


	public AudioClip sfx_levelwon;
	public float levelwonvol = 0.5f;

	/// <summary>
	/// Serializable so Unity shows and stores each skin's fields in the inspector as elements of
	/// sfx_terrains.
	/// </summary>
	[System.Serializable]
	public class SfxSkin
	{
		public string name;
		public float stepvol = 1.0f;
		public AudioClip[] LeftStep;
		public AudioClip[] RightStep;
		public AudioClip[] Backpedal;
		public AudioClip[] SausageRoll;
		public AudioClip[] SausageSlide;
		public AudioClip[] SausageFall;
	}
	public AudioClip sfx_endblushsound;
	public AudioClip sfx_resetsound;
	public AudioClip sfx_undosound;
	public AudioClip sfx_forkfall;
	public AudioClip sfx_escape;
	public AudioClip sfx_despawnEidolons;


	public AudioClip sfx_eidolonStep;
	public float eidolonStepVol = 0.01f;

	public AudioClip sfx_bbqOn;
	public AudioClip sfx_bbqOff;

	public AudioClip sfx_titleTextDisappearSound;

	public float vol_walkvol = 0.05f;
	public SfxSkin[] sfx_terrains;
}
