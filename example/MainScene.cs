/*
 * Builds scene "Main" in code and drives it from text. Load registers Build as the level's
 * builder, loads it and runs one frame, so every showing component starts. Build wires the
 * Controls, Crane, CraneHook and Clock objects together, stores each clickable button under its
 * word, and hands out prefabs whose build methods make fresh boxes, score cards and items. Click
 * turns a typed line into an OnMouseDown on a button or box flap, or into a stretch of frames, and
 * Screen reads the scene back as text. Main reads lines until input ends, printing any refusal and
 * then the screen.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part, played by hand: scene "Main" built in code as the editor holds it, with blank art
/// and sound, and the player's clicks typed one a line.
/// </summary>
public static class MainScene {

	public static Controls controls;
	public static Crane crane;
	public static CraneHook hook;
	public static Clock clock;

	/// <summary>
	/// Each clickable button under the word typed for it; Build refills it on every load, and a
	/// later Button call with the same word replaces the earlier one.
	/// </summary>
	static Dictionary<string, GameObject> buttons;
	/// <summary>
	/// The score card and report text that Screen last printed, so each is printed only when it
	/// changes; both are null after a load.
	/// </summary>
	static string shownCard, shownReport;

	// The crane's buttons, in the order of Crane.SetItem's cases.
	static string[] itemNames = { "console", "controller", "manual", "powerCord", "avCable", "camera", "microphone", "vrGoggles", "game", "faceplate" };

	public static void Main () {
		Load ();
		Console.WriteLine (Screen ());
		string line;
		while ((line = Console.ReadLine ()) != null) {
			string answer = Click (line.Trim ());
			// Click answers only when nothing was clicked, but the screen is printed after every
			// line.
			if (answer != null) Console.WriteLine (answer);
			Console.WriteLine (Screen ());
		}
	}

	public static void Load () {
		Application.levels ["Main"] = Build;
		Application.LoadLevel ("Main");
		// One frame of 1/30 s: each showing component starts, animators play their Entry clip, and
		// Update runs once.
		Engine.Run (Time.deltaTime);
	}

	/// <summary>
	/// A typed click: a button's word, "flap N" or "wait S". Answers a line that clicks nothing.
	/// </summary>
	public static string Click (string line) {
		string[] words = line.Split (' ');
		float seconds;
		// Parsed with the invariant culture so "wait 0.5" reads the same everywhere; Engine.Run
		// plays round(seconds × 30) frames, so "wait 1" is 30 frames and "wait 0.1" is 3.
		if (words.Length == 2 && words [0] == "wait" && float.TryParse (words [1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) {
			Engine.Run (seconds);
			return null;
		}
		GameObject clicked = null;
		// The whole line is looked up first, so a "wait" line that fails to parse ends as nothing
		// to click.
		if (buttons.ContainsKey (line)) {
			clicked = buttons [line];
		} else if (words.Length == 2 && words [0] == "flap" && controls.box) {
			foreach (Transform child in controls.box.transform) {
				if (child.gameObject.activeSelf && child.gameObject.name.StartsWith ("Flap" + words [1])) clicked = child.gameObject;
			}
		}
		if (clicked == null) return "Nothing to click: " + line;
		// SendMessage does nothing for an object not active in the hierarchy, so the restart and
		// start buttons work only while the end panel or the instructions show.
		clicked.SendMessage ("OnMouseDown");
		// Every click is followed by a second (30 frames): enough for an item to reach the box,
		// but not for the crane's two-second drop to finish.
		Engine.Run (1);
		return null;
	}

	/// <summary>
	/// What the screen shows: the clock read from its hands, the order, the box, the flashing buttons,
	/// and a score card's or the report's text when it changes.
	/// </summary>
	public static string Screen () {
		// Hours start at -270, stored as 90, so (360 − 90) % 360 / 30 = 9 and the clock first
		// reads 9:00; a minute hand at 0 reads 00, and hour 0 shows as 12.
		int hour = (int)((360 - clock.hours.localRotation.eulerAngles.z) % 360 / 30);
		int minute = (int)((360 - clock.minutes.localRotation.eulerAngles.z) % 360 / 6);
		string s = (hour == 0 ? 12 : hour) + ":" + minute.ToString ("00") + "  Order: " + controls.orderText.text;
		if (controls.box) {
			Box box = controls.box.GetComponent<Box> ();
			string closed = string.Empty;
			foreach (Transform child in box.transform) {
				// A closed flap is named "FlapNClosed", so the fifth character is its number:
				// "Flap3Closed" gives 3.
				if (child.gameObject.activeSelf && child.gameObject.name.EndsWith ("Closed")) closed += " " + child.gameObject.name [4];
			}
			s += "\nBox: " + string.Join (", ", box.items.ConvertAll (g => g.name)) + "; flaps closed:" + closed + (box.tape.activeSelf ? "; taped" : "") + (box.stamp.activeSelf ? "; stamped" : "");
		}
		if (controls.nextAnimator.GetBool ("flashButton")) s += "\nNext flashes";
		if (controls.shipAnimator.GetBool ("flashButton")) s += "\nShip flashes";
		string card = null;
		foreach (Transform child in controls.scoreCardHolder.transform) {
			// Keeps the text of the last card in the holder that has any.
			card = child.GetComponent<ScoreCard> ().scoreText.text ?? card;
		}
		// The assignment inside the expression records what was printed, so later screens stay
		// quiet until the text changes again.
		if (card != shownCard) s += "\nScore card:\n" + (shownCard = card);
		if (controls.reportText.text != shownReport) s += "\nReport:\n" + (shownReport = controls.reportText.text);
		return s;
	}

	static GameObject Make (string name, GameObject parent) {
		GameObject g = new GameObject (name);
		// Setting the parent moves the new object out of the scene's roots into the parent's
		// children; with no parent it stays a root.
		if (parent) g.transform.parent = parent.transform;
		return g;
	}

	// A click on the button calls its script's method, as the button's On Click list does.
	static GameObject Button (string word, GameObject parent, GameObject target, string method, string argument) {
		ButtonClick button = Make (word + "Button", parent).AddComponent<ButtonClick> ();
		button.target = target;
		button.method = method;
		// The argument reaches only a method that takes a parameter, as SetItem does with the
		// item's name.
		button.argument = argument;
		buttons [word] = button.gameObject;
		return button.gameObject;
	}

	static void Build () {
		buttons = new Dictionary<string, GameObject> ();
		// Cleared so that, after a reload, Screen prints the card and report again once they hold
		// text.
		shownCard = shownReport = null;

		GameObject[] items = new GameObject[itemNames.Length];
		for (int i = 0; i < items.Length; i++) {
			// Prefabs stay out of the running scene; each Instantiate builds a fresh object with a
			// sprite renderer, named from the prefab's name.
			items [i] = new GameObject (itemNames [i], () => {
				GameObject item = new GameObject ("Item");
				item.AddComponent<SpriteRenderer> ();
				return item;
			});
		}

		GameObject controlsObj = Make ("Controls", null);
		controlsObj.AddComponent<AudioSource> ();
		controls = controlsObj.AddComponent<Controls> ();
		controls.boxPrefab = new GameObject ("Box", BuildBox);
		controls.orderText = Make ("OrderText", null).AddComponent<Text> ();
		controls.scoreCardHolder = Make ("ScoreCardHolder", null);
		// The first card is built live and moved into the holder; later ones come from the prefab.
		controls.scoreCard = BuildScoreCard ();
		controls.scoreCard.transform.SetParent (controls.scoreCardHolder.transform);
		controls.scoreCardPrefab = new GameObject ("ScoreCard", BuildScoreCard);
		controls.items = items;
		controls.report = Make ("EndReport", null);
		controls.report.AddComponent<Animator> ();
		controls.report.AddComponent<EndReport> ();
		controls.reportText = Make ("ReportText", controls.report).AddComponent<Text> ();
		controls.busyBeep = new AudioClip ("busyBeep");
		controls.tapeAudio = new AudioClip ("tape");
		controls.stampAudio = new AudioClip ("stamp");
		controls.endPanel = Make ("EndPanel", null);
		// Hidden until something shows it, so the restart button under it can't be clicked before
		// then.
		controls.endPanel.SetActive (false);
		// Next and ship carry the animators whose flashButton bool Screen reads.
		controls.nextAnimator = Button ("next", null, controlsObj, "NextBox", null).AddComponent<Animator> ();
		controls.shipAnimator = Button ("ship", null, controlsObj, "ShipBox", null).AddComponent<Animator> ();
		Button ("tape", null, controlsObj, "TapeBox", null);
		Button ("stamp", null, controlsObj, "StampBox", null);
		Button ("restart", controls.endPanel, controlsObj, "Restart", null);

		GameObject craneObj = Make ("Crane", null);
		Animator craneAnim = craneObj.AddComponent<Animator> ();
		// DropOff's events land 0, 30, 30 and 60 frames after the trigger and go to the crane
		// object; the two at one second run in the order added, since pending calls are taken by
		// frame with a stable sort.
		craneAnim.AddEvent ("DropOff", 0, "PlayCraneSound");
		craneAnim.AddEvent ("DropOff", 1, "ParentItemToBox");
		craneAnim.AddEvent ("DropOff", 1, "PlayDropItemSound");
		craneAnim.AddEvent ("DropOff", 2, "SetPlayingAnimFalse");
		craneObj.AddComponent<AudioSource> ();
		crane = craneObj.AddComponent<Crane> ();
		controls.crane = craneObj;
		crane.horzArm = Make ("HorzArm", craneObj);
		crane.vertArm = Make ("VertArm", craneObj);
		crane.itemHolder = Make ("ItemHolder", crane.vertArm);
		crane.controlsObj = controlsObj;
		crane.busyBeep = controls.busyBeep;
		crane.craneAudio = new AudioClip ("crane");
		crane.dropItemAudio = new AudioClip ("dropItem");
		// Its own array: Controls.GenerateOrder shuffles the other in place.
		crane.items = (GameObject[])items.Clone ();
		// Each item's button sends SetItem with that item's name to the crane.
		foreach (string name in itemNames) Button (name, null, craneObj, "SetItem", name);

		hook = Make ("CraneHook", craneObj).AddComponent<CraneHook> ();
		// The hook gets the crane's own arm objects, so it reads wherever the crane moves them.
		hook.horzArm = crane.horzArm;
		hook.vertArm = crane.vertArm;

		clock = Make ("Clock", null).AddComponent<Clock> ();
		clock.hours = Make ("Hours", clock.gameObject).transform;
		clock.hours.localRotation = Quaternion.Euler (0f, 0f, -270f);
		clock.minutes = Make ("Minutes", clock.gameObject).transform;
		clock.controls = controlsObj;
		clock.instructions = Make ("Instructions", null);
		Button ("start", clock.instructions, clock.gameObject, "StartGame", null);
	}

	static GameObject BuildBox () {
		GameObject g = new GameObject ("Box");
		Box box = g.AddComponent<Box> ();
		Animator anim = g.AddComponent<Animator> ();
		// Entry plays once, on the new box's first frame, so each box slides in as it arrives;
		// BoxOff plays the slide-out at once and DestroyBox a second later.
		anim.AddEvent ("Entry", 0, "PlaySlideIn");
		anim.AddEvent ("BoxOff", 0, "PlaySlideOut");
		anim.AddEvent ("BoxOff", 1, "DestroyBox");
		g.AddComponent<AudioSource> ();
		box.slideInAudio = new AudioClip ("slideIn");
		box.slideOutAudio = new AudioClip ("slideOut");
		box.tape = Make ("Tape", g);
		box.tape.SetActive (false);
		box.stamp = Make ("Stamp", g);
		box.stamp.SetActive (false);
		// Four open flaps showing and their closed twins hidden, each pointing at the other;
		// Click's "flap N" and Screen's flap list both depend on these names.
		for (int i = 1; i <= 4; i++) {
			BoxFlap open = BuildFlap ("Flap" + i, g, false);
			BoxFlap closed = BuildFlap ("Flap" + i + "Closed", g, true);
			open.oppositeFlap = closed.gameObject;
			closed.oppositeFlap = open.gameObject;
			closed.gameObject.SetActive (false);
		}
		return g;
	}

	static BoxFlap BuildFlap (string name, GameObject box, bool isClosedFlap) {
		GameObject g = Make (name, box);
		g.AddComponent<AudioSource> ();
		BoxFlap flap = g.AddComponent<BoxFlap> ();
		flap.box = box;
		flap.isClosedFlap = isClosedFlap;
		flap.flapAudio = new AudioClip ("flap");
		return flap;
	}

	static GameObject BuildScoreCard () {
		GameObject g = new GameObject ("ScoreCard");
		// The spin-in sound fires as soon as spinIn is triggered.
		g.AddComponent<Animator> ().AddEvent ("spinIn", 0, "PlaySlide");
		g.AddComponent<AudioSource> ();
		ScoreCard card = g.AddComponent<ScoreCard> ();
		card.slideAudio = new AudioClip ("slide");
		card.scoreText = Make ("ScoreText", g).AddComponent<Text> ();
		return g;
	}
}

/// <summary>
/// A button of the scene's canvas; the example's click reaches it as OnMouseDown.
/// </summary>
public class ButtonClick : MonoBehaviour {

	/// <summary>
	/// Set by Button: the object whose components get the call, the method's name, and an argument
	/// that may be null.
	/// </summary>
	public GameObject target;
	public string method, argument;

	void OnMouseDown () {
		// Reaches every component of target that has the method, passing argument only if the
		// method takes a parameter.
		target.SendMessage (method, argument);
	}
}
