/*
 * Moves its object on every client through RpcMySetPosision. A plain call, such as from
 * CmdMySetPosision sending the server's own transform, sets position and rotation at once. A reset
 * call on the ball plays a teleport instead: out-particles at the old spot, then 0.3 s later the
 * ball is hidden, moved and a sound played, 0.3 s after that in-particles show, and 0.4 s later
 * the ball reappears.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class SetPosition : NetworkBehaviour
{
    public bool myIsBall;
    PlaySound myPS;
    GameObject myParticleOut;
    GameObject myParticleIn;

    void Awake()
    {
        myPS = GetComponent<PlaySound>();
    }

    void Start()
    {
        myParticleOut = GameParameter.myThis.myParticleOut;
        myParticleIn = GameParameter.myThis.myParticleIn;
    }


    [Command]
    public void CmdMySetPosision()
    {
        RpcMySetPosision(transform.position, transform.rotation.eulerAngles, false);
    }

    public void CallCmdMySetPosision() { CmdMySetPosision(); }


    [ClientRpc]
    public void RpcMySetPosision(Vector3 myPos, Vector3 myRot, bool myResetBall)
    {
        // A reset call on an object without myIsBall changes nothing.
        if (myResetBall)
        {
            if (myIsBall)
            {
                myParticleOut.transform.position = GameParameter.myThis.myBallTrans.position;
                myParticleOut.SetActive(true);
                myParticleIn.transform.position = myPos;
                transform.rotation = Quaternion.Euler(myRot);
                Invoke("MyDisableAndMoveBall", 0.3f);
            }
        }
        else
        {
            transform.position = myPos;
            transform.rotation = Quaternion.Euler(myRot);
        }
    }



    public void MyDisableAndMoveBall()
    {
        GetComponent<MeshRenderer>().enabled = false;
        GetComponent<TrailRenderer>().enabled = false;
        // The RPC stored the target in myParticleIn's position, so the particle also serves as the
        // destination.
        transform.position = myParticleIn.transform.position;
        myPS.MyPlay(1, 1, 9);
        Invoke("MyTeleportInEnable", 0.3f);

    }

    public void MyTeleportInEnable()
    {
        myParticleIn.SetActive(true);
        Invoke("MyEnableBall", 0.4f);
    }

    public void MyEnableBall()
    {
        GetComponent<MeshRenderer>().enabled = true;
        GetComponent<TrailRenderer>().enabled = true;
    }

}
