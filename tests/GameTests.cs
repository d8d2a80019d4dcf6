/*
 * Plays scene "Main" through MainScene's Click, Screen and fields, loading it afresh at the start
 * of each test so no box, score or pending call carries over. Pack, CloseFlaps and Refused cover
 * the repeated steps: packing an order, closing all four flaps and checking the message a refused
 * click writes. Each click also runs a second of frames, so every wait adds to that. The ordered
 * items change from run to run, so expected score texts are built from the order's count and
 * names.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays scene "Main" as example/ builds it and clicks it: one test a job of the game, then
/// the scoring rules and the refusals.
/// </summary>
public class GameTests {

	static Box Box () {
		// The box Controls holds at this moment.
		return MainScene.controls.box.GetComponent<Box> ();
	}

	static string ShippedCard () {
		// The text of the card that was showing when the last box shipped.
		return MainScene.controls.oldScoreCard.GetComponent<ScoreCard> ().scoreText.text;
	}

	// A next box with its order's items dropped in, each given the crane's two seconds.
	static void Pack () {
		MainScene.Click ("next");
		foreach (GameObject item in MainScene.controls.orderItems) {
			// Click runs one second and the wait one more, so DropOff's last event lands before
			// the next item is clicked.
			MainScene.Click (item.name);
			MainScene.Click ("wait 1");
		}
	}

	static void CloseFlaps () {
		// Each click reaches whichever flap of a pair is showing, so on a fresh box this closes
		// all four.
		for (int i = 1; i <= 4; i++) MainScene.Click ("flap " + i);
	}

	static void Refused (string click, string message) {
		MainScene.Click (click);
		// A refused click writes its reason into the order text.
		Assert.Equal (message, MainScene.controls.orderText.text);
	}

	[Fact]
	public void StartTurnsTheClock () {
		MainScene.Load ();
		MainScene.Click ("start");
		Assert.False (MainScene.clock.instructions.activeSelf);
		// With start's own second, about 30.5 seconds of play have passed.
		MainScene.Click ("wait 29.5");
		Assert.StartsWith ("12:02", MainScene.Screen ());
	}

	[Fact]
	public void NextBringsABoxWithAnOrder () {
		MainScene.Load ();
		MainScene.Click ("next");
		Assert.Same (MainScene.controls.box, MainScene.crane.box);
		string[] order = MainScene.controls.orderText.text.Split (", ");
		// An order lists two to six distinct item names.
		Assert.InRange (order.Length, 2, 6);
		Assert.Equal (order.Length, new HashSet<string> (order).Count);
		Assert.DoesNotContain ("Next flashes", MainScene.Screen ());
	}

	[Fact]
	public void CraneDropsTheItemIntoTheBox () {
		MainScene.Load ();
		MainScene.Click ("next");
		MainScene.Click ("camera");
		GameObject item = Box ().items [0];
		Assert.Equal ("camera", item.name);
		Assert.Same (Box ().transform, item.transform.parent);
		// Clicking ran 30 frames, so the item is in the box but the drop's last event, at 60, is
		// still pending; one more second ends it.
		Assert.True (MainScene.crane.isPlayingAnim);
		MainScene.Click ("wait 1");
		Assert.False (MainScene.crane.isPlayingAnim);
	}

	[Fact]
	public void FlapsCloseAndOpen () {
		MainScene.Load ();
		MainScene.Click ("next");
		for (int i = 1; i <= 3; i++) MainScene.Click ("flap " + i);
		Assert.False (Box ().isClosed);
		MainScene.Click ("flap 4");
		Assert.True (Box ().isClosed);
		Assert.Contains ("flaps closed: 1 2 3 4", MainScene.Screen ());
		// A second click on flap 2 reaches its closed twin and opens it.
		MainScene.Click ("flap 2");
		Assert.False (Box ().isClosed);
		Assert.Contains ("flaps closed: 1 3 4", MainScene.Screen ());
	}

	[Fact]
	public void TapeLocksTheFlapsAndFlashesShipAfterTheStamp () {
		MainScene.Load ();
		MainScene.Click ("next");
		CloseFlaps ();
		MainScene.Click ("stamp");
		Assert.DoesNotContain ("Ship flashes", MainScene.Screen ());
		MainScene.Click ("tape");
		Assert.True (Box ().tape.activeSelf);
		Assert.Contains ("Ship flashes", MainScene.Screen ());
		// Once taped, a flap click leaves all four closed.
		MainScene.Click ("flap 1");
		Assert.Equal (4, Box ().closedFlaps);
	}

	[Fact]
	public void StampShowsAndFlashesShipAfterTheTape () {
		MainScene.Load ();
		MainScene.Click ("next");
		CloseFlaps ();
		MainScene.Click ("tape");
		Assert.DoesNotContain ("Ship flashes", MainScene.Screen ());
		MainScene.Click ("stamp");
		Assert.True (Box ().stamp.activeSelf);
		Assert.Contains ("Ship flashes", MainScene.Screen ());
	}

	[Fact]
	public void PerfectBoxShipsAndGoes () {
		MainScene.Load ();
		Pack ();
		CloseFlaps ();
		MainScene.Click ("tape");
		MainScene.Click ("stamp");
		GameObject box = MainScene.controls.box;
		GameObject card = MainScene.controls.scoreCard;
		// Ten points per ordered item: three items give +30.
		int correct = 10 * MainScene.controls.orderItems.Count;
		MainScene.Click ("ship");
		Assert.Equal ("Correct item(s): +" + correct + "\nSealed package: +10\nStamped: +5\n", card.GetComponent<ScoreCard> ().scoreText.text);
		Assert.NotSame (card, MainScene.controls.scoreCard);
		// The shipped box reads false once destroyed.
		Assert.False ((bool)box);
		Assert.Equal ("", MainScene.controls.orderText.text);
		Assert.EndsWith ("Next flashes\nScore card:\n" + ShippedCard (), MainScene.Screen ());

		Pack ();
		// Called directly, so no frames run before the click; the click is refused and packed
		// counts two ships, not three.
		MainScene.controls.ShipBox ();
		Refused ("ship", "No package to ship");
		Assert.Equal (2, (int)MainScene.controls.score ["packed"]);
	}

	[Fact]
	public void DayEndsWithTheReport () {
		MainScene.Load ();
		MainScene.Click ("start");
		Pack ();
		int items = MainScene.controls.orderItems.Count;
		CloseFlaps ();
		MainScene.Click ("tape");
		MainScene.Click ("stamp");
		MainScene.Click ("ship");
		MainScene.Click ("next");
		MainScene.Click ("wait 80");
		string report = MainScene.controls.reportText.text;
		Assert.StartsWith ("1 Packages sent\n", report);
		// For three items this reads "x3: 30", with a total of 45.
		Assert.Contains ("Correct items packed x" + items + ": " + 10 * items + "\n", report);
		Assert.Contains ("Packages sealed x1: 10\n", report);
		Assert.Contains ("Packages stamped x1: 5\n", report);
		Assert.EndsWith ("Total score: " + (10 * items + 15), report);
		Assert.True (MainScene.controls.endPanel.activeSelf);
		Assert.True (MainScene.controls.report.GetComponent<Animator> ().GetBool ("showReport"));
		Assert.False (MainScene.controls.nextAnimator.GetBool ("flashButton"));
		// After the day ends, a flap click closes nothing on the box left out.
		MainScene.Click ("flap 1");
		Assert.Equal (0, Box ().closedFlaps);
	}

	[Fact]
	public void RestartResetsTheScore () {
		MainScene.Load ();
		MainScene.Click ("start");
		MainScene.Click ("next");
		MainScene.Click ("ship");
		MainScene.Click ("wait 80");
		Controls old = MainScene.controls;
		// The end panel now shows, so its restart button can be clicked; the scene is rebuilt with
		// new objects.
		MainScene.Click ("restart");
		Assert.NotSame (old, MainScene.controls);
		Assert.Equal (0, (int)MainScene.controls.score ["packed"]);
		Assert.False (MainScene.controls.endPanel.activeSelf);
		Assert.True (MainScene.clock.instructions.activeSelf);
	}

	[Fact]
	public void HookFollowsTheArms () {
		MainScene.Load ();
		MainScene.crane.vertArm.transform.position = new Vector3 (3, 0, 0);
		MainScene.crane.horzArm.transform.position = new Vector3 (0, -2, 0);
		// Three frames let the hook's Update run: x follows the vertical arm and y the horizontal
		// one.
		MainScene.Click ("wait 0.1");
		Assert.Equal (3, MainScene.hook.transform.position.x);
		Assert.Equal (-2, MainScene.hook.transform.position.y);
	}

	[Fact]
	public void CheckOrderScoresEachFault () {
		MainScene.Load ();
		MainScene.Click ("next");
		int missed = MainScene.controls.orderItems.Count;
		MainScene.Click ("ship");
		// Three ordered items shipped unpacked give −30.
		Assert.Equal ("Missed item(s): " + -10 * missed + "\nUnsealed package: -10\nNo stamp: -5\n", ShippedCard ());

		Pack ();
		List<string> order = MainScene.controls.orderItems.ConvertAll (g => g.name);
		// An order holds at most six distinct items, so at least one of these seven names is
		// unordered and Find always finds one.
		string wrong = new List<string> { "console", "controller", "manual", "powerCord", "avCable", "camera", "microphone" }.Find (name => !order.Contains (name));
		// One wrong item and one repeat of an ordered item make two extras, −20 together.
		foreach (string extra in new string[] { wrong, order [0] }) {
			MainScene.Click (extra);
			MainScene.Click ("wait 1");
		}
		CloseFlaps ();
		// No tape, so this box also counts as unsealed.
		MainScene.Click ("stamp");
		MainScene.Click ("ship");
		Assert.Equal ("Correct item(s): +" + 10 * order.Count + "\nWrong item(s): -10\nToo many items: -20\nUnsealed package: -10\nStamped: +5\n", ShippedCard ());
		Assert.Equal (-10 * missed, (int)MainScene.controls.score ["missedItem"]);
		Assert.Equal (-20, (int)MainScene.controls.score ["extraItem"]);
		// The totals span both boxes: −10 for each unsealed one, while missed items come only from
		// the first.
		Assert.Equal (-20, (int)MainScene.controls.score ["unsealed"]);
	}

	[Fact]
	public void RefusalsLeaveTheBoxAsItIs () {
		MainScene.Load ();
		Refused ("console", "No package on workstation");
		Refused ("ship", "No package to ship");
		MainScene.Click ("next");
		string order = MainScene.controls.orderText.text;
		Refused ("next", "Package is still on workstation");
		MainScene.Click ("wait 1");
		Assert.Equal (order, MainScene.controls.orderText.text);
		MainScene.Click ("console");
		// Only one second of the two-second drop has passed.
		Refused ("manual", "Crane is busy");
		// Tape and stamp do nothing while the flaps are open.
		MainScene.Click ("tape");
		MainScene.Click ("stamp");
		Assert.False (Box ().tape.activeSelf);
		Assert.False (Box ().stamp.activeSelf);
		MainScene.Click ("flap 1");
		// One closed flap is enough to refuse an item.
		Refused ("camera", "Box closure detected");
		Assert.Single (Box ().items);
	}
}
