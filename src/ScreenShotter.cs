/*
 * Saves a screenshot named with a random number whenever the 1 key above the letters is pressed.
 */
using UnityEngine;

public class ScreenShotter : MonoBehaviour
{
    void Start()
    {
       
    }
	
	// Update is called once per frame
	void Update ()
    {
		if(Input.GetKeyDown(KeyCode.Alpha1))
        {
            TakeScreenshot();
        }
	}

    void TakeScreenshot()
    {
        ScreenCapture.CaptureScreenshot((Random.Range(0, 9999999)).ToString() + " Screenshot.png");
    }
}
