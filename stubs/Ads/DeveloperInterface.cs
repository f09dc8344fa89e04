// Stand-in for the video ad network's DeveloperInterface. These machines reach no ad network, so no
// video is available unless a test sets VideoAvailable; the result comes on a later frame.
using System;
using UnityEngine;

public class DeveloperInterface
{
    public const int VideoPlay_TYPE_SKIPPABLE = 1;

    // Whether the network has a video to play; a test may set it.
    public static bool VideoAvailable;

    private static DeveloperInterface instance;
    private string appKey;

    public static DeveloperInterface getInstance()
    {
        if (instance == null)
        {
            instance = new DeveloperInterface();
        }
        return instance;
    }

    public void init(string key)
    {
        appKey = key;
    }

    public void showNewVideo(int zoneId, int videoType, Action<bool, bool, int> callback)
    {
        bool played = appKey != null && VideoAvailable;
        Debug.Log(played ? "Video ad: playing" : "Video ad: none available");
        EngineLoop.Post(() =>
        {
            if (callback != null)
            {
                callback(played, played, played ? 1 : 0);
            }
        });
    }
}
