using UnityEngine;
using TMPro;

/// <summary>
/// A swatch in the team, wool or head colour panel: shows its lock and gem price while its colour
/// is still to be bought.
/// </summary>
public class ColourButton : MonoBehaviour
{
    public enum ColourKind
    {
        TEAM,
        WOOL,
        HEAD
    }

    [SerializeField]
    private ColourKind kind;
    [SerializeField]
    private int colourNumber;

    [SerializeField]
    private GameObject imageLock;
    [SerializeField]
    private TextMeshProUGUI labelCost;

    void Start()
    {
        SetUp();
    }

    public void SetUp()
    {
        bool unlocked;
        int cost;

        switch (kind)
        {
            case ColourKind.WOOL:
                unlocked = UnlockManager.IsWoolColourUnlocked(colourNumber);
                cost = UnlockManager.GetWoolColourCost(colourNumber);
                break;
            case ColourKind.HEAD:
                unlocked = UnlockManager.IsHeadColourUnlocked(colourNumber);
                cost = UnlockManager.GetHeadColourCost(colourNumber);
                break;
            default:
                unlocked = UnlockManager.IsTeamColourUnlocked(colourNumber);
                cost = UnlockManager.GetTeamColourCost(colourNumber);
                break;
        }

        imageLock.SetActive(!unlocked);
        labelCost.gameObject.SetActive(!unlocked);
        labelCost.text = cost.ToString();
    }
}
