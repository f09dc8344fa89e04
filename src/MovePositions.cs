/*
 * Picks a random target position on the ball's side: a left position when the ball's x is below
 * zero, a right one otherwise, including exactly zero.
 */
using UnityEngine;

public class MovePositions : MonoBehaviour
{
    public static MovePositions myThis;
    public Transform[] myLeftPositions;
    public Transform[] myRightPositions;

    void Awake()
    {
        myThis = this;
    }
    public Vector3 MyGetPos()
    {
        if(GameParameter.myThis.myBallTrans.position.x<0)
            return myLeftPositions[Random.Range(0, myLeftPositions.Length)].position;
        return myRightPositions[Random.Range(0, myRightPositions.Length)].position;
    }
	
}
