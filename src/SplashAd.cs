/*
 * Opens the store link for the active store and then moves on to the next scene. OpenAd picks the
 * link from the static ActiveStore, which defaults to Google. NextScene loads the static
 * NextSceneName, so both settings are shared by every instance and can be set before this scene
 * loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashAd : MonoBehaviour
{
    private void Start()
    {
        
    }

    // Update is called once per frame
    private void Update()
    {
        
    }

    public void NextScene()
    {
        Application.LoadLevel(NextSceneName);
    }

    public static Store ActiveStore = Store.Google;
    public static string NextSceneName = "Main Menu";
    public string GoogleURL;
    public string AmazonURL;
    public string IOSURL;

    public void OpenAd()
    {
        switch (ActiveStore)
        {
            case Store.Google:
                print(GoogleURL);
                Application.OpenURL(GoogleURL);
                break;
            case Store.Amazon:
                Application.OpenURL(AmazonURL);
                break;
            case Store.IOS:
                Application.OpenURL(IOSURL);
                break;
            default:
                Application.OpenURL(IOSURL);
                break;

        }
        NextScene();
    }

    
}
