/*
 * Manages two dialog baskets: basket 0 is always selectable, and basket 1 must be bought first.
 * OnEnable shows the buy or select label for basket 1 and ticks the selected basket.
 * MySelectDialog either selects and saves, or starts a store purchase for basket 1, which MyBuy
 * completes when the store event reports success.
 */
using UnityEngine;

public partial class Items : MonoBehaviour {
    public GameObject myBuyTxt1, myentekhabTxt1, mytick0, mytick1;

	void OnEnable () {
        // Values other than 0 and 1 leave both labels as they were.
        if (MYGamerProperties.myThis.myDialogBuyed[1] == 0)
        {
            myBuyTxt1.SetActive(true);
            myentekhabTxt1.SetActive(false);
        }
        else if(MYGamerProperties.myThis.myDialogBuyed[1] == 1)
        {
            myBuyTxt1.SetActive(false);
            myentekhabTxt1.SetActive(true);
        }
        if (MYGamerProperties.myThis.myDialogBaste == 0)
        {
            mytick0.SetActive(true);
            mytick1.SetActive(false);
        }
        else if(MYGamerProperties.myThis.myDialogBaste == 1)
        {
            mytick0.SetActive(false);
            mytick1.SetActive(true);
        }
    }

    // subscribe to purchase events
    void Start()
    {
        // Added in Start and removed in OnDestroy, so the static event stops calling this
        // component once it is destroyed.
        StoreManager.OnPurchaseFinishedEvent += MyBuy;
    }

    void OnDestroy()
    {
        StoreManager.OnPurchaseFinishedEvent -= MyBuy;
    }
    /// <summary>
    /// A myD other than 0 or 1 does nothing.
    /// </summary>
    public void MySelectDialog(int myD)
    {
        if(myD == 0)
        {
            mytick0.SetActive(true);
            mytick1.SetActive(false);
            MYGamerProperties.myThis.myDialogBaste = myD;
            PlayFabManager.myThis.MySetUserData("dialogBaste", 0);
            PlayFabManager.myThis.MyUpdateData();
        }
        else if(myD == 1)
        {
            if (MYGamerProperties.myThis.myDialogBuyed[1] == 1)
            {
                mytick0.SetActive(false);
                mytick1.SetActive(true);
                MYGamerProperties.myThis.myDialogBaste = myD;
                PlayFabManager.myThis.MySetUserData("dialogBaste", 1);
                PlayFabManager.myThis.MyUpdateData();
            }
            else
            {
                // The ticks stay unchanged until MyBuy handles the store result.
                StoreManager.Instance.PurchaseItem("footballia_asgharemojiis_1000");
            }
        }
    }

    /// <summary>
    /// Any state other than the two failures counts as success. Only the basket 1 product id is
    /// acted on: the basket is marked bought and selected, and both keys are saved.
    /// </summary>
    private void MyBuy(PurchaseState state, string itemId, string token)
    {
        switch (state)
        {
            case PurchaseState.PurchaseFailed:
                UiManager.myThis.MyErrorShow("!kÄoi nj Iõi");
                MainMenoSoundManager.myThis.MyPlay(4);
                break;
            case PurchaseState.RestoreFailed:
                UiManager.myThis.MyErrorShow("!kÄoi nj Iõi");
                MainMenoSoundManager.myThis.MyPlay(4);
                break;
            default:
                if (itemId == "footballia_asgharemojiis_1000")
                {
                    mytick0.SetActive(false);
                    mytick1.SetActive(true);

                    MYGamerProperties.myThis.myDialogBuyed[1] = 1;
                    MYGamerProperties.myThis.myDialogBaste = 1;
                    PlayFabManager.myThis.MySetUserData("dialogBuyed", 0);
                    PlayFabManager.myThis.MySetUserData("dialogBaste", 1);
                    PlayFabManager.myThis.MyUpdateData();
                }
                break;
        }
    }
}
