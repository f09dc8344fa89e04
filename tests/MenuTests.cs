/*
 * Drives the main menu through UiManager's public methods, simulated Escape presses and pointer
 * clicks, then checks which panels are visible, what text is shown and what AccountTests.Saved
 * reports as stored. Each test begins with ToMenu. Run and RunUntil let game time pass, and the
 * timed behaviour depends on them: error popups that clear after about three seconds, the quick
 * double back-press that quits, and loads from the backend. Several tests finish by asserting that
 * EngineLoop.Exceptions stayed empty, so an exception caught by the engine still fails the test.
 */
using Backtory.Core.Public;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Read from the singleton on every use, so after the menu scene is reloaded it points at the
    /// new UiManager.
    /// </summary>
    static UiManager Ui => UiManager.myThis;

    /// <summary>
    /// Presses Escape, then lets the given time pass before returning. The default 0.1 s counts as
    /// a quick press in the quit sequence below, while 0.6 s does not.
    /// </summary>
    static void Back(float seconds = 0.1f)
    {
        Input.PressKey(KeyCode.Escape);
        Run(seconds);
    }

    [Fact]
    public void PickingATeamSavesItAndStartsTheTutorialMatch()
    {
        ToMenu();
        Ui.MyPickedTeam(2);
        Assert.False(Ui.myPickTeamPanel.activeSelf);
        Assert.True(MatchMakerUI.myThis.myWelcomeToTutPanel.activeSelf);
        // Team 2 must be both applied and stored; it is read back from the saved account as an
        // int.
        Assert.Equal(2, AccountTests.Saved().Get<int>("team"));
        // The tutorial match is the first of the lobby manager's scene names, and it is given up
        // to 40 seconds to load.
        RunUntil(() => EngineLoop.ActiveScene == MYNetworkLobbyManager.myThis.mySceneNames[0], 40);
        Assert.True(MYGamerProperties.myThis.myShowTutorial);
    }

    [Fact]
    public void TheMenuNavigatesAndTwoQuickBackPressesQuit()
    {
        ToMenu();
        // The shop hint is clicked away first so the main-menu hint can appear and be dismissed
        // before the navigation checks.
        Pointer.Click(Scenes.Find("TutShopMenoTutorial"));
        Ui.MyMainMenoShow();
        Pointer.Click(Scenes.Find("TutMainMenoTutorial"));
        Assert.True(Ui.myMainMenoPanel.activeSelf && Ui.myInMainMeno && !Ui.myPickTeamPanel.activeSelf);
        Ui.MyCustomizeMenoShow();
        Assert.True(Ui.myCustomizePanel.activeSelf && !Ui.myMenoPanel.activeSelf && !Ui.myMainMenoPanel.activeSelf);
        Ui.MyBackFromCustomize();
        Assert.True(Ui.myMainMenoPanel.activeSelf && !Ui.myCustomizePanel.activeSelf);
        Ui.MyMainChooseZamin();
        Assert.True(Ui.myChooseZaminPanel.activeSelf);
        // Escape from the ground chooser returns to the main menu without leaving it.
        Back();
        Assert.True(!Ui.myChooseZaminPanel.activeSelf && Ui.myInMainMeno);
        Ui.MyLocalMultiPlayerMenoShow();
        Assert.True(Ui.myLocalMultiPlayerPanel.activeSelf && !Ui.myMainMenoPanel.activeSelf);
        Ui.MyOnlineMultiPlayerMenoShow();
        Assert.True(Ui.myOnlineMultiPlayerPanel.activeSelf && !Ui.myLocalMultiPlayerPanel.activeSelf);
        // From the online panel, one Escape lands on the main menu.
        Back();
        Assert.True(Ui.myMainMenoPanel.activeSelf && !Ui.myOnlineMultiPlayerPanel.activeSelf);
        Ui.MyShowAboutPanel();
        Back();
        Assert.False(Ui.myAboutPanel.activeSelf);

        // At the top of the menu, Escape opens the exit prompt.
        Back();
        Assert.True(Ui.myAskToExitPanel.activeSelf);
        // Trace of the quit rule: the next press comes 0.6 s after this one, so it does not quit.
        // The press after that comes only 0.1 s later, and that one quits.
        Back(0.6f);
        Back();
        Assert.False(EngineLoop.QuitRequested);
        Back();
        Assert.True(EngineLoop.QuitRequested);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void TheInfoBarShowsTheProfile()
    {
        ToMenu();
        // Worked example: 300 XP lies between the thresholds 250 and 450, so the level reads 3 and
        // the slider spans 250 to 450 with its value at 300.
        MYGamerProperties.myThis.myXp = 300;
        MYGamerProperties.myThis.myTeam = 2;
        // Money is shown with a thousands separator, and the negative almas count is shown as 0.
        MYGamerProperties.myThis.myMoney = 12345;
        MYGamerProperties.myThis.myAlmas = -4;
        Ui.MyShowInfo();
        Assert.Equal("3", Ui.myLevelText.text);
        Assert.Equal((250, 450, 300), (Ui.myXpSlider.minValue, Ui.myXpSlider.maxValue, Ui.myXpSlider.value));
        Assert.Same(Ui.myMiniFlagImage[2], Ui.myTeamImage.sprite);
        Assert.Equal("12,345", Ui.myCoinText.text);
        Assert.Equal("0", Ui.myAlmasText.text);
        Assert.Equal(MYGamerProperties.myThis.myName, Ui.myNameText.text);

        // Past the last threshold, here by 500 XP, the level stops at the length of the threshold
        // table. The slider collapses to min = max = that last threshold.
        int last = MYCharacters.myThis.myXpToLevelUp[^1];
        MYGamerProperties.myThis.myXp = last + 500;
        Ui.MyShowInfo();
        Assert.Equal(MYCharacters.myThis.myXpToLevelUp.Length.ToString(), Ui.myLevelText.text);
        Assert.Equal((last, last), (Ui.myXpSlider.minValue, Ui.myXpSlider.maxValue));
    }

    [Fact]
    public void ChangingTheNameNeedsTwoCharactersAndSavesIt()
    {
        ToMenu();
        string old = MYGamerProperties.myThis.myName;
        Ui.MyShowGetNamePanel();
        Assert.Equal(old, Ui.myNameIF.text);
        // A one-character name is refused: the stored name stays the same and the panel remains
        // open.
        Ui.myNameIF.text = "A";
        Ui.MyChangeMyName();
        Assert.Equal(old, MYGamerProperties.myThis.myName);
        Assert.True(Ui.myGetNamePanel.activeSelf);
        // A name of two or more characters closes the panel, updates the info bar and is saved
        // under "name".
        Ui.myNameIF.text = "Reza";
        Ui.MyChangeMyName();
        Assert.False(Ui.myGetNamePanel.activeSelf);
        Assert.Equal("Reza", Ui.myNameText.text);
        Assert.Equal("Reza", AccountTests.Saved()["name"]);
        // The set-name panel starts out showing the last saved name.
        Ui.MyMainSetNameShow();
        Assert.True(Ui.mySetNamePanel.activeSelf);
        Assert.Equal("Reza", Ui.myLastNameTxt.text);
    }

    [Fact]
    public void ActivationChecksTheEmailTheNumberAndTheCode()
    {
        ToMenu();
        Ui.MyShowAskPanel();
        Assert.True(Ui.myAskActivePanel.activeSelf);
        Ui.MyShowGetEmailPanel();
        // An address with no domain ending is refused with an error in the popup, and the code
        // panel does not open. The popup clears itself after about three seconds, which the 3.1 s
        // wait covers.
        Ui.myEmailIF.text = "me@mail";
        Ui.MySendEmail();
        Assert.True(Ui.myMohafezPanel.activeSelf);
        Assert.NotEmpty(Ui.myErrorTxt.text);
        Assert.False(Ui.myGetCodePanel.activeSelf);
        Run(3.1f);
        Assert.False(Ui.myMohafezPanel.activeSelf);
        Ui.myEmailIF.text = "me@mail.com";
        // An accepted address opens the code panel, creates a six-digit code and is stored under
        // "email".
        Ui.MySendEmail();
        Assert.True(Ui.myGetCodePanel.activeSelf);
        Assert.Matches("^[0-9]{6}$", PlayFabManager.myThis.myActiveCode);
        Assert.Equal("me@mail.com", AccountTests.Saved()["email"]);

        // Any text other than the exact code is refused with the same popup.
        Ui.myCodeIF.text = "x" + PlayFabManager.myThis.myActiveCode;
        Ui.MySetCode();
        Assert.True(Ui.myMohafezPanel.activeSelf);
        Run(3.1f);
        Ui.myCodeIF.text = PlayFabManager.myThis.myActiveCode;
        Ui.MySetCode();
        Assert.False(Ui.myMohafezPanel.activeSelf);

        Ui.MyShowGetSmsPanel();
        // An empty number is refused, while an eleven-digit number is stored under "sms".
        Ui.mySmsIF.text = "";
        Ui.MySendSms();
        Assert.True(Ui.myMohafezPanel.activeSelf);
        Run(3.1f);
        Ui.mySmsIF.text = "09120000000";
        Ui.MySendSms();
        Assert.Equal("09120000000", AccountTests.Saved()["sms"]);
    }

    [Fact]
    public void SettingsMoveTheMixersAndAreSaved()
    {
        ToMenu();
        Ui.MyOptionMenoShow();
        Assert.True(Ui.myOptionPanel.activeSelf);
        // The graphics slider starts at 1; moving it to 0 later stores lowGraphicSetting as true.
        Assert.Equal(1, Ui.myGraphicSettingSlider.value);
        // Each slider change is handed to its handler at once. The music and dialog values reach
        // the "Volume" parameter of their mixers immediately, as -20 and -40.
        Ui.myMusicSettingSlider.value = -20;
        Ui.MySettingChangeMusicSlider();
        Ui.mySoundSettingSlider.value = -30;
        Ui.MySettingChangeSoundSlider();
        Ui.myDialogSettingSlider.value = -40;
        Ui.MySettingChangeDialogSlider();
        Ui.myVibrateSettingSlider.value = 0;
        Ui.MySettingChangeVibrateSlider();
        Assert.True(Ui.myMusicAM.GetFloat("Volume", out float music) && music == -20);
        Assert.True(Ui.mySpeachAM.GetFloat("Volume", out float speech) && speech == -40);
        // The short run after saving gives the save time to finish before the value is read back.
        Ui.MySettingSave();
        Run(0.1f);
        Assert.Equal(-30, AccountTests.Saved().Get<float>("soundSetting"));

        Ui.myGraphicSettingSlider.value = 0;
        Ui.MySettingChangeGraphicSlider();
        // After Escape, the saved account holds the low-graphics flag together with the earlier
        // slider values.
        Back();
        Assert.True(Ui.myMainMenoPanel.activeSelf && !Ui.myOptionPanel.activeSelf);
        var saved = AccountTests.Saved();
        Assert.True(saved.Get<bool>("lowGraphicSetting"));
        Assert.Equal((-20f, -40f, 0f), (saved.Get<float>("musicSetting"), saved.Get<float>("dialogSetting"), saved.Get<float>("vibrateSetting")));

        // Reloading the menu scene shows the setting taking effect: Quality hides its heavy
        // objects and shows the light ones.
        SceneManager.LoadScene("Meno");
        Run(0.1f);
        Quality quality = Object.FindObjectOfType<Quality>();
        Assert.False(quality.MyHeavyGameObjects[0].activeSelf);
        Assert.True(quality.MyLightGameObjects[0].activeSelf);
    }

    [Fact]
    public void MessagesErrorsRatingAndANewVersion()
    {
        // Before the menu loads, the constants record in the backend is changed so its last
        // version reads 1.1; this later makes the menu offer a new version.
        new BacktoryQuery("GameConstants").GetInBackground("595cad653a42bc0001ece25f", r =>
        {
            r.Body["lastVersion"] = "1.1";
            r.Body.SaveInBackground(null);
        });
        ToMenu();
        // The error text is shown, then cleared with the popup hidden after about three seconds.
        Ui.MyErrorShow("e");
        Assert.Equal("e", Ui.myErrorTxt.text);
        Assert.True(Ui.myErrorTxt.gameObject.activeInHierarchy);
        Run(3.1f);
        Assert.False(Ui.myMohafezPanel.activeSelf);
        Assert.Equal("", Ui.myErrorTxt.text);

        bool closed = false;
        // The callback given to MyShowMessage runs when the message is closed.
        Ui.MyShowMessage("t", "m", () => closed = true);
        Assert.True(Ui.myMessagePanel.activeSelf);
        Assert.Equal(("t", "m"), (Ui.myMessageTitleText.text, Ui.myMessageText.text));
        Assert.True(Ui.myMessageTitleText.gameObject.activeInHierarchy && Ui.myMessageText.gameObject.activeInHierarchy);
        Ui.MyCloseMessage();
        Assert.True(closed && !Ui.myMessagePanel.activeSelf);

        Ui.MyShowAskForRate();
        Assert.True(Ui.myAskToRatePanel.activeSelf);
        // Opening the rate window hides the prompt and sets the "Rated" key in PlayerPrefs.
        Ui.MyOpenRateWindow();
        Assert.False(Ui.myAskToRatePanel.activeSelf);
        Assert.True(PlayerPrefs.HasKey("Rated"));

        // Once the title data has loaded, the newer version recorded above brings up the
        // new-version panel. While it is up, Escape from the main menu does not open the exit
        // prompt.
        RunUntil(() => PlayFabManager.myThis.myTitleDataLoaded);
        Assert.True(Ui.myNewVersionExistPanel.activeSelf);
        Ui.MyMainMenoShow();
        Back();
        Assert.False(Ui.myAskToExitPanel.activeSelf);
        // Downloading opens an https link and also asks the engine to quit.
        Ui.MyDownloadNewVersion();
        Assert.StartsWith("https://", Application.LastOpenedUrl);
        Assert.True(EngineLoop.QuitRequested);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void MenuHintsShowOnceAndKeepTheirKeys()
    {
        // Each hint shows until it is clicked. Then its PlayerPrefs key is set to 1, and the hint
        // stays hidden on later visits.
        ToMenu();
        MenoTutorialManager hints = MenoTutorialManager.myThis;
        Assert.True(hints.myShopMenoTutorial.activeSelf);
        Pointer.Click(Scenes.Find("TutShopMenoTutorial"));
        Assert.False(hints.myShopMenoTutorial.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("myIsEndOfShopMenoTutorial"));
        Ui.MyMainMenoShow();
        Assert.True(hints.myMainMenoTutorial.activeSelf);
        Pointer.Click(Scenes.Find("TutMainMenoTutorial"));
        Assert.Equal(1, PlayerPrefs.GetInt("myIsEndOfMainMenoTutorial"));
        Ui.MyCustomizeMenoShow();
        Ui.MyMainMenoShow();
        Assert.False(hints.myShopMenoTutorial.activeSelf || hints.myMainMenoTutorial.activeSelf);

        // With 150 XP, opening customisation shows the buy-character hint. Clicking it moves on to
        // the upgrade hint and sets "BuyFirstChar".
        MYGamerProperties.myThis.myXp = 150;
        Ui.MyShowInfo();
        Ui.MyCustomizeMenoShow();
        Assert.True(hints.myBuyCharTutorial.activeSelf);
        Pointer.Click(Scenes.Find("TutBuyCharTutorial"));
        Assert.False(hints.myBuyCharTutorial.activeSelf);
        Assert.True(hints.myUpgradeCharTutorial.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("BuyFirstChar"));
    }
}
