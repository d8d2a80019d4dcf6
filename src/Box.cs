/*
 * Tracks one package's state: BoxFlap clicks change the closed-flap count, Controls sets the tape
 * and stamp flags and reads them when scoring, and Crane parents dropped items into it. The box
 * counts as closed only once all four flaps are shut.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Box : MonoBehaviour {

	private Animator anim;

	public int closedFlaps;
	public List<GameObject> items;
	public GameObject tape, stamp;
	public GameObject controls;

	public bool isClosed, isTaped, isStamped;

	public AudioClip slideInAudio, slideOutAudio;

	void Start () {
		anim = GetComponent<Animator> ();
		items = new List<GameObject> ();
	}
	
	void Update () {
	
	}

	public void PlaySlideIn() {
		audio.PlayOneShot (slideInAudio);
	}

	public void PlaySlideOut() {
		audio.PlayOneShot (slideOutAudio);
	}

	public void SetTapedTrue() {
		isTaped = true;
		// Removing each child's BoxFlap stops any further flap clicks once the box is taped.
		foreach (Transform child in transform) {
			Destroy(child.GetComponent<BoxFlap>());
		}
	}

	public void SetStampedTrue() {
		isStamped = true;
	}

	public void ExitBox() {
		anim.SetTrigger ("BoxOff");
	}

	public void DestroyBox() {
		Destroy (this.gameObject);
	}

	public void IncrementClosedFlaps() {
		closedFlaps++;
		// Closure is reached only when the count hits exactly four.
		if (closedFlaps == 4) {
			isClosed = true;
		}
	}

	public void DecrementClosedFlaps() {
		if (isTaped) {
			controls.GetComponent<Controls>().ChangeOrderText("Package is taped");
		} else if (isClosed) {
			closedFlaps--;
			isClosed = false;
		} else {
			closedFlaps--;
		}
	}

	public void ParentItem(GameObject g) {
		g.transform.parent = this.transform;
		g.GetComponent<SpriteRenderer> ().sortingOrder = 26;
		items.Add (g);
	}
}
