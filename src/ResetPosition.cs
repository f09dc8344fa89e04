/*
 * Trigger zone that tracks whether the Ball is inside it and sends the ball back to a reset point
 * through SetPosition's client RPC. A boundary zone ignores entry and resets the ball as soon as
 * it leaves. Other zones set myHaveToop on entry, and with myDestroyToop they also call MyLostToop
 * on the player whose turn it is. CmdMyResetBall, run on the server, resets the ball only while it
 * is inside a non-boundary zone, optionally showing the visual child for 2.1 seconds.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class ResetPosition : NetworkBehaviour
{

    public bool myHaveToop;
    SetPosition mySetPositionGameObjects;
    public bool myDestroyToop;
    public bool myBoundry;
    public bool myVisual;
    GameObject myVisualGO;

    void Start()
    {

        // The ball from GameParameter must exist before Start, since its SetPosition carries every
        // reset.
        mySetPositionGameObjects = GameParameter.myThis.myBallGO.GetComponent<SetPosition>();
        if (myVisual)
        {
            // The visual must be the first child of this zone.
            myVisualGO = transform.GetChild(0).gameObject;
        }
    }

    private void OnTriggerEnter(Collider MyC)
    {
        if (myBoundry)
        {
            return;
        }
        if (MyC.tag == "Ball")
        {
            myHaveToop = true;

            if (myDestroyToop)
            {
                if (TurnBaseMultiPlayer.myThis.myIsP1Turn)
                {
                    TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<MYCharacter2>().MyLostToop();
                }
                else
                {
                    TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<MYCharacter2>().MyLostToop();
                }
            }
        }
    }

    private void OnTriggerExit(Collider MyC)
    {
        if (MyC.tag == "Ball")
        {
            myHaveToop = false;
            if (myBoundry)
            {
                mySetPositionGameObjects.RpcMySetPosision(ResetPositions.myThis.MyGetResetPoint(), GameParameter.myThis.myBallTrans.rotation.eulerAngles, true);
            }
        }
    }

    [Command]
    public void CmdMyResetBall()
    {
        if (myBoundry)
        {
            return;
        }
        // myHaveToop is cleared after the reset, so a second call does nothing until the ball
        // enters again.
        if (myHaveToop)
        {
            if (myVisual)
            {
                myVisualGO.SetActive(true);
                Invoke("MyDisableVisual", 2.1f);
            }
            mySetPositionGameObjects.RpcMySetPosision(ResetPositions.myThis.MyGetResetPoint(), GameParameter.myThis.myBallTrans.rotation.eulerAngles, true);
            myHaveToop = false;
        }
    }

    public void CallCmdMyResetBall() { CmdMyResetBall(); }

    void MyDisableVisual()
    {
        myVisualGO.SetActive(false);
    }

}
