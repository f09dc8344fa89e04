/*
 * Pulls the ball toward this object while the ball is inside its trigger, for at most two seconds
 * per entry, once MySetParameter has supplied the ball, range and power.
 */
using UnityEngine;

public class Magnet : MonoBehaviour
{
    public bool myInRange;
    public Rigidbody myBallRB;
    public float myRange;
    public float myPower;
    bool myVariableIsSet;

	void Start ()
    {
	}


    public void MySetParameter(float myRng,float myPwr)
    {
        myBallRB = GameParameter.myThis.myBallRB;
        myPower = myPwr;
        myRange = myRng;

        // Range sets the trigger's width and depth; height stays 3.
        transform.localScale = new Vector3(myRng, 3, myRng);
        myVariableIsSet = true;
    }

    
    void FixedUpdate ()
    {
        if(!myVariableIsSet)
            return;
        if (PushTheBall.myThis.myBallIsStop)
            return;

        if (myInRange)
        {
            // Force grows with distance: an offset of (2,0,0) with power 5 adds (10,0,0) each
            // physics step.
            myBallRB.AddForce((transform.position - myBallRB.transform.position) * myPower);
        }
    }

    void OnTriggerEnter(Collider myC)
    {
        if(myC.CompareTag("Ball"))
        {
            myInRange = true;
            Invoke("MyDisableMagnet", 2);
        }

            
    }
    void OnTriggerExit(Collider myC)
    {
        if (myC.CompareTag("Ball"))
        {
           
            myInRange = false;
        }
     
    }
    void MyDisableMagnet()
    {
        myInRange = false;
    }
}
