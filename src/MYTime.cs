using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Empty behaviour with no logic.
/// </summary>
public class MYTime : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    void MyShowTime()
    {

    }
}
