/*
 * Drives one dragon runner, steered either by the local player or by a simple routine that seeks
 * destructibles, and handles its attacks and score. Start spawns the avatar model, caches the
 * scene managers and starts a one-second damage tick. Non-controllable dragons also re-pick the
 * nearest destructible every five seconds. Update triggers attacks, refreshes the UI and moves AI
 * dragons, while FixedUpdate sends player input through HandleInput in the saved control scheme.
 * While Attacking is set, Tick damages anything tagged Destructible near killPoint. Most per-frame
 * steps stop once the game manager's SecondsLeft reaches zero.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(AudioFader))]
[RequireComponent(typeof(Rigidbody))]
public class Dragon : Runner
{
  /// <summary>
  /// When true, the dragon reads keyboard, mouse or touch input and drives the score UI; when
  /// false, it walks to destructibles and attacks on its own.
  /// </summary>
  public bool Controllable;
  public ControlMethod Controls;
  public Vector3 CurrentDirection;
  public float CurrentSpeed;
  /// <summary>
  /// Set by Attack or StarFire and cleared only by StopAttack; while true, Tick deals damage,
  /// player movement drops to a quarter speed and the attack button is hidden.
  /// </summary>
  public bool Attacking;
  /// <summary>
  /// Grows through GivePoints; GameManager reads it to rank runners and to save the best score.
  /// </summary>
  public float Score;
  [SerializeField] private GameObject avatar;
  private DragonFire fire;
  /// <summary>
  /// Origin of the damage sphere cast in Tick.
  /// </summary>
  [SerializeField] private Transform killPoint;

  //  Common
  private float animBlendSpeed = 2f;

  //  Non-controllable
  private float attackDistance = 20f;

  //  Sounds
  private SoundManager soundManager;

  //  Controllers
  private GameManager gameManager;
  private UIManager uiManager;
  private AudioSource audio;
  private AudioFader audioFader;
  private Animator animator;
  private Rigidbody myRigidBody;

  //  Control methods
  private Vector2 touchDownPos;

  //  Private
  private float startY;
  /// <summary>
  /// Position of the destructible picked by FindNextWaypoint; it keeps its last value when no
  /// destructibles are left.
  /// </summary>
  private Vector3 nextWaypoint;

  private void Start()
  {
    // The scene must hold objects with exactly these names and components, or Start throws before
    // the dragon is set up.
    gameManager = GameObject.Find("Game Manager").GetComponent<GameManager>();

    //  Spawn new avatar graphics
    //  As this is a prefab, we must respawn it
    if (Controllable)
    {
      // The player's avatar index comes from the saved "Avatar" preference.
      SpawnAvatar(PlayerPrefs.GetInt("Avatar"));
    }
    else
    {
      // The int overload of Random.Range excludes its upper bound, so an AI avatar index runs from
      // 0 to NUM_AVATARS - 1.
      SpawnAvatar(Random.Range(0, UnlockManager.NUM_AVATARS));
    }


    soundManager = GameObject.Find("Sound Manager").GetComponent<SoundManager>();

    uiManager = GameObject.Find("UI Manager").GetComponent<UIManager>();

    audio = GetComponent<AudioSource>();

    audioFader = GetComponent<AudioFader>();

    // startY is recorded before the height is forced to 10 at the end of Start, so it holds the
    // spawn-point height.
    startY = transform.position.y;

    myRigidBody = GetComponent<Rigidbody>();

    //  Every 1 second, deal damage while attacking
    InvokeRepeating("Tick", 1f, 1f);

    //  If non-controllable, find a waypoint
    if (!Controllable)
    {
      FindNextWaypoint();
      // Re-targeting every five seconds lets an AI dragon switch to a closer target or move on
      // after its target is gone.
      InvokeRepeating("FindNextWaypoint", 5f, 5f);
    }
    //  Else, use custom controls
    else
    {
      // The saved int is cast straight to ControlMethod; HandleInput picks its steering branch
      // from it.
      Controls = (ControlMethod)PlayerPrefs.GetInt("ControlMethod");
    }

    transform.position = new Vector3(transform.position.x, 10f, transform.position.z);
  }

  /// <summary>
  /// Loads "Avatars/Avatar" plus the number from Resources, so 3 loads "Avatars/Avatar3". It
  /// parents the model at its LocalSpawn offset and caches its Animator and fire effect. Attack,
  /// StarFire and StopAttack use these, so SpawnAvatar must run first.
  /// </summary>
  public void SpawnAvatar(int avatarNumber)
  {
    GameObject go = Instantiate(Resources.Load("Avatars/Avatar" + avatarNumber) as GameObject);
    go.transform.parent = this.transform;
    go.transform.localPosition = go.GetComponent<AvatarCustomiser>().LocalSpawn;
    avatar = go;
    animator = avatar.GetComponent<Animator>();
    fire = avatar.GetComponent<AvatarCustomiser>().Fire;
  }

  /// <summary>
  /// Runs once a second. Each hit object tagged Destructible takes 25 damage, credited to this
  /// dragon. The sphere has radius 7.5 and is swept 7.5 units along the dragon's local right axis
  /// from killPoint.
  /// </summary>
  private void Tick()
  {
    if (gameManager.SecondsLeft <= 0)
    {
      return;
    }

    //  If we're attacking, damage nearby destructibles
    if (Attacking)
    {
      RaycastHit[] hits = Physics.SphereCastAll(killPoint.position, 7.5f, transform.right, 7.5f);

      foreach (RaycastHit hit in hits)
      {
        if (hit.transform.gameObject.tag == "Destructible")
        {
          hit.transform.gameObject.GetComponent<Destructible>().TakeDamage(25f, this);
        }
      }
    }
  }

  private void Update()
  {
    if (gameManager.SecondsLeft <= 0)
    {
      return;
    }

    //  Handle controllable behaviour
    if (Controllable)
    {
      //  If the player presses the attack button
      if (Input.GetKeyDown(KeyCode.Space))
      {
        Attack();
      }

      // The score and place labels are refreshed every frame for the player only.
      uiManager.UpdateScore(Score);

      uiManager.UpdatePlace();

      // The attack button is switched only when its state differs, so it is hidden while attacking
      // and shown otherwise.
      if (Attacking && uiManager.ButtonAttack.activeSelf)
      {
        uiManager.ButtonAttack.SetActive(false);
      }
      else if (!Attacking && !uiManager.ButtonAttack.activeSelf)
      {
        uiManager.ButtonAttack.SetActive(true);
      }
    }
    //  Handle non-controllable behaviour
    else
    {
      float distanceToTarget = Vector3.Distance(transform.position, nextWaypoint);

      // Eases the modifier toward 1. At 60 fps the step is about 2/60 ≈ 0.033, so a modifier at 0
      // reaches about 0.033 after one frame.
      SpeedModifier = Mathf.Lerp(SpeedModifier, 1f, Time.deltaTime * animBlendSpeed);
      CurrentSpeed = Speed * SpeedModifier;

      CurrentDirection = (nextWaypoint - transform.position).normalized;

      transform.LookAt(new Vector3(nextWaypoint.x, transform.position.y, nextWaypoint.z));

      // The dragon moves only while 20 or more units from its waypoint. Closer than that, it stops
      // and starts one attack.
      if (distanceToTarget >= attackDistance)
      {
        GetComponent<Rigidbody>().MovePosition(transform.position + CurrentDirection * CurrentSpeed * Time.deltaTime);
      }
      //  Else, charge!
      else
      {
        if (!Attacking)
        {
          Attack();
        }
      }
    }

    //  Common behaviour

    if (Attacking && !audio.isPlaying)
    {
      // The attack sound fades in whenever an attack is running and the source has gone quiet.
      audioFader.Play();
    }
  }

  /// <summary>
  /// After time runs out, every physics step zeroes velocity and stops audio, so the dragon cannot
  /// drift after the round.
  /// </summary>
  private void FixedUpdate()
  {
    //  If the game's no longer going on...
    if (gameManager.SecondsLeft <= 0)
    {
      myRigidBody.velocity = Vector3.zero;
      audio.Stop();
      return;
    }

    //  Handle input
    if (Controllable)
    {
      HandleInput();
    }
  }

  /// <summary>
  /// Called from FixedUpdate, so Time.deltaTime here is the fixed step. Each scheme eases
  /// SpeedModifier toward 1 while moving; with no input it decays toward 0 and velocities are
  /// cleared.
  /// </summary>
  private void HandleInput()
  {
    //  If the game's not running...
    if (GameManager.Paused || gameManager.SecondsLeft <= 0)
    {
      myRigidBody.velocity = Vector3.zero;
      audio.Stop();
      return;
    }

    Vector3 input = new Vector3(Input.GetAxisRaw("Horizontal"), 0f, Input.GetAxisRaw("Vertical"));
    input.Normalize();

    // Speed is quartered while attacking. For example, Speed 8 with SpeedModifier 1 moves at 2
    // units per second.
    float attackModifier = Attacking ? 0.25f : 1f;

    if (Controls == ControlMethod.FOLLOW && Input.GetMouseButton(0))
    {
      //  Cast a ray out from the camera
      int layerMask = LayerMask.GetMask("Environment");
      // The mask is inverted, so the ray hits every layer except Environment.
      layerMask = ~layerMask;

      // Presses in the top quarter of the screen are ignored. With a height of 1080, a y above 810
      // is skipped, since screen y starts at the bottom.
      Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
      RaycastHit hit;

      //  If we've not tapped on the UI and there's an object
      if (Input.mousePosition.y <= Screen.height - (Screen.height / 4) && Physics.Raycast(ray, out hit, 1000f, layerMask))
      {
        SpeedModifier = Mathf.Lerp(SpeedModifier, 1f, Time.deltaTime * animBlendSpeed);
        CurrentSpeed = Speed * SpeedModifier * attackModifier;

        Vector3 destination = hit.point;
        CurrentDirection = destination - transform.position;
        CurrentDirection = CurrentDirection.normalized;
        // Height is dropped after normalising, so movement stays on the ground plane.
        CurrentDirection.y = 0f;

        myRigidBody.MovePosition(transform.position + CurrentDirection * CurrentSpeed * Time.deltaTime);

        transform.LookAt(new Vector3(destination.x, transform.position.y, destination.z));
      }
    }
    else if (Controls == ControlMethod.KEYS && input.normalized != Vector3.zero)
    {
      // Input was normalised above, so diagonal key presses are not faster than straight ones.
      CurrentDirection = input;

      SpeedModifier = Mathf.Lerp(SpeedModifier, 1f, Time.deltaTime * animBlendSpeed);
      CurrentSpeed = Speed * SpeedModifier * attackModifier;

      myRigidBody.MovePosition(transform.position + CurrentDirection * CurrentSpeed * Time.deltaTime);

      transform.rotation = Quaternion.LookRotation(CurrentDirection);
    }
    else
    {
      //  Use touch swipe
      if (Controls == ControlMethod.TOUCH && Input.touchCount > 0)
      {
        //  Get first full touch on ground
        Touch touch = Input.touches[0];

        //  If this is not part of the top UI
        if (touch.position.y <= Screen.height - (Screen.height / 4))
        {

          //  If this is the first touch, store the position
          if (touch.phase == TouchPhase.Began)
          {
            // The press point is stored when a touch begins. Later phases steer along the
            // direction from that point, so the swipe works like a virtual joystick.
            touchDownPos = touch.position;
          }
          //  Else, calculate direction
          else
          {
            Vector2 direction = (touch.position - touchDownPos).normalized;
            // Screen x and y map onto world x and z.
            CurrentDirection = new Vector3(direction.x, 0f, direction.y);

            SpeedModifier = Mathf.Lerp(SpeedModifier, 1f, Time.deltaTime * animBlendSpeed);
            CurrentSpeed = Speed * SpeedModifier * attackModifier;

            myRigidBody.MovePosition(transform.position + CurrentDirection * CurrentSpeed * Time.deltaTime);

            transform.rotation = Quaternion.LookRotation(CurrentDirection);
          }
        }
      }
      else
      {
        // With no usable input, the modifier decays at twice the blend rate and all rigidbody
        // motion is cleared.
        SpeedModifier = Mathf.Lerp(SpeedModifier, 0f, Time.deltaTime * (animBlendSpeed * 2f));

        myRigidBody.velocity = Vector3.zero;
        myRigidBody.angularVelocity = Vector3.zero;
      }
    }
  }

  /// <summary>
  /// Lets one control both start and stop an attack.
  /// </summary>
  public void ToggleAttack()
  {
    if (Attacking)
    {
      StopAttack();
    }
    else
    {
      Attack();
    }
  }

  /// <summary>
  /// Does nothing after time is up or while already attacking, so repeated presses do not re-fire
  /// the animation trigger.
  /// </summary>
  public void Attack()
  {
    if (gameManager.SecondsLeft <= 0)
    {
      return;
    }

    if (Attacking)
    {
      return;
    }

    Attacking = true;

    animator.SetTrigger("attack");
  }

  /// <summary>
  /// Starts the fire effect and marks the dragon as attacking.
  /// </summary>
  public void StarFire()
  {
    fire.StartFire();
    Attacking = true;
  }

  /// <summary>
  /// Resets the animation, fire effect, flag and sound together, so none of them is left running.
  /// </summary>
  public void StopAttack()
  {
    animator.SetTrigger("stopattack");
    fire.FinishFire();
    Attacking = false;

    audioFader.Stop();
  }

  /// <summary>
  /// Sorts every object tagged Destructible by distance and takes the nearest. With none in the
  /// scene, the previous waypoint stays.
  /// </summary>
  private void FindNextWaypoint()
  {
    GameObject[] destructibles = GameObject.FindGameObjectsWithTag("Destructible");

    if (destructibles.Length == 0)
    {
      return;
    }

    List<GameObject> possibleTargets = new List<GameObject>(destructibles);
    possibleTargets = possibleTargets.OrderBy(x => Vector3.Distance(transform.position, x.transform.position)).ToList();

    nextWaypoint = possibleTargets[0].transform.position;
  }

  /// <summary>
  /// AI dragons get a third of the points. For example, 100 points adds 100 to the player but 33 to
  /// an AI. Each award also re-targets, because the damaged object may be gone.
  /// </summary>
  public void GivePoints(float points)
  {
    //  If a Controllable dragon, give full points
    if (Controllable)
    {
      Score += points;
    }
    //  Else, give less points
    else
    {
      Score += (points * 0.33f);
    }

    FindNextWaypoint();
  }
}
