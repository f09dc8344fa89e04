/*
 * Turns a tap on a shop offer into a store purchase request and, when the store reports the
 * purchase finished, grants the bundle that offer stands for. Each offer names up to three entries
 * of MYCoinPanelManager.myItems through myItem1..3. The purchase handler sums their coin and almas
 * amounts, marks their characters bought, adds toop counts, pushes the new values through
 * PlayFabManager and records a buy counter. myBazarIndex links the offer to an entry of
 * StoreManager.Instance.ProductsArr and is used both to start a purchase and to recognise its
 * result. OnEnable picks the product and contents of a special offer from the start time saved
 * under the SpetialOfferTutorial key.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public partial class MYBuyCoin : MonoBehaviour, IPointerClickHandler {

    /// <summary>
    /// Set by MySetVariables and cleared by MyDisableOffer; MYCoinPanelManager reads it to decide
    /// whether this offer's GameObject is shown.
    /// </summary>
    public bool myIsEnable;
    public bool myIsCoin;
    public bool myBuyedThisOffer;
    public bool myIsSpetialOffer;
    /// <summary>
    /// When set, OnEnable always shows the fixed bundle on product 19, and a finished purchase
    /// hides the offer's container and disables it.
    /// </summary>
    public bool myIsSpetialOfferPersonal;

    public Text myNameText;
    public Text myGheymatText;
    public Image myImage1;
    public Image myImage2;
    public Image myImage3;

    /// <summary>
    /// Indices into MYCoinPanelManager.myItems; a repeated index is counted once per repeat, so its
    /// amounts are added twice.
    /// </summary>
    public int myItem1;
    public int myItem2;
    public int myItem3;
    public int myGheymat;

    /// <summary>
    /// Index into StoreManager.Instance.ProductsArr; the item id in that slot is both what a click
    /// buys and what MyBuy matches results against.
    /// </summary>
    public int myBazarIndex;

    public OfferTimer myOfferTimer;
    public GameObject myTimerGO;

    void Start()
    {
        // Every offer instance subscribes to the same static event, so MyBuy has to ignore results
        // meant for other offers. The removal in OnDestroy keeps the event from calling into a
        // destroyed component.
        StoreManager.OnPurchaseFinishedEvent += MyBuy;
    }

    void OnDestroy()
    {
        StoreManager.OnPurchaseFinishedEvent -= MyBuy;
    }

    private void MyBuy(PurchaseState state, string itemId, string token)
    {
        // Both failure states show the same error text and sound; every other state counts as a
        // successful purchase and falls through to default.
        switch (state)
        {
            case PurchaseState.PurchaseFailed:
                UiManager.myThis.MyErrorShow("!SiHjoQ nj Iõi");
                MainMenoSoundManager.myThis.MyPlay(4);
                break;
            case PurchaseState.RestoreFailed:
                UiManager.myThis.MyErrorShow("!SiHjoQ nj Iõi");
                MainMenoSoundManager.myThis.MyPlay(4);
                break;
            default:
                // Only the offer whose product matches itemId and whose object is active in the
                // hierarchy grants rewards; without the active check, an inactive offer on the
                // same product would pay out a second time.
                if (itemId == StoreManager.Instance.ProductsArr[myBazarIndex].ItemId && gameObject.activeInHierarchy)
                {
                    // Deleting the key ends the saved special-offer window, so later OnEnable and
                    // MyShowBuyPanel calls take their untimed branch.
                    PlayerPrefs.DeleteKey("SpetialOfferTutorial");

                    int myCoin = 0;

                    // Example: items whose myCoinAdd values are 100, 0 and 50 give myCoin 150,
                    // which is added to the stored money.
                    myCoin += MYCoinPanelManager.myThis.myItems[myItem1].myCoinAdd;
                    myCoin += MYCoinPanelManager.myThis.myItems[myItem2].myCoinAdd;
                    myCoin += MYCoinPanelManager.myThis.myItems[myItem3].myCoinAdd;
                    MYGamerProperties.myThis.myMoney += myCoin;

                    int myAlmas = 0;

                    myAlmas += MYCoinPanelManager.myThis.myItems[myItem1].myAlmasAdd;
                    myAlmas += MYCoinPanelManager.myThis.myItems[myItem2].myAlmasAdd;
                    myAlmas += MYCoinPanelManager.myThis.myItems[myItem3].myAlmasAdd;
                    MYGamerProperties.myThis.myAlmas += myAlmas;

                    // A coin-only bundle shows the coin receipt and an almas-only bundle the almas
                    // receipt; mixed or empty bundles show neither here.
                    if (myCoin != 0 && myAlmas == 0)
                    {
                        UiManager.myThis.myDaryaft.MyShowCoinAfterKharid(myCoin);
                    }
                    else if (myCoin == 0 && myAlmas != 0)
                    {
                        UiManager.myThis.myDaryaft.MyShowAlmasAfterKharid(myAlmas);
                    }

                    // These products also show the combined receipt with both totals, on top of
                    // any single-currency receipt shown above.
                    if (myBazarIndex == 12 || myBazarIndex == 13 || myBazarIndex == 14 || myBazarIndex == 15 || myBazarIndex == 19)
                    {
                        UiManager.myThis.myDaryaft.MyShowBasteVizheAfterKharid(myCoin, myAlmas);
                    }

                    PlayFabManager.myThis.MySetUserData("money", MYGamerProperties.myThis.myMoney);
                    PlayFabManager.myThis.MySetUserData("almas", MYGamerProperties.myThis.myAlmas);



                    // Every item marks the character at its myCharToUnlock index as bought,
                    // whatever value that index has.
                    MYCharacters.myThis.myCharsInfo[MYCoinPanelManager.myThis.myItems[myItem1].myCharToUnlock].myBuyed = true;
                    MYCharacters.myThis.myCharsInfo[MYCoinPanelManager.myThis.myItems[myItem2].myCharToUnlock].myBuyed = true;
                    MYCharacters.myThis.myCharsInfo[MYCoinPanelManager.myThis.myItems[myItem3].myCharToUnlock].myBuyed = true;
                    PlayFabManager.myThis.MySetUserData("charBuyed", 0);


                    // Each item adds ShopManager.myToopLife at its myBalToBuy index to the count
                    // at that same index.
                    MYGamerProperties.myThis.myToopsTedad[MYCoinPanelManager.myThis.myItems[myItem1].myBalToBuy] += ShopManager.myThis.myToopLife[MYCoinPanelManager.myThis.myItems[myItem1].myBalToBuy];
                    MYGamerProperties.myThis.myToopsTedad[MYCoinPanelManager.myThis.myItems[myItem2].myBalToBuy] += ShopManager.myThis.myToopLife[MYCoinPanelManager.myThis.myItems[myItem2].myBalToBuy];
                    MYGamerProperties.myThis.myToopsTedad[MYCoinPanelManager.myThis.myItems[myItem3].myBalToBuy] += ShopManager.myThis.myToopLife[MYCoinPanelManager.myThis.myItems[myItem3].myBalToBuy];
                    PlayFabManager.myThis.MySetUserData("toopsTedad", 0);

                    // Reopens the buy panel for coins or almas according to myIsCoin, after the
                    // balances have changed.
                    UiManager.myThis.MyShowBuyCoinAndDiamondPanel(myIsCoin);


                    PlayFabManager.myThis.MyUpdateData();

                    MainMenoSoundManager.myThis.MyPlay(0);


                    // A personal offer is bought only once: its container three levels up is
                    // hidden, and myIsEnable is cleared so MYCoinPanelManager stops showing it.
                    if (myIsSpetialOfferPersonal)
                    {
                        transform.parent.parent.parent.gameObject.SetActive(false);
                        MyDisableOffer();
                    }

                    // Runs last and reads myBazarIndex and myItem1 as they stand at purchase time.
                    MyAddNumberOfBuy();
                }
                break;
        }
    }

    private void OnEnable()
    {

        // The personal offer always uses product 19 and the fixed bundle, with its countdown
        // running.
        if (myIsSpetialOfferPersonal)
        {
            MySetVariables("Vije", 9900, 1, 7, 25);
            if (myOfferTimer != null)
            {
                myOfferTimer.enabled = true;
                myTimerGO.SetActive(true);
            }

            myBazarIndex = 19;
        }
        else if (myIsSpetialOffer)
        {
            if (PlayerPrefs.HasKey("SpetialOfferTutorial"))
            {

                // Without MySlotMathiManager there is no clock to compare against, so the timer is
                // hidden and myBazarIndex keeps its previous value.
                if (MySlotMathiManager.myThis == null)
                {
                    if (myOfferTimer != null)
                    {
                        myOfferTimer.enabled = false;
                        myTimerGO.SetActive(false);
                    }

                    return;
                }


                // If less than 173000 has elapsed since the saved start, the timed bundle and
                // product 19 are kept. double.Parse throws if the saved string doesn't parse.
                if (MySlotMathiManager.myThis.MyGetTime() - double.Parse(PlayerPrefs.GetString("SpetialOfferTutorial")) < 173000)
                {
                    MySetVariables("Vije", 9900, 1, 7, 25);
                    if (myOfferTimer != null)
                    {
                        myOfferTimer.enabled = true;
                        myTimerGO.SetActive(true);
                    }

                    myBazarIndex = 19;
                    return;
                }
            }

            // With no saved start, or an expired window, the regular special offer uses product 15
            // and shows no timer.
            if (myOfferTimer != null)
            {
                myOfferTimer.enabled = false;
                myTimerGO.SetActive(false);
            }

            myBazarIndex = 15;
        }

    }

    /// <summary>
    /// Stores the item indices and price that MyBuy reads, sets myIsEnable, and refreshes the name,
    /// price and pictures. The second and third pictures are only set when those Image fields are
    /// assigned, but all three item indices are always stored.
    /// </summary>
    public void MySetVariables(string myNam,int myGhymt,int myImg1,int myImg2,int myImg3)
    {
        myItem1 = myImg1;
        myItem2 = myImg2;
        myItem3 = myImg3;
        myGheymat = myGhymt;

        myIsEnable = true;
        myNameText.text = myNam;
        myGheymatText.text = myGhymt.ToString();
        myImage1.sprite = MYCoinPanelManager.myThis.myItems[myImg1].myImage;
        if (myImage2 != null)
        {
            myImage2.sprite = MYCoinPanelManager.myThis.myItems[myImg2].myImage;
        }
        if (myImage3 != null)
        {
            myImage3.sprite = MYCoinPanelManager.myThis.myItems[myImg3].myImage;
        }
    }

    public void MyDisableOffer()
    {
        myIsEnable = false;
    }

    /// <summary>
    /// A click only starts the purchase for the current myBazarIndex; rewards arrive later through
    /// MyBuy.
    /// </summary>
    public void OnPointerClick(PointerEventData myPointer)
    {
        StoreManager.Instance.PurchaseItem(StoreManager.Instance.ProductsArr[myBazarIndex].ItemId);
    }

    private void MyAddNumberOfBuy()
    {
        // Products 12 to 15 each have their own counter and return early; product 19 falls through
        // to the item-based switch.
        if (myBazarIndex == 12)
        {
            PlayFabManager.myThis.MyAddBuyNumber("zBuyPishnahade1");
            return;
        }
        if (myBazarIndex == 13)
        {
            PlayFabManager.myThis.MyAddBuyNumber("zBuyPishnahade2");
            return;
        }
        if (myBazarIndex == 14)
        {
            PlayFabManager.myThis.MyAddBuyNumber("zBuyPishnahade3");
            return;
        }
        if (myBazarIndex == 15)
        {
            PlayFabManager.myThis.MyAddBuyNumber("zBuyPishnahadeVizhe");
            return;
        }


        // All other offers are counted by myItem1 alone: 1–6 map to coin counters, 7–12 to almas
        // counters, and any other value records nothing. The fixed bundle has myItem1 = 1, so its
        // purchase is counted as zBuyCoin1.
        switch (myItem1)
        {
            case 1:
                PlayFabManager.myThis.MyAddBuyNumber("zBuyCoin1");
                break;
            case 2:
                PlayFabManager.myThis.MyAddBuyNumber("zBuyCoin2");
                break;
            case 3:
                PlayFabManager.myThis.MyAddBuyNumber("zBuyCoin3");
                break;
            case 4:
                PlayFabManager.myThis.MyAddBuyNumber("zBuyCoin4");
                break;
            case 5:
                PlayFabManager.myThis.MyAddBuyNumber("zBuyCoin5");
                break;
            case 6:
                PlayFabManager.myThis.MyAddBuyNumber("zBuyCoin6");
                break;
            case 7:
                PlayFabManager.myThis.MyAddBuyNumber("zBuyAlmas1");
                break;
            case 8:
                PlayFabManager.myThis.MyAddBuyNumber("zBuyAlmas2");
                break;
            case 9:
                PlayFabManager.myThis.MyAddBuyNumber("zBuyAlmas3");
                break;
            case 10:
                PlayFabManager.myThis.MyAddBuyNumber("zBuyAlmas4");
                break;
            case 11:
                PlayFabManager.myThis.MyAddBuyNumber("zBuyAlmas5");
                break;
            case 12:
                PlayFabManager.myThis.MyAddBuyNumber("zBuyAlmas6");
                break;
            default:
                break;
        }

    }

    
}
