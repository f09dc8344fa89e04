/*
 * Opens and closes a dialog panel with a staggered animation. MyOpenDialog flips myOpen and
 * restarts MyPlay on each call. MyPlay drives each Animator's "Position" integer: opening sets the
 * background and holders 6 down to 1 at 0.1 s intervals, while closing resets them all to 0 at
 * once and hides the panel after 0.6 s. While TurnBaseMultiPlayer's dialog delay is set, opening
 * is refused and a sound plays instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class OpenDialog : MonoBehaviour
{

    public Animator myBG;
    public Animator myImage01Holder;
    public Animator myImage02Holder;
    public Animator myImage03Holder;
    public Animator myImage04Holder;
    public Animator myImage05Holder;
    public Animator myImage06Holder;
    public GameObject myDialogPanell;

    public bool myOpen;

    /// <summary>
    /// The "Position" value used when opening; 0 is the closed position.
    /// </summary>
    int myDialogNumber = 6;

    /// <summary>
    /// Kept so a toggle in mid-animation stops the earlier run. Without this, an unfinished open
    /// run could set positions again after a close, or a close run could hide the panel after a
    /// reopen.
    /// </summary>
    Coroutine myPlayRoutine;

    [ContextMenu("Open")]
    public void MyOpenDialog()
    {
        if (!myOpen)
        {
            // Only opening checks the delay; closing always goes ahead.
            if (!TurnBaseMultiPlayer.myThis.myDialogDelay)
            {
                myOpen = true;
                myDialogPanell.SetActive(true);
                if (myPlayRoutine != null)
                    StopCoroutine(myPlayRoutine);
                myPlayRoutine = StartCoroutine(MyPlay());
            }
            else
                MainMenoSoundManager.myThis.MyPlay(1);
        }
        else
        {
            myOpen = false;
            if (myPlayRoutine != null)
                StopCoroutine(myPlayRoutine);
            myPlayRoutine = StartCoroutine(MyPlay());
        }
    }

    IEnumerator MyPlay()
    {
        if (myOpen)
        {
            myBG.SetInteger("Position", myDialogNumber);
            myImage06Holder.SetInteger("Position", myDialogNumber);
            yield return new WaitForSecondsRealtime(.1f);
            myImage05Holder.SetInteger("Position", myDialogNumber);
            yield return new WaitForSecondsRealtime(.1f);
            myImage04Holder.SetInteger("Position", myDialogNumber);
            yield return new WaitForSecondsRealtime(.1f);
            myImage03Holder.SetInteger("Position", myDialogNumber);
            yield return new WaitForSecondsRealtime(.1f);
            myImage02Holder.SetInteger("Position", myDialogNumber);
            yield return new WaitForSecondsRealtime(.1f);
            myImage01Holder.SetInteger("Position", myDialogNumber);
        }
        else
        {
            myImage01Holder.SetInteger("Position", 0);
            myImage02Holder.SetInteger("Position", 0);
            myImage03Holder.SetInteger("Position", 0);
            myImage04Holder.SetInteger("Position", 0);
            myImage05Holder.SetInteger("Position", 0);
            myImage06Holder.SetInteger("Position", 0);
            myBG.SetInteger("Position", 0);
            // The panel stays active for 0.6 s after the reset, so the animators can react before
            // it is hidden.
            yield return new WaitForSecondsRealtime(.6f);
            myDialogPanell.SetActive(false);
        }
    }
}
