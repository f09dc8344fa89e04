// Stand-in for the local notification plugin: it keeps the scheduled notifications in a list.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reusing an id replaces its entry; entries are never shown and never expire.
/// </summary>
public class LocalNotification
{
    public int Id;
    public long Delay;
    public string Title;
    public string Message;
    public Color32 Color;
    public bool Sound;
    public bool Vibrate;
    public bool Lights;
    public string Icon;

    public static readonly List<LocalNotification> Scheduled = new List<LocalNotification>();

    public static void SendNotification(int id, long delay, string title, string message, Color32 color, bool sound, bool vibrate, bool lights, string icon)
    {
        Scheduled.RemoveAll(n => n.Id == id);
        Scheduled.Add(new LocalNotification
        {
            Id = id, Delay = delay, Title = title, Message = message, Color = color,
            Sound = sound, Vibrate = vibrate, Lights = lights, Icon = icon
        });
        Debug.Log("Notification " + id + " scheduled in " + delay + " s");
    }
}
