/*
 * A hit from layer 12, 13 or 14 replaces this glob with a copy of the hitter, keeping its rotation
 * and world scale.
 */
using UnityEngine;

public class GreenGlob : MonoBehaviour {

    public AudioClip globClip;

    void OnCollisionEnter(Collision collision)
    {
        GameObject g = collision.gameObject;

        if (g.layer == 12 || g.layer == 13 || g.layer == 14)
        {

            GameObject newObj = Object.Instantiate(g);
            // Instantiate appends "(Clone)" to the name, so restoring it keeps exact name checks
            // matching the copy.
            newObj.name = g.name;
            newObj.transform.position = this.transform.position;
            newObj.transform.rotation = g.transform.rotation;
            newObj.transform.localScale = g.transform.lossyScale;

            Destroy(this.gameObject);
            AudioSource.PlayClipAtPoint(globClip, collision.contacts[0].point);
        }
    }
}
