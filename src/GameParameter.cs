using UnityEngine;

/// <summary>
/// The play scene's shared references. Its own transform stands at the goal, which the computer
/// player measures the ball's distance from.
/// </summary>
public class GameParameter : MonoBehaviour
{
    public static GameParameter myThis;

    public GameObject myBallGO;
    public Rigidbody myBallRB;
    public Transform myBallTrans;
    public GameObject myCameraGO;
    public Transform myCameraTrans;
    public CameraMover myBallCam1Component;
    public CameraMover2 myBallCam2Component;
    public Transform myGoalTargetTrans;
    public GameObject myBanana;
    public GameObject myMovToPositionGO;
    public GameObject myFromPointerGO;
    public LineRenderer myFromPointerLR;
    public GameObject myDustGO;
    public GameObject myExplodeGO;
    public GameObject myParticleIn;
    public GameObject myParticleOut;
    public GameObject myGoalPannel;
    public GameObject myWindImage;
    public GameObject myGrandpa;
    public EndPanel myEndPanel;
    public bool myIsOneGoal;

    /// <summary>
    /// The local player's character, set by MYCharacter2 once it is the local player.
    /// </summary>
    public MYCharacter2 mycharacter;

    void Awake()
    {
        myThis = this;
    }
}
