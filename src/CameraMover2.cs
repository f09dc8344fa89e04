/*
 * While enabled, each frame eases the camera toward a point a fixed distance beyond the ball on
 * the side away from a goal transform. The camera rises as the ball moves away from that goal, and
 * turns to face the goal.
 */
using UnityEngine;
using UnityEngine.Networking;

public class CameraMover2 : NetworkBehaviour
{

    Transform myBall;
    Transform myCamTrans;

    public Transform myGoalTrans;

    public float myBallDisToGoal;

    public float myCamMinY;
    public float myCamMaxY;

    [SerializeField]
    float myDistanceCam = 8;

    public bool myEnable = true;

    // Use this for initialization
    void Start()
    {
        if (GameParameter.myThis.myBallTrans == null)
        {
            return;
        }
        myBall = GameParameter.myThis.myBallTrans;
        myCamTrans = GameParameter.myThis.myCameraGO.GetComponent<Transform>();
    }

    // Update is called once per frame
    void Update()
    {
        if (myEnable)
        {
            // This is the goal-to-ball direction in the XZ plane. Its magnitude is the ball's
            // horizontal distance from the goal, which drives the height below.
            Vector2 myGoalDirection = new Vector2(myBall.position.x - myGoalTrans.position.x, myBall.position.z - myGoalTrans.position.z);

            // Height grows linearly from myCamMinY at the goal to myCamMaxY at myBallDisToGoal,
            // and keeps rising beyond that. For example, with min 5, max 9 and range 20, a
            // distance of 10 gives 4/20*10+5 = 7.
            Vector3 myCamGoalPos = new Vector3(myBall.position.x + (myGoalDirection.normalized.x * myDistanceCam),

                (myCamMaxY - myCamMinY) / myBallDisToGoal * myGoalDirection.magnitude + myCamMinY,

                myBall.position.z + (myGoalDirection.normalized.y * myDistanceCam));

            myCamTrans.position = Vector3.Lerp(myCamTrans.position, myCamGoalPos, Time.deltaTime / 2);

            Quaternion myCamGoalRotation = Quaternion.LookRotation(myGoalTrans.position - myCamTrans.position);
            myCamTrans.rotation = Quaternion.Lerp(myCamTrans.rotation, myCamGoalRotation, Time.deltaTime);
        }
    }

    void UNetVersion()
    {
    }
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        return false;
    }
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
    }
}
