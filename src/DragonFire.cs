/*
 * Starts or stops every particle system in the Inspector-assigned array together, giving one
 * switch for a fire effect built from several systems.
 */
using UnityEngine;

public class DragonFire : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem[] particleSystems;

    // Use this for initialization
    void Start()
    {

    }

    public void StartFire()
    {
        for (int i = 0; i < particleSystems.Length; i++)
        {
            particleSystems[i].Play();
        }
    }

    public void FinishFire()
    {
        for (int i = 0; i < particleSystems.Length; i++)
        {
            particleSystems[i].Stop();
        }
    }

}
