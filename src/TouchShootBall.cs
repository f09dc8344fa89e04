/*
 * Tracks one pointer at a time: the first press stores its ID, drag events are checked against
 * that ID, and releasing it clears the flag so a new press can be stored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchShootBall : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{

    private bool myTouched;
    private int myPointerID;


    private void Awake()
    {
        myTouched = false;
    }

    public void OnPointerDown(PointerEventData data)
    {
        // A second press while one pointer is held is ignored.
        if (!myTouched)
        {
            myTouched = true;
            myPointerID = data.pointerId;
           
        }
    }

    public void OnDrag(PointerEventData data)
    {
        if (data.pointerId == myPointerID)
        {

        }
    }

    public void OnPointerUp(PointerEventData data)
    {
        if (data.pointerId == myPointerID)
        {
            myTouched = false;
            myPointerID = -1; 

        }
    }
}
