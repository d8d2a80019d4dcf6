/*
 * Runs the workday clock from hour 9 to 17 once StartGame is called, turning the hands each frame
 * and ending the day through Controls.
 */
using UnityEngine;

public class Clock : MonoBehaviour {

	private const float hoursToDegrees = 30f;
	private const float minutesToDegrees = 6f;
	private const float secondsToDegrees = 6f;

	/// <summary>
	/// Hours of the day; with timeScale 10, one hour passes per 10 real seconds, so the day lasts
	/// 80 seconds.
	/// </summary>
	private float time = 9;

	public Transform hours;
	public Transform minutes;
	public GameObject controls;
	public GameObject instructions;

	public float timeScale = 10;

	public bool started;

	void Start () {
	
	}

	void Update () {
		if (started) {
			if (time + (Time.deltaTime/timeScale) >= 17) {
				// End Day
				EndDay ();
			} else {
				UpdateClock ();
			}
		}
	}

	public void StartGame () {
		started = true;
		time-=Time.deltaTime/timeScale;
		Invoke ("hideInstructions", 1f);
	}

	void hideInstructions() {
		instructions.SetActive (false);
	}

	void UpdateClock() {
		time += Time.deltaTime/timeScale;
		hours.localRotation = Quaternion.Euler(0f, 0f, time * -hoursToDegrees);
		// The fraction of the hour in minutes, times 6 degrees; at 9.5 the minute hand sits at
		// -180.
		minutes.localRotation = Quaternion.Euler(0f, 0f, time % 1f * 60f * -minutesToDegrees);
	}

	void EndDay() {
		controls.GetComponent<Controls>().EndDay();
		Destroy (this);
	}
}
