/*
 * Runs one timed round: it places runners, dresses them, counts down the clock, feeds followers
 * into the level and records results. Awake places the player and every other runner on separate
 * spawn points. Start then assigns colours, hats and decorations, sets a 120-second clock and
 * starts two repeating timers. SpawnFollowers queues up to ten positions every five seconds, and
 * HandleSpawnQueue creates one follower from the queue every eighth of a second. When the clock
 * reaches zero, TimeUp pauses the game, saves best, total and average scores and shows results
 * with the player's place.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameManager : MonoBehaviour
{
  /// <summary>
  /// Static so any script can check it; set by TimeUp and the menu methods.
  /// </summary>
  public static bool Paused;
  [SerializeField] private GameObject followerPrefab;
  /// <summary>
  /// Dragons and followers read this and stop acting once it is zero or less.
  /// </summary>
  public int SecondsLeft;
  private UIManager uiManager;
  /// <summary>
  /// Upper limit on objects tagged Walker, checked by SpawnFollowers.
  /// </summary>
  public int MaxFollowers = 26;
  public Shader AlphaShader;
  private UnlockManager unlockManager;
  private Dragon player;

  /// <summary>
  /// Positions waiting to be spawned, filled in batches and drained one at a time.
  /// </summary>
  private Queue<Vector3> spawnQueue = new Queue<Vector3>();

  //  On awake, spawn players randomly in the level
  private void Awake()
  {
    // Runner positions are set in Awake, ahead of this manager's own Start.
    SpawnRunners();
  }

  //  On Start, start spawning followers
  private void Start()
  {
    unlockManager = GameObject.Find("Unlock Manager").GetComponent<UnlockManager>();
    AssignTeamColours();
    AssignModelColours();
    AssignHats();
    AssignDecorations();
    uiManager = GameObject.Find("UI Manager").GetComponent<UIManager>();
    player = GameObject.Find("Player").GetComponent<Dragon>();

    InvokeRepeating("SpawnFollowers", 1f, 5f);
    // Starting a tenth of a second after the first SpawnFollowers call means the first batch is
    // already queued when draining begins.
    InvokeRepeating("HandleSpawnQueue", 1.1f, 0.125f);

    SecondsLeft = 120;

    uiManager.SetTimeLeft(SecondsLeft);

    // Tick reschedules itself each second instead of repeating, so the countdown ends on its own
    // at zero.
    Invoke("Tick", 1f);

    Paused = false;
  }

  //  Spawn Runners at random locations
  private void SpawnRunners()
  {
    List<GameObject> playerSpawns = new List<GameObject>(GameObject.FindGameObjectsWithTag("SpawnPointPlayer"));

    // The int Random.Range upper bound is exclusive, so Count lets any spawn point be picked;
    // each chosen point is removed so no two runners share one.
    GameObject spawnPoint = playerSpawns[Random.Range(0, playerSpawns.Count)];
    GameObject.Find("Player").transform.position = spawnPoint.transform.position;
    playerSpawns.Remove(spawnPoint);

    // Each other runner takes one remaining spawn point, so there must be at least as many player
    // spawn points as runners.
    List<GameObject> runners = new List<GameObject>(GameObject.FindGameObjectsWithTag("Runner"));
    runners.Remove(GameObject.Find("Player"));

    foreach (GameObject runner in runners)
    {
      spawnPoint = playerSpawns[Random.Range(0, playerSpawns.Count)];
      runner.transform.position = spawnPoint.transform.position;
      playerSpawns.Remove(spawnPoint);
    }
  }

  private void AssignTeamColours()
  {
    // These are copies, so removing used colours leaves the unlock manager's arrays unchanged.
    List<Color> availableColours = new List<Color>(unlockManager.TeamColours);
    List<Color> availableWools = new List<Color>(unlockManager.WoolColours);
    List<Color> availableHeads = new List<Color>(unlockManager.HeadAndFeetColours);

    //  Give the player their colour
    Color playerColour = availableColours[PlayerPrefs.GetInt("Team Colour")];
    // The saved values are indexes into the unlock manager's colour arrays.
    Color playerWool = availableWools[PlayerPrefs.GetInt("Wool Colour")];
    Color playerHead = availableHeads[PlayerPrefs.GetInt("Head Colour")];

    Runner player = GameObject.Find("Player").GetComponent<Runner>();
    player.SetTeamColour(playerColour);
    player.SetWoolColour(playerWool);
    player.SetHeadColour(playerHead);

    // Only the team colour is removed from the pool, so no AI runner shares the player's team
    // colour.
    availableColours.Remove(playerColour);

    //  Give the rest of the runners a random colour
    foreach (GameObject runner in GameObject.FindGameObjectsWithTag("Runner"))
    {
      if (runner.name == "Player")
      {
        continue;
      }

      Color thisColour = availableColours[Random.Range(0, availableColours.Count)];
      runner.GetComponent<Runner>().SetTeamColour(thisColour);
      availableColours.Remove(thisColour);
    }
  }

  /// <summary>
  /// Each AI runner has a one-in-four chance of a random wool and head colour; colours may repeat
  /// between runners.
  /// </summary>
  private void AssignModelColours()
  {
    GameObject[] runners = GameObject.FindGameObjectsWithTag("Runner");

    List<Color> availableColours = new List<Color>(unlockManager.TeamColours);
    List<Color> availableWools = new List<Color>(unlockManager.WoolColours);

    foreach (GameObject runner in runners)
    {
      if (runner.name == "Player")
      {
        continue;
      }

      // The float Random.Range lies between 0 and 1, so values below 0.75 skip about three runners
      // in four.
      if (Random.Range(0f, 1f) < 0.75f)
      {
        continue;
      }

      Color colour = unlockManager.WoolColours[Random.Range(0, unlockManager.WoolColours.Length)];
      Color head = unlockManager.HeadAndFeetColours[Random.Range(0, unlockManager.HeadAndFeetColours.Length)];

      runner.GetComponent<Runner>().SetWoolColour(colour);
      runner.GetComponent<Runner>().SetHeadColour(head);
    }
  }

  private void AssignHats()
  {
    Hat playerHat = (Hat)PlayerPrefs.GetInt("Hat");
    GameObject.Find("Player").GetComponent<Runner>().SetHat(playerHat);

    int numHats = 14;

    foreach (GameObject runner in GameObject.FindGameObjectsWithTag("Runner"))
    {
      if (runner.name == "Player")
      {
        continue;
      }

      if (Random.Range(0f, 1f) < 0.75f)
      {
        continue;
      }

      // The int range excludes 14, so AI hats are values 1 to 13 and value 0 is never picked.
      Hat assignedHat = (Hat)Random.Range(1, numHats);
      runner.GetComponent<Runner>().SetHat(assignedHat);
    }
  }

  private void AssignDecorations()
  {
    Decoration playerDecoration = (Decoration)PlayerPrefs.GetInt("Hat");
    GameObject.Find("Player").GetComponent<Runner>().SetDecoration(playerDecoration);

    int numDecorations = 11;

    foreach (GameObject runner in GameObject.FindGameObjectsWithTag("Runner"))
    {
      if (runner.name == "Player")
      {
        continue;
      }

      if (Random.Range(0f, 1f) < 0.75f)
      {
        continue;
      }

      // AI decorations are values 1 to 10, because the upper bound of 11 is excluded.
      Decoration assignedDecoration = (Decoration)Random.Range(1, numDecorations);
      runner.GetComponent<Runner>().SetDecoration(assignedDecoration);
    }
  }

  private void Update()
  {
    //  Debug
    if (Input.GetKeyDown(KeyCode.Q) && SecondsLeft > 0)
    {
      // Cancelling the pending Tick keeps the countdown from running again after the forced end.
      CancelInvoke("Tick");
      SecondsLeft = 0;
      TimeUp();
    }

    //  Handle menu
    if (Input.GetKeyDown(KeyCode.Escape))
    {
      ToggleMenu();
    }
  }

  private void Tick()
  {
    // The UI gets the new value on every call, including the final 0 after TimeUp.
    SecondsLeft--;

    if (SecondsLeft > 0)
    {
      Invoke("Tick", 1f);
    }
    else
    {
      TimeUp();
      Debug.Log("GAME OVER");
    }

    uiManager.SetTimeLeft(SecondsLeft);
  }

  /// <summary>
  /// Queues enough positions to refill up to MaxFollowers, but at most ten per call. For example,
  /// 20 walkers against a cap of 26 queues 6. Each chosen point is removed, so positions in one
  /// batch are distinct; there must be at least as many follower spawn points as positions queued.
  /// </summary>
  public void SpawnFollowers()
  {
    //  If the game's no longer going on...
    if (SecondsLeft <= 0)
    {
      return;
    }

    //  Count the current number of followers
    int numFollowers = GameObject.FindGameObjectsWithTag("Walker").Length;

    List<GameObject> followerSpawns = new List<GameObject>(GameObject.FindGameObjectsWithTag("SpawnPointFollower"));

    //  If there's space for more followers
    if (numFollowers < MaxFollowers)
    {
      for (int i = 0; i < MaxFollowers - numFollowers && i < 10; i++)
      {
        GameObject spawnPoint = followerSpawns[Random.Range(0, followerSpawns.Count)];
        Vector3 spawnPosition = spawnPoint.transform.position;
        followerSpawns.Remove(spawnPoint);

        spawnQueue.Enqueue(spawnPosition);
      }
    }
  }

  private void HandleSpawnQueue()
  {
    if (spawnQueue.Count == 0)
    {
      return;
    }

    // One follower per call spreads the instantiation cost over several frames.
    Vector3 spawnPosition = spawnQueue.Dequeue();
    Instantiate(followerPrefab, spawnPosition, Quaternion.identity);
  }

  //  Pauses the game, saves the statistics and shows the results
  public void TimeUp()
  {
    Paused = true;

    float score = GameObject.Find("Player").GetComponent<Dragon>().Score;

    //  Save high score
    float highScore = PlayerPrefs.GetFloat("BestScore");

    if (score > highScore)
    {
      highScore = score;
      PlayerPrefs.SetFloat("BestScore", score);
    }

    //  Save games played
    int totalGames = PlayerPrefs.GetInt("TotalGames");
    totalGames++;
    PlayerPrefs.SetInt("TotalGames", totalGames);

    //  Save average score
    float totalScore = PlayerPrefs.GetFloat("TotalScore");
    totalScore += score;
    PlayerPrefs.SetFloat("TotalScore", totalScore);
    // The average is rounded down. For example, a total of 250 over 3 games gives 83.
    float averageScore = Mathf.Floor(totalScore / totalGames);

    //  Allow a spin for first place
    int place = CalculatePlace();
    if (place == 1)
    {
      // Only a first-place finish enables a spin.
      PlayerPrefs.SetInt("CanSpin", 1);
    }
    else
    {
      PlayerPrefs.SetInt("CanSpin", 0);
    }

    //  Update UI
    uiManager.ShowGameOver(score, highScore, averageScore, place);
  }

  /// <summary>
  /// Sorts runners by Dragon.Score ascending and reverses the list, so the highest score comes
  /// first; the player's place is index plus one. It returns 999 if no runner is the Player object.
  /// </summary>
  public int CalculatePlace()
  {
    //  Copy list of runners
    List<GameObject> runners = new List<GameObject>(GameObject.FindGameObjectsWithTag("Runner"));

    runners = runners.OrderBy(x => x.GetComponent<Dragon>().Score).ToList();
    runners.Reverse();

    int place = 999;

    for (int i = 0; i < runners.Count; i++)
    {
      if (runners[i] == GameObject.Find("Player"))
      {
        place = i + 1;
      }
    }

    return place;
  }

  public void ToggleMenu()
  {
    //  If the game's no longer going on...
    if (SecondsLeft <= 0)
    {
      return;
    }

    if (!Paused)
    {
      Paused = true;
      uiManager.ShowMenu();
    }
    else
    {
      HideMenu();
    }
  }

  public void HideMenu()
  {
    Paused = false;
    uiManager.ShowGameUI();
  }

  /// <summary>
  /// Costs 5 gems; with fewer than 5, nothing happens.
  /// </summary>
  public void Boost()
  {
    int gems = PlayerPrefs.GetInt("Gems");

    if (gems >= 5)
    {
      GameObject.Find("Player").GetComponent<Runner>().Boost();
      uiManager.HideBoost();

      gems -= 5;
      PlayerPrefs.SetInt("Gems", gems);
    }
  }

  /// <summary>
  /// Passes a UI attack press to the player's dragon while the round is running.
  /// </summary>
  public void Attack()
  {
    if (SecondsLeft <= 0)
    {
      return;
    }

    player.Attack();
  }
}
