using UnityEngine;

/// <summary>
/// Holds the shower surprise bottle's two particle systems: fish while the bottle is in the water,
/// spiders out of it. CameraScript switches between them.
/// </summary>
public class Buoyancy : MonoBehaviour {

    public ParticleSystem shower_surprise_fish;
    public ParticleSystem shower_surprise_spiders;
}
