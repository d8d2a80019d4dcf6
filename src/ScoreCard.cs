/*
 * Shows one box's score breakdown set by Controls, and plays its spin-in animation and slide
 * sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreCard : MonoBehaviour {

	public Text scoreText;
	private Animator anim;

	public AudioClip slideAudio;

	void Start () {
		anim = GetComponent<Animator> ();
	}
	
	void Update () {
	
	}

	public void PlaySlide() {
		audio.PlayOneShot (slideAudio);
	}

	public void TriggerSpinIn () {
		anim.SetTrigger ("spinIn");
	}

	public void SetText (string s) {
		scoreText.text = s;
	}
}
