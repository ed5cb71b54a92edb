/*
 * Plays the submarine's ambient audio on its AudioSource: a looping underwater track, a
 * self-rescheduling whale call, and a metal-cracking one-shot that Submarine requests on heavy
 * hits.
 */
using UnityEngine;

public class SubmarineAudio : MonoBehaviour {

    private AudioSource audioSource;
    private AudioClip underwater_sound ;
    private AudioClip Whale_sound ;
    private AudioClip Metal_Cracking;
    // Use this for initialization
    void Start () {
        audioSource = transform.GetComponent<AudioSource>();

        underwater_sound = Resources.Load("audio/underwater_sound", typeof(AudioClip)) as AudioClip;
        Whale_sound = Resources.Load("audio/Whale_sound", typeof(AudioClip)) as AudioClip;
        Metal_Cracking = Resources.Load("audio/Metal_Cracking", typeof(AudioClip)) as AudioClip;
        audioSource.clip = underwater_sound;
        audioSource.loop = true;
        audioSource.Play();

        // The integer Random.Range excludes its maximum, so the first call comes after 15–29
        // seconds and each later one 30–59 seconds after the previous.
        Invoke("playWhaleSound", Random.Range(15,30) );
    }
	
	// Update is called once per frame
	void Update ()
    {}

    void playWhaleSound()
    {
        audioSource.PlayOneShot(Whale_sound);
        Invoke("playWhaleSound", Random.Range(30, 60));
    }

    public void playMetalCracking() {
        audioSource.PlayOneShot(Metal_Cracking);
    }
}
