/*
 * Manages the cosmetic shop for team, wool and head colours, hats and avatars, each indexed from
 * 0, where index 0 is free and every other index is unlocked by paying gems. Ownership and the gem
 * balance live in PlayerPrefs under keys such as "HatUnlocked3", so the static IsUnlocked,
 * CanAfford and Unlock helpers work without an instance. Each Select handler follows the same
 * order: select the item if it is owned, otherwise buy it if affordable and refresh the menu,
 * otherwise play the error sound. In the Main Menu scene it also spawns the avatar preview and
 * keeps the hat and start-button labels in step with the browsed item.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class UnlockManager : MonoBehaviour
{
    public Color[] TeamColours;
    public Color[] WoolColours;
    public Color[] HeadAndFeetColours;

    [SerializeField]
    private GameObject imageLock;

    [SerializeField]
    private TextMeshProUGUI labelGemCostHat;
    [SerializeField]
    private TextMeshProUGUI labelChooseHat;
    [SerializeField]
    private TextMeshProUGUI labelStart;

    [SerializeField]
    private GameObject spawnPoint;
    [SerializeField]
    private GameObject avatarCost;
    [SerializeField]
    private TextMeshProUGUI labelAvatarCost;
    
    private MainMenuManager mainMenuManager;
    private AvatarCustomiser avatar;

    /// <summary>
    /// Highest hat index, inclusive, so hats run from 0 to 11.
    /// </summary>
    private int maxHatNumber = 11;

    private int currentSelectedHat = 0;

    /// <summary>
    /// Avatar indices wrap within 0 to NUM_AVATARS-1 and map to the Resources paths Avatars/Avatar0
    /// through Avatars/Avatar13.
    /// </summary>
    public static int NUM_AVATARS = 14;

    private int currentSelectedAvatar = 0;

    private Quaternion startRot;
    
    void Start ()
    {
        // Stored indices are used directly as array positions, so each colour array needs an entry
        // for every index that can be saved.
        Color teamColour = TeamColours[PlayerPrefs.GetInt("Team Colour")];
        Color woolColour = WoolColours[PlayerPrefs.GetInt("Wool Colour")];
        Color headColour = HeadAndFeetColours[PlayerPrefs.GetInt("Head Colour")];

        currentSelectedHat = PlayerPrefs.GetInt("Hat");

        // mainMenuManager is assigned only here, so the Select handlers, which all call into it,
        // work only in the Main Menu scene.
        if (SceneManager.GetActiveScene().name == "Main Menu")
        {
            mainMenuManager = GameObject.Find("Main Menu Manager").GetComponent<MainMenuManager>();

            currentSelectedAvatar = PlayerPrefs.GetInt("Avatar");

            SpawnAvatar();
        }
    }

    public void SpawnAvatar()
    {
        // The current preview, if there is one, has KillMe called on it before the next model is
        // created.
        if (spawnPoint.transform.childCount > 0)
        {
            spawnPoint.transform.GetChild(0).GetComponent<AvatarCustomiser>().KillMe();
        }
        
        // The prefab path is built from the index, e.g. index 3 loads "Avatars/Avatar3".
        GameObject model = Instantiate(
            Resources.Load("Avatars/Avatar" + currentSelectedAvatar) as GameObject
        );

        model.transform.parent = spawnPoint.transform;
        // Each model supplies its own MenuSpawn offset, which is applied relative to the spawn
        // point after parenting.
        model.transform.localPosition = model.GetComponent<AvatarCustomiser>().MenuSpawn;
        avatar = model.GetComponent<AvatarCustomiser>();
        model.GetComponent<AudioSource>().enabled = false;

        UpdateStartButton();
    }
    
    private void UpdateStartButton()
    {
        // A locked avatar turns the start label into UNLOCK and shows its price, e.g. index 7
        // shows 50.
        if (IsAvatarUnlocked(currentSelectedAvatar))
        {
            labelStart.text = "START";
            avatarCost.SetActive(false);
        }
        else
        {
            labelStart.text = "UNLOCK";
            avatarCost.SetActive(true);
            labelAvatarCost.text = GetAvatarCost(currentSelectedAvatar).ToString();
        }
    }

    public void NextAvatar()
    {
        currentSelectedAvatar++;

        // Wraps forward past the last avatar, e.g. 13 becomes 14 and then 0.
        if (currentSelectedAvatar >= NUM_AVATARS)
        {
            currentSelectedAvatar = 0;
        }

        SpawnAvatar();
    }

    public void PreviousAvatar()
    {
        currentSelectedAvatar--;

        // Wraps backward, e.g. 0 becomes -1 and then NUM_AVATARS-1, which is 13.
        if (currentSelectedAvatar < 0)
        {
            currentSelectedAvatar = NUM_AVATARS-1;
        }

        SpawnAvatar();
    }

    void Update ()
    {
    }

    //
	// TEAM COLOUR
    // 

	public void SelectTeamColourClicked (int desiredColour)
	{
		// An owned colour is saved, tinted onto the preview avatar, and the menu returns to the
		// customise panel.
		if (IsTeamColourUnlocked (desiredColour))
		{
            PlayerPrefs.SetInt ("Team Colour", desiredColour);
            avatar.SetTeamColour(TeamColours[desiredColour]);
            mainMenuManager.ShowPanelCustomise();
        }
		else if (CanAffordTeamColour (desiredColour))
		{
			// Buying does not select the colour; a second click, now on an unlocked colour,
			// selects it.
			UnlockTeamColour (desiredColour);
			mainMenuManager.UpdateTotalGems ();
            mainMenuManager.PlayAudioUnlock();

            // Every ColourButton found in the scene has SetUp called again, because the purchase
            // has just changed PlayerPrefs.
            ColourButton[] buttons = GameObject.FindObjectsOfType<ColourButton>();

            foreach (ColourButton button in buttons)
            {
                button.SetUp();
            }
        }
        else
        {
            mainMenuManager.PlayAudioError();
        }
    }

    //
	// WOOL COLOUR
	//

	public void SelectWoolColourClicked (int desiredColour)
	{
		if (IsWoolColourUnlocked (desiredColour))
		{
			PlayerPrefs.SetInt ("Wool Colour", desiredColour);
            mainMenuManager.ShowPanelCustomise();
        }
		else if (CanAffordWoolColour (desiredColour))
		{
			UnlockWoolColour (desiredColour);
			mainMenuManager.UpdateTotalGems ();
            mainMenuManager.PlayAudioUnlock();

            ColourButton[] buttons = GameObject.FindObjectsOfType<ColourButton>();

            foreach (ColourButton button in buttons)
            {
                button.SetUp();
            }
        }
        else
        {
            mainMenuManager.PlayAudioError();
        }
    }

    //
	// HEAD COLOUR
    //

	public void SelectHeadColourClicked (int desiredColour)
	{
		if (IsHeadColourUnlocked (desiredColour))
		{
            PlayerPrefs.SetInt ("Head Colour", desiredColour);
            mainMenuManager.ShowPanelCustomise();
        }
		else if (CanAffordHeadColour (desiredColour))
		{
            UnlockHeadColour(desiredColour);
            mainMenuManager.UpdateTotalGems ();
            mainMenuManager.PlayAudioUnlock();

            ColourButton[] buttons = GameObject.FindObjectsOfType<ColourButton>();

            foreach (ColourButton button in buttons)
            {
                button.SetUp();
            }
        }
        else
        {
            mainMenuManager.PlayAudioError();
        }
    }

    //
    // HAT
    //

    public void NextHat()
    {
        currentSelectedHat++;
        
        // maxHatNumber is inclusive, so 11 advances to 12 and then wraps to 0.
        if (currentSelectedHat > maxHatNumber)
        {
            currentSelectedHat = 0;
        }

        UpdateHat();
    }

    public void PreviousHat()
    {
        currentSelectedHat--;

        if (currentSelectedHat < 0)
        {
            currentSelectedHat = maxHatNumber;
        }

        UpdateHat();
    }

    public void ResetHat()
    {
        // Reverts the browsed hat to the saved one; ShowPanelMain calls this each time the main
        // panel opens.
        currentSelectedHat = PlayerPrefs.GetInt("Hat");
    }

    public void UpdateHat()
    {
        Invoke("RefreshDecoration", 0.01f);

        bool isHatUnlocked = IsHatUnlocked(currentSelectedHat);
        
        // The lock image and cost label are shown only for a locked hat, and its button then reads
        // UNLOCK.
        imageLock.SetActive(!isHatUnlocked);
        labelGemCostHat.gameObject.SetActive(!isHatUnlocked);

        if (!isHatUnlocked)
        {
            labelGemCostHat.text = GetHatCost(currentSelectedHat).ToString();
            labelChooseHat.text = "UNLOCK";
        }
        else
        {
            labelChooseHat.text = "CHOOSE";
        }
    }

    void RefreshDecoration()
    {
    }

    public void SelectHat()
    {
        if (IsHatUnlocked(currentSelectedHat))
        {
            // The hat is saved before ShowPanelMain, which calls ResetHat and reloads the
            // selection from PlayerPrefs; reversing the order would revert the choice.
            PlayerPrefs.SetInt("Hat", currentSelectedHat);
            mainMenuManager.ShowPanelMain();
        }
        else if (CanAffordHat(currentSelectedHat))
        {
            // Unlike colours, buying a hat also selects it and returns to the main panel.
            UnlockHat(currentSelectedHat);
            PlayerPrefs.SetInt("Hat", currentSelectedHat);
            mainMenuManager.UpdateTotalGems();
            mainMenuManager.PlayAudioUnlock();
            mainMenuManager.ShowPanelMain();
        }
        else
        {
            mainMenuManager.PlayAudioError();
        }
    }

    //
    // AVATAR
    //

    public void SelectAvatar()
    {
        if (IsAvatarUnlocked(currentSelectedAvatar))
        {
            PlayerPrefs.SetInt("Avatar", currentSelectedAvatar);
            mainMenuManager.BeginGame();
        }
        else if (CanAffordAvatar(currentSelectedAvatar))
        {
            // After buying, the avatar is saved and respawned so that UpdateStartButton switches
            // the label to START; starting the game takes a further click.
            UnlockAvatar(currentSelectedAvatar);
            PlayerPrefs.SetInt("Avatar", currentSelectedAvatar);
            mainMenuManager.UpdateTotalGems();
            mainMenuManager.PlayAudioUnlock();
            SpawnAvatar();
        }
        else
        {
            mainMenuManager.PlayAudioError();
            GameObject.Find("Level Changer").GetComponent<LevelChanger>().FadeToLevel("Wheel");
        }
    }

    //
    // COST
    //

    public static int GetTeamColourCost (int number)
	{
		return 5;
	}

	public static int GetWoolColourCost (int number)
	{
		return 15;
	}

	public static int GetHeadColourCost (int number)
	{
		return 15;
	}

    public static int GetHatCost(int number)
    {
        return 25;
    }

    public static int GetAvatarCost(int number)
    {
        // Avatars 0 to 6 cost 25 gems and avatars 7 and above cost 50, while all other costs
        // ignore the index.
        if (number >= 7)
            return 50;

        return 25;
    }

    //
    // CAN AFFORD
    //

	public static bool CanAffordTeamColour (int number)
	{
		// Each check compares the stored balance with the flat or index-based price, and a balance
		// equal to the price counts as affordable.
		return PlayerPrefs.GetInt ("Gems") >= GetTeamColourCost (number);
	}

	public static bool CanAffordWoolColour (int number)
	{
		return PlayerPrefs.GetInt ("Gems") >= GetWoolColourCost (number);
	}

	public static bool CanAffordHeadColour (int number)
	{
		return PlayerPrefs.GetInt ("Gems") >= GetHeadColourCost (number);
    }

    public static bool CanAffordHat(int number)
    {
        return PlayerPrefs.GetInt("Gems") >= GetHatCost(number);
    }

    public static bool CanAffordAvatar(int number)
    {
        return PlayerPrefs.GetInt("Gems") >= GetAvatarCost(number);
    }

    //
    // IS UNLOCKED
    //

	public static bool IsTeamColourUnlocked (int number)
	{
		// Index 0 is always owned. Any other index needs its key set to exactly 1, and a missing
		// key reads as 0, meaning locked.
		if (number == 0)
			return true;
		
		return (PlayerPrefs.GetInt ("TeamColourUnlocked" + number) == 1);
	}

	public static bool IsWoolColourUnlocked (int number)
	{
		if (number == 0)
			return true;
		
		return (PlayerPrefs.GetInt ("WoolColourUnlocked" + number) == 1);
	}

	public static bool IsHeadColourUnlocked (int number)
	{
		if (number == 0)
			return true;
		
		return (PlayerPrefs.GetInt ("HeadColourUnlocked" + number) == 1);
    }

    public static bool IsHatUnlocked(int number)
    {
        if (number == 0)
            return true;

        return (PlayerPrefs.GetInt("HatUnlocked" + number) == 1);
    }

    public static bool IsAvatarUnlocked(int number)
    {
        if (number == 0)
            return true;

        return (PlayerPrefs.GetInt("AvatarUnlocked" + number) == 1);
    }

    //
    // UNLOCK
    //

    public static void UnlockTeamColour(int number)
	{
		int gems = PlayerPrefs.GetInt ("Gems");

		gems -= GetTeamColourCost (number);

		// The subtraction is clamped at 0, so the stored balance never goes negative even without
		// an affordability check, e.g. 3 gems minus 5 stores 0. The item is unlocked either way.
		if (gems < 0)
		{
			gems = 0;
		}

		PlayerPrefs.SetInt ("Gems", gems);

		PlayerPrefs.SetInt ("TeamColourUnlocked" + number, 1);
	}

	public static void UnlockWoolColour(int number)
	{
		int gems = PlayerPrefs.GetInt ("Gems");

		gems -= GetWoolColourCost (number);

		if (gems < 0)
		{
			gems = 0;
		}

		PlayerPrefs.SetInt ("Gems", gems);

		PlayerPrefs.SetInt ("WoolColourUnlocked" + number, 1);
	}

	public static void UnlockHeadColour(int number)
	{
		int gems = PlayerPrefs.GetInt ("Gems");

		gems -= GetHeadColourCost (number);

		if (gems < 0)
		{
			gems = 0;
		}

		PlayerPrefs.SetInt ("Gems", gems);

		PlayerPrefs.SetInt ("HeadColourUnlocked" + number, 1);
    }

    public static void UnlockHat(int number)
    {
        int gems = PlayerPrefs.GetInt("Gems");

        gems -= GetHatCost(number);

        if (gems < 0)
        {
            gems = 0;
        }

        PlayerPrefs.SetInt("Gems", gems);
        PlayerPrefs.SetInt("HatUnlocked" + number, 1);
    }

    public static void UnlockAvatar(int number)
    {
        // Follows the same deduct-then-flag order as the other Unlock methods but uses the
        // index-dependent avatar cost, e.g. avatar 9 takes 50 gems.
        int gems = PlayerPrefs.GetInt("Gems");

        gems -= GetAvatarCost(number);

        if (gems < 0)
        {
            gems = 0;
        }

        PlayerPrefs.SetInt("Gems", gems);
        PlayerPrefs.SetInt("AvatarUnlocked" + number, 1);
    }
}
