/*
 * On its first hit by a "pineapple_ring" object, plays the clip, shows the ring and gilds it when
 * the object is tagged GOLD or midas mode is on. It then destroys the object, this collider and
 * this component, so it fires once.
 */
using UnityEngine;

public class PineappleRing : MonoBehaviour {

    public AudioClip hitClip;
    public CameraScript cs;
    public GameObject ring;

    bool activated = false;

    void OnCollisionEnter(Collision collision)
    {
        if (activated) return;
        if (collision.transform.name.StartsWith("pineapple_ring"))
        {
            activated = true;
            AudioSource.PlayClipAtPoint(hitClip, collision.contacts[0].point);
            ring.SetActive(true);
            // The GOLD tag or midas mode alone is enough for gilding.
            if (collision.transform.tag == "GOLD" || cs.midasMode) cs.SetGold(ring);
            Object.Destroy(collision.gameObject);
            Object.Destroy(this.GetComponent<Collider>());
            Object.Destroy(this);
        }
    }
}
