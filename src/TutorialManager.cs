/*
 * Runs the guided first match. When the tutorial flag is set, Awake hides the listed objects;
 * otherwise it shows the Darvaze objects for 20 seconds. Once the ball and players exist, MySetTut
 * starts MyNextStep, a scripted sequence that places the ball and players, advances turns and
 * shows hand and text hints. Each hint sets myState and waits until other code changes it, so
 * myState is the handshake between steps. At the end it clears the power-up slots and the tutorial
 * flag and leaves the room.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class TutorialManager : MonoBehaviour
{
    public static TutorialManager myThis;
    public Text myWelcomeText;
    public GameObject Darvaze1, Darvaze2, myBallGO, myCharGO, myOppGO, myMenoButton, myPowerButton;
    public GameObject myHandImage01, myHandImage02_1, myHandImage02_2, myHandImage03;
    public GameObject myHandtext02_1, myHandtext02_2, myHandtext03, myHandtext03_2, myHandtext04;
    public GameObject[] myObjectsToHide00;
    /// <summary>
    /// The start value matches no step. The waits use 1, 2, 3, 33, 4, 5 and 6, and outside code
    /// must change myState from the awaited value to move on.
    /// </summary>
    public int myState = -10000;

    void Awake()
    {
        myThis = this;

        if (MYGamerProperties.myThis.myShowTutorial)
        {
            foreach (GameObject go in myObjectsToHide00)
            {
                go.SetActive(false);
            }
            myWelcomeText.text = "به بازی فوتبال خوش آمدید";
        }
        else
        {
            Darvaze1.SetActive(true);
            Darvaze2.SetActive(true);

            // Invoke looks the method up by name, so renaming MyHideDarvaze would silently stop
            // the hiding.
            Invoke("MyHideDarvaze", 20);
        }
    }

    public void MyHideDarvaze()
    {
        Darvaze1.SetActive(false);
        Darvaze2.SetActive(false);
    }

    /// <summary>
    /// Call only after GameParameter and TurnBaseMultiPlayer hold the ball and player objects,
    /// because they are copied here.
    /// </summary>
    public void MySetTut()
    {
        myBallGO = GameParameter.myThis.myBallGO;
        myCharGO = TurnBaseMultiPlayer.myThis.myPlayer1;
        myOppGO = TurnBaseMultiPlayer.myThis.myPlayer2;
        StartCoroutine(MyNextStep());
    }

    IEnumerator MyNextStep()
    {
        if (MYGamerProperties.myThis.myShowTutorial)
        {
            foreach (GameObject go in myObjectsToHide00)
            {
                go.SetActive(false);
            }
            Darvaze1.SetActive(true);
            Darvaze2.SetActive(true);

            myMenoButton.SetActive(false);
            myPowerButton.SetActive(false);

            // Positions are written both before and after MyNextTurn, so the tutorial layout holds
            // whatever that call moves.
            myBallGO.transform.position = new Vector3(13, .5f, 2);
            myCharGO.transform.position = new Vector3(16, 0, -8);
            TurnBaseMultiPlayer.myThis.myStartPanel.SetActive(false);
            TurnBaseMultiPlayer.myThis.MyNextTurn();
            myBallGO.transform.position = new Vector3(13, .5f, 2);
            myCharGO.transform.position = new Vector3(16, 0, -8);
            // The opponent is moved far below and away from the field to keep it out of play.
            myOppGO.transform.position = new Vector3(0, -20, -100);

            yield return new WaitForSecondsRealtime(4);

            myHandImage01.SetActive(true);
            myState = 1;
            // There is no timeout; if nothing changes myState, the tutorial stays on this step.
            yield return new WaitWhile(() => myState == 1);
            myHandImage01.SetActive(false);

            yield return new WaitForSecondsRealtime(5);
            TurnBaseMultiPlayer.myThis.MyNextTurn();
            myBallGO.transform.position = new Vector3(15, .5f, -2);
            myOppGO.transform.position = new Vector3(0, -20, -100);

            yield return new WaitForSecondsRealtime(2);

            myHandImage02_1.SetActive(true);
            yield return new WaitForSecondsRealtime(.5f);
            myHandtext02_1.SetActive(true);
            myState = 2;
            yield return new WaitWhile(() => myState == 2);
            myHandImage02_1.SetActive(false);
            myHandtext02_1.SetActive(false);
            myHandImage02_2.SetActive(true);
            myHandtext02_2.SetActive(true);
            myState = 3;
            yield return new WaitWhile(() => myState == 3);
            myHandImage02_2.SetActive(false);
            myHandtext02_2.SetActive(false);
            myHandtext03_2.SetActive(true);
            myState = 33;
            yield return new WaitWhile(() => myState == 33);

            myHandtext03_2.SetActive(false);
            yield return new WaitForSecondsRealtime(5);
            TurnBaseMultiPlayer.myThis.MyNextTurn();
            myBallGO.transform.position = new Vector3(13, .5f, 3);
            myOppGO.transform.position = new Vector3(0, -20, -100);

            yield return new WaitForSecondsRealtime(2.5f);
            myHandImage03.SetActive(true);
            myHandtext03.SetActive(true);
            // Fills all three slots with power-up 6 and refreshes MYPowerManager's sprites, since
            // its Start sets them only once.
            MYGamerProperties.myThis.myPowerUps[0] = 6;
            MYGamerProperties.myThis.myPowerUps[1] = 6;
            MYGamerProperties.myThis.myPowerUps[2] = 6;
            MYPowerManager.myThis.myPowerImage0.sprite = MYCharacters.myThis.myPowersImages[MYGamerProperties.myThis.myPowerUps[0]];
            MYPowerManager.myThis.myPowerImage1.sprite = MYCharacters.myThis.myPowersImages[MYGamerProperties.myThis.myPowerUps[1]];
            MYPowerManager.myThis.myPowerImage2.sprite = MYCharacters.myThis.myPowersImages[MYGamerProperties.myThis.myPowerUps[2]];
            // MyUsePower returns early while the tutorial flag is set, so using the power here
            // costs no almas.
            myPowerButton.SetActive(true);
            myState = 4;
            yield return new WaitWhile(() => myState == 4);
            myPowerButton.SetActive(false);
            myHandImage03.SetActive(false);
            myHandtext03.SetActive(false);
            myHandtext03_2.SetActive(true);
            myState = 5;
            yield return new WaitWhile(() => myState == 5);
            myHandtext03_2.SetActive(false);

            yield return new WaitForSecondsRealtime(1);
            myHandtext04.SetActive(true);
            myState = 6;
            yield return new WaitWhile(() => myState == 6);
            myHandtext04.SetActive(false);
            // Slots and flag are reset before leaving, so the next match starts without the
            // tutorial setup; this code does not save the flag.
            yield return new WaitForSecondsRealtime(7);
            MYGamerProperties.myThis.myPowerUps[0] = 0;
            MYGamerProperties.myThis.myPowerUps[1] = 0;
            MYGamerProperties.myThis.myPowerUps[2] = 0;
            MYGamerProperties.myThis.myShowTutorial = false;
            PauseMenuUi.myThis.MyLeaveRoom();
        }
        else
        {
            // Without the tutorial flag there is nothing to run.
            yield break;
        }
    }
}
