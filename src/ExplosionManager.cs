/*
 * Holds the explosion prefabs and sounds shared by other objects, along with the fire prefab and
 * looping fire clip that Destructible uses.
 */
using UnityEngine;

public class ExplosionManager : MonoBehaviour
{
    [SerializeField]
    private GameObject[] explosionParticles;

    [SerializeField]
    private AudioClip[] explosionSounds;
    /// <summary>
    /// Each read returns a newly chosen random clip.
    /// </summary>
    public AudioClip ExplosionSound { get { return explosionSounds[Random.Range(0, explosionSounds.Length)]; } }

    public GameObject fire;
    public AudioClip audioFire;

    // Use this for initialization
    void Start()
    {
    }

    public void MakeExplosion(Vector3 position)
    {
        // Integer Random.Range excludes its upper bound, so only valid indices are picked.
        int requestedNumber = Random.Range(0, explosionParticles.Length);
        MakeExplosion(position, requestedNumber);
    }

    public void MakeExplosion(Vector3 position, int explosionNumber)
    {
        Instantiate(explosionParticles[explosionNumber], position, Quaternion.identity);
    }
}
