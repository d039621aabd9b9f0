/*
 * Drives the main menu by keeping one of seven panels visible and switching between them from
 * button callbacks and the Escape key. It shares persistent state with the rest of the game
 * through PlayerPrefs keys such as Gems, NoAds, MuteAudio and SeenHelp. It works with an
 * UnlockManager found at start, which it asks to reload and redraw the hat each time the main
 * panel opens. Purchases and scene changes are handed to store and level-changer objects that it
 * looks up by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class MainMenuManager : MonoBehaviour
{
    [SerializeField]
    private GameObject panelMain;

    [SerializeField]
    private GameObject panelTeamColour;
    [SerializeField]
    private GameObject panelCustomise;
    [SerializeField]
    private GameObject panelOptions;
    [SerializeField]
    private GameObject panelHelp;
    [SerializeField]
    private GameObject panelWoolColour;
    [SerializeField]
    private GameObject panelHeadColour;

    [SerializeField]
    private GameObject firstButtonMain;
    [SerializeField]
    private GameObject firstButtonTeamColour;
    [SerializeField]
    private GameObject firstButtonCustomise;
    [SerializeField]
    private GameObject firstButtonWoolColour;
    [SerializeField]
    private GameObject firstButtonHeadColour;

    [SerializeField]
    private AudioClip audioError;
    [SerializeField]
    private AudioClip audioUnlock;

    [SerializeField]
    private TextMeshProUGUI labelTotalGems;

    private UnlockManager unlockManager;

    void Start ()
    {
        // The UnlockManager must be found before ShowPanelMain runs, because that method calls
        // ResetHat and UpdateHat on it.
        unlockManager = GameObject.Find("Unlock Manager").GetComponent<UnlockManager>();
        
        ShowPanelMain ();
		UpdateTotalGems ();

        // The ad object is optional, so the banner is only requested when an active object with
        // this name exists in the scene.
        if (GameObject.Find("Unity Ad Manager") != null)
        {
            GameObject.Find("Unity Ad Manager").GetComponent<UnityBannerAd>().ShowBanner();
        }
        
        // PlayerPrefs.GetInt returns 0 for a missing key, so audio stays on until the option is
        // stored as 1.
        AudioListener.pause = PlayerPrefs.GetInt("MuteAudio") == 1;

        if (PlayerPrefs.GetInt("NoAds") == 1)
        {
            GameObject.Find("Button No Ads").SetActive(false);
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ShowPanelMain();
        }
    }

    void HideAllPanels ()
    {
		panelMain.SetActive (false);
		panelTeamColour.SetActive (false);
        panelCustomise.SetActive(false);
		panelOptions.SetActive (false);
		panelHelp.SetActive (false);
        panelWoolColour.SetActive(false);
        panelHeadColour.SetActive(false);
    }

    /// <summary>
    /// Reloading the hat from PlayerPrefs discards any hat the player browsed to but did not save,
    /// so the preview matches the stored choice.
    /// </summary>
    public void ShowPanelMain()
    {
        HideAllPanels();
        panelMain.SetActive(true);

        unlockManager.ResetHat();
        unlockManager.UpdateHat();
    }

    public void ShowPanelTeamColours ()
    {
		HideAllPanels ();
		panelTeamColour.SetActive (true);
    }

    public void ShowPanelCustomise()
    {
        HideAllPanels();
        panelCustomise.SetActive(true);
        unlockManager.UpdateHat();
    }

    public void ShowPanelOptions ()
    {
		HideAllPanels ();
		panelOptions.SetActive (true);
    }

    public void ShowPanelHelp ()
    {
		HideAllPanels ();
		panelHelp.SetActive (true);
    }

    public void ShowPanelWoolColour ()
    {
		HideAllPanels ();
		panelWoolColour.SetActive (true);
    }

    public void ShowPanelHeadColour()
    {
		HideAllPanels ();
		panelHeadColour.SetActive (true);
    }

	private IEnumerator ActivateButton (GameObject button)
	{
		yield return null; // needed
		float waitTime = 0.1f;
		yield return new WaitForSeconds (waitTime);

		EventSystem.current.SetSelectedGameObject (null);
		EventSystem.current.SetSelectedGameObject (button);
		button.GetComponent<Button>().Select();
	}

	public void UpdateTotalGems()
	{
		// Pads the gem count to four digits, e.g. 42 shows as 0042, while counts above 9999 show
		// in full.
		labelTotalGems.text = string.Format ("{0:0000}", PlayerPrefs.GetInt ("Gems"));
	}

    public void PlayAudioUnlock()
    {
        GetComponent<AudioSource>().PlayOneShot(audioUnlock);
    }

    public void PlayAudioError()
    {
        GetComponent<AudioSource>().PlayOneShot(audioError);
    }

    public void RemoveAds()
    {
        GameObject.Find("Store Manager").GetComponent<UnityIAP>().Buy("dragon_noads");
    }

    public void RestorePurchase()
    {
        GameObject.Find("Store Manager").GetComponent<UnityIAP>().RestorePurchases();
    }

    public void BeginGame ()
    {
        // On the first run SeenHelp is missing and reads as 0, so the help panel is shown once and
        // the flag is set, and the next call starts the game.
        if (PlayerPrefs.GetInt("SeenHelp") == 0)
        {
            PlayerPrefs.SetInt("SeenHelp", 1);
            ShowPanelHelp();
        }
        else
        {
            GameObject.Find("Level Changer").GetComponent<LevelChanger>().FadeToLevel("Game Scene");
        }
    }
}
