/*
 * Runs the in-game interface by showing one of four panels and writing the timer, score and live
 * place labels. On game over it fills the result labels, selects the first button after a delay
 * and may request an ad. The finishing place it stores decides, in Again, whether the wheel scene
 * grants a spin through the CanSpin key. Ordinal turns places into upper-case ordinal text for
 * both the live label and the final label.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class UIManager : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI labelTime;
    [SerializeField]
    private TextMeshProUGUI labelScore;
    [SerializeField]
    private TextMeshProUGUI labelPlace;

    [SerializeField]
    private GameObject panelGameUI;
    [SerializeField]
    private GameObject panelMenu;
    [SerializeField]
    private GameObject panelGameOver;
    [SerializeField]
    private GameObject panelHelp;

    [SerializeField]
    private TextMeshProUGUI labelScoreTotal;
    [SerializeField]
    private TextMeshProUGUI labelScoreBest;
    [SerializeField]
    private TextMeshProUGUI labelScoreAverage;
    [SerializeField]
    private TextMeshProUGUI labelPlaceFinal;
    [SerializeField]
    private TextMeshProUGUI labelNextScene;

    [SerializeField]
    private GameObject firstButtonMenu;
    [SerializeField]
    private GameObject firstButtonGameOver;
    [SerializeField]
    private GameObject buttonNoAds;

    public GameObject ButtonAttack;

    /// <summary>
    /// Stays 999 until ShowGameOver stores the real place, so calling Again before game over clears
    /// CanSpin.
    /// </summary>
    private int finishPlace = 999;
    
    private GameManager gameManager;
    private SoundManager soundManager;

    [SerializeField]
    private GameObject canvas;

	void Start ()
    {
        ShowGameUI();
        gameManager = GameObject.Find("Game Manager").GetComponent<GameManager>();
        soundManager = GameObject.Find("Sound Manager").GetComponent<SoundManager>();
	}

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F1))
        {
            ToggleUI();
        }
    }

    void ToggleUI ()
    {
        // F1 flips the whole canvas, hiding or restoring every panel at once.
        canvas.SetActive(!canvas.activeSelf);
    }

    public void SetTimeLeft(int secondsLeft)
    {
        // Ticks on every call at 10 seconds or fewer, including 0, and relies on soundManager
        // having been found in Start.
        if (secondsLeft <= 10)
        {
            soundManager.PlayCountdownTick();
        }

        string timeString = string.Format ("{0} SECS", secondsLeft);

		labelTime.text = timeString;
    }

    public void UpdateScore(float score)
    {
        labelScore.text = score.ToString();
    }

    void HideAllPanels ()
    {
		panelGameUI.SetActive (false);
		panelMenu.SetActive (false);
		panelGameOver.SetActive (false);
		panelHelp.SetActive (false);
    }

	public void ShowMenu ()
	{
		HideAllPanels ();
		panelMenu.SetActive (true);
    }

	public void ShowGameUI ()
	{
		HideAllPanels ();
		panelGameUI.SetActive (true);
	}

    public void ShowGameOver(float score, float best, float average, int place)
    {
        finishPlace = place;

        HideAllPanels();
        panelGameOver.SetActive(true);
        
        labelScoreTotal.text = string.Format ("SCORE: {0}", score);
        labelScoreBest.text = string.Format ("BEST: {0}", best);
		labelScoreAverage.text = string.Format ("AVERAGE: {0}", average);
        labelPlaceFinal.text = string.Format("YOU CAME {0}", Ordinal(place));

        StartCoroutine (ActivateButton (firstButtonGameOver));

        // Ads are considered only after more than two games. Random.Range(0, 2) then yields 0 or
        // 1, which gives a one-in-two chance.
        if (PlayerPrefs.GetInt("TotalGames") > 2)
        {
            if (Random.Range(0, 2) == 0)
            {
                Invoke("ShowAd", 0.1f);
            }
        }

        if (PlayerPrefs.GetInt("NoAds") == 1)
        {
            buttonNoAds.SetActive(false);
        }
    }

    public void ShowHelp()
    {
        HideAllPanels();
        panelHelp.SetActive(true);
    }

    public void UpdatePlace()
    {
        // Ordinal appends "ST!" for first place, and this live label swaps the '!' for a space,
        // e.g. 1 gives "1ST " here but "1ST!" on game over.
        labelPlace.text = string.Format("{0}", Ordinal(gameManager.CalculatePlace()).Replace('!', ' '));
    }

    public void Again()
    {
        // Only a first-place finish grants a spin, and the wheel scene reads CanSpin to choose its
        // button text.
        if (finishPlace == 1)
        {
            PlayerPrefs.SetInt("CanSpin", 1);
        }
        else
        {
            PlayerPrefs.SetInt("CanSpin", 0);
        }
       
        GameObject.Find("Level Changer").GetComponent<LevelChanger>().FadeToLevel("Wheel");
	}
    
	private IEnumerator ActivateButton (GameObject button)
	{
		yield return null; // needed
		float waitTime = 0.25f;
		yield return new WaitForSeconds (waitTime);

		// Clearing the selection before setting it makes the EventSystem register the button as
		// newly selected, even if it was already the current one.
		EventSystem.current.SetSelectedGameObject (null);
		EventSystem.current.SetSelectedGameObject (button);
		button.GetComponent<Button>().Select();
	}

    public static string Ordinal(int number)
    {
        string suffix = string.Empty;

        int ones = number % 10;
        // Decimal division and floor pick out the tens digit. For example, 113 gives ones 3 and
        // tens 1, so the teens rule applies and the result is "113TH"; 21 gives ones 1 and tens 2,
        // so the result is "21ST!".
        int tens = (int)System.Math.Floor(number / 10M) % 10;

        if (tens == 1)
        {
            suffix = "th";
        }
        else
        {
            switch (ones)
            {
                case 1: suffix = "st!"; break;
                case 2: suffix = "nd"; break;
                case 3: suffix = "rd"; break;
                default: suffix = "th"; break;
            }
        }

        return string.Format("{0}{1}", number, suffix.ToUpper());
    }

    public void ShowAd()
    {
        if(GameObject.Find("Unity Ad Manager") != null)
        {
            GameObject.Find("Unity Ad Manager").GetComponent<UnityAdManager>().ShowAd();
        }
    }

    public void HideBoost()
    {
        GameObject.Find("Boost").SetActive(false);
    }

    public void RemoveAds()
    {
        GameObject.Find("Store Manager").GetComponent<UnityIAP>().Buy("dragon_noads");
    }
}
