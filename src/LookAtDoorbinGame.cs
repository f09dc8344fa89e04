/*
 * Each physics step turns this object to face the game camera and mirrors it on x through its
 * scale: toward the ball's side normally, always flipped when myName is set, and by
 * myGrandpaToRight when myGrandpa is set.
 */
using UnityEngine;

public partial class LookAtDoorbinGame : MonoBehaviour
{
  private Transform myTrans;
  private Transform myBallTrans;
  private Transform myCamTrans;
  public bool myName = false;
  public bool myGrandpa = false;
  public bool myGrandpaToRight;
  public Vector3 myLeftSideScale, myRightSideScale;
  public LookAtDoorbinGame()
  {
    myLeftSideScale = new Vector3(1f, 1f, 1f);
    myRightSideScale = new Vector3(-1f, 1f, 1f);
  }
  void Start()
  {
    if (GameParameter.myThis == null)
    {
      // Retries every half second until GameParameter.myThis exists; FixedUpdate does nothing
      // while the cached transforms are still null.
      Invoke("Start", 0.5f);
      return;
    }
    myCamTrans = GameParameter.myThis.myCameraTrans;
    myTrans = GetComponent<Transform>();
    myBallTrans = GameParameter.myThis.myBallTrans;
  }

  void FixedUpdate()
  {
    if (GameParameter.myThis == null) { return; }
    if (myTrans == null) { return; }
    if (myCamTrans == null) { return; }
    if (myGrandpa == true)
    {
      // A true myGrandpaToRight gives the unflipped scale.
      if (myGrandpaToRight == true) { myTrans.localScale = myLeftSideScale; }
      else { myTrans.localScale = myRightSideScale; }
      myTrans.LookAt(myCamTrans);
      return;
    }
    if (myName == false)
    {
      // With this object at x=2 and the ball at x=5, scale is (1,1,1); at x=5 or beyond, x becomes
      // -1.
      if (myTrans.position.x < myBallTrans.position.x) { myTrans.localScale = myLeftSideScale; }
      else { myTrans.localScale = myRightSideScale; }
    }
    else { myTrans.localScale = myRightSideScale; }
    myTrans.LookAt(myCamTrans);
  }

}
