/*
 * Runs an in-game text terminal drawn into a TextMesh. A boot coroutine prints a banner, and then
 * Update reads typed characters each frame and builds the current question on the last display
 * line. On Enter, the question goes to a keyword responder that collects candidate replies, picks
 * one at random and stores its branch tag, so the next input can get follow-up replies. The
 * display list holds the screen state, and each change sets changed so that Update redraws once.
 * While booting is true, during boot or the credit roll, typed input is ignored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
public class Console : MonoBehaviour {
	public TextMesh textmesh;
	/// <summary>
	/// Replies are wrapped to width-1 characters plus a one-character prefix, and AddString keeps
	/// at most height lines.
	/// </summary>
	public int width = 36, height = 11; // height is number of lines

	/// <summary>
	/// Screen lines, oldest first; after boot the last entry is the input line, shown with a
	/// trailing underscore as cursor.
	/// </summary>
	List<string> display = new List<string>();
	[HideInInspector]
	public bool booting = true;
	/// <summary>
	/// Display changes set this flag; Update redraws only when it is true and RedrawTextMesh clears
	/// it, so several changes in one frame cost one redraw.
	/// </summary>
	bool changed = true;
	string question = string.Empty;
	/// <summary>
	/// Static handle to the GameObject of whichever Console ran Start last.
	/// </summary>
	static public GameObject console;

	public AudioClip aclip;
	public AudioSource asource;
	public float answervol = 0.1f;

	/// <summary>
	/// Tag of the last reply chosen by MakeAnswer; it selects which follow-up rules apply to the
	/// next input and becomes empty after an untagged reply.
	/// </summary>
	string currentbranch = "none";
	List<string> answerset = new List<string>();
	/// <summary>
	/// Filled in step with the candidate list in MakeAnswer, so moodset[i] is the tag that goes
	/// with candidate i.
	/// </summary>
	List<string> moodset = new List<string>();

	public TextAsset creditsfile;
	/// <summary>
	/// Seconds between credit lines, halved on frames where any key is held.
	/// </summary>
	public float creditdelay = 0.05f;

	// Use this for initialization
	void Start () {
		console = gameObject;
		StartCoroutine("BootSequence");
		// OnEnable runs before Start on the first enable, so initialboot is still true for that
		// call and it returns early; clearing it here lets later re-enables redraw.
		initialboot = false;
	}

	/// <summary>
	/// Appends a line and drops the oldest until at most height remain; with height 11 and 11
	/// lines, adding a twelfth removes the first.
	/// </summary>
	void AddString(string str) {
		display.Add(str);
		while (display.Count > height) {
			display.RemoveAt(0);
		}
		changed = true;
	}

	/// <summary>
	/// Wraps a reply into chunks of width-1 characters, skipping spaces at each chunk start. The
	/// first line gets '&gt;' and the rest a space, so with width 36 a 50-character reply with no
	/// spaces at chunk starts becomes '&gt;' plus 35 characters, then ' ' plus 15. A new '_' line
	/// then opens the next prompt.
	/// </summary>
	void AddReply(string answer) {
		int a = 0;
		while(a<answer.Length) {
			while(a<answer.Length && answer[a] == ' ') ++a;
			if (a >= answer.Length) break;
			string addstr = answer.Substring(a,Mathf.Min(width-1,answer.Length-a));
			if (a==0) AddString(">"+addstr); else AddString(" "+addstr);
			a += width-1;
		}
		AddString("_");
		question = string.Empty;
	}

	/// <summary>
	/// Matches substrings of the lowercased input against keyword rules, adding each matching
	/// rule's reply to l and its tag to moodset; branch rules run only when currentbranch holds
	/// their tag. One candidate is drawn uniformly, its tag becomes currentbranch, and its reply is
	/// returned. Because Contains matches anywhere, "don't know" also contains "no", so under
	/// feelsad it yields both the no-reply and the dunno replies as candidates.
	/// </summary>
	string MakeAnswer(string response) {
		
		answerset.Clear();
		moodset.Clear();

		// normalise it
		response = response.ToLowerInvariant ();

		// extra answers
		List<string> l = new List<string>();
		// Clearing leaves only a cursor line and returns empty, which Answer treats as finished;
		// currentbranch is left unchanged.
		if (response == "cls" || response == "clear") {
			display.Clear ();
			display.Add ("_");
			question = string.Empty;
			asource.PlayOneShot (aclip, answervol);
			return string.Empty;
		}
		// These commands return marker strings that Answer acts on, without touching
		// currentbranch.
		if (response == "close" || response == "quit")
			return "close";
		if (response == "credits")
			return "credits";

		// Follow-up rules apply only when the previous reply carried this tag; yes-words and
		// no-words can both match one input, adding both replies.
		if(currentbranch == "dunno") {
			l.Add("How did you determine that?"); moodset.Add(string.Empty);
		}
		if(currentbranch == "feelfrustrated") {
		if(response.Contains("yes") || response.Contains("yeah") || response.Contains("yip") || response.Contains("yea") || response.Contains("yah") || response.Contains(":d") || response.Contains(":)") || response.Contains("sometimes") || response.Contains("maybe")) { 
				l.Add("If you weren't ever frustrated, what might you do right now that you aren't doing?"); moodset.Add(string.Empty); }
		if(response.Contains("no") || response.Contains("nah") || response.Contains("nope") || response.Contains("na") || response.Contains("not") || response.Contains(":(") || response.Contains("d:")) { 
				l.Add("What do you do in everyday life to prevent yourself being frustrated that you aren't doing in this level?"); moodset.Add(string.Empty); }
		}

		if(currentbranch == "feelsad") {
		if(response.Contains("yes") || response.Contains("yeah") || response.Contains("yip") || response.Contains("yea") || response.Contains("yah") || response.Contains(":d") || response.Contains(":)") || response.Contains("sometimes") || response.Contains("maybe")) { 
				l.Add("What could you have done earlier that might have made things different now?"); moodset.Add(string.Empty); }
		if(response.Contains("no") || response.Contains("nah") || response.Contains("nope") || response.Contains("na") || response.Contains("not") || response.Contains(":(") || response.Contains("d:")) { 
				l.Add("What are you doing in your life that you're not following through on in the game?"); moodset.Add(string.Empty); }
		}

		if(currentbranch == "hint") {
		if(response.Contains("yes") || response.Contains("yeah") || response.Contains("yip") || response.Contains("yea") || response.Contains("yah") || response.Contains(":d") || response.Contains(":)") || response.Contains("please")) {
				// Choosing this reply keeps the hint tag, so a further yes repeats the
				// confirmation.
				l.Add("are you sure?"); moodset.Add("hint");
				l.Add("If someone asked you for a hint to this level, what sort of hint might you give them?"); moodset.Add(string.Empty); }
		if(response.Contains("no") || response.Contains("nah") || response.Contains("nope") || response.Contains("na") || response.Contains("not") || response.Contains(":(") || response.Contains("d:")) { 
				l.Add("Ah, ok."); moodset.Add(string.Empty); }
		}

		if(currentbranch == "easiestlevel") {
		if(response.Contains("no") || response.Contains("nah") || response.Contains("nope") || response.Contains("na") || response.Contains("not") || response.Contains(":(") || response.Contains("d:")){
				l.Add("How might other people try to solve this level?"); moodset.Add(string.Empty); }
		}

		if(currentbranch == "cantsure") {
		if(response.Contains("yes") || response.Contains("yeah") || response.Contains("yip") || response.Contains("yea") || response.Contains("yah") || response.Contains(":d") || response.Contains(":)")){
				l.Add("That's interesting."); moodset.Add(string.Empty);
				l.Add("It's good to be sure about things."); moodset.Add(string.Empty); }
		if(response.Contains("no") || response.Contains("nah") || response.Contains("nope") || response.Contains("na") || response.Contains("not") || response.Contains(":(") || response.Contains("d:")){
				l.Add("What would you need to do to be sure?"); moodset.Add(string.Empty); }
		}

		if(response.Contains("yes") || response.Contains("yeah") || response.Contains("yip") || response.Contains("yea") || response.Contains("yah") || response.Contains(":d") || response.Contains(":)")) { 
			l.Add("You seem quite positive."); moodset.Add(string.Empty);
			l.Add("It's good to be sure about things."); moodset.Add(string.Empty); }
		if(response.Contains("don't know") || response.Contains("dunno") || response.Contains("idk")) {
			l.Add("Look closely. What's going on that's unusual?"); moodset.Add(string.Empty);
			l.Add("What *do* you know?"); moodset.Add("dunno"); }
		if(response.Contains("i can't") || response.Contains("cannot")) {
				l.Add("Can't you?"); moodset.Add(string.Empty);
				l.Add("Are you sure about that?"); moodset.Add("cantsure"); }
		if(response.Contains("stuck")) {
				l.Add(Utility.Random(new string[] {"Think about how you got into that position.","Is there anything you could've done earlier that'd've prevented you from being stuck now?", "How do you feel about being stuck?", "Nothing else you could do?"})); moodset.Add(string.Empty);}
		if(response.Contains("?")) { 
				l.Add(Utility.Random(new string[] {"what do you think?", "I sometimes wonder that myself.", "yeah, maybe.", "Why do you ask?", "Does that question interest you?", "WHAT ANSWER WOULD PLEASE YOU THE MOST?", "Are such questions on your mind often?", "how would that help you now?"})); moodset.Add(string.Empty); }
		if(response.Contains("weird") || response.Contains("unusual")) {
				l.Add(Utility.Random(new string[] {"What makes you think that's weird?","Why might something weird like that be there?"})); moodset.Add(string.Empty); }
		if(response.Contains("advice")) {
				l.Add("If someone asked you that question, what sort of advice might you give them?"); moodset.Add(string.Empty); }
		if(response.Contains("impossible")) {
				l.Add(Utility.Random(new string[] {"What makes you think it's impossible?", "What would have to be different in order for that to be possible?", "Is that a thing you would want to do if it were possible?"})); moodset.Add(string.Empty);}
		if(response.Contains("sausage")) {
				l.Add(Utility.Random(new string[] {"Have you thought about it from the sausage's perspective?","Which sausage do you think you should cook first?", "You know how to cook that sausage."})); moodset.Add(string.Empty); }
		if(response.Contains("level") || response.Contains("grange") || response.Contains("rough") || response.Contains("crater") || response.Contains("stage")) {
				// One reply appears twice, so it is drawn twice as often as the others in this
				// list.
				l.Add(Utility.Random(new string[] {"You can totally do that level.","That's one of my favourite levels.","Some people have said that's a difficult level.","Do you think that's a difficult level?","What makes you consider this a difficult level?","Have you felt this way about any other levels?","Have you felt this way about any other levels?","Does this level remind you of any other levels you've solved?"})); moodset.Add(string.Empty);
				l.Add("Some people have said this is the easiest level. Does that give you any ideas?"); moodset.Add("easiestlevel"); }
		if(response.Contains("looks like")||response.Contains("seems like")||response.Contains("feels like")) { l.Add("WHAT DOES THE SIMILARITY SUGGEST TO YOU?"); moodset.Add(string.Empty);}
		if(response.Contains("sad") || response.Contains("unhappy") || response.Contains("upset")) { 
				l.Add("Why do you mention being sad?"); moodset.Add(string.Empty);
				l.Add("Is something in your life making you sad?"); moodset.Add("feelsad");}
		if(response.Contains("frustrated") || response.Contains("angry") || response.Contains("stupid") || response.Contains("fuck") || response.Contains("cunt") || response.Contains("shit")) {
				l.Add("Do you often find yourself getting frustrated?"); moodset.Add("feelfrustrated"); }
		if(response.Contains("ralvinex") || response.Contains("stepheliza")) { l.Add("WE WERE DISCUSSING YOU-- NOT ME."); moodset.Add(string.Empty); }
		if(response.Contains("dana")) { l.Add("We were talking about you, not Dana."); moodset.Add(string.Empty);}
		if(response.Contains("casey")) { l.Add("We were talking about you, not Casey."); moodset.Add(string.Empty);}
		if(response.Contains("sorry")) { l.Add(Utility.Random(new string[] {"what do you regret?","Why do you feel the need to apologise?"})); moodset.Add(string.Empty);}

		if(response.Contains("hint") || response.Contains("help")) {
				l.Add("are you sure you want hints? No, you don't want hints."); moodset.Add(string.Empty);
				l.Add("ok, confirm that you want a hint"); moodset.Add("hint"); }

		// When no rule matched, a generic reply is drawn with an empty tag, so l is never empty
		// below.
		if(l.Count == 0) { l.Add(Utility.Random(new string[] {"what are you finding difficult?","what can you do now that you couldn't do earlier?","what could you have done earlier that you can't do now?","why do you think that?","how?","Are you sure?","k.","mm.","WHAT CONNECTIONS DO YOU SEE?","CAN YOU ELABORATE ON THAT?", "ah ok."})); moodset.Add(string.Empty);}
		// Integer Random.Range excludes the maximum, so with 3 candidates select is 0, 1 or 2; l
		// and moodset have equal counts because every Add is paired.
		int select = Random.Range (0, l.Count);
		currentbranch = moodset[select];
		return l [select];
	}

	/// <summary>
	/// Submits the current question. An empty result, as after a clear, ends here; "credits" starts
	/// the roll, "close" opens a fresh cursor line and deactivates the GameObject, and any other
	/// reply is wrapped onto the display with a sound.
	/// </summary>
	void Answer() {
		string toadd = MakeAnswer(question);
		if (toadd == string.Empty) return;

		// extra answers
		if (toadd == "credits") {
			question = string.Empty;
			StartCoroutine ("CreditRoll");
			return;
		}
		if (toadd == "close") {
			question = string.Empty;
			AddString ("_");
			// Deactivating stops this object's coroutines; OnEnable restores drawing and input
			// when it is enabled again.
			gameObject.SetActive (false);
			return;
		}
		AddReply (toadd);
		asource.PlayOneShot (aclip, answervol);
	}

	/// <summary>
	/// Scrolls the credits file one line per delay with booting set so Update ignores typing, then
	/// opens a new cursor line and unblocks input.
	/// </summary>
	IEnumerator CreditRoll() {
		booting = true;
		// Splits on newline only; each piece goes through AddString, so only the last height lines
		// stay on screen.
		string[] lines = creditsfile.text.Split(new char[] { '\n' });
		foreach (string l in lines) {
			AddString(l);
			yield return new WaitForSeconds( Input.anyKey ? creditdelay/2f : creditdelay );
		}
		question = string.Empty;
		AddString ("_");
		booting = false;
		yield break;
	}

	/// <summary>
	/// Writes the banner straight into display, one line per 0.05 seconds with a sound each,
	/// replacing the initial "..." with the top rule; booting clears only after the final '_' line,
	/// and input starts then.
	/// </summary>
	IEnumerator BootSequence() {
		display.Add( "..." );
		asource.PlayOneShot(aclip, answervol);
		yield return new WaitForSeconds(0.05f);
		asource.PlayOneShot(aclip, answervol);
		display[0] = "=====================================================";
		changed = true;
		yield return new WaitForSeconds(0.05f);
		asource.PlayOneShot(aclip, answervol);
		display.Add (" Ralvinex's Sausage Roll hint system - ralvinex online");
		changed = true;
		yield return new WaitForSeconds(0.05f);
		asource.PlayOneShot(aclip, answervol);
		display.Add ("=====================================================");
		changed = true;
		yield return new WaitForSeconds(0.05f);
		asource.PlayOneShot(aclip, answervol);
		display.Add ("establishing connection...");
		changed = true;
		yield return new WaitForSeconds(0.05f);
		asource.PlayOneShot(aclip, answervol);
		display.Add (">Hey, I'm Ralvinex. How can I help you?");
		display.Add ("_");
		changed = true;
		
		booting = false;
	}

	/// <summary>
	/// Adds a typed character to the question until it holds width characters; after that each new
	/// character overwrites the last one, so with width 36 the 37th keystroke replaces index 35.
	/// </summary>
	void DoInput(char c) {
		if(question.Length < width) {
			question = question + c; // append char
		}
		else {
			char[] a = question.ToCharArray ();
			a [width - 1] = c;
			question = new string (a);
		}
		display[display.Count-1] = question + "_";
		changed = true;
	}

	/// <summary>
	/// Joins all display lines, with a newline after each, and writes them to the TextMesh.
	/// </summary>
	void RedrawTextMesh() {
		StringBuilder sb = new StringBuilder ();
		for (int i = 0; i < display.Count; ++i) {
			sb.Append (display [i] + "\n");
		}
		textmesh.text = sb.ToString ();
		changed = false;
	}

	bool initialboot = true;
	/// <summary>
	/// Coroutines stopped by deactivation can leave booting true, so re-enabling clears it and
	/// redraws the kept display.
	/// </summary>
	void OnEnable() {
		if (initialboot)
			return;
		RedrawTextMesh ();
		booting = false;
	}

	List<KeyCode> presses = new List<KeyCode>();

	// Update is called once per frame
	void Update () {
		// The redraw runs before this frame's input, so keystrokes handled below appear on the
		// next frame.
		if (changed) RedrawTextMesh ();

		// write anything we've currently typed
		if (booting) return;
		string inpstr = Input.inputString;
		for (int i = 0; i < inpstr.Length; ++i) {
			char c = inpstr [i];

			// submit
			if (c == '\n') {
				// Enter submits only a non-empty question; the line is shown without its cursor
				// before the reply is added below it.
				if (question.Length > 0) {
					display [display.Count - 1] = question;
					changed = true;
					Answer ();
				}
			}
			// backspace
			else if (c == 8) {
				// Character 8 is backspace; it removes one character and redraws the cursor.
				if (question.Length > 0) {
					question = question.Substring (0, question.Length - 1);
					display [display.Count - 1] = question + "_";
					changed = true;
				}
			} else {
				DoInput (c);
			}
		}
	}
}
