/*
 * Moves a crowd character that wanders between waypoints until SetMaster assigns it a master, and
 * then chases that master with a NavMeshAgent. FixedUpdate chooses the target and speed each
 * physics step and stores the target in myDestination. UpdateDestination passes it to the agent
 * eight times a second. Awake schedules ReadyUp after a short random delay, and SetMaster ignores
 * calls until Ready is set. Once time runs out, the agent stops and the walk animation is set to
 * zero.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Follower : MonoBehaviour
{
  //  Master object to follow
  public GameObject Master;
  [SerializeField] private GameObject avatar;
  [SerializeField] private GameObject exclamation;
  [SerializeField] private float walkSpeed = 0.75f;
  [SerializeField] private float runSpeed = 2f;

  private float startY;
  private Animator animator;
  private Vector3 nextWaypoint;
  /// <summary>
  /// False until ReadyUp runs; SetMaster does nothing before then.
  /// </summary>
  public bool Ready;
  private GameManager gameManager;

  private float desiredDistance;

  private UnityEngine.AI.NavMeshAgent agent;
  private Vector3 myDestination;
  private AudioSource audioSource;

  // Use this for initialization
  private void Awake()
  {
    gameManager = GameObject.Find("Game Manager").GetComponent<GameManager>();

    audioSource = GetComponent<AudioSource>();

    startY = transform.position.y;
    animator = avatar.GetComponent<Animator>();

    // Picking a waypoint here needs at least three objects tagged Waypoint in the scene.
    FindNextWaypoint();

    exclamation.SetActive(false);

    // The delay is random, between 0.5 and 0.825 seconds.
    Invoke("ReadyUp", Random.Range(0.5f, 0.825f));
  }

  private void Start()
  {
    agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
    agent.speed = walkSpeed;

    // Each follower gets a slightly different uniform scale, between 0.75 and 0.85.
    float size = Random.Range(0.75f, 0.85f);
    avatar.transform.localScale = new Vector3(size, size, size);

    //  Every 0.125 seconds, update destination
    InvokeRepeating("UpdateDestination", 0.25f, 0.125f);
  }

  /// <summary>
  /// Skipped while the agent is stopped, so a follower standing next to its master is not handed a
  /// new path.
  /// </summary>
  private void UpdateDestination()
  {
    if (!agent.isStopped)
    {
      agent.SetDestination(myDestination);
    }
  }

  private void FixedUpdate()
  {
    //  If the game's no longer going on...
    if (gameManager.SecondsLeft <= 0)
    {
      animator.SetFloat("Speed", 0f);

      // Stopping the agent is only attempted while the agent component is enabled.
      if (agent.enabled)
      {
        agent.isStopped = true;
      }

      return;
    }

    //  Move towards master
    Vector3 newVelocity = Vector3.zero;
    int canWalk = 0;

    float maxSpeed = 0f;

    Vector3 target = Vector3.zero;

    if (Master != null)
    {
      //  Use Nav mesh

      agent.isStopped = false;

      float distanceToMaster = Vector3.Distance(transform.position, Master.transform.position);

      Vector3 destination = Master.transform.position;

      target = Master.transform.position;

      // Within 2 units of the master, the agent stops, so the follower does not push into it.
      if (distanceToMaster < 2f)
      {
        agent.isStopped = true;
      }

      maxSpeed = Master.GetComponent<Runner>().Speed;

      // More than 5 units behind, the follower moves at double its master's speed. For example,
      // master Speed 4 gives agent speed 8.
      if (distanceToMaster > 5f)
      {
        maxSpeed *= 2f;
      }

      agent.speed = maxSpeed;

      float speedModifier = Master.GetComponent<Runner>().SpeedModifier;

      // The animation copies the master's speed modifier. If the master has nearly stopped but the
      // follower is still over 1.5 units away, full speed is used so the follower does not slide.
      if (speedModifier < 0.1f && distanceToMaster > 1.5f)
      {
        speedModifier = 1f;
      }

      animator.SetFloat("Speed", speedModifier);

      transform.LookAt(new Vector3(target.x, transform.position.y, target.z));

      myDestination = destination;
    }
    else
    {
      float distanceToWaypoint = Vector3.Distance(transform.position, nextWaypoint);

      // A new waypoint is picked when the current one is within 5 units or more than 50 units
      // away.
      if (distanceToWaypoint < 5f || distanceToWaypoint > 50f)
      {
        FindNextWaypoint();
      }

      newVelocity = (nextWaypoint - transform.position).normalized;
      target = nextWaypoint;
      maxSpeed = walkSpeed;
      animator.SetFloat("Speed", 0.2f);

      myDestination = nextWaypoint;
    }

    if (canWalk != 0)
    {
      GetComponent<Rigidbody>().MovePosition(transform.position + newVelocity * maxSpeed * Time.deltaTime);
      transform.position = new Vector3(transform.position.x, startY, transform.position.z);
    }
  }

  private void ReadyUp()
  {
    Ready = true;
  }

  //  Makes this follower follow a given player
  public void SetMaster(GameObject master, bool playAudio)
  {
    //  Make sure it's ready for action
    if (!Ready)
    {
      // Calls are ignored until ReadyUp has run.
      return;
    }

    Master = master;

    //  Set exclamation to the master's team colour
    exclamation.GetComponent<Renderer>().material.color = master.GetComponent<Runner>().TeamColour;

    ShowExclamation();

    //  Change tag
    gameObject.tag = "Follower";

    //  Calculatee desired distance
    desiredDistance = Vector3.Distance(transform.position, master.transform.position) / 4f;

    if (playAudio)
    {
      // A random pitch between 1 and 1.5 varies the sound for each claimed follower.
      audioSource.pitch = Random.Range(1f, 1.5f);
      audioSource.Play();
    }
  }

  /// <summary>
  /// Cancelling the pending hide restarts the one-second timer, so repeated calls keep the mark
  /// visible.
  /// </summary>
  private void ShowExclamation()
  {
    CancelInvoke("HideExclamation");
    exclamation.SetActive(true);
    Invoke("HideExclamation", 1f);
  }

  private void HideExclamation()
  {
    exclamation.SetActive(false);
  }

  /// <summary>
  /// Sorts waypoints by distance and takes the third nearest, index 2, so at least three waypoints
  /// must exist.
  /// </summary>
  private void FindNextWaypoint()
  {
    List<GameObject> possibleTargets = new List<GameObject>(GameObject.FindGameObjectsWithTag("Waypoint"));
    possibleTargets = possibleTargets.OrderBy(x => Vector3.Distance(transform.position, x.transform.position)).ToList();

    nextWaypoint = possibleTargets[2].transform.position;
  }
}
