/*
 * Plays myAudioSource once on the next Update after any script sets playSound.
 */
using UnityEngine;

public class CreatNodelSound : MonoBehaviour {
	public AudioSource myAudioSource;
	public static bool playSound=false;
	void Update()
    {
		if(playSound ==true)
		{
			playSound=false;
			myAudioSource.Play();
		}
		
	}
}
