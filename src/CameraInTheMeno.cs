/*
 * Places the menu camera at an x chosen from the screen aspect ratio, at height 20, and reapplies
 * that x plus myOffsetX on every physics step.
 */
using UnityEngine;

public partial class CameraInTheMeno : MonoBehaviour
{
    public static CameraInTheMeno myThis;

    [Space(10)]
    public float myMinAspect;
    public float myMinPosX;
    [Space(10)]
    public float myMaxAspect;
    public float myMaxPosX;

    [Space(10)]
    float myX;

    public float myOffsetX;
    public GameObject myCamGO;
    public Vector3 myCamPos;

    private void Awake()
    {
        myThis = this;

        myCamGO = gameObject;
    }

    // Start is called before the first frame update
    void Start()
    {
        float myAspect = Screen.width * 1f / Screen.height;

        // Maps the aspect linearly onto x without clamping. For example, with aspect 1.5 mapped to
        // -2 and 2.0 mapped to 2, an aspect of 1.75 gives 0.5*4-2 = 0.
        myX = (((myAspect - myMinAspect) / (myMaxAspect - myMinAspect)) * (myMaxPosX - myMinPosX) + myMinPosX);

        myCamPos = new Vector3(myX, 20, 0);

        myCamGO.transform.position = myCamPos;
    }

    public void MyGoToFirstPosition()
    {
        // FixedUpdate adds myOffsetX again on its next run, so this base position only holds while
        // the offset is zero.
        myCamPos.x = myX;
        myCamGO.transform.position = myCamPos;
    }

    private void FixedUpdate()
    {
        myCamPos.x = myX + myOffsetX;
        myCamGO.transform.position = myCamPos;
    }
}
