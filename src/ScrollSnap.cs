using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Snaps a horizontal ScrollRect to the nearest child once the user lets go and the scroll has
/// nearly stopped.
/// </summary>
public class ScrollSnap : MonoBehaviour, IEndDragHandler,IBeginDragHandler {

    private ScrollRect mySR;
    private float myChildCount;
    private float myLastPos;
    private float myDelta;
    private float myLastDelta;
    private float myShetab;
    private int myClosest;
    private bool myClicked;
    private bool myLerpStart;

    void Awake() {
        mySR = GetComponent<ScrollRect>();
        // Child count is read once; items added later are ignored, and with one child the step
        // 1/(count-1) divides by zero.
        myChildCount = mySR.content.transform.childCount;
    }

	void FixedUpdate () {
        if (MYGamerProperties.myThis.myLowGraphic) {
            return;
        }

        // Position change per physics tick, and its change since the previous tick, serve as the
        // measure of slowing down.
        myDelta = mySR.horizontalNormalizedPosition - myLastPos;
        myLastPos = mySR.horizontalNormalizedPosition;
        myShetab = myLastDelta - myDelta;
        myLastDelta = myDelta;
        if (myClicked) {
            return;
        }

        for (int myI = 0; myI < myChildCount; myI++) {
            // Item i sits at i/(count-1); the window is half that spacing, so at most one item
            // matches, and if none matches the last snap target is kept. With 5 items, items are
            // at 0, 0.25, 0.5... with a window of 0.125.
            if (Mathf.Abs(mySR.horizontalNormalizedPosition - myI * (1f / (myChildCount - 1f))) < (0.5f / (myChildCount - 1f))) {
                myClosest = myI;
            }
        }

        if (myLerpStart) {
            // Moves at most deltaTime/5 of the full scroll range per tick, i.e. the whole range in
            // five seconds at normal time scale.
            mySR.horizontalNormalizedPosition = Mathf.MoveTowards(mySR.horizontalNormalizedPosition, myClosest * (1f / (myChildCount - 1f)), Time.deltaTime/5f);
        } else if (Mathf.Abs(myShetab * 100000f) < Screen.width / 100f) {
            myLerpStart = true;
        }
	}

    public void OnEndDrag(PointerEventData data) {
        myClicked = false;
    }

    public void OnBeginDrag(PointerEventData data) {
        myClicked = true;
        myLerpStart = false;
    }

}
