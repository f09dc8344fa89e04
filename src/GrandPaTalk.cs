/*
 * Each time the object is enabled, plays one randomly chosen clip from myAudioes on its own
 * AudioSource after a 0.4 second delay.
 */
using UnityEngine;

public class GrandPaTalk :MonoBehaviour
{
    public AudioClip[] myAudioes;


    AudioSource myAudioSource;
    private void Awake()
    {
        myAudioSource = GetComponent<AudioSource>();
    }
    void OnEnable () {
        Invoke("MyTalk", 0.4f);
	}

    public void MyTalk()
    {
        myAudioSource.clip = myAudioes[Random.Range(0, myAudioes.Length)];
        myAudioSource.Play();
    }
}
