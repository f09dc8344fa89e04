/*
 * Holds the shared table of purchasable items and decides which coin or almas offers are visible
 * when the buy panel opens. myThis is assigned in Awake and read by MYBuyCoin for item amounts and
 * images, so this component must be awake before any offer uses it. MyShowBuyPanel hides both
 * panels and sets the special offer's visibility. It then shows only the chosen panel, with each
 * offer gated by its own myIsEnable.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class MYCoinPanelManager : MonoBehaviour {

    public static MYCoinPanelManager myThis;

    /// <summary>
    /// Indexed by MYBuyCoin.myItem1..3 and by the image indices passed to MySetVariables.
    /// </summary>
    public MYItemToBuy[] myItems;

    public MYBuyCoin mySpetialOffer;

    public MYBuyCoin myCoin1Offer;
    public MYBuyCoin myCoin2Offer;
    public MYBuyCoin myCoin3Offer;
    public MYBuyCoin myAlmas1Offer;
    public MYBuyCoin myAlmas2Offer;
    public MYBuyCoin myAlmas3Offer;
    public GameObject myCoinPanel, myAlmasPanel, myCoinOfferHeaderGo, myCoinOfferContainerGo;
    public GameObject myAlmasOfferHeaderGo, myAlmasOfferContainerGo;

    void Awake()
    {
        myThis = this;
    }

    public void MyShowBuyPanel(bool myCoin)
    {
        UiManager.myThis.myCharCam.SetActive(false);
        // Nothing opens until title data has loaded, but the character camera has already been
        // turned off by then.
        if (!PlayFabManager.myThis.myTitleDataLoaded)
            return;

        myCoinPanel.SetActive(false);
        myAlmasPanel.SetActive(false);

        if (PlayerPrefs.HasKey("SpetialOfferTutorial"))
        {
            // The reverse of the check in MYBuyCoin.OnEnable: past 173000 the special offer
            // follows its myIsEnable flag, and otherwise it is refilled with the timed bundle and
            // forced visible. Unlike OnEnable, this branch requires MySlotMathiManager.myThis to
            // be set.
            if (MySlotMathiManager.myThis.MyGetTime() - double.Parse(PlayerPrefs.GetString("SpetialOfferTutorial")) > 173000)
            {
                mySpetialOffer.gameObject.SetActive(mySpetialOffer.myIsEnable);
            }
            else
            {
                mySpetialOffer.MySetVariables("Vije", 9900, 1, 7, 25);
                mySpetialOffer.gameObject.SetActive(true);
            }

        }
        else
        {
            mySpetialOffer.gameObject.SetActive(mySpetialOffer.myIsEnable);
        }

        if (myCoin)
        {
            myCoin1Offer.gameObject.SetActive(myCoin1Offer.myIsEnable);
            myCoin2Offer.gameObject.SetActive(myCoin2Offer.myIsEnable);
            myCoin3Offer.gameObject.SetActive(myCoin3Offer.myIsEnable);

            myAlmasOfferHeaderGo.SetActive(false);
            myAlmasOfferContainerGo.SetActive(false);
            myAlmasPanel.SetActive(false);


            // The header and container follow the first offer only, so they hide when myCoin1Offer
            // is disabled even if the other two are enabled.
            myCoinOfferHeaderGo.SetActive(myCoin1Offer.myIsEnable);
            myCoinOfferContainerGo.SetActive(myCoin1Offer.myIsEnable);

            // A value of 1 puts the ScrollRect at its top before the panel is shown.
            myCoinPanel.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
            myCoinPanel.SetActive(true);
        }
        else
        {
            myAlmas1Offer.gameObject.SetActive(myAlmas1Offer.myIsEnable);
            myAlmas2Offer.gameObject.SetActive(myAlmas2Offer.myIsEnable);
            myAlmas3Offer.gameObject.SetActive(myAlmas3Offer.myIsEnable);

            myAlmasOfferHeaderGo.SetActive(myAlmas1Offer.myIsEnable);
            myAlmasOfferContainerGo.SetActive(myAlmas1Offer.myIsEnable);
             
            myAlmasPanel.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
            myAlmasPanel.SetActive(true);

            myCoinOfferHeaderGo.SetActive(false);
            myCoinOfferContainerGo.SetActive(false);
            myCoinPanel.SetActive(false);
        }
        
    }

}

/// <summary>
/// One entry of myItems: its picture and what a purchase adds. myCharToUnlock and myBalToBuy are
/// indices into the character list and the toop arrays that MYBuyCoin updates.
/// </summary>
[System.Serializable]
public class MYItemToBuy
{
    public Sprite myImage;
    public int myCoinAdd;
    public int myAlmasAdd;
    public int myCharToUnlock;
    public int myBalToBuy;
    public int myBallCount;
}
