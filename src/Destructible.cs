/*
 * Tracks health for a breakable object, sets it alight at a health threshold and blows it up at
 * zero. TakeDamage records the attacker and, on a lethal hit, schedules BlowUp. BlowUp credits
 * that last attacker with Points, spawns an explosion and a sound from the shared
 * ExplosionManager, and removes the object either at once or after a four-second collapse.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(AudioSource))]
public class Destructible : MonoBehaviour
{

    public float MaxHealth = 100;
    public float Health;
    public float Points = 10;
    public bool Dead;
    
    [SerializeField]
    private bool specificExplosion;
    [SerializeField]
    private int explosionNumber;

    [SerializeField]
    private bool collapse = true;

    [SerializeField]
    private bool catchesFire = true;


    [SerializeField]
    private float fireAt = 50;

    private bool onFire;

    private Dragon lastHit;

    private ExplosionManager explosionManager;

    private AudioSource audioSource;

    void Awake ()
    {
        audioSource = GetComponent<AudioSource>();
        audioSource.playOnAwake = false;
        audioSource.spatialBlend = 0.75f;
    }

    void Start()
    {
        explosionManager = GameObject.Find("Explosion Manager").GetComponent<ExplosionManager>();

        Health = MaxHealth;
        // Rotation and X and Z movement are locked, leaving Y as the only axis the body can move
        // along.
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
    }

	// Update is called once per frame
	void Update () 
    {
		
	}

    public void TakeDamage(float damage, Dragon attacker)
    {
        // Dead blocks any further damage, so a lethal hit schedules BlowUp only once.
        if (Dead)
        {
           return;
        }

        Health -= damage;
        lastHit = attacker;

        if (Health <= 0f)
        {
            Dead = true;
            Health = 0;
            Invoke("BlowUp", 0.75f);
        }
        else if (catchesFire && Health <= fireAt && !onFire)
        {
            // Fire starts on the first hit that leaves health at or below fireAt without killing.
            // With 100 health and fireAt 50, hits of 30 and then 25 leave 70 and then 45, and only
            // the second hit lights it.
            onFire = true;

            GameObject fireClone = Instantiate(explosionManager.fire, transform.position, Quaternion.Euler(new Vector3(-90, 0, 0)));
            fireClone.transform.parent = transform;

            audioSource.clip = explosionManager.audioFire;
            audioSource.loop = true;
            audioSource.Play();

        }
    }

    public void BlowUp()
    {
        Dead = true;

        transform.tag = "Rubble";

        lastHit.GivePoints(Points);

        audioSource.Stop();

        if (specificExplosion)
        {
            explosionManager.MakeExplosion(transform.position, explosionNumber);
        }
        else
        {
            explosionManager.MakeExplosion(transform.position);
        }
        
        audioSource.PlayOneShot(explosionManager.ExplosionSound);

        if (collapse)
        {
            GetComponent<BoxCollider>().enabled = false;
            Invoke("KillMe", 4);
        }
        else
        { 
            KillMe();
        }

    }

    private void KillMe()
    {
        Destroy(gameObject);
    }
}
