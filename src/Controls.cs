/*
 * Drives each round: NextBox spawns a box and hands it to the crane, GenerateOrder picks random
 * items and shows them, TapeBox and StampBox seal the box, and ShipBox scores it against the order
 * through CheckOrder before sending it off. The score table accumulates across boxes, and EndDay
 * turns it into the final report. The box field doubles as the busy flag, since Unity treats a
 * destroyed object as false. Text shown with ChangeOrderText reverts to the current order after
 * 1.5 seconds.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using System.Collections.Generic;

public class Controls : MonoBehaviour {

	public GameObject boxPrefab;
	public GameObject box;
	public GameObject crane;

	public Text orderText;
	public GameObject scoreCard, scoreCardPrefab, scoreCardHolder, oldScoreCard;

	public GameObject[] items;
	public List<GameObject> orderItems;
	/// <summary>
	/// Keys are category names mapped to boxed int totals; all are created in Start and read back
	/// by casting to int.
	/// </summary>
	public Hashtable score;

	public GameObject report;
	public Text reportText;

	public string orders;

	public Animator shipAnimator;
	public Animator nextAnimator;

	public AudioClip busyBeep;
	public AudioClip tapeAudio, stampAudio;

	public GameObject endPanel;

	void Start () {
		score = new Hashtable ();
		score.Add ("match", 0);
		score.Add ("mismatch", 0);
		score.Add ("missedItem", 0);
		score.Add ("extraItem", 0);
		score.Add ("unsealed", 0);
		score.Add ("sealed", 0);
		score.Add ("stamped", 0);
		score.Add ("unstamped", 0);
		score.Add ("packed", 0);

		orderItems = new List<GameObject> ();

		flashNext (true);
	}
	
	void Update () {
	
	}

	public void flashShipping (bool b) {
		shipAnimator.SetBool ("flashButton", b);
	}

	public void flashNext (bool b) {
		nextAnimator.SetBool ("flashButton", b);
	}

	public void GenerateOrder() {
		orders = string.Empty;
		orderItems.Clear ();
		// The integer Random.Range excludes its upper bound, so orders hold 2 to 6 items, and
		// items needs at least that many entries.
		int numItems = UnityEngine.Random.Range (2, 7);

		// An in-place Fisher-Yates shuffle; taking the first numItems afterwards gives distinct
		// entries from the array.
		for (int i=0; i<items.Length; i++) {
			GameObject temp = items[i];
			int randomIndex = UnityEngine.Random.Range(i, items.Length);
			items[i] = items[randomIndex];
			items[randomIndex] = temp;
		}

		for (int i=0; i<numItems; i++) {
			orderItems.Add(items[i]);
			orders += orderItems[i].name + ", ";
		}

		// Drops the trailing ", " left by the loop.
		orders = orders.Substring (0, orders.Length - 2);

		ChangeOrderText (orders);
	}

	public void AddToOrder() {
	}

	public void ChangeOrderText(string s) {
		// Cancelling first restarts the 1.5-second timer, so a newer message is not cut short by
		// an older message's revert.
		CancelInvoke ("ChangeOrderTextBack");
		orderText.text = s;
		Invoke ("ChangeOrderTextBack", 1.5f);
	}

	public void ChangeOrderTextBack() {
		orderText.text = orders;
	}

	public void ClearOrderText () {
		orders = string.Empty;
		orderText.text = orders;
	}

	public void NextBox () {
		// A box that is still present, not yet destroyed after it exits, blocks a new one.
		if (box) {
			ChangeOrderText("Package is still on workstation");
			audio.PlayOneShot(busyBeep);
		} else {
			box = Instantiate (boxPrefab) as GameObject;
			crane.GetComponent<Crane>().setBox(box);

			GenerateOrder ();

			flashNext(false);
		}
	}

	public void EndDay() {
		// Each multiplier is the total divided by its per-event value (10, or 5 for stamps), which
		// gives a count; penalties are negated so counts read positive, e.g. a mismatch of -30
		// shows x3: -30. The total sums every category except packed.
		reportText.text = 
			score ["packed"] + " Packages sent\n" +
				"--------------------------------------------\n" +
				"Correct items packed x" + (int)score["match"]/10 + ": " + score["match"] + "\n" +
				"Incorrect items packed x" + -(int)score["mismatch"]/10 + ": " + score["mismatch"] + "\n" +
				"Items missed x" + -(int)score["missedItem"]/10 + ": " + score["missedItem"] + "\n" +
				"Extra items packed x" + -(int)score["extraItem"]/10 + ": " + score["extraItem"] + "\n" +
				"Packages unsealed x" + -(int)score["unsealed"]/10 + ": " + score["unsealed"] + "\n" +
				"Packages sealed x" + (int)score["sealed"]/10 + ": " + score["sealed"] + "\n" +
				"Packages not stamped x" + -(int)score["unstamped"]/5 + ": " + score["unstamped"] + "\n" +
				"Packages stamped x" + (int)score["stamped"]/5 + ": " + score["stamped"] + "\n" +
				"--------------------------------------------\n" +
				"Total score: " + ((int)score["match"] + (int)score["mismatch"] + (int)score["missedItem"] + (int)score["extraItem"] + (int)score["unsealed"] + (int)score["sealed"] + (int)score["stamped"] + (int)score["unstamped"]);
		report.GetComponent<EndReport> ().ShowReport ();
		endPanel.SetActive (true);


		// Disable box flaps so player can't screw up final score
		if (box) {
			foreach (Transform child in box.transform) {
				Destroy(child.GetComponent<BoxFlap>());
			}
		}

		// Disable buttons so player can't get more points on new box
		flashNext(false);
		flashShipping(false);
	}

	private void CheckOrder() {
		string s = string.Empty;
		Box boxScript = box.GetComponent<Box> ();

		int numOrderItems = orderItems.Count;
		int numCaseItems = boxScript.items.Count;

		int match = 0;
		int mismatch = 0;

		// Each order entry earns 10 once if any box item shares its name, so duplicates in the box
		// do not earn twice.
		for (int i=0; i<numOrderItems; i++) {
			for (int j=0; j<numCaseItems; j++) {
				if (orderItems[i].name.Equals (boxScript.items[j].name)) {
					match += 10;
					break;
				}
			}
		}

		// Every box item whose name is not in the order costs 10, duplicates included.
		for (int i=0; i<numCaseItems; i++) {
			bool found = false;
			for (int j=0; j<numOrderItems; j++) {
				if (boxScript.items[i].name.Equals (orderItems[j].name)) {
					found = true;
					break;
				}
			}
			if (!found) {
				mismatch -= 10;
			}
		}

		if (match > 0) {
			s += "Correct item(s): +" + match + "\n";
			score["match"] = (int)score["match"] + match;
		}

		if (mismatch < 0) {
			s += "Wrong item(s): " + mismatch + "\n";
			score["mismatch"] = (int)score["mismatch"] + mismatch;
		}

		// Missing and extra items come from the count difference alone: an order of 3 with a box
		// holding one wrong item gives match 0, mismatch -10 and missed -20.
		int itemDifference = numOrderItems - numCaseItems;

		if (itemDifference > 0) {
			s += "Missed item(s): " + (-itemDifference*10) + "\n";
			score["missedItem"] = (int)score["missedItem"] - itemDifference*10;
		} else if (itemDifference < 0) {
			s += "Too many items: " + itemDifference*10 + "\n";
			score["extraItem"] = (int)score["extraItem"] + itemDifference*10;
		}

		// Sealing needs both all flaps closed and tape; missing either costs 10.
		if (!boxScript.isClosed || !boxScript.isTaped) {
			s += "Unsealed package: " + -10 + "\n";
			score["unsealed"] = (int)score["unsealed"] - 10;
		} else {
			s += "Sealed package: +" + 10 + "\n";
			score["sealed"] = (int)score["sealed"] + 10;
		}

		if (!boxScript.isStamped) {
			s += "No stamp: " + -5 + "\n";
			score["unstamped"] = (int)score["unstamped"] - 5;
		} else {
			s += "Stamped: +" + 5 + "\n";
			score["stamped"] = (int)score["stamped"] + 5;
		}

		score ["packed"] = (int)score ["packed"] + 1;

		scoreCard.GetComponent<ScoreCard>().SetText(s);
		SpinInScoreCard ();
	}

	public void SpinInScoreCard() {
		scoreCard.GetComponent<ScoreCard> ().TriggerSpinIn ();
		Invoke ("CreateScoreCard", 1);
	}

	/// <summary>
	/// Keeps the card just shown as oldScoreCard and destroys the one before it, then instantiates
	/// a fresh card under the holder for the next CheckOrder to fill.
	/// </summary>
	void CreateScoreCard() {
		if (oldScoreCard) { Destroy (oldScoreCard); }
		oldScoreCard = scoreCard;
		scoreCard = Instantiate (scoreCardPrefab) as GameObject;
		scoreCard.transform.SetParent (scoreCardHolder.transform);
	}

	public void TapeBox() {
		if (!box) { return; }
		Box boxScript = box.GetComponent<Box> ();
		// Taping needs all four flaps closed and happens once; the shipping button flashes once
		// both tape and stamp are done, in either order.
		if (!boxScript.isTaped && boxScript.isClosed) {
			boxScript.tape.SetActive(true);
			boxScript.SetTapedTrue();
			audio.PlayOneShot(tapeAudio);

			if (boxScript.isStamped) {
				flashShipping(true);
			}
		}
	}

	public void StampBox() {
		if (!box) { return; }
		Box boxScript = box.GetComponent<Box> ();
		if (!boxScript.isStamped && boxScript.isClosed) {
			boxScript.stamp.SetActive(true);
			boxScript.SetStampedTrue();
			audio.PlayOneShot(stampAudio);

			if (boxScript.isTaped) {
				flashShipping(true);
			}
		}
	}

	public void ShipBox() {
		// box stays set until its object is destroyed, so the order, cleared on shipping, tells a
		// box that has already shipped. Scoring runs before ExitBox.
		if (box && orders != string.Empty) {
			CheckOrder();
			box.GetComponent<Box>().ExitBox();
			ClearOrderText();
			flashShipping(false);
			flashNext(true);
		} else {
			ChangeOrderText("No package to ship");
			audio.PlayOneShot(busyBeep);
		}
	}

	public void Restart() {
		// Reloads the "Main" scene, whose Start methods rebuild the score table from zero.
		Application.LoadLevel ("Main");
	}
}
