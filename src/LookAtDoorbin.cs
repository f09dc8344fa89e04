/*
 * Turns this object every frame, in the editor as well, to face the camera transform's position
 * plus the myAddRot offset.
 */
using UnityEngine;

[ExecuteInEditMode]
public partial class LookAtDoorbin : MonoBehaviour
{
  private Transform myTrans;
  public Transform myCamTrans;
  public Vector3 myAddRot;
  void Awake()
  {
    myTrans = GetComponent<Transform>();
  }
  void Update()
  {
    myTrans.LookAt(myCamTrans.position + myAddRot);
  }
}
