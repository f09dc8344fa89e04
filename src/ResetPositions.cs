using UnityEngine;

public class ResetPositions : MonoBehaviour
{
    public static ResetPositions myThis;
    public Transform[] myResetPoints;

    void Awake()
    {
        myThis = this;
    }

    /// <summary>
    /// A random one of the reset points.
    /// </summary>
    public Vector3 MyGetResetPoint()
    {
        return myResetPoints[Random.Range(0, myResetPoints.Length)].position;
    }
}
