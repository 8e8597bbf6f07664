using UnityEngine;

/// <summary>
/// Sits on every bottle; CameraScript reads it when the bottle is right-clicked to open it and run
/// its effect.
/// </summary>
public class BottleStuff : MonoBehaviour {

    public ParticleSystem particles;
    public int count;
    public bool open;

    public GameObject opening;
    public GameObject initTarget;
    public GameObject initTarget_zoomed;
    public GameObject harpoonStartPos;
    public GameObject audio;

    // A screw cap is flung off the first time; hinged bottles toggle between their two lids.
    public GameObject cap;
    public GameObject lidOpen;
    public GameObject lidClosed;
}
