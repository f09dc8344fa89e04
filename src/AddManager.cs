/*
 * Grants the player a fixed coin reward from rewarded video ads served by two plugins, adPlay and
 * DeveloperInterface, both set up in Start. A rewarded adPlay view arrives through the static
 * onAdComplete callback, while DeveloperInterface results arrive in inline callbacks. Every grant
 * adds myAmountOfAddCoin to the money in MYGamerProperties, shows the change, stores "money"
 * through PlayFabManager and then calls MyUpdateData. The static callbacks reach the scene object
 * through myThis, so Awake must have run before any ad finishes.
 */
using UnityEngine;
using ir.adPlay.plugin;
public partial class AddManager : MonoBehaviour
{
    public static AddManager myThis;
    public static string status;
    /// <summary>
    /// Coins added per reward; every grant path uses this one value.
    /// </summary>
    public static int myAmountOfAddCoin = 150;
    public GameObject myPlusFiveText;


    void Awake()
    {
        myThis = this;
    }
    void Start()
    {
        
        // Registers the four static methods below as the adPlay callbacks for completion,
        // installation, availability and failure, in that order.
        ir.adPlay.plugin.adPlay.init("YOUR_ADPLAY_APP_ID", "YOUR_ADPLAY_APP_KEY", onAdComplete, onInstallationComplete, onAdAvailable, onAdFail);
        ir.adPlay.plugin.adPlay.setTestMode(true);

        DeveloperInterface.getInstance().init("YOUR_TAPSELL_APP_KEY");
    }


    
    /**
     *  this function call when you show an ad by showAd function
     */
    public static void onAdComplete(bool rewardBase)
    {
        // Only a rewarded view pays out; a non-rewarded one just records the outcome in status.
        if (rewardBase == true)
        {
            MYGamerProperties.myThis.myMoney += myAmountOfAddCoin;
            UiManager.myThis.myCoinAddAmount.MyShowAmountChange(myAmountOfAddCoin);
            myThis.MyShowPlusFive();
            // The new total is set as user data before MyUpdateData is called, so the update
            // carries this reward.
            PlayFabManager.myThis.MySetUserData("money", MYGamerProperties.myThis.myMoney);
            PlayFabManager.myThis.MyUpdateData();
            UiManager.myThis.MyShowInfo();
        }
        else
        {
            status = "unRewardable ad completed";
        }
    }
   public void MyShowPlusFive()
    {
        // Turning the object off first makes SetActive(true) enable it anew even when it is still
        // showing from an earlier reward.
        myPlusFiveText.SetActive(false);
        myPlusFiveText.SetActive(true);
        Invoke("MyHidePlusFive",1.5f);
    }
    public void MyHidePlusFive()
    {
        myPlusFiveText.SetActive(false);
    }


    /**
     *  this function call when your game has lunechd first time and the user has installed this game
     */
    public static void onInstallationComplete()
    {
        // Same grant as a rewarded view, but without the plus-text pop-up.
        MYGamerProperties.myThis.myMoney += myAmountOfAddCoin;
        UiManager.myThis.myCoinAddAmount.MyShowAmountChange(myAmountOfAddCoin);
        PlayFabManager.myThis.MySetUserData("money", MYGamerProperties.myThis.myMoney);
        PlayFabManager.myThis.MyUpdateData();
        UiManager.myThis.MyShowInfo();
    }

    /**
     *  this function call when plugin finds an ad and cache it
     */
    public static void onAdAvailable(bool rewardBase)
    {

    }

    /**
     * this function call when plugin didn't fetch any ad
     */
    public static void onAdFail()
    {
        status = "on Ad Fail";
    }



    public void MyAdplay()
    {
        // Asks for a rewarded ad (true) and shows it only when one is available; the coins then
        // come through onAdComplete, not here.
        if (ir.adPlay.plugin.adPlay.checkAdAvailability(true))
            ir.adPlay.plugin.adPlay.showAd(true);
        else
            UiManager.myThis.MyErrorShow("!kzº SÎIÄ ÂûÃ±LU");
        
        
    }

    public void MyTapsell()
    {
        DeveloperInterface.getInstance().showNewVideo(-2, DeveloperInterface.VideoPlay_TYPE_SKIPPABLE, (connected, isAvailable, award) =>
        {
                // The incoming connected flag is replaced: the reward is given only when a video
                // was available and the award is above zero.
                connected = isAvailable && award>0 ? true : false;
            if (connected)
            {
                MYGamerProperties.myThis.myMoney += myAmountOfAddCoin;
                UiManager.myThis.myCoinAddAmount.MyShowAmountChange(myAmountOfAddCoin);
                PlayFabManager.myThis.MySetUserData("money", MYGamerProperties.myThis.myMoney);
                PlayFabManager.myThis.MyUpdateData();
                UiManager.myThis.MyShowInfo();
                // SendMessage runs MyShowPlusFive on this GameObject's components.
                SendMessage("MyShowPlusFive");
            }
            else
            {
                UiManager.myThis.MyErrorShow("!kzº SÎIÄ ÂûÃ±LU");
            }
        });
    }

    public void MyCheckAvailableAndShow()
    {
        // Tries adPlay first and falls back to a DeveloperInterface video only when no adPlay ad
        // is available; the fallback callback repeats the grant logic of MyTapsell.
        if(ir.adPlay.plugin.adPlay.checkAdAvailability(true))
        {
            ir.adPlay.plugin.adPlay.showAd(true);
        }
        else
        {
            DeveloperInterface.getInstance().showNewVideo(-2, DeveloperInterface.VideoPlay_TYPE_SKIPPABLE, (connected, isAvailable, award) =>
            {
                connected = isAvailable && award > 0 ? true : false;
                if (connected)
                {
                    MYGamerProperties.myThis.myMoney += myAmountOfAddCoin;
                    UiManager.myThis.myCoinAddAmount.MyShowAmountChange(myAmountOfAddCoin);
                    PlayFabManager.myThis.MySetUserData("money", MYGamerProperties.myThis.myMoney);
                    PlayFabManager.myThis.MyUpdateData();
                    UiManager.myThis.MyShowInfo();
                    SendMessage("MyShowPlusFive");
                }
                else
                {
                    UiManager.myThis.MyErrorShow("!kzº SÎIÄ ÂûÃ±LU");
                }
            });
        }
    }
    
}
