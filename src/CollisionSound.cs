/*
 * Plays a hit sound at the other object's position, using the second source when that object's
 * name contains "poo". Nothing plays in the first second after level load or when any contact
 * point lies inside the water collider's bounds.
 */
using UnityEngine;

public class CollisionSound : MonoBehaviour {

    public AudioSource hitSource;
    public AudioSource poopHitSource;

    /// <summary>
    /// Static, so the gap between sounds is shared by every instance, not kept per object.
    /// </summary>
    private static float timeSinceLast = 0;

    public Collider waterCube;

    void OnCollisionEnter(Collision collision)
    {
        if (collision != null && hitSource != null && poopHitSource != null)
        {
            // Example: after a sound at 5.00 s, the next can play from 5.10 s.
            if(Time.timeSinceLevelLoad > 1.0f && timeSinceLast + 0.1f <= Time.time)
            {

                foreach(ContactPoint point in collision.contacts) {
                    if(waterCube.bounds.Contains(point.point)) {
                        return;
                    }
                }

                if (collision.transform.name.Contains("poo"))
                {
                    poopHitSource.transform.position = collision.transform.position;
                    poopHitSource.Play();

                    timeSinceLast = Time.time;
                }
                else
                {
                    hitSource.transform.position = collision.transform.position;
                    hitSource.Play();

                    timeSinceLast = Time.time;
                }
            }
        }
    }
}
