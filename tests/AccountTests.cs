/*
 * Drives the game from launch through login, profile saving, subscription, cheat bans and
 * connection failures, and checks both what the menu shows and what the backend holds. Relaunch
 * restarts the engine on the kept PlayerPrefs. Save writes fields through the game's own update
 * path, and Saved reads the profile back by the id the game stored in PlayerPrefs. The backend's
 * Failing switch is set around launches and saves to force the retry and error-panel paths, and
 * each test turns it off again before it asserts on stored data.
 */
using Backtory.Core.Public;
using UnityEngine;
using VelmeRel;
using Xunit;

public class AccountTests : GameTest
{
    // The game started again on the same phone: same data folder, fresh engine and scenes.
    static void Relaunch()
    {
        EngineLoop.Reset();
        // Logging out before Start loads makes the launch go through login again rather than reuse
        // the session. Clearing the static character instance keeps the previous run's object from
        // being picked up.
        BacktoryUser.LogoutInBackground();
        MYCharacters.myThis = null;
        Scenes.Register();
        EngineLoop.LoadSceneNow("Start");
    }

    // The player's profile as the backend keeps it.
    internal static BacktoryObject Saved()
    {
        BacktoryObject saved = null;
        // The id comes from PlayerPrefs, so this finds a profile only once the game has created
        // one. The callback fills saved only while the loop runs, and if no answer comes within
        // 0.1 s the method returns null.
        new BacktoryQuery("GamerProperties").GetInBackground(PlayerPrefs.GetString("mySavedCharacterID"), r => saved = r.Body);
        Run(0.1f);
        return saved;
    }

    static void Save(params (string key, object value)[] fields)
    {
        // All fields are set first and sent in one update, so the backend receives them together,
        // the way the game writes them.
        foreach (var (key, value) in fields) PlayFabManager.myThis.MySetUserData(key, value);
        PlayFabManager.myThis.MyUpdateData();
        Run(0.1f);
    }

    [Fact]
    public void APhoneNumberLeadsToTheMenuAndOnlyAPaidSubscriptionSkipsGetPhone()
    {
        // A first launch stops at the phone screen. The number given here is kept, and the menu
        // opens once the first profile read and write has finished.
        RunUntil(() => EngineLoop.ActiveScene == "GetPhone");
        Alraren.PhoneNumberRegistered("09120000000");
        RunUntil(() => EngineLoop.ActiveScene == "Meno" && PlayFabManager.myThis.myFirstRWDataComplete);
        Assert.Equal("09120000000", Alraren.PhoneNumber);
        Assert.True(UiManager.myThis.mySubscribeButton.activeSelf);
        // Without the test's paid answer, subscribing leaves the player unregistered, so the
        // relaunch below still meets the phone screen, which ToMenu passes.
        UiManager.myThis.MySubscribe();
        Run(0.1f);
        Assert.False(Alraren.IsRegistered);
        Relaunch();
        ToMenu();

        // Only the test's own paid answer makes a subscriber, who then goes past "GetPhone".
        InAppPurchases.TestAnswerPaid = true;
        UiManager.myThis.MySubscribe();
        Run(0.1f);
        Assert.True(Alraren.IsRegistered);
        Relaunch();
        // One second after the relaunch a subscriber is already in the menu, and no step here
        // answers the phone screen.
        Run(1);
        Assert.Equal("Meno", EngineLoop.ActiveScene);
    }

    [Fact]
    public void AFirstRunMakesAGuestAccountAndSavesTheStartingProfile()
    {
        ToMenu();
        string name = MYGamerProperties.myThis.myName;
        // Guest names are Gst followed by eight digits, e.g. Gst12345678. The same name is stored
        // locally and used as the backend username.
        Assert.Matches("^Gst[0-9]{8}$", name);
        Assert.Equal(name, PlayerPrefs.GetString("MyLoginedName"));
        Assert.Equal(name, BacktoryUser.CurrentUser.Username);
        // Each guest has a password of its own: the one all guests once shared is refused.
        bool shared = true;
        BacktoryUser.LoginInBackground(name, "A123456b", r => shared = r.Successful);
        Run(0.1f);
        Assert.False(shared);
        BacktoryObject saved = Saved();
        Assert.Equal(name, saved["name"]);
        // A new profile starts with 1000 money and 10 almas, and the other tests count from these
        // values.
        Assert.Equal(1000, saved.Get<int>("money"));
        Assert.Equal(10, saved.Get<int>("almas"));
        // The team-picking panel shows on a first run, and AReturningPlayer checks that it stays
        // hidden on the next one.
        Assert.True(UiManager.myThis.myPickTeamPanel.activeSelf);
        RunUntil(() => PlayFabManager.myThis.myTitleDataLoaded);
        Assert.True(PlayFabManager.myThis.myPlayWithBot);
        Assert.False(UiManager.myThis.myNewVersionExistPanel.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // A second phone draws the same guest name (same random seed): the backend answers 409 and another is drawn.
    // The other players' list then holds the first player.
    [Fact]
    public void ATakenGuestNameIsDrawnAgain()
    {
        // Seeding the engine's random draw before each launch makes the second launch draw the
        // same guest name. DeleteAll in between makes it a phone with no saved login.
        Random.InitState(8);
        Relaunch();
        ToMenu();
        string first = MYGamerProperties.myThis.myName;
        PlayerPrefs.DeleteAll();
        Random.InitState(8);
        Relaunch();
        ToMenu();
        Assert.NotEqual(first, MYGamerProperties.myThis.myName);
        Assert.Equal(MYGamerProperties.myThis.myName, PlayerPrefs.GetString("MyLoginedName"));
        Run(0.1f);
        // MyGetFake(0) fills the off-line properties, which must then hold a name that differs
        // from this player's.
        PlayFabManager.myThis.MyGetFake(0);
        Run(0.1f);
        Assert.NotEqual(MYGamerProperties.myThis.myName, MYGamerPropertiesOff.myThis.myName);
        Assert.NotEmpty(MYGamerPropertiesOff.myThis.myName);
    }

    [Fact]
    public void AReturningPlayerLogsInToTheSavedProfile()
    {
        ToMenu();
        string name = MYGamerProperties.myThis.myName;
        MYCharacters.myThis.myCharsInfo[3].myBuyed = true;
        // Every value differs from the starting profile, so each one read back proves a load.
        // Money 4321 shows as 4,321 with a group separator, and xp 300 shows as level 3.
        Save(("money", 4321), ("almas", 55), ("xp", 300), ("char", 3), ("charBuyed", 0));
        Relaunch();
        ToMenu();
        Assert.Equal(name, MYGamerProperties.myThis.myName);
        Assert.Equal(4321, MYGamerProperties.myThis.myMoney);
        Assert.Equal(55, MYGamerProperties.myThis.myAlmas);
        Assert.Equal("4,321", UiManager.myThis.myCoinText.text);
        Assert.Equal("3", UiManager.myThis.myLevelText.text);
        Assert.Equal(3, MYGamerProperties.myThis.myChar);
        // Character 3 is marked bought in memory before the save, so after the relaunch it must
        // come back bought and be shown in the shop.
        Assert.True(MYCharacters.myThis.myCharsInfo[3].myBuyed);
        Assert.True(ShopManager.myThis.myShowChar.transform.GetChild(3).gameObject.activeSelf);
        Assert.False(UiManager.myThis.myPickTeamPanel.activeSelf);
        Assert.True(UiManager.myThis.myMainMenoPanel.activeSelf);
        // After 2.1 s the login count stands at 1 for this single relaunch of a saved profile.
        Run(2.1f);
        Assert.Equal(1, MYGamerProperties.myThis.myNumberOfLoggin);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ACheatedProfileLandsInTheCheatedSceneUntilTheBanRunsOut()
    {
        ToMenu();
        // Times come from the game's own clock in seconds, so 25 * 3600 is 25 hours back. With one
        // offence that long ago, the player reaches the menu.
        Save(("cheated", true), ("cheateNumber", 1), ("cheateLastTime", (long)MySlotMathiManager.myThis.MyGetTime() - 25 * 3600));
        Relaunch();
        ToMenu();
        Run(3);
        Assert.Equal("Meno", EngineLoop.ActiveScene);

        // Five hours back, with the same offence count, the Cheated scene opens and shows 19, that
        // is 24 - 5 hours left.
        Save(("cheated", true), ("cheateLastTime", (long)MySlotMathiManager.myThis.MyGetTime() - 5 * 3600));
        Relaunch();
        ToMenu();
        RunUntil(() => EngineLoop.ActiveScene == "Cheated");
        Run(0.1f);
        CheatUi cheat = Object.FindObjectOfType<CheatUi>();
        Assert.Equal("19", cheat.myCheatTimeText.text);
        Assert.True(cheat.myCheatWaitingText.activeSelf);

        // At five offences no time is shown and the endless-ban text appears. The email link
        // carries the profile id.
        Save(("cheateNumber", 5));
        Relaunch();
        ToMenu();
        RunUntil(() => EngineLoop.ActiveScene == "Cheated");
        Run(0.1f);
        cheat = Object.FindObjectOfType<CheatUi>();
        Assert.Equal("", cheat.myCheatTimeText.text);
        Assert.True(cheat.myCheatInfinitText.activeSelf);
        cheat.MyCheatEmail();
        Assert.StartsWith("mailto:", Application.LastOpenedUrl);
        Assert.Contains(PlayerPrefs.GetString("mySavedCharacterID"), Application.LastOpenedUrl);
        cheat.MyMainExit();
        Assert.True(EngineLoop.QuitRequested);
    }

    // A launch while the backend fails: the retries run until the error panel shows.
    static void ToErrorPanel()
    {
        // Failing stays on through the phone screen and the menu load, so every login retry fails
        // until the error panel shows with the connect panel still up.
        BacktoryServer.Failing = true;
        RunUntil(() => EngineLoop.ActiveScene == "GetPhone");
        Alraren.IntroDone();
        RunUntil(() => EngineLoop.ActiveScene == "Meno" && UiManager.myThis.myErrorConnectingPanel.activeSelf);
        Assert.True(UiManager.myThis.myConnectPanel.activeSelf);
        BacktoryServer.Failing = false;
    }

    [Fact]
    public void AFailingBackendAtLaunchShowsTheErrorPanelAndRetryLogsIn()
    {
        ToErrorPanel();
        // The code is 1 when the failure comes on a first launch. After the relaunch below it is 2
        // and the saved name logs in again, and a failing save gives 3.
        Assert.Equal(1, PlayFabManager.myThis.myErrorConnectSituation);
        UiManager.myThis.MyErrorConnectingRetry();
        Assert.False(UiManager.myThis.myErrorConnectingPanel.activeSelf);
        RunUntil(() => PlayFabManager.myThis.myFirstRWDataComplete);
        Run(1);
        Assert.False(UiManager.myThis.myConnectPanel.activeSelf);
        string name = PlayerPrefs.GetString("MyLoginedName");

        Relaunch();
        ToErrorPanel();
        Assert.Equal(2, PlayFabManager.myThis.myErrorConnectSituation);
        UiManager.myThis.MyErrorConnectingRetry();
        RunUntil(() => PlayFabManager.myThis.myFirstRWDataComplete);
        Assert.Equal(name, PlayerPrefs.GetString("MyLoginedName"));
        Assert.Equal(name, BacktoryUser.CurrentUser.Username);
    }

    // The team counters, read after the profile, are asked again when the read fails.
    [Fact]
    public void AFailingReadOfTheTeamCountersIsAskedAgain()
    {
        ToMenu();
        // Turning the backend off for only 0.1 s right after the menu opens makes the team-counter
        // read fail. The 1.5 s that follow give the repeated read time to succeed.
        BacktoryServer.Failing = true;
        Run(0.1f);
        BacktoryServer.Failing = false;
        Run(1.5f);
        int games = 0, after = 0;
        // The count read before MyAddGameNumber and the count read after it must differ by exactly
        // one, e.g. 41 then 42.
        new BacktoryQuery("TeamScore").GetInBackground("5969e9ea3a430d00011c0a23", r => games = r.Body.Get<int>("gameNumber"));
        PlayFabManager.myThis.MyAddGameNumber();
        Run(0.1f);
        new BacktoryQuery("TeamScore").GetInBackground("5969e9ea3a430d00011c0a23", r => after = r.Body.Get<int>("gameNumber"));
        Run(0.1f);
        Assert.Equal(games + 1, after);
    }

    [Fact]
    public void AFailingSaveShowsTheErrorPanelAndRetrySavesAgain()
    {
        ToMenu();
        BacktoryServer.Failing = true;
        // The save fails while Failing is on. The retry after it is switched off must write money
        // 50, which is then read back from the backend.
        Save(("money", 50));
        RunUntil(() => UiManager.myThis.myErrorConnectingPanel.activeSelf);
        Assert.Equal(3, PlayFabManager.myThis.myErrorConnectSituation);
        BacktoryServer.Failing = false;
        UiManager.myThis.MyErrorConnectingRetry();
        Run(0.1f);
        Assert.False(UiManager.myThis.myConnectPanel.activeSelf);
        Assert.Equal(50, Saved().Get<int>("money"));
    }
}
