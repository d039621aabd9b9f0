using UnityEngine;

/// <summary>
/// Turns this object to face the main camera every frame.
/// </summary>
public class LookAtCamera : MonoBehaviour {


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		transform.LookAt (Camera.main.transform);
	}
}
