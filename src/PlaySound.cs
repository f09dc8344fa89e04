/*
 * Defines clip groups edited in the Inspector, plus three players that pick a random clip from a
 * group and play it on the object's AudioSource. When myPlayOnAllClient is set, a request goes to
 * the server as a Command and is relayed back through a ClientRpc, so every client plays the same
 * clip indices. Otherwise the request is played locally. Each player remembers whether the clip it
 * last started may be interrupted. A request that arrives while audio is playing is dropped unless
 * that flag allows stopping. PlayCharVoice adds groups per character, avoids repeating the last
 * clip, and stays silent while other listed sources are playing.
 */
using UnityEngine;
using UnityEngine.Networking;

[System.Serializable]
public class MyAudioClass
{
    public string myName;
    public AudioClip[] myAudioClips;
    public bool myAllowStop = true;// با صدای دیگر قطع شود یا خیر
}
[System.Serializable]
public class MyCharAudioClass
{
    public string myName;
    public MyAudioClass[] myAudioClasses;
}
[RequireComponent(typeof(AudioSource))]
public class PlayCharVoice : NetworkBehaviour
{
    public bool myPlayOnAllClient;
    AudioSource myAS;
    public MyCharAudioClass[] myAudioChars;
    int myNumOfAClass, myNumOfAClip;
    bool myLastAllowStop;
    /// <summary>
    /// Starts at 0, so the first pick also avoids clip 0 whenever the group has more than one clip.
    /// </summary>
    int myLastClipNum;
    int myPlayerNum;

    void Awake()
    {
        // The player number decides which opposing player's AudioSource MyPlayClip checks before
        // speaking.
        myPlayerNum = GetComponent<MYCharacter2>().myPlayerNum;
    }

    void Start()
    {
        myAS = GetComponent<AudioSource>();
    }

    /// <summary>
    /// myShedat becomes AudioSource.volume and myPitch becomes pitch. myCharNum and myClassNum
    /// select the character and its clip group.
    /// </summary>
    public void MyPlay(float myShedat = 1f, float myPitch = 1f, int myCharNum = 0, int myClassNum = 0)
    {
        myNumOfAClass = myClassNum;
        int _length = myAudioChars[myCharNum].myAudioClasses[myClassNum].myAudioClips.Length;
        if (_length == 0)
            return;
        // Random.Range with int bounds excludes the upper bound, so picks run from 0 to _length -
        // 1. The loop rerolls until the pick differs from the last clip. With a single clip it
        // runs once and repeats that clip.
        do
        {
            myNumOfAClip = UnityEngine.Random.Range(0, _length);
        } while (_length > 1 && myNumOfAClip == myLastClipNum);
        myLastClipNum = myNumOfAClip;
        // The clip is chosen before sending, so all clients receive the same indices instead of
        // each rolling its own.
        if (myPlayOnAllClient)
            CmdMyPlayClip(myShedat, myPitch, myCharNum, myNumOfAClass, myNumOfAClip);
        else
            MyPlayClip(myShedat, myPitch, myCharNum, myNumOfAClass, myNumOfAClip);
    }

    [Command]
    void CmdMyPlayClip(float myShedat, float myPitch, int myCharNum, int myClassNum, int myClipNum)
    {
        // On the server, this forwards the request unchanged to every client through the
        // ClientRpc.
        RpcMyPlayClip(myShedat, myPitch, myCharNum, myClassNum, myClipNum);
    }
    [ClientRpc]
    void RpcMyPlayClip(float myShedat, float myPitch, int myCharNum, int myClassNum, int myClipNum)
    {
        MyPlayClip(myShedat, myPitch, myCharNum, myClassNum, myClipNum);
    }
    void MyPlayClip(float myShedat, float myPitch, int myCharNum, int myClassNum, int myClipNum)
    {
        // A new voice never starts while the AudioSource on the TurnBaseMultiPlayer object is
        // playing. It also waits on the other player's source: player 1 checks myPlayer2, and any
        // other number checks myPlayer1.
        if (TurnBaseMultiPlayer.myThis.GetComponent<AudioSource>().isPlaying)
        {
            return;
        }
        else
        {
            if (myPlayerNum == 1)
            {
                if (TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<AudioSource>().isPlaying)
                    return;
            }
            else
            {
                if (TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<AudioSource>().isPlaying)
                    return;
            }
        }
        // A request that arrives while a clip is playing replaces it only if the playing clip's
        // group allowed interruption. Otherwise the request is discarded, not queued.
        if (myAS.isPlaying)
        {
            if (myLastAllowStop)
            {
                myAS.Stop();
                myAS.clip = myAudioChars[myCharNum].myAudioClasses[myClassNum].myAudioClips[myClipNum];
                myAS.pitch = myPitch;
                myAS.volume = myShedat;
                myAS.Play();
                // This is recorded after Play, so the next request is judged by the group of the
                // clip just started, not by the group of the one it replaced.
                myLastAllowStop = myAudioChars[myCharNum].myAudioClasses[myClassNum].myAllowStop;
            }
        }
        else
        {
            myAS.clip = myAudioChars[myCharNum].myAudioClasses[myClassNum].myAudioClips[myClipNum];
            myAS.pitch = myPitch;
            myAS.volume = myShedat;
            myAS.Play();
            myLastAllowStop = myAudioChars[myCharNum].myAudioClasses[myClassNum].myAllowStop;
        }
    }
}
/// <summary>
/// Uses the same network path and interruption rule as PlayCharVoice, but over one flat list of
/// groups and with no check of other sources.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class PlaySound : NetworkBehaviour
{
    public bool myPlayOnAllClient;
    AudioSource myAS;
    public MyAudioClass[] myAudioClasses;
    int myNumOfAClass, myNumOfAClip;
    bool myLastAllowStop;

    void Awake()
    {
        myAS = GetComponent<AudioSource>();
    }

    public void MyPlay(float myShedat = 1f, float myPitch = 1f, int myClassNum = 0)
    {
        myNumOfAClass = myClassNum;
        // Any clip in the group may be picked, including the one played last time.
        myNumOfAClip = UnityEngine.Random.Range(0, myAudioClasses[myClassNum].myAudioClips.Length);
        if (myPlayOnAllClient)
            CmdMyPlayClip(myShedat, myPitch, myNumOfAClass, myNumOfAClip);
        else
            MyPlayClip(myShedat, myPitch, myNumOfAClass, myNumOfAClip);
    }

    [Command]
    void CmdMyPlayClip(float myShedat, float myPitch, int myClassNum, int myClipNum)
    {
        RpcMyPlayClip(myShedat, myPitch, myClassNum, myClipNum);
    }
    [ClientRpc]
    void RpcMyPlayClip(float myShedat, float myPitch, int myClassNum, int myClipNum)
    {
        MyPlayClip(myShedat, myPitch, myClassNum, myClipNum);
    }
    void MyPlayClip(float myShedat, float myPitch, int myClassNum, int myClipNum)
    {
        // Returns without playing when there are no groups or the chosen group has no clips.
        if (myAudioClasses.Length == 0 || myAudioClasses[myClassNum].myAudioClips.Length == 0)
            return;
        if (myAS.isPlaying)
        {
            if (myLastAllowStop)
            {
                myAS.Stop();
                myAS.clip = myAudioClasses[myClassNum].myAudioClips[myClipNum];
                myAS.pitch = myPitch;
                myAS.volume = myShedat;
                myAS.Play();
                myLastAllowStop = myAudioClasses[myClassNum].myAllowStop;
            }
        }
        else
        {
            myAS.clip = myAudioClasses[myClassNum].myAudioClips[myClipNum];
            myAS.pitch = myPitch;
            myAS.volume = myShedat;
            myAS.Play();
            myLastAllowStop = myAudioClasses[myClassNum].myAllowStop;
        }
    }
}
/// <summary>
/// A MonoBehaviour copy of PlaySound with no network path: MyPlay always plays on this client only.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class PlaySoundMeno : MonoBehaviour
{

    AudioSource myAS;
    public MyAudioClass[] myAudioClasses;
    int myNumOfAClass, myNumOfAClip;
    bool myLastAllowStop;

    void Awake()
    {
        myAS = GetComponent<AudioSource>();
    }

    public void MyPlay(float myShedat = 1f, float myPitch = 1f, int myClassNum = 0)
    {
        myNumOfAClass = myClassNum;
        // The clip is picked uniformly, and repeats are allowed.
        myNumOfAClip = UnityEngine.Random.Range(0, myAudioClasses[myClassNum].myAudioClips.Length);
        MyPlayClip(myShedat, myPitch, myNumOfAClass, myNumOfAClip);
    }


    void MyPlayClip(float myShedat, float myPitch, int myClassNum, int myClipNum)
    {
        if (myAudioClasses.Length == 0 || myAudioClasses[myClassNum].myAudioClips.Length == 0)
            return;
        if (myAS.isPlaying)
        {
            if (myLastAllowStop)
            {
                myAS.Stop();
                myAS.clip = myAudioClasses[myClassNum].myAudioClips[myClipNum];
                myAS.pitch = myPitch;
                myAS.volume = myShedat;
                myAS.Play();
                myLastAllowStop = myAudioClasses[myClassNum].myAllowStop;
            }
        }
        else
        {
            myAS.clip = myAudioClasses[myClassNum].myAudioClips[myClipNum];
            myAS.pitch = myPitch;
            myAS.volume = myShedat;
            myAS.Play();
            myLastAllowStop = myAudioClasses[myClassNum].myAllowStop;
        }
    }
}
