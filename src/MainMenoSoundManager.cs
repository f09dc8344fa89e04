/*
 * Global entry point for menu sounds: callers pass a sound class index, which is forwarded to the
 * PlaySoundMeno on the same object with fixed first arguments 1 and 1.
 */
using UnityEngine;

public class MainMenoSoundManager : MonoBehaviour {
    //Instance
    public static MainMenoSoundManager myThis;
    private PlaySoundMeno myPS;
    
    private void Awake()
    {
        //Instance
        myThis = this;
        // Fetched in Awake, so MyPlay works only after this object has awakened.
        myPS = GetComponent<PlaySoundMeno>();
    }
    public void MyPlay(int mySoundClass)
    {
        myPS.MyPlay(1, 1, mySoundClass);
    }
}
