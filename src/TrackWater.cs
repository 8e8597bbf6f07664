/*
 * Keeps this object at a fixed height offset from the target while the target is active, and puts
 * it back at its starting height otherwise.
 */
using UnityEngine;

public class TrackWater : MonoBehaviour {
	public GameObject target;
	float initheight;
	float initdiff;
	// Use this for initialization
	void Start () {
		initheight = transform.position.y;
		// The offset is measured once. For example, starting at y 5 with the target at 2 keeps
		// this object 3 above the target.
		initdiff = initheight-target.transform.position.y;
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if(target.activeSelf){
			Vector3 pos = transform.position;
			pos.y = target.transform.position.y+initdiff;
			transform.position = pos;
		}
		else{
			Vector3 pos = transform.position;
			pos.y = initheight;
			transform.position = pos;
		}
	}
}
