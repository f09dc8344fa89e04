/*
 * Plays both child particle systems whenever the object is enabled, then deactivates the object
 * two seconds later so it can be enabled again.
 */
using UnityEngine;

public class PlayParticle : MonoBehaviour
{
    ParticleSystem myDor, myToo;
    void Awake()
    {
        myDor = transform.GetChild(0).GetComponent<ParticleSystem>();
        myToo = transform.GetChild(1).GetComponent<ParticleSystem>();
    }

    void OnEnable()
    {
        myDor.Play();
        myToo.Play();
        Invoke("MyDisable", 2f);
    }

    void MyDisable()
    {
        gameObject.SetActive(false);
    }
}
