/*
 * Adjusts the ball's rigidbody damping each physics step according to the tag of the last object
 * it hit. It also vibrates the device on every impact, scaled by impact speed and a user setting.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

public class BallDrag : NetworkBehaviour
{
    Rigidbody myRB;
    string myCollisionTag;

    void Awake()
    {
        myRB = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        if (myCollisionTag == "Zamin")
        {
            if (myRB.velocity.magnitude < 5)
            {
                // On a "Zamin" surface below speed 5, drag and angular drag each grow by half the
                // step time, capped at 1. With 0.02 s steps that adds 0.01 per step, so full
                // damping arrives after 100 steps.
                myRB.drag = Mathf.Clamp(myRB.drag + Time.deltaTime / 2f, 0, 1);
                myRB.angularDrag = Mathf.Clamp(myRB.angularDrag + Time.deltaTime / 2f, 0, 1);
            }
            else
            {
                // Once the ball moves at 5 or faster again, both damping values drop back at once
                // rather than ramping down.
                myRB.drag = 0;
                myRB.angularDrag = 0.1f;
            }
        }
    }
    void OnCollisionEnter(Collision myC)
    {
        if (MYGamerProperties.myThis.myLowGraphic == false && Vibration.HasVibrator())
        {
            Vibration.Vibrate((long)(myC.relativeVelocity.magnitude * 2 * MYGamerProperties.myThis.myVibrateSetting));
        }
        // The tag is kept until the next collision, so damping keeps following the last surface
        // touched even after the ball leaves it.
        myCollisionTag = myC.gameObject.tag;
    }
}
[System.Serializable]
public class BallProperties
{
    public Material myMaterial;
    public int myWeight = 10;
    public float myPowerMul = 1;
}
