/*
 * For 40 seconds after each enable, shows all four mirrors between 35 and 10 seconds left,
 * otherwise one at a time; all hide at zero.
 */
using UnityEngine;

public class MirrorBorderScript : MonoBehaviour {

    public float time;

    public GameObject[] mirrors;
    public float rotatespeed = 10.0f;

    void OnEnable()
    {
        time = 40.0f;
    }
    
    void Update()
    {
        time -= Time.deltaTime;
        if (time <= 0.0f) time = 0.0f;

        bool blink = (time > 35.0f || time < 10.0f);
        // At time 38.25 and speed 10, floor(382.5) % 4 shows mirror 2.
        int showid = Mathf.FloorToInt(time * rotatespeed) % 4;

        for (int i = 0; i < 4; i++)
        {
            bool Active = (time > 0) && (i == showid || !blink);
            mirrors[i].SetActive(Active);
        }
    }
}
