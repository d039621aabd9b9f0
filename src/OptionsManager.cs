/*
 * Backs an options screen with three toggles, for mute, control scheme and quality level, each
 * saving its choice to PlayerPrefs and refreshing its label. Start reads the quality level names
 * once, and both the quality cycle and its label use that list.
 */
using UnityEngine;
using TMPro;

public class OptionsManager : MonoBehaviour
{
  public TextMeshProUGUI labelAudio;
  public TextMeshProUGUI labelControls;
  public TextMeshProUGUI labelQuality;
  string[] qualityNames;

  // Use this for initialization
  private void Start()
  {
    qualityNames = QualitySettings.names;

    //  Toggle Audio Label
    UpdateAudioLabel();

    //  Toggle Controls Label
    UpdateControlsLabel();

    //  Toggle Quality Level
    UpdateQualityLabel();
  }

  // Update is called once per frame
  private void Update()
  {
  }

  public void ToggleAudio()
  {
    if (PlayerPrefs.GetInt("MuteAudio") == 0)
    {
      PlayerPrefs.SetInt("MuteAudio", 1);
      // AudioListener.pause pauses all audio in the game while muted.
      AudioListener.pause = true;
    }
    else
    {
      PlayerPrefs.SetInt("MuteAudio", 0);
      AudioListener.pause = false;
    }

    UpdateAudioLabel();
  }

  private void UpdateAudioLabel()
  {
    if (PlayerPrefs.GetInt("MuteAudio") == 0)
    {
      labelAudio.text = "ON";
    }
    else
    {
      labelAudio.text = "OFF";
    }
  }

  /// <summary>
  /// Flips the stored value between 0 and 1; any other stored value becomes 0.
  /// </summary>
  public void ToggleControls()
  {
    if (PlayerPrefs.GetInt("ControlMethod") == 0)
    {
      PlayerPrefs.SetInt("ControlMethod", 1);
    }
    else
    {
      PlayerPrefs.SetInt("ControlMethod", 0);
    }

    UpdateControlsLabel();
  }

  private void UpdateControlsLabel()
  {
    // 0 is labelled TOUCH, and any other value FOLLOW.
    if (PlayerPrefs.GetInt("ControlMethod") == 0)
    {
      labelControls.text = "TOUCH";
    }
    else
    {
      labelControls.text = "FOLLOW";
    }
  }

  /// <summary>
  /// Steps to the next quality level and wraps to the first. For example, with six levels, level 5
  /// goes to 0. Passing true also applies the expensive setting changes.
  /// </summary>
  public void ToggleQuality()
  {
    int numQualityLevels = qualityNames.Length;

    int currentLevel = QualitySettings.GetQualityLevel();
    currentLevel++;

    if (currentLevel >= numQualityLevels)
    {
      currentLevel = 0;
    }

    QualitySettings.SetQualityLevel(currentLevel, true);
    // Records that the player picked a quality level by hand, along with the level chosen.
    PlayerPrefs.SetInt("CustomQuality", 1);
    PlayerPrefs.SetInt("QualityLevel", currentLevel);

    UpdateQualityLabel();
  }

  private void UpdateQualityLabel()
  {
    // Shows the name of the active quality level in upper case.
    labelQuality.text = string.Format("{0}", qualityNames[QualitySettings.GetQualityLevel()].ToUpper());
  }
}
