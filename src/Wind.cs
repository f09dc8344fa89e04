/*
 * Pushes this rigidbody sideways for three seconds. MyWindOn arms the wind and picks a side,
 * MyWindStart computes the force and starts it, and MyWindStop ends it. No force is added while
 * PushTheBall reports the ball stopped.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class Wind : MonoBehaviour
{
    public static Wind myThis;

    Rigidbody myRB;

    Transform myTrans;

    bool myOnWind;
    bool myStartWind;

    public Text myDebugWindText;

    public int myWindDir;
    public Vector3 myGoalDirection, myWindDirection;

    float myWindForce = 6;
    // Use this for initialization
    void Start()
    {
        myThis = this;

        // myRB and myTrans are only set half a second later, and MyWindStart and FixedUpdate both
        // depend on them.
        Invoke("MySetVariables", 0.5f);
    }

    void MySetVariables()
    {
        myRB = GetComponent<Rigidbody>();
        myTrans = transform;
    }

    private void FixedUpdate()
    {
        if (PushTheBall.myThis.myBallIsStop)
        {
            return;
        }
        if (myStartWind)
        {
            myRB.AddForce(myWindDirection);
        }
    }

    public void MyWindOn(int myWndDrctn)
    {
        myOnWind = true;

        if (myWndDrctn >= 0)
        {
            myWindDir = 1;
        }
        else
        {
            myWindDir = -1;
        }
    }
    public void MyWindStart()
    {
        if (myOnWind)
        {
            myGoalDirection = myTrans.position - GameParameter.myThis.transform.position;
            myGoalDirection.Normalize();

            // Turning the unit direction (x, z) into (-z, x) gives its perpendicular in the XZ
            // plane, scaled to 6. For example, (1,0,0) becomes (0,0,6), or (0,0,-6) when myWindDir
            // is -1.
            myWindDirection = new Vector3(-myGoalDirection.z * myWindForce, 0, myGoalDirection.x * myWindForce) * myWindDir;

            myOnWind = false;
            myStartWind = true;

            Invoke("MyWindStop", 3f);
        }
    }
    public void MyWindStop()
    {
        myOnWind = false;
        myStartWind = false;
    }
}
