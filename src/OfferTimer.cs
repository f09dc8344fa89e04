/*
 * Shows a countdown for the timed special offer, measured from the start time saved under
 * SpetialOfferTutorial and refreshed every 2 seconds while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class OfferTimer : MonoBehaviour {

    public Text myTimerText;

    private double myOfferStart;
    private double myTimeLeft;
    private int myHours;
    private int myMinutes;
    private int mySeconds;

    private void OnEnable()
    {
        if (PlayerPrefs.HasKey("SpetialOfferTutorial"))
        {
            // The start time is read once per enable; if the key is missing, no updates are
            // scheduled.
            myOfferStart = double.Parse(PlayerPrefs.GetString("SpetialOfferTutorial"));

            InvokeRepeating("MyTimerUpdate", 0.1f, 2f);
        }
    }

    private void OnDisable()
    {
        CancelInvoke("MyTimerUpdate");
    }

    private void MyTimerUpdate()
    {
        if (!PlayerPrefs.HasKey("SpetialOfferTutorial"))
            return;

        // Example: 3723 elapsed leaves 169077, which is shown as 46:57:57.
        myTimeLeft = 172800 - (MySlotMathiManager.myThis.MyGetTime() - myOfferStart);
        myHours = (int)(myTimeLeft / 3600);
        myMinutes = (int)((myTimeLeft % 3600) / 60);
        mySeconds = (int)(myTimeLeft % 60);

        myTimerText.text = myHours.ToString("00") + ":" + myMinutes.ToString("00") + ":" + mySeconds.ToString("00");


    }


}
