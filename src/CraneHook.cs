/*
 * Each frame places the hook where the vertical arm's x meets the horizontal arm's y.
 */
using UnityEngine;

public class CraneHook : MonoBehaviour {

	public GameObject horzArm, vertArm;

	void Start () {
	
	}
	
	void Update () {
		transform.position = new Vector3 (vertArm.transform.position.x, horzArm.transform.position.y, 0);
	}
}
