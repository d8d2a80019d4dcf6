/*
 * Toggles one flap between its open and closed objects on click, updating the box's closed-flap
 * count.
 */
using UnityEngine;

public class BoxFlap : MonoBehaviour {

	public GameObject oppositeFlap;
	public GameObject box;
	public AudioClip flapAudio;

	public bool isClosedFlap;

	void Start () {
	
	}

	void Update () {
	
	}

	void OnMouseDown () {

		if (isClosedFlap) {
			box.GetComponent<Box>().DecrementClosedFlaps();
		} else {
			box.GetComponent<Box>().IncrementClosedFlaps();
		}

		oppositeFlap.SetActive (true);
		this.gameObject.SetActive (false);

		// The sound plays from the newly active flap because this one was just deactivated.
		oppositeFlap.audio.PlayOneShot (flapAudio);
	}
}
