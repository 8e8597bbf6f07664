/*
 * Hides its object timeOut seconds after each enable, restarting the countdown on every enable.
 */
using UnityEngine;

public class HairScale : MonoBehaviour {

    public float time;
    public GameObject eyeballs;
    public float scaleDuration = 1.0f;
    public Vector3 startScale = Vector3.one;
    public Vector3 endScale = Vector3.one * 2.0f;
    public float timeOut = 20.0f;

    void OnEnable()
    {
        time = timeOut;
    }
    
    void Update()
    {
        // With timeOut at zero or below, the object never hides itself.
        if (time > 0)
        {
            time -= Time.deltaTime;
            if (time <= 0.0f)
            {
                time = 0.0f;
                this.gameObject.SetActive(false);
            }
        }
    }
}
