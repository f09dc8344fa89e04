/*
 * Keeps one persistent player account on the Backtory service and mirrors the player's saved
 * record to and from the game's shared singletons. Start runs the login chain: MyCreateOrLogin
 * either logs in with the name and password kept in PlayerPrefs or registers a new random guest.
 * The first login after registering builds and writes a fresh record through MySaveAllData and
 * MyWriteData, and later logins load the stored record through MyReadCharacterData. Once either
 * path succeeds, the game constants, the team score record and a list of opponent record IDs are
 * fetched. Game code stages single values with MySetUserData and sends them with MyUpdateData, and
 * every network call shares the myConnectionLost counter that decides when the error panel
 * appears.
 */
using System.Collections.Generic;
using UnityEngine;
using Backtory.Core.Public;
using GlimGames;
using UnityEngine.SceneManagement;

public class PlayFabManager : MonoBehaviour {

    /// <summary>
    /// The one surviving instance, set in Awake. Any later copy destroys itself before doing any
    /// other work.
    /// </summary>
    public static PlayFabManager myThis;
    /// <summary>
    /// Read only in a debug build. There Awake wipes all PlayerPrefs before Start looks for a
    /// stored guest, so that run registers a new guest.
    /// </summary>
    public bool myResetSave;
    [HideInInspector]
    public BacktoryUser myUser;
    /// <summary>
    /// The player's "GamerProperties" record. MySetUserData edits it, MyWriteData and MyUpdateData
    /// save it, and MyReadCharacterData replaces it with the server copy.
    /// </summary>
    BacktoryObject myCharacterBO;
    /// <summary>
    /// Filled by MyReadGameData from one fixed "GameConstants" record.
    /// </summary>
    BacktoryObject myGameBO;
    /// <summary>
    /// Filled by MyReadWin from one fixed "TeamScore" record. MyAddWin, MyAddGameNumber and
    /// MyAddBuyNumber dereference it, so that read must have succeeded before they are called.
    /// </summary>
    BacktoryObject myWinBO;
    [HideInInspector]
    public bool myIsLastGameWin;
    /// <summary>
    /// mySavedCharacterID is the ObjectId of the player's record. It is also kept in PlayerPrefs so
    /// that later sessions can fetch the record by it.
    /// </summary>
    string mySavedCharacterID, mySavedGameID;
    [HideInInspector]
    public bool myLoggedIn, myFirstRWDataComplete;
    /// <summary>
    /// Counts consecutive failures across every network call in this class, and each success resets
    /// it to zero. Because the counter is shared, failures in one call count toward another call's
    /// limit. The error panel shows when the counter equals 3 for login or register, 5 for the
    /// first write and 6 for the other calls.
    /// </summary>
    public int myConnectionLost;
    [HideInInspector]
    public string myPFName, myEmail, mySms, myTokenCoffeBazar;
    /// <summary>
    /// ObjectIds of other players' records near this player's level. MyGetFakeList fills the list
    /// and MyGetFake draws from it.
    /// </summary>
    List<string> myListOfFakeUsers = new List<string>();
    BacktoryObject myFakeBO;
    [HideInInspector]
    public string myIdOfOfflineOpponnent, myNewName;
    [HideInInspector]
    public bool myTitleDataLoaded;
    [HideInInspector]
    public MYCharacters mySO;
    public string myActiveCode = "3580214976";
    /// <summary>
    /// Set after a successful register. It makes the next successful login write a fresh record
    /// instead of reading one, and the login clears it again.
    /// </summary>
    public bool myFirstLogin;
    /// <summary>
    /// Starts at -1 and goes up by one on each MyShowSpetialOfferTut call that runs to the end.
    /// </summary>
    public int myNumStart = -1;
    /// <summary>
    /// Written to "moneyHistory" on the first save. Each read replaces it with the stored value.
    /// </summary>
    public string myMoneyHistory = "a";
    /// <summary>
    /// These hold copies of the record's "cheated", "cheateNumber" and "cheateLastTime" keys.
    /// MyReadCharacterData loads them only when all three keys exist.
    /// </summary>
    bool myCheated;
    public int myCheatNumber;
    double myCheatLastTime;
    /// <summary>
    /// Hours left on a cheat lock as a whole-number string, or "a" when the lock has no end.
    /// </summary>
    public string myCheatTimeToUnlock = "24";
    /// <summary>
    /// Tells which call raised the error panel: 1 for register or the first write, 2 for login, 3
    /// for MyUpdateData.
    /// </summary>
    public int myErrorConnectSituation;

    [HideInInspector]
    public bool myPlayOnlineGame, myPlayWithBot;
    public GUIStyle myGS;
    public bool mySawSpetialOffer;

    void Awake()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // This runs before the duplicate check, so it runs on every copy, including one about to
        // be destroyed.
        mySO.MySetSingleton();
        if (myThis == null)
        {
            myThis = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            if (myThis != this)
            {
                Destroy(gameObject);
                // The return keeps a destroyed duplicate from touching the UI or replacing the
                // record.
                return;
            }
        }

        myCharacterBO = new BacktoryObject("GamerProperties");
        // The connect panel stays up and the character camera stays hidden until a read or a write
        // succeeds.
        UiManager.myThis.myCharCam.SetActive(false);
        UiManager.myThis.myConnectPanel.SetActive(true);
        if (Debug.isDebugBuild && myResetSave)
        {
            PlayerPrefs.DeleteAll();
        }
    }

	void Start ()
    {
        // Routes every collected item to MyPhone_Callect for the life of this object.
        Phone.OnCollected += MyPhone_Callect;
        // Login starts here rather than in Awake, so it runs after any PlayerPrefs wipe that Awake
        // performs.
        MyCreateOrLogin();

        if (!mySawSpetialOffer && PlayerPrefs.HasKey("SpetialOfferTutorial"))
        {
            if (MySlotMathiManager.myThis == null)
                return;
            if(MySlotMathiManager.myThis.MyGetTime() - double.Parse(PlayerPrefs.GetString("SpetialOfferTutorial")) < 173000)
            {
            }
        }
        else
        {
        }
    }

    void MyUnloadStartScene()
    {
        SceneManager.UnloadSceneAsync("Start");
    }

    /// <summary>
    /// Applies a collected item by category. -1 adds myItem coins and -4 adds myItem almas, each
    /// with an amount animation; 31 and 32 mark characters 7 and 19 bought; 33 restarts login; 34
    /// unlocks dialog 1. Any other category does nothing. For the charBuyed and dialogBuyed keys,
    /// the 0 passed to MySetUserData is ignored, because that method rebuilds the string from the
    /// arrays.
    /// </summary>
    public void MyPhone_Callect(int myCategory, int myItem)
    {
        switch (myCategory)
        {
            case -1:
                MYGamerProperties.myThis.myMoney += myItem;
                UiManager.myThis.myCoinAddAmount.MyShowAmountChange(myItem);
                // "money" is not a special key, so the new total is stored as it is and then
                // saved. For example, 200 coins plus a myItem of 50 saves 250.
                myThis.MySetUserData("money", MYGamerProperties.myThis.myMoney);
                myThis.MyUpdateData();
                UiManager.myThis.MyShowInfo();
                break;
            case -4:
                MYGamerProperties.myThis.myAlmas += myItem;
                myThis.MySetUserData("almas", MYGamerProperties.myThis.myAlmas);
                UiManager.myThis.myAlmasAddAmount.MyShowAmountChange(myItem);
                myThis.MyUpdateData();
                UiManager.myThis.MyShowInfo();
                break;
            case 31:
                MYCharacters.myThis.myCharsInfo[7].myBuyed = true;
                myThis.MySetUserData("charBuyed", 0);
                myThis.MyUpdateData();
                break;
            case 32:
                MYCharacters.myThis.myCharsInfo[19].myBuyed = true;
                myThis.MySetUserData("charBuyed", 0);
                myThis.MyUpdateData();
                break;
            case 33:
                MyStartCodeMobile();
                break;
            case 34:
                MYGamerProperties.myThis.myDialogBuyed[1] = 1;
                myThis.MySetUserData("dialogBuyed", 0);
                myThis.MyUpdateData();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Shows the menu when a UiManager exists, then reruns the login chain from the stored
    /// credentials.
    /// </summary>
    public void MyStartCodeMobile()
    {
        if (UiManager.myThis)
        {
            UiManager.myThis.MyShowMeno();

        }
        MyCreateOrLogin();
    }

    /// <summary>
    /// Restarts the music if it has stopped. It then may offer the rating prompt until the "Rated"
    /// key exists, and the special offer tutorial while mySawSpetialOffer is unset.
    /// </summary>
    public void MyStartMainMenoScene()
    {
        if (!UiManager.myThis.myMusicAudioSource.isPlaying)
        {
            UiManager.myThis.myMusicAudioSource.Play();
        }

        if (!PlayerPrefs.HasKey("Rated"))
        {
            MyShowAskMeno();
        }

        if (!mySawSpetialOffer)
        {
            MyShowSpetialOfferTut();
        }

    }

    /// <summary>
    /// Asks for a rating only after more than four games, so from the fifth game on, and never
    /// while any menu tutorial is open.
    /// </summary>
    void MyShowAskMeno()
    {
        if (MYGamerProperties.myThis.myNumberOfGame > 4)
        {
            if (MenoTutorialManager.myThis.myMainMenoTutorial.activeSelf)
            {
                return;
            }
            if (MenoTutorialManager.myThis.myShopMenoTutorial.activeSelf)
            {
                return;
            }
            if (MenoTutorialManager.myThis.myNamardihaMenoTutorial.activeSelf)
            {
                return;
            }
            if (MenoTutorialManager.myThis.myBuyToopTutorial.activeSelf)
            {
                return;
            }
            if (MenoTutorialManager.myThis.myBuyCharTutorial.activeSelf)
            {
                return;
            }
            if (MenoTutorialManager.myThis.myUpgradeCharTutorial.activeSelf)
            {
                return;
            }
            UiManager.myThis.MyShowAskForRate();
        }
    }

    /// <summary>
    /// Shows the special offer panel only after more than seven games, and only when no tutorial
    /// and no rating panel is open. The first time, it stores the current MyGetTime value as a
    /// string under "SpetialOfferTutorial". After that, it shows the panel only while the time
    /// since that stamp is under 173000 in MyGetTime's units.
    /// </summary>
    void MyShowSpetialOfferTut()
    {
        if (MYGamerProperties.myThis.myNumberOfGame > 7)
        {
            if (MenoTutorialManager.myThis.myMainMenoTutorial.activeSelf)
            {
                return;
            }
            if (MenoTutorialManager.myThis.myShopMenoTutorial.activeSelf)
            {
                return;
            }
            if (MenoTutorialManager.myThis.myNamardihaMenoTutorial.activeSelf)
            {
                return;
            }
            if (MenoTutorialManager.myThis.myBuyToopTutorial.activeSelf)
            {
                return;
            }
            if (MenoTutorialManager.myThis.myBuyCharTutorial.activeSelf)
            {
                return;
            }
            if (MenoTutorialManager.myThis.myUpgradeCharTutorial.activeSelf)
            {
                return;
            }
            if (UiManager.myThis.myAskToRatePanel.activeSelf)
            {
                return;
            }
            if (!PlayerPrefs.HasKey("SpetialOfferTutorial"))
            {

                PlayerPrefs.SetString("SpetialOfferTutorial", MySlotMathiManager.myThis.MyGetTime().ToString());
                UiManager.myThis.MyShowSpetialOfferTutPanel();
            }
            else
            {
                if (MySlotMathiManager.myThis == null)
                    return;
                if (MySlotMathiManager.myThis.MyGetTime() - double.Parse(PlayerPrefs.GetString("SpetialOfferTutorial")) < 173000)
                {
                    UiManager.myThis.MyShowSpetialOfferTutPanel();
                }
            }
        }

        if (myNumStart % 5 == 0)
        {
        }

        // Reached only when no early return above fired, so an open tutorial or rating panel
        // leaves the count unchanged.
        myNumStart++;
    }

    public void MyCreateOrLogin()
    {
        // A stored name means an account already exists on this phone. With no stored name, a new
        // guest is registered instead.
        if (PlayerPrefs.HasKey("MyLoginedName"))
        {
            myNewName = PlayerPrefs.GetString("MyLoginedName");
            // A guest made before each one had its own password still has the old shared one.
            MyLoginUser(myNewName, PlayerPrefs.GetString("MyLoginedPassword", "A123456b"));
        }
        else
        {
            // Random.Range with int arguments excludes the upper bound, so the number runs from 0
            // to 99999999 and is padded to eight digits. For example, 42 gives "Gst00000042".
            myNewName = "Gst" + UnityEngine.Random.Range(0, 100000000).ToString("00000000");
            MyCreateUser(myNewName);
        }
    }

    /// <summary>
    /// Logs in and, on success, either writes a first record or loads the existing one, depending
    /// on myFirstLogin.
    /// </summary>
    public void MyLoginUser(string myUserName, string myPassword = "A123456b")
    {
        BacktoryUser.LoginInBackground(myUserName, myPassword, (IBacktoryResponse loginResponse) =>
        {
            if (loginResponse.Successful)
            {
                myUser = BacktoryUser.CurrentUser;
                // MYCheckTitleData waits on this flag before it reads the constants.
                myLoggedIn = true;
                myConnectionLost = 0;
                if (myFirstLogin)
                {
                    myFirstLogin = false;
                    MYGamerProperties.myThis.myName = myUser.Username;
                    MySaveAllData();
                }
                else
                {
                    MyReadCharacterData();
                }

            }
            else
            {
                // A 401 means the stored name and password were rejected. A new guest replaces
                // that account, and its name and password overwrite the stored pair once
                // registered.
                if (loginResponse.Code == 401)
                {
                    myNewName = "Gst" + UnityEngine.Random.Range(0, 100000000).ToString("00000000");
                    MyCreateUser(myNewName);
                }
                else
                {
                    // Any other failure retries at once from the stored credentials. The panel
                    // shows only when the shared counter lands exactly on 3.
                    MyCreateOrLogin();

                    myConnectionLost++;
                    if (myConnectionLost == 3)
                    {
                        UiManager.myThis.myCharCam.SetActive(false);
                        UiManager.myThis.myConnectPanel.SetActive(true);
                        myErrorConnectSituation = 2;
                        UiManager.myThis.myErrorConnectingPanel.SetActive(true);
                    }
                }
            }
        });
    }

    /// <summary>
    /// Registers a guest and then logs it in. A null password gets a fresh random one.
    /// </summary>
    public void MyCreateUser(string myUserName, string myPassword = null)
    {
        // Each guest gets its own random password, kept on this phone with the name.
        myPassword = myPassword ?? System.Guid.NewGuid().ToString("N");
        myUser = new BacktoryUser()
        {
            Username = myUserName,
            Password = myPassword
        };

        myUser.RegisterInBackground((IBacktoryResponse<BacktoryUser> response) =>
        {
            if (response.Successful)
            {
                myUser = BacktoryUser.CurrentUser;
                myConnectionLost = 0;

                // The name and password are stored before the login, so MyCreateOrLogin can use
                // them next session even if this login fails.
                PlayerPrefs.SetString("MyLoginedName", myUserName);
                PlayerPrefs.SetString("MyLoginedPassword", myPassword);
                // A new account has no record yet, so this makes the login callback build one
                // instead of reading.
                myFirstLogin = true;
                MyLoginUser(myUserName, myPassword);
            }
            else
            {
                // A 409 means the name is taken, so another random name is tried with a new
                // password.
                if (response.Code == 409)
                {
                    myNewName = "Gst" + UnityEngine.Random.Range(0, 100000000).ToString("00000000");
                    MyCreateUser(myNewName);
                }
                else
                {
                    // Other failures restart from MyCreateOrLogin. While no name is stored, that
                    // registers yet another random guest.
                    MyCreateOrLogin();

                    myConnectionLost++;
                    if (myConnectionLost == 3)
                    {
                        UiManager.myThis.myCharCam.SetActive(false);
                        UiManager.myThis.myConnectPanel.SetActive(true);
                        myErrorConnectSituation = 1;
                        UiManager.myThis.myErrorConnectingPanel.SetActive(true);
                    }
                }
            }
        });
    }

    /// <summary>
    /// The fields are set on the local user object before the request, so they stay changed even if
    /// the update fails. The response is not acted on.
    /// </summary>
    public void MyUpdateUser(string myUserName, string myFirstName, string myLastName, string myEmail, string myPassword)
    {
        myUser.FirstName = myFirstName;
        myUser.LastName = myLastName;
        myUser.Username = myUserName;
        myUser.Email = myEmail;
        myUser.Password = myPassword;

        myUser.UpdateUserInBackground((IBacktoryResponse<BacktoryUser> updatedUserResponse) =>
        {
            if (updatedUserResponse.Successful)
            {
            }
            else
            {
            }
        });
    }

    public void MyUpdatePassword(string myOldPassword, string myNewPassword)
    {
        // The response is checked, but no branch does anything with it.
        myUser.ChangePasswordInBackground(myOldPassword, myNewPassword, (IBacktoryResponse changePassResponse) =>
        {
            if (changePassResponse.Successful)
            {
            }
            else
            {
                if (changePassResponse.Code == 403)
                {
                }
                else
                {
                }
            }
        });

    }

    /// <summary>
    /// Only asks the service to log out. myLoggedIn, myUser and the stored name and password stay
    /// as they are.
    /// </summary>
    public void MyLogOutUser()
    {
        BacktoryUser.LogoutInBackground();
    }

    /// <summary>
    /// Builds a brand-new record from the current MYGamerProperties values and sends it with
    /// MyWriteData. Per-character stats are reset to each character's first values from
    /// MYCharacters. Only character 0 stays bought, dialogs start as "1:0:", and all timers plus
    /// moneyGain start at zero.
    /// </summary>
    public void MySaveAllData()
    {
        // create the character object
        myCharacterBO = new BacktoryObject("GamerProperties");

        if (!UiManager.myThis.myMusicAudioSource.isPlaying)
        {
            UiManager.myThis.myMusicAudioSource.Play();
        }

        // A null name is filled with the guest name through MySetUserData and saved at once.
        if (MYGamerProperties.myThis.myName != null)
        {
            myCharacterBO["name"] = MYGamerProperties.myThis.myName;
        }
        else
        {
           
            MySetUserData("name",myNewName);
            myThis.MyUpdateData();
        }
        myCharacterBO["team"] = MYGamerProperties.myThis.myTeam;
        myCharacterBO["level"] = MYGamerProperties.myThis.myLevel;
        myCharacterBO["xp"] = MYGamerProperties.myThis.myXp;
        myCharacterBO["cap"] = MYGamerProperties.myThis.myCap;
        myCharacterBO["money"] = MYGamerProperties.myThis.myMoney;
        myCharacterBO["almas"] = MYGamerProperties.myThis.myAlmas;
        myCharacterBO["moneyGain"] = 0;
        myCharacterBO["playerID"] = myUser.UserId;
        myCharacterBO["lastTimeSpining"] = 0;
        myCharacterBO["lastTimeTabligh"] = 0;
        myCharacterBO["tablighNum"] = 0;
        myCharacterBO["lastTimeFreeCoin"] = 0;
        myCharacterBO["myPowerUps0"] = MYGamerProperties.myThis.myPowerUps[0];
        myCharacterBO["myPowerUps1"] = MYGamerProperties.myThis.myPowerUps[1];
        myCharacterBO["myPowerUps2"] = MYGamerProperties.myThis.myPowerUps[2];
        myCharacterBO["moneyHistory"] = myMoneyHistory;
        myCharacterBO["numberOfLoggin"] = MYGamerProperties.myThis.myNumberOfLoggin;
        myCharacterBO["myNumberOfGame"] = MYGamerProperties.myThis.myNumberOfGame;
        myCharacterBO["myNumberOfWins"] = MYGamerProperties.myThis.myNumberOfWins;
       
        string myFirstGhodratString = string.Empty;
        // Arrays are stored as values that each end with a colon, so {3, 5} becomes "3:5:".
        // Readers split on the colon and ignore the empty tail. myCharsInfo must have at least as
        // many entries as the array being filled.
        for (int i = 0; i <= MYGamerProperties.myThis.myGhodrat.Length - 1; i++)
        {
            MYGamerProperties.myThis.myGhodrat[i] = MYCharacters.myThis.myCharsInfo[i].myFirstGhodrat;
            myFirstGhodratString += MYGamerProperties.myThis.myGhodrat[i].ToString();
            myFirstGhodratString += ":";
        }
        myCharacterBO["ghodrat"] = myFirstGhodratString;

        string myFirstSpeedString = string.Empty;
        for (int i = 0; i <= MYGamerProperties.myThis.mySpeed.Length - 1; i++)
        {
            MYGamerProperties.myThis.mySpeed[i] = MYCharacters.myThis.myCharsInfo[i].myFirstSorat;
            myFirstSpeedString += MYGamerProperties.myThis.mySpeed[i].ToString();
            myFirstSpeedString += ":";
        }
        myCharacterBO["speed"] = myFirstSpeedString;

        string myFirstdeghatString = string.Empty;
        for (int i = 0; i <= MYGamerProperties.myThis.myDeghat.Length - 1; i++)
        {
            MYGamerProperties.myThis.myDeghat[i] = MYCharacters.myThis.myCharsInfo[i].myFirstDeghat;
            myFirstdeghatString += MYGamerProperties.myThis.myDeghat[i].ToString();
            myFirstdeghatString += ":";
        }
        myCharacterBO["deghat"] = myFirstdeghatString;
        myCharacterBO["char"] = MYGamerProperties.myThis.myChar;
        myCharacterBO["toop"] = MYGamerProperties.myThis.myToop;
        myCharacterBO["dialogBaste"] = MYGamerProperties.myThis.myDialogBaste;
        myCharacterBO["dialogBuyed"] = "1:0:";
        string myToopsTedadString = string.Empty;
        for (int i = 0; i <= MYGamerProperties.myThis.myToopsTedad.Length - 1; i++)
        {
            myToopsTedadString += MYGamerProperties.myThis.myToopsTedad[i].ToString();
            myToopsTedadString += ":";
        }
        myCharacterBO["toopsTedad"] = myToopsTedadString;
        // Index 0 is written as bought. Every other character is cleared, both in this string and
        // in MYCharacters.
        string myCharBuyedString = "true:";
        for (int i = 1; i <= MYCharacters.myThis.myCharsInfo.Length - 1; i++)
        {
            MYCharacters.myThis.myCharsInfo[i].myBuyed = false;
            myCharBuyedString += "false:";
        }
        myCharacterBO["charBuyed"] = myCharBuyedString;
        myCharacterBO["token"] = myTokenCoffeBazar;
        myCharacterBO["soundSetting"] = MYGamerProperties.myThis.mySoundSetting;
        myCharacterBO["dialogSetting"] = MYGamerProperties.myThis.myDialogSetting;
        myCharacterBO["musicSetting"] = MYGamerProperties.myThis.myMusicSetting;
        myCharacterBO["vibrateSetting"] = MYGamerProperties.myThis.myVibrateSetting;


        MyWriteData();
        
    }

    /// <summary>
    /// Saves myCharacterBO as a new record. On success, its ObjectId goes to PlayerPrefs for
    /// MyReadCharacterData, the UI leaves the connect screen, and the follow-up reads start.
    /// </summary>
    public void MyWriteData()
    {
        myCharacterBO.SaveInBackground((IBacktoryResponse response) =>
        {
            if (response.Successful)
            {
                mySavedCharacterID = myCharacterBO.ObjectId;
                PlayerPrefs.SetString("mySavedCharacterID", mySavedCharacterID);
                ShopManager.myThis.myShowChar.MyShowCharacter();
                UiManager.myThis.MyShowPickMeno();
                UiManager.myThis.myConnectPanel.SetActive(false);
                myConnectionLost = 0;
                UiManager.myThis.MyShowInfo();
                myFirstRWDataComplete = true;
                MYCheckTitleData();
                MyReadWin();
                MyGetFakeList();
            }
            else
            {
                // Each failure retries at once. The fifth consecutive failure shows the error
                // panel and deletes all PlayerPrefs, including the stored guest name and password,
                // so the next login chain registers a new guest.
                myConnectionLost++;
                if (myConnectionLost == 5)
                {
                    UiManager.myThis.myCharCam.SetActive(false);
                    UiManager.myThis.myConnectPanel.SetActive(true);
                    myErrorConnectSituation = 1;
                    UiManager.myThis.myErrorConnectingPanel.SetActive(true);
                    PlayerPrefs.DeleteAll();
                }
                else
                {
                    MyWriteData();
                }
            }
        });
    }

    /// <summary>
    /// Stages a change on myCharacterBO without saving it; MyUpdateData sends it later. For
    /// "ghodrat", "speed", "deghat", "toopsTedad", "charBuyed" and "dialogBuyed", myValue is
    /// ignored and the whole string is rebuilt from the current arrays.
    /// </summary>
    public void MySetUserData(string myKeyName, object myValue)
    {
        if (myKeyName == "ghodrat")
        {
            string myString = string.Empty;
            for (int i = 0; i <= MYGamerProperties.myThis.myGhodrat.Length - 1; i++)
            {
                myString += MYGamerProperties.myThis.myGhodrat[i].ToString();
                myString += ":";
            }
            myCharacterBO["ghodrat"] = myString;
            return;
        }
        if (myKeyName == "speed")
        {
            string myString = string.Empty;
            for (int i = 0; i <= MYGamerProperties.myThis.mySpeed.Length - 1; i++)
            {
                myString += MYGamerProperties.myThis.mySpeed[i].ToString();
                myString += ":";
            }
            myCharacterBO["speed"] = myString;
            return;
        }
        if (myKeyName == "deghat")
        {
            string myString = string.Empty;
            for (int i = 0; i <= MYGamerProperties.myThis.myDeghat.Length - 1; i++)
            {
                myString += MYGamerProperties.myThis.myDeghat[i].ToString();
                myString += ":";
            }
            myCharacterBO["deghat"] = myString;
            return;
        }
        if (myKeyName == "toopsTedad")
        {
            string myString = string.Empty;
            for (int i = 0; i <= MYGamerProperties.myThis.myToopsTedad.Length - 1; i++)
            {
                myString += MYGamerProperties.myThis.myToopsTedad[i].ToString();
                myString += ":";
            }
            myCharacterBO["toopsTedad"] = myString;
            return;
        }
        if (myKeyName == "charBuyed")
        {
            string myString = "true:";
            for (int i = 1; i <= MYCharacters.myThis.myCharsInfo.Length - 1; i++)
            { 
                // Joining a bool to a string writes "True" or "False". bool.Parse in
                // MyReadCharacterData accepts either case.
                myString += MYCharacters.myThis.myCharsInfo[i].myBuyed;
                myString += ":";
            }
            myCharacterBO["charBuyed"] = myString;
            return;
        }
        if (myKeyName == "dialogBuyed")
        {
            // Only the first two dialog entries are stored, so {1, 1} gives "1:1:".
            string myString = MYGamerProperties.myThis.myDialogBuyed[0].ToString() + ":" + MYGamerProperties.myThis.myDialogBuyed[1].ToString() + ":";
            myCharacterBO["dialogBuyed"] = myString;
            return;
        }
        if (myKeyName == "moneyGain")
        {
            // Uses the service's increment, so the amount is added to the stored value. myValue
            // must be a boxed int, because unboxing any other numeric type with this cast throws.
            myCharacterBO.Increment("moneyGain", (int)myValue);
            return;
        }
        // Any other key is set as given, including keys the record does not have yet.
        myCharacterBO[myKeyName] = myValue;
    }

    /// <summary>
    /// Saves only when the record has unsaved changes. Each failure retries at once until the
    /// shared counter reaches exactly 6, which shows the error panel with code 3.
    /// </summary>
    public void MyUpdateData()
    {
        if (!myCharacterBO.IsDirty)
        {
            return;
        }
        myCharacterBO.SaveInBackground((IBacktoryResponse response) =>
        {
            if (response.Successful)
            {
                if (UiManager.myThis.myConnectPanel)
                {
                    UiManager.myThis.myConnectPanel.SetActive(false);
                }
                myConnectionLost = 0;
            }
            else
            {
                myConnectionLost++;
                if (myConnectionLost == 6)
                {
                    if(UiManager.myThis != null)
                    {
                        UiManager.myThis.myCharCam.SetActive(false);
                        UiManager.myThis.myConnectPanel.SetActive(true);
                        myErrorConnectSituation = 3;
                        UiManager.myThis.myErrorConnectingPanel.SetActive(true);
                    }

                }
                else
                {
                    MyUpdateData();
                }
            }
        });
    }

    /// <summary>
    /// Fetches the player's record and copies each field into MYGamerProperties and MYCharacters.
    /// It uses the ID stored in PlayerPrefs, or this session's write when none is stored. Numbers
    /// go through ToString and then Parse, so a value stored as a number or as a string reads the
    /// same. It then applies any cheat lock, starts the follow-up reads and counts the login.
    /// </summary>
    public void MyReadCharacterData()
    {
        BacktoryQuery query = new BacktoryQuery("GamerProperties");

        if (PlayerPrefs.HasKey("mySavedCharacterID"))
        {
            mySavedCharacterID = PlayerPrefs.GetString("mySavedCharacterID");
        }
        query.GetInBackground(mySavedCharacterID, (IBacktoryResponse<BacktoryObject> response) =>
        {
            if (response.Successful)
            {
                myCharacterBO = response.Body;
                UiManager.myThis.myPSM.MyPlay(1, 1, 2);
                MYGamerProperties.myThis.myName = (string)myCharacterBO["name"];
                MYGamerProperties.myThis.myTeam = int.Parse(myCharacterBO["team"].ToString());
                MYGamerProperties.myThis.myLevel = int.Parse(myCharacterBO["level"].ToString());
                MYGamerProperties.myThis.myXp = int.Parse(myCharacterBO["xp"].ToString());
                MYGamerProperties.myThis.myCap = int.Parse(myCharacterBO["cap"].ToString());
                MYGamerProperties.myThis.myMoney = int.Parse(myCharacterBO["money"].ToString());
                MYGamerProperties.myThis.myAlmas = int.Parse(myCharacterBO["almas"].ToString());
                MYGamerProperties.myThis.myLastTimeSpining = double.Parse(myCharacterBO["lastTimeSpining"].ToString());
                MYGamerProperties.myThis.myLastTimeTabligh = double.Parse(myCharacterBO["lastTimeTabligh"].ToString());
                MYGamerProperties.myThis.myTablighNum = int.Parse(myCharacterBO["tablighNum"].ToString());
                MYGamerProperties.myThis.myLastTimeFreeCoin = double.Parse(myCharacterBO["lastTimeFreeCoin"].ToString());
                MYGamerProperties.myThis.myPowerUps[0] = int.Parse(myCharacterBO["myPowerUps0"].ToString());
                MYGamerProperties.myThis.myPowerUps[1] = int.Parse(myCharacterBO["myPowerUps1"].ToString());
                MYGamerProperties.myThis.myPowerUps[2] = int.Parse(myCharacterBO["myPowerUps2"].ToString());
                myMoneyHistory = (string)myCharacterBO["moneyHistory"];
                // Records saved before this key existed read as zero.
                if (myCharacterBO.ContainsKey("numberOfLoggin"))
                {
                    MYGamerProperties.myThis.myNumberOfLoggin = myCharacterBO.Get<int>("numberOfLoggin");
                }
                else
                {
                    MYGamerProperties.myThis.myNumberOfLoggin = 0;
                }
               
                MYGamerProperties.myThis.myNumberOfGame = int.Parse(myCharacterBO["myNumberOfGame"].ToString());
                MYGamerProperties.myThis.myNumberOfWins = int.Parse(myCharacterBO["myNumberOfWins"].ToString());
                MYGamerProperties.myThis.myChar = int.Parse(myCharacterBO["char"].ToString());
                MYGamerProperties.myThis.myToop = int.Parse(myCharacterBO["toop"].ToString());
                MYGamerProperties.myThis.myDialogBaste = int.Parse(myCharacterBO["dialogBaste"].ToString());
                myTokenCoffeBazar = (string)myCharacterBO["token"];
                MYGamerProperties.myThis.mySoundSetting = myCharacterBO.Get<float>("soundSetting");
                MYGamerProperties.myThis.myDialogSetting = myCharacterBO.Get<float>("dialogSetting");
                MYGamerProperties.myThis.myMusicSetting = myCharacterBO.Get<float>("musicSetting");
                MYGamerProperties.myThis.myVibrateSetting = myCharacterBO.Get<float>("vibrateSetting");
                // Records with no graphics key default to normal graphics.
                if (!myCharacterBO.ContainsKey("lowGraphicSetting"))
                {
                    MYGamerProperties.myThis.myLowGraphic = false;
                }
                else
                {
                    MYGamerProperties.myThis.myLowGraphic = myCharacterBO.Get<bool>("lowGraphicSetting");
                }

                // For example, "1:0:" splits into "1", "0" and "", which sets dialogs {1, 0}.
                string[] myTempString = myCharacterBO["dialogBuyed"].ToString().Split(':');
                MYGamerProperties.myThis.myDialogBuyed[0] = int.Parse(myTempString[0]);
                MYGamerProperties.myThis.myDialogBuyed[1] = int.Parse(myTempString[1]);

                myTempString = myCharacterBO["ghodrat"].ToString().Split(':');
                for (int i = 0; i <= MYGamerProperties.myThis.myGhodrat.Length - 1; i++)
                {
                    MYGamerProperties.myThis.myGhodrat[i] = int.Parse(myTempString[i]);
                }
                myTempString = myCharacterBO["speed"].ToString().Split(':');
                for (int i = 0; i <= MYGamerProperties.myThis.mySpeed.Length - 1; i++)
                {
                    MYGamerProperties.myThis.mySpeed[i] = int.Parse(myTempString[i]);
                }
                myTempString = myCharacterBO["deghat"].ToString().Split(':');
                for (int i = 0; i <= MYGamerProperties.myThis.myDeghat.Length - 1; i++)
                {
                    MYGamerProperties.myThis.myDeghat[i] = int.Parse(myTempString[i]);
                }

                myTempString = myCharacterBO["toopsTedad"].ToString().Split(':');
                for (int i = 0; i <= MYGamerProperties.myThis.myToopsTedad.Length - 1; i++)
                {
                    MYGamerProperties.myThis.myToopsTedad[i] = int.Parse(myTempString[i]);
                }

                myTempString = myCharacterBO["charBuyed"].ToString().Split(':');
                // Reads one entry per character, so the stored string needs at least as many
                // entries as myCharsInfo; fewer throws.
                for (int i = 0; i < MYCharacters.myThis.myCharsInfo.Length; i++)
                {
                    MYCharacters.myThis.myCharsInfo[i].myBuyed = bool.Parse(myTempString[i]);
                }

                // When cheat keys are missing, they are added one per read in this order. The lock
                // is checked only once all three keys exist, and any key added here is saved with
                // the next MyUpdateData.
                if (!myCharacterBO.ContainsKey("cheated"))
                {
                    myCharacterBO["cheated"] = false;
                }
                else
                {
                    if (!myCharacterBO.ContainsKey("cheateNumber"))
                    {
                        myCharacterBO["cheateNumber"] = 0;
                    }
                    else
                    {
                        if (!myCharacterBO.ContainsKey("cheateLastTime"))
                        {
                            myCharacterBO["cheateLastTime"] = 0;
                        }
                        else
                        {
                            myCheated = myCharacterBO.Get<bool>("cheated");
                            myCheatNumber = myCharacterBO.Get<int>("cheateNumber");
                            myCheatLastTime = myCharacterBO.Get<long>("cheateLastTime");
                            // The lock length depends on the count: up to 2 locks for 24 hours, 3
                            // or 4 for 48 hours, and 5 or more has no end and sets "a". The
                            // thresholds and the divide by 3600 treat the time difference as
                            // seconds. For example, a difference of 36000 gives 24 - 10 = 14,
                            // shown as "14". An expired lock clears "cheated" on the record.
                            if (myCheated)
                            {
                                if (myCheatNumber <= 2)
                                {
                                    double myTimeDiff = MySlotMathiManager.myThis.MyGetTime() - myCheatLastTime;
                                    if (myTimeDiff < 86400)
                                    {
                                        myCheatTimeToUnlock = (24 - myTimeDiff / 3600).ToString("N0");
                                        // Loads the "Cheated" scene by name after two seconds.
                                        Invoke("MyLoadCheatScene", 2f);
                                    }
                                    else
                                    {
                                        myCharacterBO["cheated"] = false;
                                    }
                                }
                                else
                                {
                                    if (myCheatNumber <= 4)
                                    {
                                        double myTimeDiff = MySlotMathiManager.myThis.MyGetTime() - myCheatLastTime;
                                        if (myTimeDiff < 172800)
                                        {
                                            myCheatTimeToUnlock = (48 - myTimeDiff / 3600).ToString("N0");
                                            Invoke("MyLoadCheatScene", 2f);
                                        }
                                        else
                                        {
                                            myCharacterBO["cheated"] = false;
                                        }
                                    }
                                    else
                                    {
                                        myCheatTimeToUnlock = "a";
                                        Invoke("MyLoadCheatScene", 2f);
                                    }

                                }
                            }
                        }
                    }
                }
                // These follow-up steps mirror the success path of MyWriteData, so both login
                // routes end in the same state.
                ShopManager.myThis.myShowChar.MyShowCharacter();
                myFirstRWDataComplete = true;
                MYCheckTitleData();
                MyReadWin();
                if (!UiManager.myThis.myMusicAudioSource.isPlaying)
                {
                    UiManager.myThis.myMusicAudioSource.Play();
                }
                if(UiManager.myThis.myCustomizePanel.activeSelf)
                {
                    UiManager.myThis.myCharCam.SetActive(true);
                }
                UiManager.myThis.myConnectPanel.SetActive(false);
                myConnectionLost = 0;
                UiManager.myThis.MyShowInfo();
                MyGetFakeList();

                // After two seconds, adds one to the login count locally. The new count goes to
                // the server with the next MyUpdateData.
                Invoke("MyUpdateNumberOfLoggins", 2);
            }
            else
            {
                // Retries at once until the shared counter reaches exactly 6. That case shows the
                // connect panel without setting myErrorConnectSituation.
                myConnectionLost++;
                if (myConnectionLost == 6)
                {
                    if (UiManager.myThis != null)
                    {
                        UiManager.myThis.myCharCam.SetActive(false);
                        UiManager.myThis.myConnectPanel.SetActive(true);
                    }

                }
                else
                {
                    MyReadCharacterData();
                }
            }
        });
    }

    void MyLoadCheatScene()
    {
        SceneManager.LoadScene("Cheated");
    }

    /// <summary>
    /// The service adds one to the count when myCharacterBO is next saved.
    /// </summary>
    public void MyIncreaseCheatNumber()
    {
        myCharacterBO.Increment("cheateNumber");
    }

    /// <summary>
    /// Runs only through Invoke by name, so renaming it breaks the delayed call.
    /// </summary>
    void MyUpdateNumberOfLoggins()
    {
        MYGamerProperties.myThis.myNumberOfLoggin++;
        myCharacterBO["numberOfLoggin"] = MYGamerProperties.myThis.myNumberOfLoggin;
    }

    /// <summary>
    /// Checks once a second until myLoggedIn is set, then reads the constants.
    /// </summary>
    public void MYCheckTitleData()
    {
        if (myLoggedIn)
        {
            MyReadGameData();
        }
        else
        {
            Invoke("MYCheckTitleData", 1);
        }
    }

    /// <summary>
    /// Reads the fixed constants record and applies the version check, the online and bot flags,
    /// and the shop offers. Each failure retries after a second, with no limit and no use of the
    /// shared counter.
    /// </summary>
    public void MyReadGameData()
    {
        BacktoryQuery query = new BacktoryQuery("GameConstants");

        query.GetInBackground("595cad653a42bc0001ece25f", (IBacktoryResponse<BacktoryObject> response) =>
        {
            if (response.Successful)
            {
                myGameBO = response.Body;
                if (Application.version != null)
                {
                    // Only the second dot-separated part is compared. For example, app "1.7.3"
                    // against "1.9.0" compares 7 with 9 and shows the new-version panel.
                    if (int.Parse(Application.version.Split('.')[1]) < int.Parse(myGameBO.Get<string>("lastVersion").Split('.')[1]))
                    {
                        UiManager.myThis.myNewVersionExistPanel.SetActive(true);
                    }
                }

                myPlayOnlineGame = myGameBO.Get<bool>("isOnline");
                myPlayWithBot = myGameBO.Get<bool>("haveBot");

                // An offer name of "q" turns that offer off. For the coin offers, both the coin
                // and the almas panel get the same values.
                if (myGameBO.Get<string>("pishnahadeVizheName") != "q")
                {
                    MYCoinPanelManager.myThis.mySpetialOffer.MySetVariables(myGameBO.Get<string>("pishnahadeVizheName"), int.Parse(myGameBO["pishnahadeVizheGheymat"].ToString()), int.Parse(myGameBO["pishnahadeVizhePhoto1"].ToString()), int.Parse(myGameBO["pishnahadeVizhePhoto2"].ToString()), int.Parse(myGameBO["pishnahadeVizhePhoto3"].ToString()));
                }
                else
                {
                    MYCoinPanelManager.myThis.mySpetialOffer.MyDisableOffer();
                }

                if (myGameBO.Get<string>("pishnahadeCoin1Name") != "q")
                {
                    MYCoinPanelManager.myThis.myCoin1Offer.MySetVariables((string)myGameBO["pishnahadeCoin1Name"], int.Parse(myGameBO["pishnahadeCoin1Gheymat"].ToString()), int.Parse(myGameBO["pishnahadeCoin1Photo1"].ToString()), int.Parse(myGameBO["pishnahadeCoin1Photo2"].ToString()), 1);
                    MYCoinPanelManager.myThis.myAlmas1Offer.MySetVariables((string)myGameBO["pishnahadeCoin1Name"], int.Parse(myGameBO["pishnahadeCoin1Gheymat"].ToString()), int.Parse(myGameBO["pishnahadeCoin1Photo1"].ToString()), int.Parse(myGameBO["pishnahadeCoin1Photo2"].ToString()), 1);
                }
                else
                {
                    MYCoinPanelManager.myThis.myCoin1Offer.MyDisableOffer();
                    MYCoinPanelManager.myThis.myAlmas1Offer.MyDisableOffer();
                }

                if (myGameBO.Get<string>("pishnahadeCoin2Name") != "q")
                {
                    MYCoinPanelManager.myThis.myCoin2Offer.MySetVariables(myGameBO.Get<string>("pishnahadeCoin2Name"), myGameBO.Get<int>("pishnahadeCoin2Gheymat"), myGameBO.Get<int>("pishnahadeCoin2Photo1"), myGameBO.Get<int>("pishnahadeCoin2Photo2"), 1);
                    MYCoinPanelManager.myThis.myAlmas2Offer.MySetVariables(myGameBO.Get<string>("pishnahadeCoin2Name"), myGameBO.Get<int>("pishnahadeCoin2Gheymat"), myGameBO.Get<int>("pishnahadeCoin2Photo1"), myGameBO.Get<int>("pishnahadeCoin2Photo2"), 1);
                }
                else
                {
                    MYCoinPanelManager.myThis.myCoin2Offer.MyDisableOffer();
                    MYCoinPanelManager.myThis.myAlmas2Offer.MyDisableOffer();
                }

                if (myGameBO.Get<string>("pishnahadeCoin3Name") != "q")
                {
                    MYCoinPanelManager.myThis.myCoin3Offer.MySetVariables((string)myGameBO["pishnahadeCoin3Name"], myGameBO.Get<int>("pishnahadeCoin3Gheymat"), myGameBO.Get<int>("pishnahadeCoin3Photo1"), myGameBO.Get<int>("pishnahadeCoin3Photo2"), 1);
                    MYCoinPanelManager.myThis.myAlmas3Offer.MySetVariables((string)myGameBO["pishnahadeCoin3Name"], myGameBO.Get<int>("pishnahadeCoin3Gheymat"), myGameBO.Get<int>("pishnahadeCoin3Photo1"), myGameBO.Get<int>("pishnahadeCoin3Photo2"), 1);
                }
                else
                {
                    MYCoinPanelManager.myThis.myCoin3Offer.MyDisableOffer();
                    MYCoinPanelManager.myThis.myAlmas3Offer.MyDisableOffer();
                }

                myTitleDataLoaded = true;
            }
            else
            {
                Invoke("MyReadGameData", 1);
            }
        });
    }

    /// <summary>
    /// Reads the fixed team score record and retries every second until it succeeds.
    /// </summary>
    public void MyReadWin()
    {
        BacktoryQuery query = new BacktoryQuery("TeamScore");

        query.GetInBackground("5969e9ea3a430d00011c0a23", (IBacktoryResponse<BacktoryObject> response) =>
        {
            if (response.Successful)
            {
                myWinBO = response.Body;
            }
            else
            {
                Invoke("MyReadWin", 1);
            }
        });
    }

    /// <summary>
    /// Adds a win to "red" for team 1 or to "blue" for team 2. Any other team returns without
    /// saving.
    /// </summary>
    public void MyAddWin()
    {
        if (MYGamerProperties.myThis.myTeam == 1)
        {
            myWinBO.Increment("red");
        }
        else
        {
            if (MYGamerProperties.myThis.myTeam == 2)
            {
                myWinBO.Increment("blue");
            }
            else
            {
                return;
            }
        }
        myWinBO.SaveInBackground((IBacktoryResponse response) =>
        {
            if (response.Successful)
            {
                if (UiManager.myThis.myConnectPanel)
                {
                    UiManager.myThis.myConnectPanel.SetActive(false);
                }
                myConnectionLost = 0;
            }
            else
            {
                myConnectionLost++;
                // Retries stop when the shared counter reaches exactly 6, which shows the connect
                // panel.
                if (myConnectionLost == 6)
                {
                    if (UiManager.myThis != null)
                    {
                        UiManager.myThis.myCharCam.SetActive(false);
                        UiManager.myThis.myConnectPanel.SetActive(true);
                    }

                }
                else
                {
                    // The failed save keeps its increment, so the one the retry adds is taken back.
                    myWinBO.Increment(MYGamerProperties.myThis.myTeam == 1 ? "red" : "blue", -1);
                    MyAddWin();
                }
            }
        });
    }

    /// <summary>
    /// Adds one game to the team score record and retries on failure like MyAddWin. The failed
    /// increment is undone before each retry.
    /// </summary>
    public void MyAddGameNumber()
    {
        myWinBO.Increment("gameNumber");
        myWinBO.SaveInBackground((IBacktoryResponse response) =>
        {
            if (response.Successful)
            {
                if (UiManager.myThis.myConnectPanel)
                {
                    UiManager.myThis.myConnectPanel.SetActive(false);
                }
                myConnectionLost = 0;
            }
            else
            {
                myConnectionLost++;
                if (myConnectionLost == 6)
                {
                    if (UiManager.myThis != null)
                    {
                        UiManager.myThis.myCharCam.SetActive(false);
                        UiManager.myThis.myConnectPanel.SetActive(true);
                    }

                }
                else
                {
                    myWinBO.Increment("gameNumber", -1);
                    MyAddGameNumber();
                }
            }
        });
    }

    /// <summary>
    /// Adds one to the counter named myName on the team score record and retries on failure. The
    /// failed increment is undone before each retry.
    /// </summary>
    public void MyAddBuyNumber(string myName)
    {
        myWinBO.Increment(myName);
        myWinBO.SaveInBackground((IBacktoryResponse response) =>
        {
            if (response.Successful)
            {
                if (UiManager.myThis.myConnectPanel)
                {
                    UiManager.myThis.myConnectPanel.SetActive(false);
                }
                myConnectionLost = 0;
            }
            else
            {
                myConnectionLost++;
                if (myConnectionLost == 6)
                {
                    if (UiManager.myThis != null)
                    {
                        UiManager.myThis.myCharCam.SetActive(false);
                        UiManager.myThis.myConnectPanel.SetActive(true);
                    }

                }
                else
                {
                    myWinBO.Increment(myName, -1);
                    MyAddBuyNumber(myName);
                }
            }
        });
    }

    /// <summary>
    /// Collects up to 20 of the most recently updated records whose level is strictly within 10 of
    /// the player's. For example, level 15 matches levels 6 to 24. The player's own record is left
    /// out.
    /// </summary>
    public void MyGetFakeList()
    {
        BacktoryQuery query = new BacktoryQuery("GamerProperties");
        query = query.WhereGreaterThan("level", MYGamerProperties.myThis.myLevel - 10);
        query = query.WhereLessThan("level", MYGamerProperties.myThis.myLevel + 10);
        query = query.OrderByDescending("updatedAt");
        query = query.Limit(20);

        query.FindInBackground((IBacktoryResponse<System.Collections.Generic.IList<BacktoryObject>> response) =>
        {
            if (response.Successful)
            {
                System.Collections.Generic.IList<BacktoryObject> records = response.Body;
                // The list is cleared only on success, so a failed query keeps the previous IDs.
                myListOfFakeUsers.Clear();
                foreach (BacktoryObject tempRecord in records)
                {
                    if (tempRecord.ObjectId != mySavedCharacterID)
                    {
                        myListOfFakeUsers.Add(tempRecord.ObjectId);
                    }
                }
            }
            else
            {

            }
        });
    }

    /// <summary>
    /// Picks a random opponent record to load. It does nothing while the list is empty.
    /// </summary>
    public void MyGetFake(int myFirstChar)
    {
        if (myListOfFakeUsers.Count > 0)
        {
            int myRndNum = UnityEngine.Random.Range(0, myListOfFakeUsers.Count);
            myIdOfOfflineOpponnent = myListOfFakeUsers[myRndNum];

            MyReadFakeData(myFirstChar);
        }
    }

    /// <summary>
    /// Loads an opponent's stats into MYGamerPropertiesOff. The character is chosen at random, and
    /// its stats come from that character's first values rather than from the opponent's record.
    /// </summary>
    public void MyReadFakeData(int myZamin)
    {
        BacktoryQuery query = new BacktoryQuery("GamerProperties");
        query.GetInBackground(myIdOfOfflineOpponnent, (IBacktoryResponse<BacktoryObject> response) =>
        {
            if (response.Successful)
            {
                myFakeBO = response.Body;

                MYGamerPropertiesOff.myThis.myName = (string)myFakeBO["name"];
                MYGamerPropertiesOff.myThis.myTeam = int.Parse(myFakeBO["team"].ToString());
                MYGamerPropertiesOff.myThis.myLevel = int.Parse(myFakeBO["level"].ToString());
                MYGamerPropertiesOff.myThis.myXp = int.Parse(myFakeBO["xp"].ToString());
                MYGamerPropertiesOff.myThis.myCap = int.Parse(myFakeBO["cap"].ToString());
                MYGamerPropertiesOff.myThis.myMoney = int.Parse(myFakeBO["money"].ToString());
                MYGamerPropertiesOff.myThis.myNumberOfGame = int.Parse(myFakeBO["myNumberOfGame"].ToString());
                MYGamerPropertiesOff.myThis.myNumberOfWins = int.Parse(myFakeBO["myNumberOfWins"].ToString());
                // By default the character is 0 to 5, with a 2 in 10 chance of 6 to 21, since
                // upper bounds are excluded. myZamin 1 picks 0 to 11 with a 4 in 10 chance of 6 to
                // 21. myZamin 2 always picks 6 to 21. myCharsInfo therefore needs at least 22
                // entries.
                MYGamerPropertiesOff.myThis.myChar = UnityEngine.Random.Range(0, 6);

                int rnd = UnityEngine.Random.Range(0, 10);

                if (rnd < 2)
                {
                    MYGamerPropertiesOff.myThis.myChar = UnityEngine.Random.Range(6, 22);
                }

                if (myZamin == 1)
                {
                    MYGamerPropertiesOff.myThis.myChar = UnityEngine.Random.Range(0, 12);
                    int rnd2 = UnityEngine.Random.Range(0, 10);

                    if (rnd2 < 4)
                    {
                        MYGamerPropertiesOff.myThis.myChar = UnityEngine.Random.Range(6, 22);
                    }
                }
                else
                {
                    if (myZamin == 2)
                    {
                        MYGamerPropertiesOff.myThis.myChar = UnityEngine.Random.Range(6, 22);
                    }
                }

                MYGamerPropertiesOff.myThis.myToop = int.Parse(myFakeBO["toop"].ToString());
                MYGamerPropertiesOff.myThis.myDialogBaste = int.Parse(myFakeBO["dialogBaste"].ToString());

                MYGamerPropertiesOff.myThis.myGhodrat = MYCharacters.myThis.myCharsInfo[MYGamerPropertiesOff.myThis.myChar].myFirstGhodrat;
                MYGamerPropertiesOff.myThis.mySpeed = MYCharacters.myThis.myCharsInfo[MYGamerPropertiesOff.myThis.myChar].myFirstSorat;
                MYGamerPropertiesOff.myThis.myDeghat = MYCharacters.myThis.myCharsInfo[MYGamerPropertiesOff.myThis.myChar].myFirstDeghat;
                string[] myTempString = myFakeBO["toopsTedad"].ToString().Split(':');
                for (int i = 0; i <= MYGamerPropertiesOff.myThis.myToopsTedad.Length - 1; i++)
                {
                    MYGamerPropertiesOff.myThis.myToopsTedad[i] = int.Parse(myTempString[i]);
                }

                // Shares the counter with every other call, so a success here also resets it for
                // the others.
                myConnectionLost = 0;
            }
            else
            {
                // Retries at once until the shared counter reaches exactly 6.
                myConnectionLost++;
                if (myConnectionLost == 6)
                {
                    if (UiManager.myThis != null)
                    {
                        UiManager.myThis.myCharCam.SetActive(false);
                        UiManager.myThis.myConnectPanel.SetActive(true);
                    }

                }
                else
                {
                    MyReadFakeData(myZamin);
                }
            }
        });
    }
}
