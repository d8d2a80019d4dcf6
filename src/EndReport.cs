using UnityEngine;

public class EndReport : MonoBehaviour {

	private Animator anim;

	// Use this for initialization
	void Start () {
		anim = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// anim is assigned in Start, so call this only after Start has run.
	/// </summary>
	public void ShowReport() {
		anim.SetTrigger ("showReport");
	}
}
