/*
 * Fades an AudioSource between its original volume, a quarter of it, and silence. Start takes the
 * Inspector volume as the full level and drops playback to the lowered level. Play, PlayClip,
 * FadeUp, FadeDown and Stop each cancel any fade still running through the shared fadeRoutine
 * handle, so only one fade moves the volume at a time.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class AudioFader : MonoBehaviour {

	private AudioSource myAudio;

	private float startVolume;
	private float downVolume;
	private float downLevel = 0.25f;

	private Coroutine fadeRoutine;

	void Start()
	{
		myAudio=GetComponent<AudioSource>();
		startVolume=myAudio.volume;
		// With a starting volume of 0.8, downVolume is 0.2.
		downVolume=startVolume*downLevel;
		myAudio.volume=downVolume;
	}
	
	public void Play()
	{
		myAudio.Stop();
		myAudio.Play();
		FadeUp();
	}

	public void PlayClip(AudioClip audioClip)
	{
		myAudio.Stop();
		myAudio.PlayOneShot(audioClip);
		FadeUp();
	}
	
	public void Stop()
	{
		if (fadeRoutine != null) StopCoroutine(fadeRoutine);
		fadeRoutine = StartCoroutine(DoFadeOut());
	}
	
	public void FadeUp()
	{
		if (fadeRoutine != null) StopCoroutine(fadeRoutine);
		fadeRoutine = StartCoroutine(DoFadeUp());
	}
	
	IEnumerator DoFadeUp()
	{
		while (myAudio.volume < startVolume)
		{
			// Volume rises by one unit per second of frame time, so going from 0.2 to 0.8 takes
			// about 0.6 s; the final overshoot is clamped below.
			myAudio.volume+=Time.deltaTime;
			yield return null;
		}
		if (myAudio.volume > startVolume) myAudio.volume=startVolume;
	}
	
	public void FadeDown()
	{
		if (fadeRoutine != null) StopCoroutine(fadeRoutine);
		fadeRoutine = StartCoroutine(DoFadeDown());
	}
	
	IEnumerator DoFadeDown()
	{
		while (myAudio.volume > downVolume)
		{
			myAudio.volume-=Time.deltaTime;
			yield return null;
		}
		if (myAudio.volume < downVolume) myAudio.volume=downVolume;
	}
	
	
	IEnumerator DoFadeOut()
	{
		while (myAudio.volume > 0)
		{
			myAudio.volume-=Time.deltaTime;
			yield return null;
		}
		myAudio.Stop();
	}

}
