/*
 * Schedules four local notifications with the same title, text, color and icon, either when this
 * component is destroyed or when MySendNotification is called directly.
 */
using UnityEngine;

public class LocalNotificationManager : MonoBehaviour
{

    public Color32 myColor;
    void Start()
    {
    }
    private void OnDestroy()
    {
        MySendNotification();
    }

    public void MySendNotification()
    {
        // Each call has its own id and a larger second argument than the one before.
        LocalNotification.SendNotification(1471, 21600, "بی مرام", "چرا به ما سر نمیزنی؟", myColor, true, true, true, "app_icon");
        LocalNotification.SendNotification(2472, 108000, "بی مرام", "چرا به ما سر نمیزنی؟", myColor, true, true, true, "app_icon");
        LocalNotification.SendNotification(3473, 604800, "بی مرام", "چرا به ما سر نمیزنی؟", myColor, true, true, true, "app_icon");
        LocalNotification.SendNotification(4474, 1209600, "بی مرام", "چرا به ما سر نمیزنی؟", myColor, true, true, true, "app_icon");
    }
}
