/*
 * Runs the title screen. Escape quits. A click after the first 0.1 s shakes the text and plays the
 * door sound, then loads MainScene half a second later.
 */
using UnityEngine;

public class StartScript : MonoBehaviour {
	public AudioSource doorClip;
	public GameObject text;
	public float shakeamount = 10;
	// Use this for initialization
	void Start () {
	
	}
	
	public void BEGIN () {
		Application.LoadLevel("MainScene");
	}

	// Update is called once per frame
	void Update () {
		if(Input.GetKey(KeyCode.Escape)){
			Application.Quit();
		}

		// Clicks in the first 0.1 s after the level loads are ignored.
		if(Input.GetMouseButtonDown(0) && Time.timeSinceLevelLoad > 0.1f){
			iTween.ShakePosition(text,Vector3.one*shakeamount,0.5f);
			Invoke("BEGIN",0.5f);
			doorClip.Play();
		}
	}
}
