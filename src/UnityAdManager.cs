/*
 * Shows Unity Monetization video ads and grants a credit for finished rewarded ones. Awake keeps
 * one manager alive across scenes and picks the game id, and Start initialises the service with
 * that id. Both show methods poll for their placement in a coroutine before showing it. A finished
 * rewarded ad runs GiveReward, which updates saved counts and, in some scenes, that scene's own
 * UI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Monetization;

public class UnityAdManager : MonoBehaviour
{
    [SerializeField]
    private AppStore appStore;

    [SerializeField]
    private string gameId_IOS = "000";

    [SerializeField]
    private string gameId_Android = "000";

    private string gameId;

    [SerializeField]
    private bool testMode = true;

    private void Awake()
    {
        // If the object found by this name is not this one, this copy is destroyed so one manager
        // survives scene loads.
        if(GameObject.Find("Unity Ad Manager") && GameObject.Find("Unity Ad Manager") != this.gameObject)
        {
            Destroy(this.gameObject);
        }

        // Any store other than GooglePlay uses the iOS id.
        gameId = appStore == AppStore.GooglePlay ? gameId_Android : gameId_IOS;
        DontDestroyOnLoad(this);
    }

    private void Start()
    {
        Monetization.Initialize(gameId, testMode);
    }

    public void ShowAd()
    {
        // GetInt returns 0 for an unset key, so ads show until NoAds is saved as 1.
        if (PlayerPrefs.GetInt("NoAds") == 1) { return; }
        StartCoroutine(ShowAdCoroutine());
    }

    IEnumerator ShowAdCoroutine()
    {
        string placementId = "video";
        while (!Monetization.IsReady(placementId))
        {
            yield return new WaitForSeconds(0.25f);
        }

        ShowAdPlacementContent ad = Monetization.GetPlacementContent(placementId) as ShowAdPlacementContent;

        if (ad != null)
        {
            ad.Show();
        }
    }

    public void ShowRewardAd()
    {
        StartCoroutine(ShowRewardAdCoroutine());
    }

    IEnumerator ShowRewardAdCoroutine()
    {
        string placementId = "rewardedVideo";
        while (!Monetization.IsReady(placementId))
        {
            // The rewarded ad polls every frame and is shown even when NoAds is set.
            yield return null;
        }

        ShowAdPlacementContent ad = Monetization.GetPlacementContent(placementId) as ShowAdPlacementContent;

        if (ad != null)
        {
            ad.Show(AdCallbackHandler);
        }
    }

    void AdCallbackHandler(UnityEngine.Monetization.ShowResult result)
    {
        // aalert oppertunity to give reward
        switch (result)
        {
            case UnityEngine.Monetization.ShowResult.Failed:
                Debug.Log("Reward failed");
                break;
          
            // Only Finished grants a reward; results with no case here do nothing.
            case UnityEngine.Monetization.ShowResult.Finished:
                Debug.Log("Reward finished");
                GiveReward();
                break;
        }
    }

    public void GiveReward()
    {
        // Credits starts from 0 when unset, so the first reward saves 1.
        int credits = PlayerPrefs.GetInt("Credits");
        credits++;
        PlayerPrefs.SetInt("Credits", credits);

        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Main Menu")
        {

        }
        else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Customise Hamster Ball Colour")
        {

        }
        else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Game Scene")
        {
            // In the game scene a reward unlocks a spin and fades to the Wheel scene; in Wheel it
            // unlocks a spin and refreshes the wheel panel instead. Other scenes only gain the
            // credit.
            PlayerPrefs.SetInt("CanSpin", 1);

            GameObject.Find("Level Changer").GetComponent<LevelChanger>().FadeToLevel("Wheel");
        }
        else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Wheel")
        {
            PlayerPrefs.SetInt("CanSpin", 1);

            GameObject.Find("Wheel Manager").GetComponent<WheelManager>().ShowPanelWheel();
            GameObject.Find("Wheel Manager").GetComponent<WheelManager>().UpdateSpinButton();
            GameObject.Find("Wheel Manager").GetComponent<WheelManager>().HideWait();
        }
    }
}
