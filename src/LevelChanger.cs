using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Fades the screen out with its Animator, then loads the named scene once the fade has run.
/// </summary>
[RequireComponent(typeof(Animator))]
public class LevelChanger : MonoBehaviour
{
    [SerializeField]
    private float fadeTime = 1f;

    private string levelToLoad;

    public void FadeToLevel(string levelName)
    {
        levelToLoad = levelName;
        GetComponent<Animator>().SetTrigger("FadeOut");
        Invoke("OnFadeComplete", fadeTime);
    }

    private void OnFadeComplete()
    {
        SceneManager.LoadScene(levelToLoad);
    }
}
