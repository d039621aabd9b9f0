using System.Collections;
using UnityEngine;

/// <summary>
/// The bonus wheel: a won spin turns it for a few seconds to a random segment; without one, a
/// rewarded ad is asked for, which grants the spin.
/// </summary>
public class WheelOfFortune : MonoBehaviour
{
    [SerializeField]
    private Reward[] segments;

    [SerializeField]
    private float spinTime = 4f;

    /// <summary>
    /// Whole turns made before the wheel settles on its segment.
    /// </summary>
    [SerializeField]
    private int turns = 5;

    public Reward WonReward;

    private bool spinning;
    private bool locked;

    /// <summary>
    /// Does nothing while the wheel turns or once it is locked.
    /// </summary>
    public void Spin()
    {
        if (spinning || locked)
        {
            return;
        }

        if (PlayerPrefs.GetInt("CanSpin") == 1)
        {
            PlayerPrefs.SetInt("CanSpin", 0);
            StartCoroutine(DoSpin(Random.Range(0, segments.Length)));
        }
        else
        {
            // The free spin: UnityAdManager.GiveReward grants it once the ad has finished.
            if (GameObject.Find("Unity Ad Manager") != null)
            {
                GameObject.Find("Unity Ad Manager").GetComponent<UnityAdManager>().ShowRewardAd();
            }

            GameObject.Find("Wheel Manager").GetComponent<WheelManager>().ShowWait();
        }
    }

    IEnumerator DoSpin(int segment)
    {
        spinning = true;

        float endAngle = 360f * turns + segment * 360f / segments.Length;
        float time = 0f;

        // Slows down as it goes, settling on the segment's angle.
        while (time < spinTime)
        {
            time += Time.deltaTime;
            float progress = Mathf.Clamp01(time / spinTime);
            transform.localRotation = Quaternion.Euler(0f, 0f, -endAngle * (1f - (1f - progress) * (1f - progress)));
            yield return null;
        }

        spinning = false;
        WonReward = segments[segment];

        GameObject.Find("Wheel Manager").GetComponent<WheelManager>().ShowPanelReward(WonReward);
    }

    public void ReSpin()
    {
        transform.localRotation = Quaternion.identity;
    }

    public void LockWheel()
    {
        locked = true;
    }
}
