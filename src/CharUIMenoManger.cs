/*
 * Fills a character card either from the local player's profile or from an opponent entry whose
 * name packs colon-separated fields. It also shows or hides its top and front panels, and switches
 * between three front tabs. MySetTopInfo stores the opponent index that
 * MyClickOnJoinRoomOnlineButton later uses to join that opponent's room.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public partial class CharUIMenoManger : MonoBehaviour
{
	public bool myIsMe;

	public Transform myInfoButton;
	public Transform myAchivmentButton;
	public Transform myEftekharatButton;
	public GameObject myTopPanel, myFrontPanel, myInfoPanel, myAchivmentPanel, myEftekharatPanel;

	public Text myNameText;
	public Image myTeamImage;
	public Text myLevelText;

	public Text myBoronzText;
	public Text myNoghreText;
	public Text myGoldText;
	public Text myWinText;
	public Text myLooseText;

	public Slider myGhodratSlider;
	public Slider mySoratSlider;
	public Slider myDeghatSlider;
	public Text myGheymatText;

	public Sprite[] myTeamImages;

	public int myNumber;

	// Use this for initialization
	void Start()
	{
		
	}

    /// <summary>
    /// While the customize panel is open, both panels stay hidden whatever myB is. Otherwise myB
    /// shows only the top panel; the front panel waits for MyShowFrontPanel.
    /// </summary>
    public void MySetActiveUiCharacter(bool myB)
    {
        if (!UiManager.myThis.myCustomizePanel.activeSelf)
        {
            if (myB)
            {
                myTopPanel.SetActive(true);

                myFrontPanel.SetActive(false);
            }
            else
            {
                myTopPanel.SetActive(false);

                myFrontPanel.SetActive(false);
            }
        }
        else
        {
            myTopPanel.SetActive(false);

            myFrontPanel.SetActive(false);
        }
    }

    public void MyShowFrontPanel()
    {
        if (!UiManager.myThis.myCustomizePanel.activeSelf)
        {
            myFrontPanel.SetActive(true);
        }
    }

	public void MySetTopInfo(int myNum, MYNetworkLobbyManager myMYNM)
	{
        myNumber = myNum;

		// Name field 3 is the shown name, field 4 indexes myTeamImages, field 1 is the level, and
		// field 12 picks the character. A name with fewer fields throws IndexOutOfRangeException.
		myNameText.text = myMYNM.myOpponents[myNum].name.Split(new char[] { ':' })[3];
		myTeamImage.sprite = myTeamImages[Int32.Parse(myMYNM.myOpponents[myNum].name.Split(new char[] { ':' })[4])];
		myLevelText.text = myMYNM.myOpponents[myNum].name.Split(new char[] { ':' })[1];

        GetComponent<ShowCharacter>().MyShowCharacter(int.Parse(myMYNM.myOpponents[myNum].name.Split(new char[] { ':' })[12]));
	}
	public void MySetFrontInfo(int myNum, MYNetworkLobbyManager myMYNM)
	{
		// Field 6 packs three counts as decimal digits. For example, 237 gives myBoronzText 7,
		// myNoghreText 3 and myGoldText 2, while 1237 gives gold 12.
		myBoronzText.text = (Int32.Parse(myMYNM.myOpponents[myNum].name.Split(new char[] { ':' })[6]) % 10).ToString();
		myNoghreText.text = (Int32.Parse(myMYNM.myOpponents[myNum].name.Split(new char[] { ':' })[6]) % 100 / 10).ToString();
		myGoldText.text = (Int32.Parse(myMYNM.myOpponents[myNum].name.Split(new char[] { ':' })[6]) / 100).ToString();
		myWinText.text = myMYNM.myOpponents[myNum].name.Split(new char[] { ':' })[11];
		// Losses are field 10 minus field 11, the wins shown above. For example, fields of 20 and
		// 12 show 8.
		myLooseText.text =(Int32.Parse(myMYNM.myOpponents[myNum].name.Split(new char[] { ':' })[10]) - Int32.Parse(myMYNM.myOpponents[myNum].name.Split(new char[] { ':' })[11])).ToString();
		// Fields 7 to 9 are divided by 10, so a stored 7 sets a slider to 0.7.
		myGhodratSlider.value = (float)Int32.Parse(myMYNM.myOpponents[myNum].name.Split(new char[] { ':' })[7]) / 10;
		mySoratSlider.value = (float)Int32.Parse(myMYNM.myOpponents[myNum].name.Split(new char[] { ':' })[8]) / 10;
		myDeghatSlider.value = (float)Int32.Parse(myMYNM.myOpponents[myNum].name.Split(new char[] { ':' })[9]) / 10;
        // The price is the fee of the chosen ground, the ground of every listed opponent.
        myGheymatText.text = MYNetworkLobbyManager.myThis.mySceneGheymat[MYNetworkLobbyManager.myThis.myZaminNum] + "";

        MyShowFrontPanelNumber(0);
	}

	/// <summary>
	/// Hides all three panels, then shows the chosen one; any value besides 0, 1 or 2 leaves them
	/// all hidden. The SetAsLastSibling order leaves the chosen tab's button last, so it draws
	/// above the other two.
	/// </summary>
	public void MyShowFrontPanelNumber(int myPnlNm)
	{
		myInfoPanel.SetActive(false);
		myAchivmentPanel.SetActive(false);
		myEftekharatPanel.SetActive(false);

		if(myPnlNm == 0)
		{
			myInfoPanel.SetActive(true);

			myEftekharatButton.SetAsLastSibling();
			myAchivmentButton.SetAsLastSibling();
			myInfoButton.SetAsLastSibling();
		}
		else if(myPnlNm == 1)
		{
			myAchivmentPanel.SetActive(true);

			myEftekharatButton.SetAsLastSibling();
			myInfoButton.SetAsLastSibling();
			myAchivmentButton.SetAsLastSibling();
		}
		else if(myPnlNm == 2)
		{
			myEftekharatPanel.SetActive(true);

			myInfoButton.SetAsLastSibling();
			myAchivmentButton.SetAsLastSibling();
			myEftekharatButton.SetAsLastSibling();
		}
	}

    /// <summary>
    /// Does nothing unless myIsMe is set. The stored level is shown plus one, myCap splits into the
    /// same digit groups as name field 6, and the sliders read the selected character myChar.
    /// </summary>
    public void MySetMySelfInfo()
    {
        if (myIsMe)
        {
            myNameText.text = MYGamerProperties.myThis.myName;

            myTeamImage.sprite = myTeamImages[MYGamerProperties.myThis.myTeam];

            myLevelText.text = (MYGamerProperties.myThis.myLevel + 1) + "";

            myBoronzText.text = (MYGamerProperties.myThis.myCap % 10) + "";
            myNoghreText.text = ((MYGamerProperties.myThis.myCap % 100) / 10) + "";
            myGoldText.text = (MYGamerProperties.myThis.myCap / 100) + "";

            myWinText.text = MYGamerProperties.myThis.myNumberOfWins + "";
            myLooseText.text = MYGamerProperties.myThis.myNumberOfGame - MYGamerProperties.myThis.myNumberOfWins + "";

            myGhodratSlider.value = (float)MYGamerProperties.myThis.myGhodrat[MYGamerProperties.myThis.myChar] / 10;
            mySoratSlider.value = (float)MYGamerProperties.myThis.mySpeed[MYGamerProperties.myThis.myChar] / 10;
            myDeghatSlider.value = (float)MYGamerProperties.myThis.myDeghat[MYGamerProperties.myThis.myChar] / 10;

            myGheymatText.text = MYNetworkLobbyManager.myThis.mySceneGheymat[MYNetworkLobbyManager.myThis.myZaminNum] + "";
        }
    }

    public void MyClickOnJoinRoomOnlineButton()
    {
        // Relies on myNumber from the last MySetTopInfo; without that call, the serialized default
        // index is used.
        MYNetworkLobbyManager.myThis.MyJoinRoom(MYNetworkLobbyManager.myThis.myOpponents[myNumber]);

        MainMenoSoundManager.myThis.MyPlay(0);
    }
}
