/*
 * Drives the main-menu user interface of a Unity scene: it switches panels on and off, shows the
 * player's name, money, diamonds, level, team flag and power-ups, and handles the back key. Most
 * screen changes first call MyDisableEveryThing and then turn on the panels the new screen needs,
 * setting myInMainMeno so that Update knows whether Escape should offer to quit or step back.
 * Player data lives in MYGamerProperties and is written through PlayFabManager with MySetUserData,
 * with MyUpdateData called where the change is pushed at once. Alraren events and store callbacks
 * switch the subscriber prices and unlocks in the shop and lobby. FixedUpdate keeps turning the
 * character camera back on whenever the customize screen is showing and no overlay covers it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine.Audio;
using SytaVel;
using VelmeRel;

public partial class UiManager : MonoBehaviour 
{
	/// <summary>
	/// Singleton reference assigned in Awake; the delayed and callback methods below reach the
	/// panels through it rather than through this.
	/// </summary>
	public static UiManager myThis;

	public Color mySelectedShopPanelButtonColor;
	public Color myNormalShopPanelButtonColor;

	public Text myNameText;
	public Text myCoinText;
	public Text myAlmasText;

	public Slider myXpSlider;
	public Text myLevelText;

	public Image myTeamImage;
	public Text myErrorTxt;

	public Text myLastNameTxt;

	public Text myNameIF;
	public InputField myEmailIF;
	public InputField mySmsIF;
	public InputField myCodeIF;
	
	public AudioSource myMusicAudioSource;

	public PlaySoundMeno myPSM;

	/// <summary>
	/// True only while the main menu is the top screen; Update sends Escape to the exit prompt when
	/// it is set and to MyBackFromCustomize otherwise, and FixedUpdate keeps the character camera
	/// off while it is set.
	/// </summary>
	public bool myInMainMeno = false;
	public bool myBackAllow = true;

	/// <summary>
	/// Set by the first Escape on the exit prompt and cleared 0.5 seconds later by
	/// MyDisableDoubleClick, so only a second press inside that window quits.
	/// </summary>
	bool myAskedToExit = false;

	public Slider mySoundSettingSlider;
	public Slider myDialogSettingSlider;
	public Slider myMusicSettingSlider;
	public Slider myVibrateSettingSlider;
	public Slider myGraphicSettingSlider;

	public AudioMixer myMusicAM;
	public AudioMixer mySoundAM;
	public AudioMixer mySpeachAM;

	public Image myPowerLImage;
	public Image myPowerCImage;
	public Image myPowerRImage;

	/// <summary>
	/// Indexed directly by MYGamerProperties.myTeam in MyShowInfo, so it needs one sprite for every
	/// team value MyPickedTeam can store.
	/// </summary>
	public Sprite[] myMiniFlagImage;

	public AddAmount myCoinAddAmount;
	public AddAmount myAlmasAddAmount;

	public Daryaft myDaryaft;

	public Text myMessageText;
	public Text myMessageTitleText;

	[Space]
	public Text alrarenTakhteJamshidVoroodiTxt;
	public GameObject myAboutPanel, myAlmasNadariPanel, myAskActivePanel, myAskToExitPanel, myAskToRatePanel, myBuyCoinAndDiamond;
	public GameObject myCharCam, myCharacterInfoPanel, myChooseZaminPanel, myConnectPanel, myCustomizeBG, myCustomizePanel;
	public GameObject myErrorConnectingPanel, myFirstPicturePanel, myGetCodePanel, myGetEmailPanel, myGetNamePanel, myGetSmsPanel;
	public GameObject myGhodratihaPanel, myLocalMultiPlayerPanel, myMainMenoPanel, myMenoPanel, myMessagePanel, myMohafezPanel;
	public GameObject myNewVersionExistPanel, myOnlineMultiPlayerPanel, myOptionPanel, myPickTeamPanel, myPoolNadariPanel;
	public GameObject mySetNamePanel, mySpetialOfferTutPanel, mySubscribeButton, myTablighPanel, myUnSubscribeButton, myUnSubscribePanel;

	public void MyShowAskPanel()
	{
		myCharCam.SetActive(false);
		myAskActivePanel.SetActive(true);

		myInMainMeno = false;
	}

	public void MyShowGetNamePanel()
	{
		myGetNamePanel.SetActive(true);
		myNameIF.text = MYGamerProperties.myThis.myName;

		myInMainMeno = false;
	}

	/// <summary>
	/// Names shorter than two characters are ignored and the panel stays open; a valid name is
	/// stored, sent with MyUpdateData, and the main menu is shown again.
	/// </summary>
	public void MyChangeMyName()
	{
		if(myNameIF.text.Length >=2)
		{
			MYGamerProperties.myThis.myName = myNameIF.text;
			PlayFabManager.myThis.MySetUserData("name", MYGamerProperties.myThis.myName);
			PlayFabManager.myThis.MyUpdateData();
			MyMainMenoShow();
		}
	}

	public void MyShowGetEmailPanel()
	{
		myInMainMeno = false;

		myAskActivePanel.SetActive(false);
		myGetEmailPanel.SetActive(true);
	}

	public void MySendEmail()
	{
		myInMainMeno = false;

		// A new code replaces the old one before the address is checked, so even a rejected
		// attempt makes any previously sent code stop matching in MySetCode.
		PlayFabManager.myThis.myActiveCode = MyNewActiveCode();
		string[] myEmailParts = myEmailIF.text.Split('@');
		string[] myDomainParts = myEmailParts.Length > 1 ? myEmailParts[1].Split('.') : new string[0];
		if(myDomainParts.Length > 1 && myDomainParts[1] != string.Empty)
		{
			PlayFabManager.myThis.myEmail = myEmailIF.text;
			PlayFabManager.myThis.MySetUserData("email", PlayFabManager.myThis.myEmail);
			PlayFabManager.myThis.MyUpdateData();
			MyShowGetCodePanel();
		}
		else
		{
			MyErrorShow(".SwH ½ILT{H ®ÃµÄH tnjA");
		}
	}

	public void MyShowGetSmsPanel()
	{
		myInMainMeno = false;

		myAskActivePanel.SetActive(false);
		myGetSmsPanel.SetActive(true);
	}

	public void MySendSms()
	{
		myInMainMeno = false;

		PlayFabManager.myThis.myActiveCode = MyNewActiveCode();
		// The phone number is only checked for being non-empty; any other text is stored and sent
		// as it is.
		if(!string.IsNullOrEmpty(mySmsIF.text))
		{
			PlayFabManager.myThis.mySms = mySmsIF.text;
			PlayFabManager.myThis.MySetUserData("sms", PlayFabManager.myThis.mySms);
			PlayFabManager.myThis.MyUpdateData();
			MyShowGetCodePanel();
		}
		else
		{
			MyErrorShow(".SwH ½ILT{H ®ÄIM¼¶ ½nIµ{");
		}
	}

	/// <summary>
	/// Reads four random bytes as an unsigned integer and keeps the remainder by 1000000, padded to
	/// six digits; a value of 1000042 becomes "000042", so the code is always exactly six
	/// characters.
	/// </summary>
	static string MyNewActiveCode()
	{
		byte[] myBytes = new byte[4];
		using (var myRng = new System.Security.Cryptography.RNGCryptoServiceProvider())
			myRng.GetBytes(myBytes);
		return (BitConverter.ToUInt32(myBytes, 0) % 1000000).ToString("000000");
	}

	public void MyShowGetCodePanel()
	{
		myInMainMeno = false;

		myGetEmailPanel.SetActive(false);
		myGetSmsPanel.SetActive(false);
		myGetCodePanel.SetActive(true);
	}

	public void MySetCode()
	{
		myInMainMeno = false;

		// The typed text must equal the last generated code exactly, with no trimming of spaces.
		if(myCodeIF.text == PlayFabManager.myThis.myActiveCode)
		{
			if(PlayFabManager.myThis.myEmail != null && PlayFabManager.myThis.myEmail.Length <= 20)
			{
			}
			else if(PlayFabManager.myThis.mySms != null)
			{
			}
		}
		else
		{
			MyErrorShow(".SwH ½ILT{H ÁpIw ÏI÷Î k¨");
		}
	}

	/// <summary>
	/// Shows the message on the guard panel and hides the character camera; the panel clears itself
	/// after three seconds.
	/// </summary>
	public void MyErrorShow(string myE)
	{
		myInMainMeno = false;

		myErrorTxt.text = myE;
		myMohafezPanel.SetActive(true);
		myCharCam.SetActive(false);
		// Invoke looks the method up by its name as a string, so renaming MyDisableMohafezPanel
		// would stop the panel from being hidden without any compile error.
		Invoke("MyDisableMohafezPanel",3);
	}

	void MyDisableMohafezPanel()
	{
		myInMainMeno = false;

		myThis.myErrorTxt.text = string.Empty;
		myThis.myMohafezPanel.SetActive(false);
	}

	public void MyShowCoinPanel()
	{
		MyCustomizeMenoShow();
		// Opens the customize screen first and asks the shop for panel 3 a tenth of a second
		// later, so that request runs after the screen switch and its tutorial call.
		Invoke("MyShowCoin",0.1f);
	}

	void MyShowCoin()
	{
		ShopPanelManager.myThis.MyShowPanel(3);
	}

	/// <summary>
	/// The coin and diamond panel is turned on here and turned off again in Start; Unity only runs
	/// Awake on active objects, so components under it get their Awake before it is hidden.
	/// </summary>
	void Awake()
	{
		myThis = this;
		myBuyCoinAndDiamond.SetActive(true);
	}

	void Start()
	{
		myBuyCoinAndDiamond.SetActive(false);

		myInMainMeno = false;

		myCustomizePanel.SetActive(true);
		myMenoPanel.SetActive(true);

		// On the very first run the key is missing, so it is written and the customize screen
		// opens; later runs go to the main menu while myFirstStart is still set, and otherwise
		// open the customize screen on shop panel 1.
		if(PlayerPrefs.HasKey("FirstRun"))
		{
			if(MYGamerProperties.myThis.myFirstStart)
			{
				MyMainMenoShow();
			}
			else
			{
				MyCustomizeMenoShow();
				ShopPanelManager.myThis.MyShowPanel(1);
			}
		}
		else
		{
			PlayerPrefs.SetString("FirstRun","a");
			MyCustomizeMenoShow();
		}

		myCoinText.text = MYGamerProperties.myThis.myMoney.ToString("N0");
		myAlmasText.text = MYGamerProperties.myThis.myAlmas.ToString("N0");

		PlayFabManager.myThis.MyStartMainMenoScene();

		if(PlayFabManager.myThis.myFirstRWDataComplete)
			PlayFabManager.myThis.MYCheckTitleData();

		// Cleared only after the screen choice above, so a later Start in the same session takes
		// the customize branch.
		MYGamerProperties.myThis.myFirstStart = false;

		// Applies the stored registration state at once; MyCheckUserState then asks for a fresh
		// state once PlayFab data is ready.
		MyOnUserStateChanged(Alraren.IsRegistered);
		MyCheckUserState();
    }

	/// <summary>
	/// Calls itself again every second until the first PlayFab read and write are complete, then
	/// asks Alraren for the user state only if the user registered through the store or has a phone
	/// number.
	/// </summary>
	void MyCheckUserState()
	{
		if (!PlayFabManager.myThis.myFirstRWDataComplete)
			Invoke("MyCheckUserState", 1);
		else if (Alraren.IsRegisteredViaStore || Alraren.HasPhoneNumber)
			Alraren.GetUserState(MyOnUserStateChanged);
	}
	/// <summary>
	/// Static, so it keeps its value when the scene reloads; starting at -600 with the 900 second
	/// gap in CheckForAd means the first product can show once Time.time reaches 300.
	/// </summary>
	private static float myLastAdShowTime = -600;

	/// <summary>
	/// Handlers are added on enable and removed on disable, so a reloaded scene never keeps a
	/// second handler on the Alraren events.
	/// </summary>
	void OnEnable()
    {
        Alraren.Instance.OnReward += MyOnReward;
        Alraren.Instance.OnUserStateChanged += MyOnUserStateChanged;
    }

    void OnDisable()
    {
        Alraren.Instance.OnReward -= MyOnReward;
        Alraren.Instance.OnUserStateChanged -= MyOnUserStateChanged;
    }

    void MyOnReward(int days) 
	{
        Debug.Log("reward");
        myDaryaft.myShowAlmasAndCoinForDailySubscribe();
    }

    /// <summary>
    /// Subscribers get lobby scene 2, shop items 5 and 6, dialog 1 and character 20 for free; the
    /// other branch restores the prices 500, 1 and 2 and takes the dialog and character back, so
    /// both branches must list the same items.
    /// </summary>
    void MyOnUserStateChanged(bool isSubscribed)
    {
        if (isSubscribed)
        {
            mySubscribeButton.SetActive(false);
            myUnSubscribeButton.SetActive(true);
            alrarenTakhteJamshidVoroodiTxt.text = "·I«ÄHn";
            MYNetworkLobbyManager.myThis.mySceneGheymat[2] = 0;
			ShopManager.myThis.myToop[5].myGheymat = 0;
			ShopManager.myThis.myToop[6].myGheymat = 0;
			MYGamerProperties.myThis.myDialogBuyed[1] = 1;
			MYCharacters.myThis.myCharsInfo[20].myBuyed = true;
        }
        else
        {
            mySubscribeButton.SetActive(true);
            myUnSubscribeButton.SetActive(false);
			alrarenTakhteJamshidVoroodiTxt.text = "500";
			MYNetworkLobbyManager.myThis.mySceneGheymat[2] = 500;
			ShopManager.myThis.myToop[5].myGheymat = 1;
			ShopManager.myThis.myToop[6].myGheymat = 2;
			MYGamerProperties.myThis.myDialogBuyed[1] = 0;
			MYCharacters.myThis.myCharsInfo[20].myBuyed = false;
        }
    }

    /// <summary>
    /// Starts store purchase 20; the result arrives in _MyDailySubscribed.
    /// </summary>
    public void MySubscribe()
    {
        InAppPurchases.Instance.RequestInAppPurchase(20, _MyDailySubscribed);
    }

    /// <summary>
    /// Only a successful purchase registers the returned description with Alraren and grants the
    /// daily reward; a failed one does nothing.
    /// </summary>
    public void _MyDailySubscribed(int index, bool successful, string desc)
    {
        if (successful)
        {
            Alraren.RegisteredViaStore(desc);
            Alraren.GiveReward();
        }
    }

    public void MyOpenUnSubscribe()
    {
        myUnSubscribePanel.SetActive(true);
    }

    /// <summary>
    /// The connect panel blocks Update and FixedUpdate while the cancel request runs; on success it
    /// stays up and the scene is reloaded once the message is closed, on failure it is hidden and
    /// an error is shown.
    /// </summary>
    public void MyUnSubscribe()
    {
        myConnectPanel.SetActive(true);

        Alraren.CancelSubscription(() => {
            myThis.MyShowMessage("¥HoT{H ¼û²", "Iµ{ ¥HoT{H\n.k{ ¼û² SÃ£Î¼¶ IM", () => {
                Alraren.ShowIntro(()=>SceneManager.LoadSceneAsync("Meno"));
            });
        }, (error) => {
            myThis.myConnectPanel.SetActive(false);
            myThis.MyErrorShow("ﺭﻭﺮﺳ ﺎﺑ ﻁﺎﺒﺗﺭﺍ\n.ﺪﺸﻧ ﺭﺍﺮﻗﺮﺑ");
        });

        // Runs right after the request is sent, without waiting for either callback.
        myUnSubscribePanel.SetActive(false);
    }

    /// <summary>
    /// Holds the one action run when the message panel closes; each MyShowMessage call replaces it,
    /// and null means closing does nothing more.
    /// </summary>
    Action closeAction;
    public void MyShowMessage(string myTitle, string myMessage, Action closeAction = null)
    {
        this.closeAction = closeAction;
        myMessageText.text = myMessage;
        myMessageTitleText.text = myTitle;
        myMessagePanel.SetActive(true);
    }

    public void MyCloseMessage()
    {
        myMessagePanel.SetActive(false);

        if (closeAction != null)
            closeAction();
    }

	public void MyShowPhone()
	{
		SytaVel.Phone.Activate();
	}

	public void MyGoFromFirstPage()
	{
		SytaVel.Phone.Activate();
	}

	/// <summary>
	/// Skips whenever any menu tutorial is showing, and otherwise shows a loaded product at most
	/// once every 900 seconds of game time.
	/// </summary>
	void CheckForAd()
	{
		if(MenoTutorialManager.myThis.myMainMenoTutorial.activeSelf)
			return;
		
		if(MenoTutorialManager.myThis.myShopMenoTutorial.activeSelf)
			return;

		if(MenoTutorialManager.myThis.myNamardihaMenoTutorial.activeSelf)
			return;

		if(MenoTutorialManager.myThis.myBuyToopTutorial.activeSelf)
			return;

		if(MenoTutorialManager.myThis.myBuyCharTutorial.activeSelf)
			return;

		if(MenoTutorialManager.myThis.myUpgradeCharTutorial.activeSelf)
			return;

		if(Time.time - myLastAdShowTime >= 900 && SytaVelProduct.IsLoaded)
		{
			myLastAdShowTime = Time.time;
			SytaVelProduct.ShowProduct(null);
		}	
	}

	/// <summary>
	/// Handles the Android back key; nothing here runs while the connect panel is up.
	/// </summary>
	void Update()
	{
		if(myConnectPanel.activeSelf)
			return;

		// Escape is ignored while myBackAllow is false or the new version panel is open.
		if(myBackAllow && Input.GetKeyDown(KeyCode.Escape) && !myNewVersionExistPanel.activeSelf)
		{
			if(myAskToExitPanel.activeSelf)
			{
				if(myAskToRatePanel.activeSelf)
					return;

				if(MenoTutorialManager.myThis.myMainMenoTutorial.activeSelf)
					return;

				if(MenoTutorialManager.myThis.myShopMenoTutorial.activeSelf)
					return;

				if(MenoTutorialManager.myThis.myNamardihaMenoTutorial.activeSelf)
					return;

				if(MenoTutorialManager.myThis.myBuyToopTutorial.activeSelf)
					return;

				if(MenoTutorialManager.myThis.myBuyCharTutorial.activeSelf)
					return;

				if(MenoTutorialManager.myThis.myUpgradeCharTutorial.activeSelf)
					return;
				
				// The first press only arms myAskedToExit; a second press within 0.5 seconds
				// quits, and the rate panel or any tutorial on screen stops both.
				if(myAskedToExit)
					MyMainExit();
				else
				{
					myAskedToExit = true;
					Invoke("MyDisableDoubleClick", 0.5F);
				}
			}

			// Only the first open panel in this chain is closed per press; the pick team and game
			// loading panels have empty branches, so Escape is swallowed while they show.
			if(myBuyCoinAndDiamond.activeSelf)
			{
				MyHideBuyCoinAndDiamondPanel();
			}
			else if(myTablighPanel.activeSelf)
			{
				JayezeManager.myThis.MyHideTabligh();
			}
			else if(myAboutPanel.activeSelf)
			{
				MyHideAboutPanel();
			}
			else if(myPickTeamPanel.activeSelf)
			{

			}
			else if(myOptionPanel.activeSelf)
			{
				// Leaving the options screen with Escape saves the same five settings as
				// MySettingSave before going back to the main menu.
				PlayFabManager.myThis.MySetUserData("soundSetting", MYGamerProperties.myThis.mySoundSetting);
				PlayFabManager.myThis.MySetUserData("dialogSetting", MYGamerProperties.myThis.myDialogSetting);
				PlayFabManager.myThis.MySetUserData("musicSetting", MYGamerProperties.myThis.myMusicSetting);
				PlayFabManager.myThis.MySetUserData("vibrateSetting", MYGamerProperties.myThis.myVibrateSetting);
				PlayFabManager.myThis.MySetUserData("lowGraphicSetting", MYGamerProperties.myThis.myLowGraphic);
				PlayFabManager.myThis.MyUpdateData();
				MyMainMenoShow();
			}
			else if(MatchMakerUI.myThis.myStartGameLoadingPanel.activeSelf)
			{

			}
			else if(MySlotMathiManager.myThis.mySlotPanel.activeSelf)
			{
				MySlotMathiManager.myThis.MyHideInfoPanel();
				MySlotMathiManager.myThis.MyClickOnExit();
			}
			else
			{
				// With no overlay open, Escape asks to quit from the main menu and goes back to
				// the main menu from any other screen.
				if(myInMainMeno)
				{
					MyMainAskToExit();
				}
				else
				{
					myMenoPanel.SetActive(true);
					MyBackFromCustomize();
				}
			}
		}
	}

	/// <summary>
	/// Brings the character camera back whenever the customize screen is showing and none of the
	/// listed overlays, tutorials or the connect panel cover it, so methods that hide the camera
	/// only hide it for as long as such a panel is open.
	/// </summary>
	void FixedUpdate()
	{
		if(!myCharCam.activeSelf && !myConnectPanel.activeSelf && !myInMainMeno && myCustomizePanel.activeSelf && !myFirstPicturePanel.activeSelf && !myPickTeamPanel.activeSelf && !MatchMakerUI.myThis.myStartGameLoadingPanel.activeSelf && !MenoTutorialManager.myThis.myShopMenoTutorial.activeSelf && !MenoTutorialManager.myThis.myBuyCharTutorial.activeSelf && !MenoTutorialManager.myThis.myUpgradeCharTutorial.activeSelf && !myBuyCoinAndDiamond.activeSelf)
			myCharCam.SetActive(true);
	}

	void MyDisableDoubleClick()
	{
		myAskedToExit = false;
	}

	/// <summary>
	/// Resets every screen panel and clears myInMainMeno; callers turn their own panels on
	/// afterwards. myMenoPanel is left as it is.
	/// </summary>
	public void MyDisableEveryThing()
	{
		myInMainMeno = false;

		myCharacterInfoPanel.SetActive(false);
		myMainMenoPanel.SetActive(false);
		myLocalMultiPlayerPanel.SetActive(false);
		myOnlineMultiPlayerPanel.SetActive(false);
		myOptionPanel.SetActive(false);
		myCustomizePanel.SetActive(false);
		myCharCam.SetActive(false);

		mySetNamePanel.SetActive(false);

		myAskActivePanel.SetActive(false);
		myGetNamePanel.SetActive(false);
		myGetEmailPanel.SetActive(false);
		myGetSmsPanel.SetActive(false);
		myGetCodePanel.SetActive(false);
		myAskToExitPanel.SetActive(false);
		myCustomizeBG.SetActive(false);
		myChooseZaminPanel.SetActive(false);

		myBuyCoinAndDiamond.SetActive(false);
		myGhodratihaPanel.SetActive(false);

		// The first picture panel is only hidden once the first PlayFab read and write are
		// complete, so it stays on top until the data is ready.
		if(PlayFabManager.myThis.myFirstRWDataComplete)
			myFirstPicturePanel.SetActive(false);

		myPickTeamPanel.SetActive(false);

		myTablighPanel.SetActive(false);
		myAboutPanel.SetActive(false);
		myAskToRatePanel.SetActive(false);
	}

	/// <summary>
	/// The only screen switch that sets myInMainMeno to true apart from MyPickedTeam and
	/// MyHideBuyCoinAndDiamondPanel.
	/// </summary>
	public void MyMainMenoShow()
	{
		MyDisableEveryThing();
		myMenoPanel.SetActive(true);
		myCharCam.SetActive(false);

		myCharacterInfoPanel.SetActive(true);
		myMainMenoPanel.SetActive(true);
		myGhodratihaPanel.SetActive(true);

		myInMainMeno = true;

		MyShowInfo();

		MenoTutorialManager.myThis.MyShowMainMenoTutorial();
	}

	public void MyMainSetNameShow()
	{
		myInMainMeno = false;
		MyDisableEveryThing();
		MyCustomizeMenoShow();
		mySetNamePanel.SetActive(true);

		myLastNameTxt.text = MYGamerProperties.myThis.myName;
	}

	public void MyMainChooseZamin()
	{
		myInMainMeno = false;
		MyDisableEveryThing();

		myCharacterInfoPanel.SetActive(true);
		myMainMenoPanel.SetActive(true);
		myGhodratihaPanel.SetActive(true);
		myChooseZaminPanel.SetActive(true);
	}

	/// <summary>
	/// Opens the store page for the app and then quits.
	/// </summary>
	public void MyDownloadNewVersion()
	{
        Application.OpenURL("https://cafebazaar.ir/app/com.sytavel.golkoochik/?l=fa");
        MyMainExit();
	}

	public void MyMainAskToExit()
	{
		myAskToExitPanel.SetActive(true);
	}

	public void MyMainExit()
	{
		Application.Quit();
	}

	/// <summary>
	/// Situations 1 and 2 log in again and situation 3 sends the data again; for any other value
	/// the panel stays open and nothing is retried.
	/// </summary>
	public void MyErrorConnectingRetry()
	{
		if(PlayFabManager.myThis.myErrorConnectSituation == 1)
		{
			myThis.myErrorConnectingPanel.SetActive(false);
			PlayFabManager.myThis.MyCreateOrLogin();
		}
		else if(PlayFabManager.myThis.myErrorConnectSituation == 2)
		{
			myThis.myErrorConnectingPanel.SetActive(false);
			PlayFabManager.myThis.MyCreateOrLogin();
		}
		else if(PlayFabManager.myThis.myErrorConnectSituation == 3)
		{
			myThis.myErrorConnectingPanel.SetActive(false);
			PlayFabManager.myThis.MyUpdateData();
		}
	}

	public void MyShowInfo()
	{
		MYGamerProperties.myThis.MyGetLevel();
		// The slider runs from the XP needed for the current level to the XP for the next one;
		// with ten thresholds and level 9 the upper index is clamped to 9, so both ends are equal
		// on the last level.
		myXpSlider.minValue = MYCharacters.myThis.myXpToLevelUp[MYGamerProperties.myThis.myLevel];
		myXpSlider.maxValue = MYCharacters.myThis.myXpToLevelUp[Mathf.Clamp(MYGamerProperties.myThis.myLevel+1,0,MYCharacters.myThis.myXpToLevelUp.Length-1)];

		myTeamImage.sprite = myMiniFlagImage[MYGamerProperties.myThis.myTeam];

		myMusicAM.SetFloat("Volume",MYGamerProperties.myThis.myMusicSetting);
		mySoundAM.SetFloat("Volume",MYGamerProperties.myThis.mySoundSetting);
		mySpeachAM.SetFloat("Volume",MYGamerProperties.myThis.myDialogSetting);

		myNameText.text = MYGamerProperties.myThis.myName.ToString();
		ChangeFont.myThis.MyChangeText(myNameText);
		// Negative money or diamonds are raised to zero in the stored properties, not just on
		// screen.
		MYGamerProperties.myThis.myMoney = Mathf.Max(MYGamerProperties.myThis.myMoney,0);
		MYGamerProperties.myThis.myAlmas = Mathf.Max(MYGamerProperties.myThis.myAlmas,0);
		myCoinText.text = MYGamerProperties.myThis.myMoney.ToString("N0");
		myAlmasText.text = MYGamerProperties.myThis.myAlmas.ToString("N0");

		myXpSlider.value = MYGamerProperties.myThis.myXp;
		// Levels are stored from zero, so level 0 is shown as 1.
		myLevelText.text = (MYGamerProperties.myThis.myLevel+1).ToString();

		MyShowPowers();

		// Values are only written after the first PlayFab read and write are complete; this calls
		// MySetUserData but not MyUpdateData.
		if(PlayFabManager.myThis.myFirstRWDataComplete)
		{
			PlayFabManager.myThis.MySetUserData("level", MYGamerProperties.myThis.myLevel);
			PlayFabManager.myThis.MySetUserData("xp", MYGamerProperties.myThis.myXp);
			PlayFabManager.myThis.MySetUserData("money", MYGamerProperties.myThis.myMoney);
			PlayFabManager.myThis.MySetUserData("almas", MYGamerProperties.myThis.myAlmas);
		}
	}

	public void MyShowPowers()
	{
		myAlmasText.text = MYGamerProperties.myThis.myAlmas.ToString("N0");

		// The real power-up sprites show only while fewer seconds are left than myTimeToSpin;
		// otherwise all three slots, here and on the slot panel, show sprite 0.
		if(MySlotMathiManager.myThis.MyHowMuchSecondLeft() < MySlotMathiManager.myThis.myTimeToSpin)
		{
			myPowerLImage.sprite = MYCharacters.myThis.myPowersImages[MYGamerProperties.myThis.myPowerUps[0]];
			myPowerCImage.sprite = MYCharacters.myThis.myPowersImages[MYGamerProperties.myThis.myPowerUps[1]];
			myPowerRImage.sprite = MYCharacters.myThis.myPowersImages[MYGamerProperties.myThis.myPowerUps[2]];

			MySlotMathiManager.myThis.myPowerLImage.sprite = MYCharacters.myThis.myPowersImages[MYGamerProperties.myThis.myPowerUps[0]];
			MySlotMathiManager.myThis.myPowerCImage.sprite = MYCharacters.myThis.myPowersImages[MYGamerProperties.myThis.myPowerUps[1]];
			MySlotMathiManager.myThis.myPowerRImage.sprite = MYCharacters.myThis.myPowersImages[MYGamerProperties.myThis.myPowerUps[2]];
		}
		else
		{
			myPowerLImage.sprite = MYCharacters.myThis.myPowersImages[0];
			myPowerCImage.sprite = MYCharacters.myThis.myPowersImages[0];
			myPowerRImage.sprite = MYCharacters.myThis.myPowersImages[0];
			
			MySlotMathiManager.myThis.myPowerLImage.sprite = MYCharacters.myThis.myPowersImages[0];
			MySlotMathiManager.myThis.myPowerCImage.sprite = MYCharacters.myThis.myPowersImages[0];
			MySlotMathiManager.myThis.myPowerRImage.sprite = MYCharacters.myThis.myPowersImages[0];
		}
	}

	public void MyLocalMultiPlayerMenoShow()
	{
		myInMainMeno = false;
		MyDisableEveryThing();

		myCharacterInfoPanel.SetActive(true);
		myLocalMultiPlayerPanel.SetActive(true);
	}

	public void MyOnlineMultiPlayerMenoShow()
	{
		myInMainMeno = false;
		MyDisableEveryThing();

		myCharacterInfoPanel.SetActive(true);
		myOnlineMultiPlayerPanel.SetActive(true);
	}

	/// <summary>
	/// Sliders are filled from the stored settings first; the graphics slider uses 0 for low
	/// graphics and 1 for normal.
	/// </summary>
	public void MyOptionMenoShow()
	{
		mySoundSettingSlider.value = MYGamerProperties.myThis.mySoundSetting;
		myDialogSettingSlider.value = MYGamerProperties.myThis.myDialogSetting;
		myMusicSettingSlider.value = MYGamerProperties.myThis.myMusicSetting;
		myVibrateSettingSlider.value = MYGamerProperties.myThis.myVibrateSetting;
		if(MYGamerProperties.myThis.myLowGraphic)
			myGraphicSettingSlider.value = 0F;
		else
			myGraphicSettingSlider.value = 1F;

		myInMainMeno = false;
		MyDisableEveryThing();
		myMainMenoPanel.SetActive(true);
		myGhodratihaPanel.SetActive(true);
		myCharacterInfoPanel.SetActive(true);
		myOptionPanel.SetActive(true);
	}

	public void MySettingChangeVibrateSlider()
	{
		MYGamerProperties.myThis.myVibrateSetting = myVibrateSettingSlider.value;
	}
	public void MySettingChangeMusicSlider()
	{
		MYGamerProperties.myThis.myMusicSetting = myMusicSettingSlider.value;
		myMusicAM.SetFloat("Volume",MYGamerProperties.myThis.myMusicSetting);
	}
	public void MySettingChangeDialogSlider()
	{
		MYGamerProperties.myThis.myDialogSetting = myDialogSettingSlider.value;
		mySpeachAM.SetFloat("Volume",MYGamerProperties.myThis.myDialogSetting);
	}
	public void MySettingChangeSoundSlider()
	{
		MYGamerProperties.myThis.mySoundSetting = mySoundSettingSlider.value;
		mySoundAM.SetFloat("Volume",MYGamerProperties.myThis.mySoundSetting);
	}
	/// <summary>
	/// Only an exact 0 counts as low graphics; any other slider value means normal.
	/// </summary>
	public void MySettingChangeGraphicSlider()
	{
		if(myGraphicSettingSlider.value == 0)
			MYGamerProperties.myThis.myLowGraphic = true;
		else
			MYGamerProperties.myThis.myLowGraphic = false;
	}

	public void MySettingSave()
	{
		PlayFabManager.myThis.MySetUserData("soundSetting", MYGamerProperties.myThis.mySoundSetting);
		PlayFabManager.myThis.MySetUserData("dialogSetting", MYGamerProperties.myThis.myDialogSetting);
		PlayFabManager.myThis.MySetUserData("musicSetting", MYGamerProperties.myThis.myMusicSetting);
		PlayFabManager.myThis.MySetUserData("vibrateSetting", MYGamerProperties.myThis.myVibrateSetting);
		PlayFabManager.myThis.MySetUserData("lowGraphicSetting", MYGamerProperties.myThis.myLowGraphic);
		PlayFabManager.myThis.MyUpdateData();
	}

	public void MyCustomizeMenoShow()
	{
		if(PlayFabManager.myThis.myFirstRWDataComplete)
			PlayFabManager.myThis.MYCheckTitleData();

		MyDisableEveryThing();

		myMenoPanel.SetActive(false);

		myCharacterInfoPanel.SetActive(true);
		myCustomizePanel.SetActive(true);
		myCustomizeBG.SetActive(true);

		myInMainMeno = false;

		// The character camera stays off while the connect panel is up; FixedUpdate turns it on
		// later.
		if(!myConnectPanel.activeSelf)
			myCharCam.SetActive(true);

		// Shows the shop tutorial until its PlayerPrefs key exists, and after that the buy
		// character tutorial.
		if(!PlayerPrefs.HasKey("myIsEndOfShopMenoTutorial"))
			MenoTutorialManager.myThis.MyShowShopMenoTutorial();
		else
			MenoTutorialManager.myThis.MyBuyCharMenoTutorial();
	}

	/// <summary>
	/// MyMainMenoShow already clears all panels and calls MyShowInfo; this also refreshes the shown
	/// character and keeps the camera off.
	/// </summary>
	public void MyBackFromCustomize()
	{
		myInMainMeno = false;

		myMenoPanel.SetActive(true);
		myGhodratihaPanel.SetActive(true);

		MyDisableEveryThing();
		MyMainMenoShow();
		MyShowInfo();

		ShopManager.myThis.myShowChar.MyShowCharacter();
		myCharCam.SetActive(false);
	}

	public void MyHidePoolNadari()
	{
		myPoolNadariPanel.SetActive(false);
		myAlmasNadariPanel.SetActive(false);
	}
	
	public void MyShowBuyCoinAndDiamondPanelPoolNadari(bool myIsCoin)
	{
		// Nothing opens until PlayFab title data has loaded; after that the matching
		// not-enough-coins or not-enough-diamonds panel is shown on top of the buy panel.
		if(!PlayFabManager.myThis.myTitleDataLoaded)
			return;

		myInMainMeno = false;

		myBuyCoinAndDiamond.SetActive(true);

		myCharCam.SetActive(false);

		MYCoinPanelManager.myThis.MyShowBuyPanel(myIsCoin);

		if(myIsCoin)
			myPoolNadariPanel.SetActive(true);
		else
			myAlmasNadariPanel.SetActive(true);
			
	}

	public void MyShowBuyCoinAndDiamondPanel(bool myIsCoin)
	{
		if(!PlayFabManager.myThis.myTitleDataLoaded)
			return;

		myInMainMeno = false;

		myBuyCoinAndDiamond.SetActive(true);

		MYCoinPanelManager.myThis.MyShowBuyPanel(myIsCoin);
	}

	/// <summary>
	/// Refreshes the displayed amounts after a possible purchase and sets myInMainMeno again only
	/// if the main menu panel is still showing under the buy panel.
	/// </summary>
	public void MyHideBuyCoinAndDiamondPanel()
	{
		myBuyCoinAndDiamond.SetActive(false);
		MyShowInfo();

		if(myMainMenoPanel.activeSelf)
			myInMainMeno = true;
	}

	public void MyShowPickMeno()
	{
		myCharCam.SetActive(false);

		myInMainMeno = false;
		myPickTeamPanel.SetActive(true);
	}

	/// <summary>
	/// Saves the chosen team, turns on the tutorial flag and starts game 0 through the lobby
	/// manager.
	/// </summary>
	public void MyPickedTeam(int myTeam)
	{
		MYGamerProperties.myThis.myTeam = myTeam;
		PlayFabManager.myThis.MySetUserData("team", MYGamerProperties.myThis.myTeam);
		PlayFabManager.myThis.MyUpdateData();

		myInMainMeno = true;
		MYGamerProperties.myThis.myShowTutorial = true;

		myPickTeamPanel.SetActive(false);

		MYNetworkLobbyManager.myThis.MyGoToGame(0);
	}

	public void MyShowMeno()
	{
		myInMainMeno = false;
		myFirstPicturePanel.SetActive(false);
	}

	public void MyShowTabligh()
	{
		myInMainMeno = false;
		myTablighPanel.SetActive(true);
	}

	public void MyHideCoin()
	{
		MyHideBuyCoinAndDiamondPanel();
	}

	public void MyShowAboutPanel()
	{
		myAboutPanel.SetActive(true);
	}

	public void MyHideAboutPanel()
	{
		myAboutPanel.SetActive(false);
	}

	public void MyShowAskForRate()
	{
		myAskToRatePanel.SetActive(true);
	}

	public void MyHIdeAskForRate()
	{
		myAskToRatePanel.SetActive(false);
	}

	/// <summary>
	/// Marks the offer as seen in PlayFabManager before showing its tutorial panel;
	/// MySawSpetialOffer stores a separate PlayerPrefs key.
	/// </summary>
	public void MyShowSpetialOfferTutPanel()
	{
		PlayFabManager.myThis.mySawSpetialOffer = true;
		mySpetialOfferTutPanel.SetActive(true);
	}

	public void MySawSpetialOffer()
	{
		PlayerPrefs.SetString("SpetialOfferTutorialStart", "1");
	}

	/// <summary>
	/// Records that the player was asked to rate, then builds an Android EDIT intent for the store
	/// page and starts it from the current Unity activity.
	/// </summary>
	public void MyOpenRateWindow()
	{
		myAskToRatePanel.SetActive(false);
		PlayerPrefs.SetString("Rated", "a");
		
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");

		AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "bazaar://details?id=com.sytavel.golkoochik");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", new object [] {"android.intent.action.EDIT", uriObject});
		AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
 		AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
 		obj_Activity.Call("startActivity",intentObject);
	}
}
