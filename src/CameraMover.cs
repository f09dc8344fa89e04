/*
 * While enabled, each frame eases the camera toward a point derived linearly from the ball's x and
 * z, and turns it to face a goal transform. The ball and camera transforms are taken from
 * GameParameter once, at start.
 */
using UnityEngine;
using UnityEngine.Networking;



public class CameraMover : NetworkBehaviour {

	Transform myBall;
	Transform myCamTrans;

	public Transform myGoalTrans;

	[SerializeField]
	float myMinXBall = -15,
		myMaxXBall = 15;
	[SerializeField]
	float myMinXCam = -5,
		myMaxXCam = 5;
	[SerializeField]
	float myMinZBall = -10,
		myMaxZBall = 10;
	[SerializeField]
	float myMinZCam = -15,
		myMaxZCam = -7;
	[SerializeField]
	float myMinYCam = 5,
		myMaxYCam = 9;

	public bool myEnable = true;

	// Use this for initialization
	void Start () {
		if (GameParameter.myThis.myBallTrans == null)
		{
			return;
		}
		myBall = GameParameter.myThis.myBallTrans;
		myCamTrans = GameParameter.myThis.myCameraGO.GetComponent<Transform> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (myEnable) {
			// Each axis scales the ball's range onto the camera's range around the camera's
			// midpoint. With the defaults, ball x 15 gives 10/30*15+0 = 5. Ball z 10 gives camera
			// y 4/20*10+7 = 9 and camera z 8/20*10-11 = -7.
			Vector3 myCamGoalPos = new Vector3 ((myMaxXCam - myMinXCam)/(myMaxXBall - myMinXBall) * myBall.position.x + (myMinXCam + myMaxXCam)/2,
				(myMaxYCam - myMinYCam)/(myMaxZBall - myMinZBall) * myBall.position.z + (myMinYCam + myMaxYCam)/2,
				(myMaxZCam - myMinZCam)/(myMaxZBall - myMinZBall) * myBall.position.z + (myMinZCam + myMaxZCam)/2);

			// A factor of deltaTime/2 closes that fraction of the remaining gap each frame, so the
			// camera trails its target rather than snapping to it.
			myCamTrans.position = Vector3.Lerp (myCamTrans.position, myCamGoalPos, Time.deltaTime/2);

			Quaternion myCamGoalRotation = Quaternion.LookRotation (myGoalTrans.position - myCamTrans.position);
			myCamTrans.rotation = Quaternion.Lerp (myCamTrans.rotation, myCamGoalRotation, Time.deltaTime);
		}
	}

	void UNetVersion ()
	{
	}
	public override bool OnSerialize (NetworkWriter writer, bool forceAll)
	{
		return false;
	}
	public override void OnDeserialize (NetworkReader reader, bool initialState)
	{
	}
}
