/*
 * Switches the shop between tab panels. MyShowPanel deactivates every panel and resets every tab
 * text to the normal colour. It then activates the chosen panel, highlights its tab, reorders the
 * tabs, and refreshes the character view and the UiManager info.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class ShopPanelManager : MonoBehaviour {
    public static ShopPanelManager myThis;
    public Text[] myButtons;
    public GameObject[] myPannels;
    public Color mySelectedColor;
    private bool myFirst = true;
    public Color myNormalColor;

    void Awake () {
        myThis = this;
	}

    /// <summary>
    /// The first enable does nothing; each later one reopens panel 0 after 0.1 s.
    /// </summary>
    void OnEnable() {
        if (!myFirst) {
            Invoke("MyShowPanelCall", 0.1f);
        } else {
            myFirst = false;
        }
    }

    private void MyShowPanelCall() {
        MyShowPanel(0);
    }

    private void MyDisableEverything() {
        foreach (Text myButton in myButtons) {
            myButton.color = myNormalColor;
        }

        foreach (GameObject myPanelGo in myPannels) {
            myPanelGo.SetActive(false);
        }
    }

    public void MyShowPanel(int myPanel) {
        // Panel 0 is not rebuilt while it is already showing; other panels are.
        if (myPannels[myPanel].activeSelf && myPanel == 0) {
            return;
        }

        MyDisableEverything();
        myButtons[myPanel].color = mySelectedColor;
        myPannels[myPanel].SetActive(true);
        // Reorders the tabs' parents so the chosen tab comes last and each tab is drawn over the
        // ones farther from it; with 5 tabs and panel 2, the final order is 4, 3, 0, 1, 2.
        for (int myI = myButtons.Length - 1; myI > myPanel; myI--) {
            myButtons[myI].transform.parent.SetAsLastSibling();
        }
        for (int myI = 0; myI < myPanel; myI++) {
            myButtons[myI].transform.parent.SetAsLastSibling();
        }
        myButtons[myPanel].transform.parent.SetAsLastSibling();
        switch (myPanel) {
            case 0:
                // Only panel 0 first sets BuyCharPanel's shown character to the player's current
                // one.
                BuyCharPanel.myThis.myShowChar = MYGamerProperties.myThis.myChar;
                ShopManager.myThis.myShowChar.MyShowCharacter();
                break;
            case 1:
                ShopManager.myThis.myShowChar.MyShowCharacter();
                break;
            case 2:
                ShopManager.myThis.myShowChar.MyShowCharacter();
                break;
            case 3:
                ShopManager.myThis.myShowChar.MyShowCharacter();
                break;
            case 4:
                ShopManager.myThis.myShowChar.MyShowCharacter();
                break;
        }

        UiManager.myThis.MyShowInfo();
    }

}
