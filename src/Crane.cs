/*
 * Spawns the item the player picks, hangs it from the crane and triggers the drop animation, then
 * parents it into the current box. isPlayingAnim blocks new picks until SetPlayingAnimFalse clears
 * it, and picks are refused while there is no box or any flap is closed.
 */
using UnityEngine;

public class Crane : MonoBehaviour {
	public GameObject horzArm, vertArm;
	private Animator anim;

	public GameObject itemHolder, heldItem, box;

	public GameObject[] items;

	public bool isPlayingAnim;

	public AudioClip busyBeep, craneAudio, dropItemAudio;

	public GameObject controlsObj;
	private Controls controls;

	void Start () {
		anim = GetComponent<Animator> ();
		controls = controlsObj.GetComponent<Controls> ();
	}

	public void PlayCraneSound() {
		audio.PlayOneShot (craneAudio);
	}

	public void PlayDropItemSound() {
		audio.PlayOneShot (dropItemAudio);
	}

	void Update () {
	
	}

	public void setBox(GameObject g) {
		box = g;
	}

	public void SetPlayingAnimFalse() {
		isPlayingAnim = false;
	}

	public void SetItem(string name) {

		if (!isPlayingAnim && box) {
			// Any closed flap blocks dropping, not only a fully closed box.
			if (box.GetComponent<Box>().closedFlaps > 0) {
				controls.ChangeOrderText("Box closure detected");
				audio.PlayOneShot(busyBeep);
			} else {
				isPlayingAnim = true;

				// Each name maps to a fixed slot of items, so that array's order must match these
				// ten cases.
				switch (name) {
				case "console":
						heldItem = Instantiate (items [0]) as GameObject;
						break;
				case "controller":
						heldItem = Instantiate (items [1]) as GameObject;
						break;
				case "manual":
						heldItem = Instantiate (items [2]) as GameObject;
						break;
				case "powerCord":
						heldItem = Instantiate (items [3]) as GameObject;
						break;
				case "avCable":
						heldItem = Instantiate (items [4]) as GameObject;
						break;
				case "camera":
						heldItem = Instantiate (items [5]) as GameObject;
						break;
				case "microphone":
						heldItem = Instantiate (items [6]) as GameObject;
						break;
				case "vrGoggles":
						heldItem = Instantiate (items [7]) as GameObject;
						break;
				case "game":
						heldItem = Instantiate (items [8]) as GameObject;
						break;
				case "faceplate":
						heldItem = Instantiate (items [9]) as GameObject;
						break;
				default:
						print("defaulted");
						isPlayingAnim = false;
						break;
				}

				heldItem.transform.parent = itemHolder.transform;
				heldItem.transform.localPosition = Vector3.zero;
				// Instantiate appends "(Clone)"; stripping it lets CheckOrder compare the name
				// with the prefab names used in the order.
				heldItem.name = heldItem.name.Replace ("(Clone)", string.Empty);

				DropItem ();
			}
		} else if (!box) {
			controls.ChangeOrderText("No package on workstation");
			audio.PlayOneShot(busyBeep);
		} else {
			controls.ChangeOrderText("Crane is busy");
			audio.PlayOneShot(busyBeep);
		}
	}

	public void DropItem() {
		anim.SetTrigger ("DropOff");
	}

	public void ParentItemToBox() {
		// Box.ParentItem also adds the item to the list that CheckOrder scores, so only items
		// parented this way count.
		box.GetComponent<Box> ().ParentItem (heldItem);
	}
}
