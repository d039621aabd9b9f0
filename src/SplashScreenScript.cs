/*
 * Waits WaitTime seconds, then loads either a randomly chosen ad scene or the skip scene.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class SplashScreenScript : MonoBehaviour
{
    public string[] AdScenes;
    public string SkipScene = "Main Menu";
    public int WaitTime = 6;

    [SerializeField]
    private bool skip;

    // Use this for initialization
    void Start()
    {
        Invoke("NextScene", WaitTime);
    }

    public void NextScene()
    {
        string sceneToLoad = AdScenes[Random.Range(0, AdScenes.Length)];

        // A missing SeenAd reads as 0, so the first launch always goes to SkipScene, and the flag
        // is set afterwards.
        if (PlayerPrefs.GetInt("NoAds") == 1 || PlayerPrefs.GetInt("SeenAd") == 0 || skip)
        {
            sceneToLoad = SkipScene;
        }

        PlayerPrefs.SetInt("SeenAd", 1);
        Application.LoadLevel(sceneToLoad);
    }
}
