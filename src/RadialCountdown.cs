/*
 * Drains a radial Image fill from full to empty over timeToActivate seconds, then sends
 * notifyMethod to notifyObject once and disables itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class RadialCountdown : MonoBehaviour
{
    [SerializeField]
    private float timeToActivate = 1.0f;

    [SerializeField]
    private GameObject notifyObject;
    [SerializeField]
    private string notifyMethod;

    private float time = 0.0f;

    void Start ()
    {
	}
	
	void Update ()
    {
        time += Time.deltaTime;

        if (time <= timeToActivate)
        {
            // For example, with timeToActivate 2 and time 0.5, percent is 0.25 and the fill is
            // 0.75.
            float percent = time / timeToActivate;
            GetComponent<Image>().fillAmount = 1 - percent;
        }
        else
        {
            // Once time passes the limit this fires once, then the countdown stops.
            notifyObject.SendMessage(notifyMethod);
            enabled = false;
        }
    }
}
