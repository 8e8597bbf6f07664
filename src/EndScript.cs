using UnityEngine;

public class EndScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Escape always returns to the title screen from here.
        if (Input.GetKeyDown(KeyCode.Escape)) Application.LoadLevel("TitleScene");
	}
}
