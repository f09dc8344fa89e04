using UnityEngine;
using UnityEngine.UI;

public class OfferTimer : MonoBehaviour {

    public Text myTimerText;

    private double myOfferStart;
    private double myT;
    private int myH;
    private int myM;
    private int myS;

    private void OnEnable()
    {
        if (PlayerPrefs.HasKey("SpetialOfferTutorial"))
        {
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

        myT = 172800 - (MySlotMathiManager.myThis.MyGetTime() - myOfferStart);
        myH = (int)(myT / 3600);
        myM = (int)((myT % 3600) / 60);
        myS = (int)(myT % 60);

        myTimerText.text = myH.ToString("00") + ":" + myM.ToString("00") + ":" + myS.ToString("00");


    }


}
