using UnityEngine;

/// <summary>
/// Replays the AudioSource clip every delay seconds, the first time after one delay.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioRepeater : MonoBehaviour 
{

	private AudioSource myAudio;


	[SerializeField] float delay = 1;


	// Use this for initialization
	void Start () 
	{
		myAudio=GetComponent<AudioSource>();
		
		// Turns off looping and auto play so only the timer starts playback.
		myAudio.loop=false;
		myAudio.playOnAwake=false;
		
		InvokeRepeating("Play",delay,delay);
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	void Play()
	{
		myAudio.Play();
	}


}
