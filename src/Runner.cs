using UnityEngine;

/// <summary>
/// A racer: its speed, the looks it is given, a paid boost, and the villagers it claims by touching
/// them.
/// </summary>
public class Runner : MonoBehaviour
{
  /// <summary>
  /// Eased towards 1 while moving and towards 0 when idle, so speed ramps up and down instead of
  /// snapping.
  /// </summary>
  public float SpeedModifier;
  public float Speed = 10.0f;
  public Color TeamColour;

  private Color woolColour;
  private Color headColour;
  private Hat hat;
  private Decoration decoration;

  /// <summary>
  /// A boost doubles the speed for this many seconds.
  /// </summary>
  private float boostTime = 5f;

  public void SetTeamColour(Color colour)
  {
    TeamColour = colour;
  }

  public void SetWoolColour(Color colour)
  {
    woolColour = colour;
  }

  public void SetHeadColour(Color colour)
  {
    headColour = colour;
  }

  public void SetHat(Hat newHat)
  {
    hat = newHat;
  }

  public void SetDecoration(Decoration newDecoration)
  {
    decoration = newDecoration;
  }

  public void Boost()
  {
    Speed *= 2f;
    Invoke("EndBoost", boostTime);
  }

  private void EndBoost()
  {
    Speed /= 2f;
  }

  //  A villager touched is claimed: it follows this runner
  private void OnTriggerEnter(Collider other)
  {
    Follower follower = other.GetComponent<Follower>();

    if (follower != null)
    {
      follower.SetMaster(gameObject, true);
    }
  }
}
