/*
 * On start, widens the main camera's field of view to outFOV and eases it back to its starting
 * value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FOVZoom : MonoBehaviour
{

    [SerializeField]
    private float outFOV = 90;
    [SerializeField]
    private float rate = 1;
    private float startFOV;

    // Use this for initialization
    void Start()
    {
        startFOV = Camera.main.fieldOfView;
        Camera.main.fieldOfView = outFOV;

        StartCoroutine(ZoomIn());
    }

    IEnumerator ZoomIn()
    {
        float epsilon = 0.1f;

        while (Camera.main.fieldOfView > startFOV + epsilon)
        {
            // Each frame closes Time.deltaTime * rate of the remaining gap: at 60 fps with rate 1,
            // 90 moves toward 60 and becomes 89.5. Once within 0.1, the value snaps to the start.
            Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, startFOV, Time.deltaTime * rate);
            yield return null;
        }

        Camera.main.fieldOfView = startFOV;
    }
}
