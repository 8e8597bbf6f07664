/*
 * Plays a sound at the contact and pulls a struck dynamic body toward the spawn point with an
 * impulse, then disables the harpoon. Static objects, two named parts and rigidbody-less colliders
 * are skipped.
 */
using UnityEngine;

public class HarpoonRB : MonoBehaviour
{
    public GameObject harpoonSpawnPoint;
    public float force = 500.0f;
    public bool ignore;
    public AudioSource soundSource;

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.isStatic || ignore) return;

        string name = collision.collider.name;
        if (name == "harpoon_bottle" || name == "Cylinder_009") return;
            
        if (collision.rigidbody == null) return; //collider does not have a rigidbody excluding static objects

        soundSource.transform.position = collision.contacts[0].point;
        soundSource.Play();

        Vector3 dir = this.transform.position - harpoonSpawnPoint.transform.position;
        dir.Normalize();

        // Example: harpoon at (0,0,5), spawn at origin and force 500 give an impulse of
        // (0,0,-500).
        collision.rigidbody.AddForce(-dir * force, ForceMode.Impulse);

        this.gameObject.SetActive(false);
        this.ignore = true;
    }
    void Start()
    {
      
    }

    void Update()
    {

    }
}
