/*
 * Runs the title menu, a vertical list of sausages. Each sausage has a pair of forks, `forks[2i]`
 * and `forks[2i+1]`, that move to the current entry. Up and down wrap through the entries, and the
 * selected sausage throbs in scale every frame. Action plays a flicker and text fade, then after
 * 0.6 s Action loads the scene mapped to the selection. While barbecues are on, a coroutine emits
 * sparks and plays positional crackles from a fixed pool of ten audio sources.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
public class TitleScreen : MonoBehaviour {
	public GameObject[] forks;
	public GameObject[] sausages;
	public float emitInterval = 0.2f;
	public float movetime = 0.2f;
	public float throbspeed = 1;
	public float throbamount = 1.2f;
	public float throbscale = 1.2f;
	public TextMesh versiontext;
	public Lyrics lyrics;
	public TextMesh[] texts;
	public Vector3[] forkpositions;
	public Vector3[] sausagepositions;
	AudioSource[] sfx_crackle_pool;
	int cracklepoolindex = 0;
	public AudioMixerGroup cracklegroup;
	public AudioClip[] sfx_fire_crackles;
	public ParticleEmitter emitter;
	public EnvironmentSetter setter;
	/// <summary>
	/// Reuses the pool round-robin. With ten sources, index 9 wraps to 0, so the eleventh crackle
	/// restarts the first source.
	/// </summary>
	void SparkFxAt(Vector3 pos, float vol){
			AudioSource asrc = sfx_crackle_pool[cracklepoolindex];
			asrc.transform.position = pos;
			asrc.volume = vol;
			asrc.Play();
			cracklepoolindex = (cracklepoolindex+1)%sfx_crackle_pool.Length;
		}
	/// <summary>
	/// Each source gets a random crackle clip fixed at creation. Each is fully 3D with linear
	/// falloff between 10 and 60 units.
	/// </summary>
	void GenerateCracklePool(){
		GameObject crackleholder = new GameObject("crackleholder");
		sfx_crackle_pool = new AudioSource[10];
		for (int i = 0; i < sfx_crackle_pool.Length; i++) {
			GameObject crackle = new GameObject("crackle"+i);
			AudioSource crAsrc = crackle.AddComponent<AudioSource>();
			crAsrc.outputAudioMixerGroup = cracklegroup;
			crAsrc.spatialBlend = 1;
			crAsrc.rolloffMode = AudioRolloffMode.Linear;
			crAsrc.minDistance = 10;
			crAsrc.maxDistance = 60;
			crAsrc.outputAudioMixerGroup = cracklegroup;
			crAsrc.playOnAwake = false;

			
			crAsrc.clip = sfx_fire_crackles[UnityEngine.Random.Range(0,sfx_fire_crackles.Length)];
			crackle.transform.parent = crackleholder.transform;
			sfx_crackle_pool[i] = crAsrc;
		}
	}
	public IEnumerator emitParticles(){
		while(true){
			emitter.Emit();
			SparkFxAt(transform.position,UnityEngine.Random.Range(0f,1f));
			// The wait is random between one and two times `emitInterval`, for example 0.2 to 0.4
			// s at the default.
			yield return new WaitForSeconds(UnityEngine.Random.Range(emitInterval,emitInterval*2));
		}
	}
	void Start () {
		GenerateCracklePool();
		if(setter.bbqsOn)
		StartCoroutine("emitParticles");
		Cursor.visible = false;
		// The starting positions must be captured before UpdateSelect, which places forks only
		// from these stored arrays.
		forkpositions = forks.Select(f=>f.transform.position).ToArray();
		sausagepositions = sausages.Select(s=>s.transform.position).ToArray();
		UpdateSelect(true);
		versiontext.text = "version\n1.0.2";
	}
	/// <summary>
	/// Being static, the selection survives scene loads, so returning to the title keeps the last
	/// highlighted entry.
	/// </summary>
	static int selection = 0;
	int oldselection;
	float t;
	/// <summary>
	/// Unselected pairs are hidden and reset to their own positions. The selected pair starts at
	/// the previous entry's spot, then tweens to the new one, or is snapped there when `immediate`
	/// is set.
	/// </summary>
	void UpdateSelect(bool immediate = false){
		for (int i = 0; i < sausages.Length; i++) {
			bool select = i == selection;
			forks[2*i].SetActive(select);forks[2*i+1].SetActive(select);
			Vector3[] fpos = new[]{forkpositions[2*i],forkpositions[2*i+1]};
			forks[2*i].transform.position = fpos[0];forks[2*i+1].transform.position = fpos[1];
			if(select){
				fpos = new[]{forkpositions[2*oldselection],forkpositions[2*oldselection+1]};
				forks[2*i].transform.position = fpos[0];forks[2*i+1].transform.position = fpos[1];
				Vector3[] ft = new[]{forkpositions[2*selection],forkpositions[2*selection+1]};
				try{
					// Stops every running iTween first, so rapid presses don't leave forks
					// mid-move. Any exception is only logged.
					iTween.Stop();
				} catch(Exception exc){
					Debug.Log(exc.Message);
				}
				if(immediate){
					forks[2*i].transform.position = ft[0]; forks[2*i+1].transform.position = ft[1];
				} else{
					iTween.MoveTo(forks[2*i],ft[0],movetime);iTween.MoveTo(forks[2*i+1],ft[1],movetime);
				}
			}
			Vector3 ssize = new Vector3(1.708085f,1.708085f,1.708085f);
			sausages[i].transform.localScale = select?ssize*1.2f:ssize;
			// Resetting `t` restarts the throb phase that Update uses for the selected sausage.
			t = 0;
		}
	}
	public Renderer sigil;
	/// <summary>
	/// Lowers the material's `_Cutoff` from 1 at three units per second, about a third of a second
	/// in all. It ends on a tiny positive value rather than zero.
	/// </summary>
	public IEnumerator FadeSigil(){
		Material m = sigil.material;
		sigil.gameObject.SetActive(true);
		float myt = 1;
		while(myt>0){
			m.SetFloat("_Cutoff",myt);
			yield return null;
			myt-=Time.deltaTime*3;
			if(myt<0.01f){
				myt=0.00001f;
				m.SetFloat("_Cutoff",myt);
				break;
			}
		}

	}
	/// <summary>
	/// Sets the other entries' text alpha to 0.8 at once rather than over time. It assumes four
	/// texts.
	/// </summary>
	public IEnumerator FadeTexts(){
		for (int i = 0; i < 4; i++) {
			if( i == selection) continue;
			TextMesh cur = texts[i];
			Color c = cur.color;
			c.a = 0.8f;
			cur.color = c;
		}
		yield break;
	}
	/// <summary>
	/// Multiplies every fork's rotation amount by 15 and scales the forks in from 1.3×. It then
	/// toggles the selected sausage's first child five times, 0.05 s apart, and leaves it hidden.
	/// </summary>
	public IEnumerator Flicker(){
		float interval = 0.05f;
			lyrics.disableForkScale = true;
			foreach (var f in forks) {
				RotateAboutNonJankey rabnj = f.GetComponent<RotateAboutNonJankey>();
				rabnj.amount*=15;
			}
			foreach (var f in forks) {
				Vector3 s = f.transform.localScale;
				iTween.ScaleFrom(f,s*1.3f,0.2f);
			}
			GameObject go = sausages[selection].transform.GetChild(0).gameObject;
			for (int i = 0; i < 5; i++) {
				go.SetActive(!go.activeSelf);
				yield return new WaitForSeconds(interval);
			}
			
			go.SetActive(false);
	}
	bool oldUp;
	bool oldDown;
	bool leaving;
	public float noMovePunchAmount;
	public float noMovePunchLength;
	/// <summary>
	/// Cancels any running tweens on the selected pair and punches both along the camera's up axis.
	/// `dir` sets the sign.
	/// </summary>
	void BumpForks(float dir){
		Debug.Log("bump "+dir);
		Transform cam = Camera.main.transform;
		try{
			iTween.Stop(forks[2*selection],1);
		} catch(Exception e){
			Debug.Log(e.Message);
		}
		try{
			iTween.Stop(forks[2*selection+1],1);
		} catch(Exception e){
			Debug.Log(e.Message);
		}
		iTween.PunchPosition(forks[2*selection],iTween.Hash("amount",cam.up*noMovePunchAmount*dir,"time",noMovePunchLength,"space",Space.World));
		iTween.PunchPosition(forks[2*selection+1],iTween.Hash("amount",cam.up*noMovePunchAmount*dir,"time",noMovePunchLength,"space",Space.World));
	}
	public Animator barcodeAnim;
	public AudioSource asource;
	public AudioClip sfx_changeselection;
	public AudioClip sfx_barcodescan;
	public AudioClip sfx_select;
	void Update () {
		Cursor.visible = false;
		// Skips the frame on which the level has just loaded.
		if(Time.timeSinceLevelLoad<=0) return;
		Rewired.Player anyplayer = Rewired.ReInput.players.GetPlayer(0);
		if(anyplayer!=null){
			if(anyplayer.GetButtonDown("Escape")){
			}
		}
		if(leaving)return;

		// Holding a direction repeats only when no iTween is running, so the repeat rate follows
		// the fork move time.
		bool down =anyplayer.GetButtonDown("down") || JoyInput.Down() || (iTween.tweens.Count==0 && Rewired.ReInput.players.GetPlayer(0).GetButton("down"));
		bool up = anyplayer.GetButtonDown("up") || JoyInput.Up() || (iTween.tweens.Count == 0&& Rewired.ReInput.players.GetPlayer(0).GetButton("up"));
		// Pressing both directions at once cancels them.
		if(up && down){
			up = false;
			down = false;
		}
		if(up){
					asource.PlayOneShot(sfx_changeselection,0.05f);
					oldselection = selection;
					// Adding length minus one wraps backwards. With four entries, selection 0
					// becomes (0+3)%4 = 3.
					selection = (selection + sausages.Length - 1) % sausages.Length;
					UpdateSelect();
		}
		
		if(down){
				asource.PlayOneShot(sfx_changeselection, 0.05f);
				oldselection = selection;
				selection = (selection + 1) % sausages.Length;
				UpdateSelect();
		}
		oldUp = Rewired.ReInput.players.GetPlayer(0).GetButton("up") ||JoyInput.Up();
		oldDown = Rewired.ReInput.players.GetPlayer(0).GetButton("down") ||JoyInput.Down();
		if(Rewired.ReInput.players.GetPlayer(0).GetButtonDown("Escape")){
			oldselection = selection;
			// Escape only highlights the last entry. Leaving still needs an action press.
			selection = sausages.Length-1; //EXIT
			UpdateSelect();
		}
			if(Rewired.ReInput.players.GetPlayer(0).GetButtonDown("action")){
				Rumbler.OnSelect();
				asource.PlayOneShot(sfx_select, 0.25f);
			StartCoroutine("Flicker");
			StartCoroutine("FadeTexts");
			// Hides the sausage mesh and shows its second child in its place while the transition
			// runs.
			sausages[selection].GetComponent<Renderer>().enabled = false;
			sausages[selection].transform.GetChild(1).gameObject.SetActive(true);
			Invoke("Action",0.6f);
			leaving = true;
			// Entry 0 plays the barcode scan. Every other entry fades in the sigil.
			if(selection == 0){
				barcodeAnim.SetTrigger("scan");
				asource.PlayOneShot(sfx_barcodescan,0.5f);
			} else {
				StartCoroutine("FadeSigil");
			}
		}
		t+= Time.deltaTime;
		Vector3 scale = new Vector3(1.708085f,1.708085f,2.254848f);
		// Scale is the base vector times `throbscale` times (1 + sin(t·throbspeed)·throbamount).
		// At t = 0 this is `throbscale` times the base.
		sausages[selection].transform.localScale = (1+Mathf.Sin(t*throbspeed)*throbamount)*throbscale *scale;
	}
	void Action(){
		// Maps entries 0–3 to the profile select, options, credits and quit scenes.
		switch(selection){
			case 0: AutoFade.LoadLevel("ProfileSelect",0.5f);break;
			case 1: AutoFade.LoadLevel("OptionsMenu",0.5f);break;
			case 2: AutoFade.LoadLevel("CreditsScene",0.5f);break;
			case 3: leaving = true; AutoFade.LoadLevel("quit",0.5f);break; 
		}
	}
}
