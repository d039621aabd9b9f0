/*
 * Runs the reward wheel scene, which has a wheel panel with spin and pass buttons and a reward
 * panel that shows the prize image. Spin and ReSpin hand off to the WheelOfFortune. ClaimReward
 * then reads its WonReward, pays gems or unlocks a hat through PlayerPrefs and moves on to the
 * game scene, as Pass also does. The CanSpin key, written by UIManager.Again, decides whether the
 * spin button reads SPIN or FREE SPIN.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

[RequireComponent(typeof(AudioSource))]
public class WheelManager : MonoBehaviour
{
    [SerializeField]
    private GameObject panelWheel;
    [SerializeField]
    private GameObject panelReward;

    [SerializeField]
    private GameObject firstButtonWheel;
    [SerializeField]
    private GameObject firstButtonReward;

    [SerializeField]
    private Image imageReward;

    [SerializeField]
    private AudioClip audioPrize;

    [SerializeField]
    private TextMeshProUGUI labelSpinButton;

    [SerializeField]
    private WheelOfFortune wheel;

    [SerializeField]
    private Image iconSpin;
    [SerializeField]
    private Sprite spriteWheel;
    [SerializeField]
    private Sprite spriteMovie;
    [SerializeField]
    private GameObject buttonSpin;
    [SerializeField]
    private GameObject buttonPass;
    [SerializeField]
    private GameObject labelWait;

    [SerializeField]
    private GameObject labelHelp;

    /// <summary>
    /// Set on the first ClaimReward, after which ClaimReward and ReSpin return at once, so a reward
    /// is paid at most once per scene load.
    /// </summary>
    private bool claimed;

    // Use this for initialization
    void Start()
    {
        ShowPanelWheel();
        UpdateSpinButton();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void HideAllPanels()
    {
        panelWheel.SetActive(false);
        panelReward.SetActive(false);
    }
    
    public void ShowPanelWheel()
    {
        HideAllPanels();
        panelWheel.SetActive(true);
        // Showing the wheel panel also re-enables the spin and pass buttons that Spin hides, which
        // ReSpin relies on.
        buttonSpin.SetActive(true);
        buttonPass.SetActive(true);
    }

    public void ShowPanelReward(Reward reward)
    {
        HideAllPanels();
        panelReward.SetActive(true);

        imageReward.sprite = GetRewardSprite(reward);
        // The AudioSource is guaranteed by the RequireComponent attribute on the class.
        GetComponent<AudioSource>().PlayOneShot(audioPrize);
    }

    public void Spin()
    {
        buttonPass.SetActive(false);
        wheel.Spin();
        buttonSpin.SetActive(false);
        labelHelp.SetActive(false);
    }

    public void ReSpin()
    {
        if (claimed)
            return;

        ShowPanelWheel();

        wheel.ReSpin();
    }

    public void Pass()
    {
        wheel.LockWheel();
        FindObjectOfType<LevelChanger>().FadeToLevel("Game Scene");
    }

    public void ClaimReward()
    {
        if (claimed)
            return;

        claimed = true;

        // Rewards not listed here grant nothing, but the claim still counts and the game scene is
        // still loaded.
        switch (wheel.WonReward)
        {
            case Reward.GEM5:
                AddGems(5);
                break;
            case Reward.GEM10:
                AddGems(10);
                break;
            case Reward.GEM25:
                AddGems(25);
                break;
            case Reward.GEM50:
                AddGems(50);
                break;
            case Reward.GEM100:
                AddGems(100);
                break;

            case Reward.HAT_PARTY_RED:
                UnlockHat(Hat.PARTY_RED);
                break;
            case Reward.HAT_PARTY_GREEN:
                UnlockHat(Hat.PARTY_GREEN);
                break;
            case Reward.HAT_PARTY_BLUE:
                UnlockHat(Hat.PARTY_BLUE);
                break;

            case Reward.HAT_CAP_RED:
                UnlockHat(Hat.CAP_RED);
                break;
            case Reward.HAT_CAP_GREEN:
                UnlockHat(Hat.CAP_GREEN);
                break;
            case Reward.HAT_CAP_BLUE:
                UnlockHat(Hat.CAP_BLUE);
                break;
        }

        GameObject.Find("Level Changer").GetComponent<LevelChanger>().FadeToLevel("Game Scene");
    }

    private void AddGems(int amount)
    {
        // Adds without any cap; only UnlockManager's spending methods clamp the balance, and they
        // clamp it at 0.
        int gems = PlayerPrefs.GetInt("Gems");

        gems += amount;

        PlayerPrefs.SetInt("Gems", gems);
    }

    private void UnlockHat(Hat hat)
    {
        // Uses the same "HatUnlocked" key plus the hat's enum value that
        // UnlockManager.IsHatUnlocked reads, so a won hat appears owned in the menu, e.g. a hat
        // whose value is 4 sets HatUnlocked4.
        PlayerPrefs.SetInt("HatUnlocked" + (int)hat, 1);
    }

    private IEnumerator ActivateButton(GameObject button)
    {
        yield return null; // needed
        float waitTime = 0.1f;
        yield return new WaitForSeconds(waitTime);

        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(button);
        button.GetComponent<Button>().Select();
    }
    
    public void UpdateSpinButton()
    {
        bool haveSpin = PlayerPrefs.GetInt("CanSpin") == 1;

        // With CanSpin at 1 the button reads SPIN with the wheel icon and the help label is
        // hidden; otherwise it reads FREE SPIN with the movie icon and the help label shows.
        string spinMessage = haveSpin ? "SPIN" : "FREE SPIN";
        labelSpinButton.text = spinMessage;

        iconSpin.sprite = haveSpin ? spriteWheel : spriteMovie;

        labelHelp.SetActive(!haveSpin);
    }

    public Sprite GetRewardSprite(Reward reward)
    {
        // The sprite path comes from the lower-cased enum name, e.g. Reward.GEM10 loads
        // "Rewards/reward_gem10", and a missing asset gives null.
        return Resources.Load(
            "Rewards/reward_" + reward.ToString().ToLower(), typeof(Sprite)
        ) as Sprite;
    }

    public void ShowWait()
    {
        // The pass button is brought back along with the wait label, while HideWait clears only
        // the label.
        labelWait.SetActive(true);
        buttonPass.SetActive(true);
    }

    public void HideWait()
    {
        labelWait.SetActive(false);
    }
}
