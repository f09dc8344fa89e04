/*
 * Runs a three-reel slot machine that rolls the player's three power-ups, with a cooldown after
 * which a spin is free. MyClickOnKeepButton toggles which reels are held and prices the spin from
 * that and the timer; MyClickOnSpining charges almas and starts the MyStartSpining coroutine,
 * which rolls the unheld reels and saves the result and spin time through PlayFabManager.
 * MyUpdateEverySecond polls the timer built on MyHowMuchSecondLeft and MyGetTime, and clears all
 * power-ups once the cooldown runs out. myDontCount is the shared switch that pauses that polling
 * during a spin and after expiry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class MySlotMathiManager : MonoBehaviour
{
    public static MySlotMathiManager myThis;

    public Sprite myLightOn;
    public Sprite myLightOff;
    public Sprite myMosalasOn;
    public Sprite myMosalasOff;
    public Sprite myKeepOn;
    public Sprite myKeepOff;
    public Sprite myDasteUp;
    public Sprite myDasteDown;

    public Image myDaste;
    public Image myPowerLImage;
    public Image myPowerCImage;
    public Image myPowerRImage;
    public Image[] myLight1Images;
    public Image[] myLight2Images;
    public Image[] myMosalas1Images;
    public Image[] myMosalas2Images;
    public Button myLKeepButton;
    public Button myCKeepButton;
    public Button myRKeepButton;
    bool myLKeepBool;
    bool myCKeepBool;
    bool myRKeepBool;

    public Text myPriceText;
    public Text myHoursText;
    public Text myMinetsText;
    public Text mySecondsText;
    public GameObject mySlotPanel, myExitButton, myMohafezPanel, myInfoPanel;

    DateTime myInitTime;
    public Text myTimeLeftText;
    public DateTime myLastTime;
    public DateTime myLocalTime;
    public DateTime myWorldTime;
    public bool myDontCount;
    AudioSource myAS;
    public AudioClip myStopSpiningAC;
    public AudioClip myStartSpiningAC;

    int myHours;
    int myMinutes;
    int mySeconds;
    /// <summary>
    /// Cooldown length in seconds; 7200 is two hours.
    /// </summary>
    public int myTimeToSpin = 7200;

    void Awake()
    {
        myThis = this;
        myAS = GetComponent<AudioSource>();
        // Fixed epoch that all times from MyGetTime are counted from.
        myInitTime =new DateTime(2017,7,1,0,0,0);
        // Polls the timer every 2 seconds, first after 0.5 seconds.
        InvokeRepeating("MyUpdateEverySecond", 0.5f, 2);
    }

    void MyUpdateEverySecond()
    {
        // While a spin runs or after the power-ups were cleared, only the keep buttons and price
        // are redrawn and the countdown is left unchanged.
        if (myDontCount)
        {
            MyClickOnKeepButton(0);
            return;
        }
        // MyHowMuchSecondLeft returns seconds elapsed since the last spin, so this is the time
        // left: 7200 − 1800 = 5400 shows "1 : 30 : 0".
        int myTimeLeft = myTimeToSpin - MyHowMuchSecondLeft();
        if (myTimeLeft > 0)
        {
            myHours = Mathf.FloorToInt(myTimeLeft / 3600);
            myMinutes = Mathf.FloorToInt(((myTimeLeft % 3600) / 60));
            mySeconds = Mathf.FloorToInt((myTimeLeft % 60));

            myTimeLeftText.text = myHours + " : " + myMinutes + " : " + mySeconds;

            // Tests that the panel object exists, not that it is active.
            if (mySlotPanel)
            {
                myHoursText.text = myHours.ToString();
                myMinetsText.text = myMinutes.ToString();
                mySecondsText.text = mySeconds.ToString();
            }
        }
        else
        {
            myTimeLeftText.text = "0 : 0 : 0";
            myHoursText.text = "0";
            myMinetsText.text = "0";
            mySecondsText.text = "0";

            // Button 0 changes no keep state; it only redraws the buttons and the price, which is
            // now 0 because the cooldown has passed.
            MyClickOnKeepButton(0);//turn off kkeep buttons

            // Until PlayFabManager reports its first data exchange complete, the power-ups are
            // left alone and this branch repeats on each poll.
            if (PlayFabManager.myThis.myFirstRWDataComplete)
            {
                MYGamerProperties.myThis.myPowerUps[0] = 0;
                MYGamerProperties.myThis.myPowerUps[1] = 0;
                MYGamerProperties.myThis.myPowerUps[2] = 0;
                myDontCount = true;
            }
        }
    }

    public void MyClickOnPowers()
    {
        mySlotPanel.SetActive(true);
        MyClickOnKeepButton(0);
        // The blinking lights run only with normal graphics; MyClickOnExit stops them.
        if (!MYGamerProperties.myThis.myLowGraphic)
        {   
            StartCoroutine(MosalasChange());
            StartCoroutine(LightChange());
        }

        UiManager.myThis.myInMainMeno = false;
        MenoTutorialManager.myThis.MyShowNamardihaMenoTutorial();
    }

    public void MyClickOnExit()
    {
        UiManager.myThis.MyShowPowers();
        UiManager.myThis.myInMainMeno = true;
        StopAllCoroutines();
        mySlotPanel.SetActive(false);
    }

    public void MyClickOnSpining()
    {
        // The price is read back from the text set by MyClickOnKeepButton; nothing happens when
        // the player has fewer almas. Example: holding two reels inside the cooldown costs 3 + 2 +
        // 2 = 7.
        if(int.Parse( myPriceText.text) <= MYGamerProperties.myThis.myAlmas)
        {
            MYGamerProperties.myThis.myAlmas -= int.Parse(myPriceText.text);
            UiManager.myThis.myAlmasAddAmount.MyShowAmountChange( -int.Parse(myPriceText.text));
            PlayFabManager.myThis.MySetUserData("almas", MYGamerProperties.myThis.myAlmas);
            PlayFabManager.myThis.MyUpdateData();
            // The cooldown is counted from the purchase at once; the coroutine takes the time
            // again when it saves.
            MYGamerProperties.myThis.myLastTimeSpining = MyGetTime();
            UiManager.myThis.MyShowPowers();
            myExitButton.SetActive(false);

            myAS.clip = myStartSpiningAC;
            myAS.Play();

            StartCoroutine(MyStartSpining());
            myDontCount = true;//this for cheking every second that we set data automaticaly
        }

    }

    IEnumerator MyStartSpining()
    {
        // Back navigation stays blocked and myMohafezPanel shown until the result is saved at the
        // end.
        UiManager.myThis.myBackAllow = false;
        myMohafezPanel.SetActive(true);
        myDaste.sprite = myDasteDown;
        Invoke("MyDasteGoUp", 1);

        // Unheld reels are reset to 0 first, so the rerolls below compare only against held or
        // already rolled powers.
        if (!myLKeepBool)
            MYGamerProperties.myThis.myPowerUps[0] = 0;
        if (!myCKeepBool)
            MYGamerProperties.myThis.myPowerUps[1] = 0;
        if (!myRKeepBool)
            MYGamerProperties.myThis.myPowerUps[2] = 0;
        

        // Realtime waits keep the animation running even when Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(0.4f);

        #region L
        // Index 0 of myPowersImages is never rolled; reels land on 1 to myLL.
        int myLL = MYCharacters.myThis.myPowersImages.Length - 1;
        int myI = 0;

        int myR = 0;
        int myLastPower=0;

        if (!myLKeepBool)
        {
            // Range excludes its upper bound, so 40 to 79 steps. The final face is myR % myLL + 1;
            // with myLL = 5 and myR = 47 the reel lands on 3.
            myR = UnityEngine.Random.Range(40, 80);
            // Redraws until the landing face differs from both other reels, so no two reels hold
            // the same power; a reset reel holds 0, which no face can match.
            while(myR%myLL +1== MYGamerProperties.myThis.myPowerUps[1] || myR % myLL + 1 == MYGamerProperties.myThis.myPowerUps[2])
            {
                myR = UnityEngine.Random.Range(40, 80);
            }
            // Runs myR + 1 steps through the faces in order, so the last one shown equals myR %
            // myLL + 1.
            for (myI = 0; myI <= myR; myI++)
            {
                myLastPower = ((myI % myLL) + 1);
                myPowerLImage.sprite = MYCharacters.myThis.myPowersImages[myLastPower];

                // Unheld centre and right reels scroll along during this phase, offset by 2 and 4
                // faces.
                if (!myCKeepBool)
                    myPowerCImage.sprite = MYCharacters.myThis.myPowersImages[((myI + 2) % myLL) + 1];
                if (!myRKeepBool)
                    myPowerRImage.sprite = MYCharacters.myThis.myPowersImages[((myI + 4) % myLL) + 1];
                yield return new WaitForSecondsRealtime(0.02f);
            }
            MYGamerProperties.myThis.myPowerUps[0] = myLastPower;
            myAS.clip = myStopSpiningAC;
            myAS.Play();
        }
        #endregion

        #region C
        if (!myCKeepBool)
        {
            // Shorter roll of 25 to 49 steps, checked against the left reel's final value.
            myR = UnityEngine.Random.Range(25, 50);
            while (myR % myLL + 1 == MYGamerProperties.myThis.myPowerUps[0] || myR % myLL + 1 == MYGamerProperties.myThis.myPowerUps[2])
            {
                myR = UnityEngine.Random.Range(25, 50);
            }

            for (myI = 0; myI <= myR; myI++)
            {
                myLastPower = ((myI % myLL) + 1);
                myPowerCImage.sprite = MYCharacters.myThis.myPowersImages[myLastPower];

                if (!myRKeepBool)
                    myPowerRImage.sprite = MYCharacters.myThis.myPowersImages[((myI + 2) % myLL) + 1];
                yield return new WaitForSecondsRealtime(0.02f);
            }
            MYGamerProperties.myThis.myPowerUps[1] = myLastPower;
            myAS.clip = myStopSpiningAC;
            myAS.Play();
        }
        #endregion

        #region R
        if (!myRKeepBool)
        {
            // Shortest roll, 15 to 29 steps, checked against both other reels.
            myR = UnityEngine.Random.Range(15, 30);
            while (myR % myLL + 1 == MYGamerProperties.myThis.myPowerUps[0] || myR % myLL + 1 == MYGamerProperties.myThis.myPowerUps[1])
            {
                myR = UnityEngine.Random.Range(15, 30);
            }

            for (myI = 0; myI <= myR; myI++)
            {
                myLastPower = ((myI % myLL) + 1);
                myPowerRImage.sprite = MYCharacters.myThis.myPowersImages[myLastPower];
                yield return new WaitForSecondsRealtime(0.02f);
            }
            MYGamerProperties.myThis.myPowerUps[2] = myLastPower;
            myAS.clip = myStopSpiningAC;
            myAS.Play();
        }
        #endregion

        yield return new WaitForSecondsRealtime(1);


        // Keeps are cleared so the next spin starts with all reels unheld, and the price is
        // redrawn.
        myExitButton.SetActive(true);
        myLKeepBool = false;
        myCKeepBool = false;
        myRKeepBool = false;
        MyClickOnKeepButton(0);

        // Spin time and all three results are set as user data before a single MyUpdateData call.
        MYGamerProperties.myThis.myLastTimeSpining = MyGetTime();

        PlayFabManager.myThis.MySetUserData("lastTimeSpining", MYGamerProperties.myThis.myLastTimeSpining);
        PlayFabManager.myThis.MySetUserData("myPowerUps0", MYGamerProperties.myThis.myPowerUps[0]);
        PlayFabManager.myThis.MySetUserData("myPowerUps1", MYGamerProperties.myThis.myPowerUps[1]);
        PlayFabManager.myThis.MySetUserData("myPowerUps2", MYGamerProperties.myThis.myPowerUps[2]);
        PlayFabManager.myThis.MyUpdateData();
        myMohafezPanel.SetActive(false);
        UiManager.myThis.myBackAllow = true;
        myDontCount = false;
        // MyClickOnExit stops all coroutines of this component, this one included, so it stays the
        // last step.
        MyClickOnExit();
    }

    void MyDasteGoUp()
    {
        myDaste.sprite = myDasteUp;
    }

    public void MyClickOnKeepButton(int myButton)
    {
        if (myButton ==1)
        {
            // A reel can be held only when it has a power; with 0 its keep is forced off.
            if (MYGamerProperties.myThis.myPowerUps[0] != 0)
                myLKeepBool = !myLKeepBool;
            else myLKeepBool = false;
        }
        if (myButton == 2)
        {
            if(MYGamerProperties.myThis.myPowerUps[1] != 0)
                myCKeepBool = !myCKeepBool;
            else myCKeepBool = false;
        }
        if (myButton == 3)
        {
            if (MYGamerProperties.myThis.myPowerUps[2] != 0)
                myRKeepBool = !myRKeepBool;
            else myRKeepBool = false;
        }
        // Each held reel adds 2 to a base of 3 while the cooldown runs; after it the spin costs 0
        // whatever is held.
        int myPrice = 0;
        if (myLKeepBool)
        {
            myLKeepButton.image.sprite = myKeepOn;
            myPrice += 2;
        }
        else
            myLKeepButton.image.sprite = myKeepOff;




        if (myCKeepBool)
        {
            myCKeepButton.image.sprite = myKeepOn;
            myPrice += 2;
        }
        else
            myCKeepButton.image.sprite = myKeepOff;




        if (myRKeepBool)
        {
            myRKeepButton.image.sprite = myKeepOn;
            myPrice += 2;
        }
        else
            myRKeepButton.image.sprite = myKeepOff;

        if (MyHowMuchSecondLeft() < myTimeToSpin)
        {
            myPriceText.text = (3 + myPrice).ToString();
        
            
        }
        else
            myPriceText.text = "0";

       
        UiManager.myThis.MyShowPowers();
    }

    IEnumerator LightChange()
    {
        while (true)
        {
            foreach (var myImage in myLight1Images)
            {
                myImage.sprite = myLightOff;
            }
            foreach (var myImage in myLight2Images)
            {
                myImage.sprite = myLightOn;
            }

            yield return new WaitForSecondsRealtime(1);
            foreach (var myImage in myLight1Images)
            {
                myImage.sprite = myLightOn;
            }
            foreach (var myImage in myLight2Images)
            {
                myImage.sprite = myLightOff;
            }

            yield return new WaitForSecondsRealtime(1);
        }
    }

    IEnumerator MosalasChange()
    {
        int myOnIndex = -1;
        while (true)
        {
            // Moves the single lit item forward every 0.1 seconds and wraps to 0 after the last;
            // myMosalas2Images is indexed with the same i, so it needs at least as many entries.
            myOnIndex = (myOnIndex + 1) % myMosalas1Images.Length;
            for (int i = 0; i < myMosalas1Images.Length; i++)
            {
                if (myOnIndex == i)
                {
                    myMosalas1Images[i].sprite = myMosalasOn;
                    myMosalas2Images[i].sprite = myMosalasOn;
                }
                else
                {
                    myMosalas1Images[i].sprite = myMosalasOff;
                    myMosalas2Images[i].sprite = myMosalasOff;
                }
            }

            yield return new WaitForSecondsRealtime(0.1f);
        }
    }



    public int MyHowMuchSecondLeft()
    { 
        int myRes = 0;
        // Elapsed seconds since myLastTimeSpining, both measured from myInitTime.
        myRes = Convert.ToInt32(MyGetTime() - MYGamerProperties.myThis.myLastTimeSpining);
        // Only when elapsed exceeds myTimeToSpin, 7201 seconds or more, are all three power-ups
        // cleared as a side effect of this query.
        if (myRes > myTimeToSpin)
        {
           
            MYGamerProperties.myThis.myPowerUps[0] = 0;
            MYGamerProperties.myThis.myPowerUps[1] = 0;
            MYGamerProperties.myThis.myPowerUps[2] = 0;

        }
        return myRes;
    }
    public double MyGetTime()
    {
         DateTime myLT = DateTime.Now;
        DateTime myWT = new DateTime(0);
        // myLastTime starts at DateTime.MinValue, so the first call always takes this branch;
        // afterwards the reference pair is re-sampled every 15 minutes.
        if ((myLT - myLastTime) >= new TimeSpan(0, 15, 0)) //if passed more than 15 minets get new time
        {
             myWT = DateTime.Now;
            myWorldTime = myWT;
            myLocalTime = myLT;
            myLastTime = myWT;
          
        }
        else
        {
            // Between samples the time is advanced by the local clock elapsed since the last
            // sample.
            TimeSpan span = myLT - myLocalTime;
             myWT = myWorldTime + span;
        }

         // Seconds since myInitTime as a double; MyHowMuchSecondLeft converts the difference to
         // int.
         double myRes = (myWT - myInitTime).TotalSeconds;
      
        return myRes;
    }

    public void MyShowInfoPanel()
    {
        myInfoPanel.SetActive(true);
    }

    public void MyHideInfoPanel()
    {
        myInfoPanel.SetActive(false);
    }
}
