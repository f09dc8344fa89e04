/*
 * Drives one entry in the shop's ball list or ball picker, depending on its flags. List entries
 * look up their sibling widgets by child position in Awake. Each time an entry is enabled,
 * MySetSettings runs a moment later and refreshes the shop's coin and diamond totals. For ball
 * entries it also sets the sprite, text, use count, price label and tick from
 * ShopManager.myToop[myNum] and MYGamerProperties. A click either selects a ball the player
 * already holds (picker) or buys uses of one at the price read back from the label, then passes
 * the changes to PlayFabManager and shows shop panel 2.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ShopElement : MonoBehaviour, IPointerClickHandler {

    public bool myBuyWithCoin = true;
    public bool myToopChoose;
    public bool myToop;
    public bool myZamin;
    public int myNum;
    private Image myBGImage;
    private Image myImage;
    private Text myExplainText;
    private Button myButton;
    private Text myMoneyText;
    private Image myTick;
    private Text myToopTedad;
    /// <summary>
    /// Label shown instead of a price for ball 0 and for diamond-priced balls whose price is 0.
    /// </summary>
    private string myDontBuyText = "ایگان";
    private bool myFirstRun=true;

    void Awake () {
        // Picker entries skip the lookups, so their widget fields stay null and MySetSettings
        // returns before touching them.
        if (myToopChoose) {
            return;
        }

        // Expects the parent's children in this order: background image, item image, a holder
        // whose first child is the description, then the tick at index 4 and, for balls, a holder
        // at index 5 whose first child shows the use count.
        myBGImage = transform.parent.GetChild(0).GetComponent<Image>();
        myImage = transform.parent.GetChild(1).GetComponent<Image>();
        myExplainText = transform.parent.GetChild(2).GetChild(0).GetComponent<Text>();
        myButton = GetComponent<Button>();
        myMoneyText = myButton.transform.GetChild(0).GetComponent<Text>();
        myTick = transform.parent.GetChild(4).GetComponent<Image>();
        if (myToop) {
            myToopTedad = transform.parent.GetChild(5).GetChild(0).GetComponent<Text>();
        }
	}

    void OnEnable() {
        // MySetSettings is deferred by 0.01 s with Invoke rather than run inside OnEnable.
        Invoke("MySetSettings",0.01f);
    }

    private void MySetSettings() {
        // "N0" formats with group separators and no decimals.
        ShopManager.myThis.myMoneyText.text = MYGamerProperties.myThis.myMoney.ToString("N0");
        ShopManager.myThis.myAlmasText.text = MYGamerProperties.myThis.myAlmas.ToString("N0");

        if (myToopChoose) {
            return;
        }

        myBGImage.color = Color.gray;
        myMoneyText.color = new Color(0, 0, 0, 1f);
        if (myToop) {
            myBGImage.color = new Color(0, 0, 0, 0);
            myImage.sprite = ShopManager.myThis.myToop[myNum].mySprite;
            myExplainText.text = ShopManager.myThis.myToop[myNum].myExplainText;
            if (myNum == 0) {
                myToopTedad.text = string.Empty;
            } else {
                myToopTedad.text = MYGamerProperties.myThis.myToopsTedad[myNum].ToString();
            }
            
            if (!ShopManager.myThis.myToop[myNum].myBuyWithAlmas) {
                // The price is written with plain ToString, with no separators, after a prefix
                // word and one space, because OnPointerClick parses it back out of this text.
                myMoneyText.text = "طلا " + ShopManager.myThis.myToop[myNum].myGheymat.ToString();
            } else {
                if (ShopManager.myThis.myToop[myNum].myGheymat != 0) {
                    myMoneyText.text = "الماس " + ShopManager.myThis.myToop[myNum].myGheymat.ToString();
                } else {
                    myMoneyText.text = myDontBuyText;
                }
            }

            // The tick appears only on the entry matching the selected ball.
            if (MYGamerProperties.myThis.myToop == myNum) {
                myTick.enabled = true;
            } else {
                myTick.enabled = false;
            }

            // Ball 0 always shows the no-price label and a count of "0", overriding the values set
            // above.
            if (myNum == 0) {
                myMoneyText.text = myDontBuyText;
                myToopTedad.text = "0";
            }
        }
        myFirstRun = false;
    }

    public void OnPointerClick(PointerEventData myPointer) {
        if (myToopChoose) {
            if (myNum == 0) {
                MYGamerProperties.myThis.myToop = myNum;
                MainMenoSoundManager.myThis.MyPlay(0);
            } else {
                // Ball 0 is always selectable, and other balls only while the player holds uses of
                // them; sound 0 marks a change and sound 4 a refusal. The selection is saved and
                // panel 2 is shown either way.
                if (MYGamerProperties.myThis.myToopsTedad[myNum] > 0) {
                    MYGamerProperties.myThis.myToop = myNum;
                    MainMenoSoundManager.myThis.MyPlay(0);
                } else {
                    MainMenoSoundManager.myThis.MyPlay(4);
                }
            }
            
            PlayFabManager.myThis.MySetUserData("toop", MYGamerProperties.myThis.myToop);
            PlayFabManager.myThis.MyUpdateData();
            ShopPanelManager.myThis.MyShowPanel(2);
            return;
        }

        if (myToop) {
            if (myNum == 0) {
                MainMenoSoundManager.myThis.MyPlay(0);
                MYGamerProperties.myThis.myToop = myNum;
                PlayFabManager.myThis.MySetUserData("toop", MYGamerProperties.myThis.myToop);
                PlayFabManager.myThis.MyUpdateData();
                ShopPanelManager.myThis.MyShowPanel(2);
                return;
            } else {
                // For registered Alraren users, balls 5 and 6 are granted without payment.
                if (VelmeRel.Alraren.IsRegistered) {
                    if (myNum == 5 || myNum == 6) {
                        MYGamerProperties.myThis.myToopsTedad[myNum] += ShopManager.myThis.myToopLife[myNum];
                        MYGamerProperties.myThis.myToop = myNum;
                        MainMenoSoundManager.myThis.MyPlay(0);
                        PlayFabManager.myThis.MySetUserData("toopsTedad", 0);
                        PlayFabManager.myThis.MySetUserData("toop", MYGamerProperties.myThis.myToop);
                        PlayFabManager.myThis.MyUpdateData();
                        ShopPanelManager.myThis.MyShowPanel(2);
                        return;
                    }
                }
                // The price comes back from the label: splitting on the space gives the prefix
                // word at [0] and the digits at [1], so a label ending in " 250" yields 250. The
                // check and the charge each parse the same text again.
                if (!ShopManager.myThis.myToop[myNum].myBuyWithAlmas) {
                    if (MYGamerProperties.myThis.myMoney >= int.Parse(myMoneyText.text.Split(' ')[1])) {
                        MYGamerProperties.myThis.myMoney -= int.Parse(myMoneyText.text.Split(' ')[1]);
                        UiManager.myThis.myCoinAddAmount.MyShowAmountChange(-int.Parse(myMoneyText.text.Split(' ')[1]));
                        // A purchase adds myToopLife[myNum] uses to the ball's count and selects
                        // that ball.
                        MYGamerProperties.myThis.myToopsTedad[myNum] += ShopManager.myThis.myToopLife[myNum];
                        MYGamerProperties.myThis.myToop = myNum;
                        MainMenoSoundManager.myThis.MyPlay(0);
                    } else {
                        // A coin shortfall opens the buy panel with true; a diamond shortfall
                        // opens it with false.
                        UiManager.myThis.MyShowBuyCoinAndDiamondPanelPoolNadari(true);
                        MainMenoSoundManager.myThis.MyPlay(4);
                    }
                } else {
                    if (MYGamerProperties.myThis.myAlmas >= int.Parse(myMoneyText.text.Split(' ')[1])) {
                        MYGamerProperties.myThis.myAlmas -= int.Parse(myMoneyText.text.Split(' ')[1]);
                        UiManager.myThis.myAlmasAddAmount.MyShowAmountChange(-int.Parse(myMoneyText.text.Split(' ')[1]));
                        MYGamerProperties.myThis.myToopsTedad[myNum] += ShopManager.myThis.myToopLife[myNum];
                        MYGamerProperties.myThis.myToop = myNum;
                        MainMenoSoundManager.myThis.MyPlay(0);
                    } else {
                        UiManager.myThis.MyShowBuyCoinAndDiamondPanelPoolNadari(false);
                        MainMenoSoundManager.myThis.MyPlay(4);
                    }
                }

                // Runs after both the paid and the refused branches: ball 4's price in the shared
                // ShopManager model becomes 100, which shows the next time its entry refreshes,
                // and the "FirstToopBuyed" flag is set.
                ShopManager.myThis.myToop[4].myGheymat = 100;
                PlayerPrefs.SetInt("FirstToopBuyed", 1);
                
                // Passes the use-count key, coins, diamonds and selected ball to MySetUserData,
                // then calls MyUpdateData.
                PlayFabManager.myThis.MySetUserData("toopsTedad", 0);
                PlayFabManager.myThis.MySetUserData("money", MYGamerProperties.myThis.myMoney);
                PlayFabManager.myThis.MySetUserData("almas", MYGamerProperties.myThis.myAlmas);
                PlayFabManager.myThis.MySetUserData("toop", MYGamerProperties.myThis.myToop);
                PlayFabManager.myThis.MyUpdateData();
                ShopPanelManager.myThis.MyShowPanel(2);
                return;
            }
        }
    }
}
