using UnityEngine;

public class RotateAbout : MonoBehaviour {

    public Vector3 dir = Vector3.up;
    public float amount = 60;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Multiplying by the incremental rotation spins about the local axis at amount degrees per
        // second, independent of frame rate.
        transform.localRotation *= Quaternion.AngleAxis(amount * Time.deltaTime, dir);
	}
}
