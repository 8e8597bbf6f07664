using UnityEngine;

public class MoveAbout : MonoBehaviour {
    
    private Vector3 startpos;
    public Vector3 dir = Vector3.up;
    public float phase;
    public float amount = 1;
    public float speed = 60.0f;

	// Use this for initialization
	void Start () {
        // Offsets are relative to the start position, so the object bobs around where it was
        // placed.
        startpos = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
        // Time.time is in seconds, so speed is radians per second; phase shifts objects out of
        // step.
        transform.localPosition = startpos + dir * amount * Mathf.Sin(Time.time * speed + phase);
	}
}
