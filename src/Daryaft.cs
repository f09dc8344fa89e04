/*
 * Shows a reward popup after a purchase or an ad reward. Each Show method records the coin and
 * almas amounts, fills the header, body and button texts, and opens myPanel. MyHideThis then plays
 * the amount-change displays with the stored amounts, refreshes the info UI and closes the panels.
 * Only the daily subscription path changes the player's balances itself, saving them through
 * PlayFabManager before opening myDailyPanel.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class Daryaft : MonoBehaviour {
    /// <summary>
    /// Amounts passed on by MyHideThis; each Show method overwrites both, zeroing the currency it
    /// does not grant.
    /// </summary>
    private int myAddedAmountAlmas;
    private int myAddedAmountCoin;

    public Text myMainText;
    public Text myButtonText;
    public Text myHeaderText;

    public Text myDailyMainText;
    public Text myDailyButtonText;
    public Text myDailyHeaderText;
    public GameObject myPanel, myDailyPanel;

    private string myMamnoonAzKharidetoonString = "·¼UkÄoi pH ·¼¹µ¶";
    private string myHadieString = "¾ÄkÀ";
    private string myDaryaftString = "kÃ¹¨ SÎIÄnj";
    private string mySekeString = "¾§w";
    private string myAlmasString = "tIµ²H";
    private string myRaString = "Hn";
    private string myBasteVizheRaString = "Hn ½sÄ» ¾TvM";

    /// <summary>
    /// The body text names no amounts; only the stored values carry them.
    /// </summary>
    public void MyShowBasteVizheAfterKharid(int myAmountCoin, int myAmountAlmas)
    {
        myAddedAmountAlmas = myAmountAlmas;
        myAddedAmountCoin = myAmountCoin;

        myHeaderText.text = myMamnoonAzKharidetoonString;
        myMainText.text = myBasteVizheRaString;
        myButtonText.text = myDaryaftString;

        myPanel.SetActive(true);
    }

    public void MyShowCoinAfterKharid(int myAmount)
    {
        myAddedAmountAlmas = 0;
        myAddedAmountCoin = myAmount;

        myHeaderText.text = myMamnoonAzKharidetoonString;
        // The body joins myRaString, the currency word and the amount with single spaces, so an
        // amount of 200 ends the text with 200.
        myMainText.text = myRaString + " " + mySekeString + " " + myAmount;
        myButtonText.text = myDaryaftString;

        myPanel.SetActive(true);
    }

    public void MyShowAlmasAfterKharid(int myAmount)
    {
        myAddedAmountAlmas = myAmount;
        myAddedAmountCoin = 0;

        myHeaderText.text = myMamnoonAzKharidetoonString;
        myMainText.text = myRaString + " " + myAlmasString + " " + myAmount;
        myButtonText.text = myDaryaftString;
        myPanel.SetActive(true);
    }

    /// <summary>
    /// The ad-reward versions match the purchase ones but use the myHadieString header.
    /// </summary>
    public void MyShowCoinAfterTabligh(int myAmount)
    {
        myAddedAmountAlmas = 0;
        myAddedAmountCoin = myAmount;
        
        myHeaderText.text = myHadieString;
        myMainText.text = myRaString + " " + mySekeString + " " + myAmount;
        myButtonText.text = myDaryaftString;
        myPanel.SetActive(true);
    }
    public void myShowAlmasAfterTabligh(int myAmount)
    {
        myAddedAmountAlmas = myAmount;
        myAddedAmountCoin = 0;

        myHeaderText.text = myHadieString;
        myMainText.text = myRaString + " " + myAlmasString + " " + myAmount;
        myButtonText.text = myDaryaftString;
        myPanel.SetActive(true);
    }

    /// <summary>
    /// Grants 5 almas and 500 coins, saves both, and opens the daily panel, whose fixed body text
    /// carries the same two numbers.
    /// </summary>
    public void myShowAlmasAndCoinForDailySubscribe()
    {
        myAddedAmountAlmas = 5;
        myAddedAmountCoin = 500;
        MYGamerProperties.myThis.myMoney += myAddedAmountCoin;
        MYGamerProperties.myThis.myAlmas += myAddedAmountAlmas;
        PlayFabManager.myThis.MySetUserData("money", MYGamerProperties.myThis.myMoney);
        PlayFabManager.myThis.MySetUserData("almas", MYGamerProperties.myThis.myAlmas);
        PlayFabManager.myThis.MyUpdateData();

        myDailyHeaderText.text = "¾ºHp»n ½qÄI]";
        myDailyMainText.text = "Hn ¾§w 5 H²µIt » 500";
        myDailyButtonText.text = myDaryaftString;
        myDailyPanel.SetActive(true);
    }

    /// <summary>
    /// Closes both panels, whichever one was opened.
    /// </summary>
    public void MyHideThis()
    {
        UiManager.myThis.myAlmasAddAmount.MyShowAmountChange(myAddedAmountAlmas);
        UiManager.myThis.myCoinAddAmount.MyShowAmountChange(myAddedAmountCoin);
        UiManager.myThis.MyShowInfo();

        myPanel.SetActive(false);
        myDailyPanel.SetActive(false);
    }
}
