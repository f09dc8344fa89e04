/*
 * Plays the sibling PlaySound when an object tagged Ball hits this one, passing relative collision
 * speed divided by 12.
 */
using UnityEngine;

public class BallHit : MonoBehaviour {

    PlaySound myPS;    

	void  Awake ()
    {
        myPS = GetComponent<PlaySound>();
	}
	
 
    void OnCollisionEnter(Collision MyC)
    {        
        if(MyC.collider.CompareTag("Ball"))
        {
            myPS.MyPlay(MyC.relativeVelocity.magnitude /12,1,0);
        }
    }
}
