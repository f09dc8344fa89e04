/*
 * Publishes the last instance to wake as a static reference, and holds the shop's currency texts
 * plus the ball models and myToopLife, both indexed by ball number.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour {
    public static ShopManager myThis;
    public ShowCharacter myShowChar;
    public Text myMoneyText;
    public Text myAlmasText;
    [Space]
    public MYModel[] myToop;
    public int[] myToopLife;

    void Awake () {
        myThis = this;
	}

}

[System.Serializable]
public class MYModel {
    public int myBuyed;
    public bool myBuyWithAlmas;
    public int myGheymat;
    public string myExplainText;
    public Sprite mySprite;
}
