/*
 * Routes pointer events on a canvas to PushTheBall, sorting them into a first and a second touch
 * by pointer id. Ids 0 and -1 drive the first-touch handlers and ids 1 and -2 the second, so
 * touches and the left and right mouse buttons share one path.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CanvasBallController : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
	bool mySecondTouched;

	public void OnPointerDown(PointerEventData data)//اولین کلیک یا رهاسازی
	{
		if (data.pointerId == 0 || data.pointerId == -1)
		{
			PushTheBall.myThis.MyFirstTouchDown();
		}
		else
			if (data.pointerId == 1 || data.pointerId == -2)
		{
			PushTheBall.myThis.MySecondTouchDown(data);
			mySecondTouched = true;
		}
	}


	public void OnDrag(PointerEventData data)
	{
		if (data.pointerId == 0 || data.pointerId == -1)
		{
			// While the second pointer is held, drags of the first pointer are ignored. The flag
			// is cleared only when the second pointer is released.
			if (mySecondTouched == false)
			{
				PushTheBall.myThis.MyFirstTouchDrag(data);
			}
		}
		else
			if (data.pointerId == 1 || data.pointerId == -2)
		{
			PushTheBall.myThis.MySecondTouchDrag(data);
		}
	}

	public void OnPointerUp(PointerEventData data)
	{
		if (data.pointerId == 0 || data.pointerId == -1)
		{
			PushTheBall.myThis.MyFirstTouchUp();
		}
		else
			if (data.pointerId == 1 || data.pointerId == -2)
		{
			PushTheBall.myThis.MySecondTouchUp();
			mySecondTouched = false;
		}
	}
}
