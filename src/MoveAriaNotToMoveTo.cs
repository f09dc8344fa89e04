/*
 * Keeps myAriaTrans under the ball every physics step, at the ball's X and Z and a fixed height of
 * 0.1.
 */
using UnityEngine;

public class MoveAriaNotToMoveTo : MonoBehaviour 
{
	Transform myTrans;
	public Transform myAriaTrans;

	void Start() 
	{
		myTrans = GameParameter.myThis.myBallTrans;
	}

	void FixedUpdate () 
	{
		myAriaTrans.position = new Vector3(myTrans.position.x,0.1f,myTrans.position.z);
	}
}
