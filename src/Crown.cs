/*
 * Fills this crown slot when a pineapple or poo object hits it, showing the matching model,
 * destroying the object and playing its clip. Once every listed slot is activated, the GameOver
 * scene loads.
 */
using UnityEngine;
using System.Linq;

public class Crown : MonoBehaviour {

    public GameObject crown;
    public GameObject pooCrown;

    bool activated;

    public AudioClip crownClipPA;
    public AudioClip crownClipPO;

    /// <summary>
    /// The All check reads only these slots' activated flags, so an empty array ends the game on
    /// the first fill.
    /// </summary>
    public Crown[] crowns;

    void OnCollisionEnter(Collision col)
    {
        // A slot fills once; after either model shows, later hits are ignored.
        if (crown.activeSelf || pooCrown.activeSelf) return;
        if (col.gameObject.name.Contains("pineapple"))
        {
            crown.SetActive(true);
            Destroy(col.gameObject);
            activated = true;
            AudioSource.PlayClipAtPoint(crownClipPA, this.transform.position);
            if (crowns.All(c => c.activated))
            {
                Application.LoadLevel("GameOver");
            }
        }
        else if (col.gameObject.name.Contains("poo"))
        {
            pooCrown.SetActive(true);
            Destroy(col.gameObject);
            activated = true;
            AudioSource.PlayClipAtPoint(crownClipPO, this.transform.position);
            if (crowns.All(c => c.activated))
            {
                Application.LoadLevel("GameOver");
            }
        }
    }
}
