using UnityEngine;

/// <summary>
/// Removes this object after Duration seconds, which should cover the particle lifetime.
/// </summary>
public class ParticleAutoDestroy : MonoBehaviour
{

    public float Duration = 0.5f;

    // Use this for initialization
    void Start()
    {
        // The timer starts at Start, not when the particles finish.
        Destroy(gameObject, Duration);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
