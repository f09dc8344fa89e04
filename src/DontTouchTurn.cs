/*
 * Flashes a no-touch marker where the player taps when input is blocked: always while play is
 * disallowed, and otherwise only during the other side's turn.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DontTouchTurn : MonoBehaviour, IPointerClickHandler
{
    public RectTransform myDontTouchIcon;
    public void OnPointerClick(PointerEventData myPointer)
    {
        if (TurnBaseMultiPlayer.myThis.myIsAllowPlay == false)
        {
            myDontTouchIcon.position = myPointer.position;
            // Turning the icon off and on restarts it even if it is already visible.
            myDontTouchIcon.gameObject.SetActive(false);
            myDontTouchIcon.gameObject.SetActive(true);
            // myDisableDontTouch is called by name one second later and hides the icon.
            Invoke("myDisableDontTouch", 1);
        }
        else
           if (TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<MYCharacter2>().isLocalPlayer)
        {
            // Player 1 is local here, so taps are blocked while myIsP1Turn is false.
            if (TurnBaseMultiPlayer.myThis.myIsP1Turn == false)
            {
                myDontTouchIcon.position = myPointer.position;
                myDontTouchIcon.gameObject.SetActive(false);
                myDontTouchIcon.gameObject.SetActive(true);
                Invoke("myDisableDontTouch", 1);
            }
        }
        else
        {
            // The local player is not player 1, so player 1's turn blocks input.
            if (TurnBaseMultiPlayer.myThis.myIsP1Turn)
            {
                myDontTouchIcon.position = myPointer.position;
                myDontTouchIcon.gameObject.SetActive(false);
                myDontTouchIcon.gameObject.SetActive(true);
                Invoke("myDisableDontTouch", 1);
            }
        }
    }

    private void myDisableDontTouch()
    {
        myDontTouchIcon.gameObject.SetActive(false);
    }
}
