/*
 * Reacts to objects entering this trigger, by name. A seed shows the flower, a poop the large
 * rainbow, and any other poo the small rainbow, each with its own sound. Then it destroys the
 * object.
 */
using UnityEngine;

public class ToiletTrigger : MonoBehaviour {
	public AudioClip rainbow1Clip,rainbow2Clip,lotusToiletClip;
	public AudioSource aSource;
	public GameObject rainbow;
	public GameObject smallRainbow;
	public GameObject flower;

	void OnTriggerEnter(Collider other) {
		if(other.name.Contains("seed")){
			aSource.PlayOneShot(lotusToiletClip);
			// All three effects are hidden first, so only the one turned on below stays visible.
			smallRainbow.SetActive(false);
			flower.SetActive(false);
			rainbow.SetActive(false);
			flower.SetActive(true);
			Destroy(other.gameObject);
		}
		else if(other.name.Contains("poop")){
			aSource.PlayOneShot(rainbow1Clip);
			smallRainbow.SetActive(false);
			flower.SetActive(false);
			rainbow.SetActive(false);
			rainbow.SetActive(true);
			Destroy(other.gameObject);
		}
		else if(other.name.Contains("poo")){
			aSource.PlayOneShot(rainbow2Clip);
			smallRainbow.SetActive(false);
			flower.SetActive(false);
			rainbow.SetActive(false);
			smallRainbow.SetActive(true);
			Destroy(other.gameObject);
		}
	}
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
