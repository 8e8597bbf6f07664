/*
 * When the stopper or hairball enters this trigger, it is frozen, parented to the hole at a fixed
 * offset and angle, the camera script's plugged or blocked flag is set and the plug sound plays.
 * Once either flag is set, later entries are ignored, so only the first object seats.
 */
using UnityEngine;

public class PlugHoleTrigger : MonoBehaviour {

    

    public CameraScript camerascript;
    public AudioClip plugSound;

	// Use this for initialization
	void Start () {

    }
	
	// Update is called once per frame
	void Update () {

    }

    void OnTriggerEnter(Collider other)
    {
        if (camerascript.blocked || camerascript.plugged) return;
        if (other.name == "plughole_stopper")
        {
            // A kinematic body is not moved by physics, so it stays at the local pose set below.
            other.GetComponent<Rigidbody>().isKinematic = true;
            other.transform.parent = transform;
            other.transform.localPosition = new Vector3(0,0.135f,0);
            other.transform.localEulerAngles = new Vector3(-90, 0, 0);
            camerascript.plugged = true;
            AudioSource.PlayClipAtPoint(plugSound,transform.position);
        }
        if (other.name == "hairball")
        {
            other.GetComponent<Rigidbody>().isKinematic = true;
            other.transform.parent = transform;
            other.transform.localPosition = new Vector3(0, 0.135f, 0);
            other.transform.localEulerAngles = new Vector3(-90, 0, 0);
            camerascript.blocked = true;
            AudioSource.PlayClipAtPoint(plugSound, transform.position);
        }
    }
}
