/*
 * Initialises Unity Ads for the chosen store and shows or hides a banner placement. Start and
 * ShowBanner do nothing when the NoAds preference is 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.Advertisements;

public class UnityBannerAd : MonoBehaviour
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

    private void Start()
    {
        if (PlayerPrefs.GetInt("NoAds") == 1) { return; }
        if (appStore == AppStore.GooglePlay)
        {
            gameId = gameId_Android;
        }
        else if (appStore == AppStore.IOS)
        {
            gameId = gameId_IOS;
        }
        else
        {
            // Stores other than GooglePlay and IOS fall back to this fixed id.
            gameId = "1111111";
        }
            
        Advertisement.Initialize(gameId, testMode);
    }

    public void ShowBanner()
    {
        if (PlayerPrefs.GetInt("NoAds") == 1) { return; }

        StartCoroutine(ShowBannerWhenReady());
    }

    IEnumerator ShowBannerWhenReady()
    {
        // The banner placement is checked every 0.5 s until it can be shown.
        while (!Advertisement.IsReady("banner"))
        {
            yield return new WaitForSeconds(0.5f);
        }
        print("Banner ready");
        Advertisement.Banner.Show("banner");
    }

    public void HideBanner()
    {
        // Hiding does not check NoAds.
        Advertisement.Banner.Hide();
    }
}
