/*
 * Component whose Start is empty, so it does nothing at runtime.
 */
using UnityEngine;
using NotificationSamples;
using OneSignalPush.MiniJSON;

public class MYOneSignalManager : MonoBehaviour
{

    void Start()
    {

    }
}
