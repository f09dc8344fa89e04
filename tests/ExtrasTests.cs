/*
 * Checks the side features reached from the menu: the power-up slot machine, rewarded ads, rewards
 * from the in-game phone, the paid subscription, reminder notifications and a set of backend
 * account tools. Menu opens the game at the menu, and Later restarts it on the same stored data
 * without logging out, so a test can check what survived a restart. Logged captures what the game
 * writes to standard output while an action and the following 0.1 s run. Money and almas are
 * counted from the starting 1000 and 10.
 */
using System;
using System.IO;
using System.Linq;
using Backtory.Core.Public;
using UnityEngine;
using VelmeRel;
using Xunit;
using Object = UnityEngine.Object;

public class ExtrasTests : GameTest
{
    static MYGamerProperties Me => MYGamerProperties.myThis;

    static void Menu()
    {
        ToMenu();
        // The extra 0.2 s lets the menu's first updates run before a test clicks anything.
        Run(0.2f);
    }

    // What the game logs while it does the action and the frames after it.
    static string Logged(Action action)
    {
        // Console output is redirected to a StringWriter and put back after the run, so messages
        // written by callbacks during those 0.1 s are included.
        TextWriter console = System.Console.Out;
        var log = new StringWriter();
        System.Console.SetOut(log);
        action();
        Run(0.1f);
        System.Console.SetOut(console);
        return log.ToString();
    }

    // A later run on the same data folder: the game started anew.
    static void Later()
    {
        // Unlike AccountTests.Relaunch, this keeps the logged-in user, so the restart reads the
        // same profile.
        EngineLoop.Reset();
        MYCharacters.myThis = null;
        Scenes.Register();
        EngineLoop.LoadSceneNow("Start");
        Menu();
    }

    [Fact]
    public void TheFirstSpinIsFreeGivesThreePowerUpsAndIsSaved()
    {
        Menu();
        MySlotMathiManager slot = MySlotMathiManager.myThis;
        slot.MyClickOnPowers();
        Assert.True(slot.mySlotPanel.activeSelf);
        // The first spin costs 0, and keeping a slot does not raise that price.
        Assert.Equal("0", slot.myPriceText.text);
        slot.MyClickOnKeepButton(1);
        Assert.Equal("0", slot.myPriceText.text);

        slot.MyClickOnSpining();
        // While the reels turn the exit button is hidden, and the panel closes itself when the
        // spin ends.
        Assert.False(slot.myExitButton.activeSelf);
        RunUntil(() => !slot.mySlotPanel.activeSelf);
        int[] powers = Me.myPowerUps.ToArray();
        // Three different nonzero power-ups must come out, and the almas stay at 10 because the
        // spin was free.
        Assert.Equal(3, powers.Distinct().Count(p => p > 0));
        Assert.Equal(10, Me.myAlmas);
        Run(2);
        // The cooldown counts down from two hours as hours : minutes : seconds, and after 2 s the
        // pattern accepts either 2 : 0 : 0 or 1 : 59 : n.
        Assert.Matches("^(2 : 0 : 0|1 : 59 : [0-9]+)$", slot.myTimeLeftText.text);

        Later();
        slot = MySlotMathiManager.myThis;
        // The drawn power-ups survive a restart in the same order.
        Assert.Equal(powers, Me.myPowerUps);
        slot.MyClickOnPowers();
        slot.MyShowInfoPanel();
        // Escape closes both the info panel and the slot panel behind it.
        Input.PressKey(KeyCode.Escape);
        Run(0.1f);
        Assert.False(slot.myInfoPanel.activeSelf || slot.mySlotPanel.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ASpinInTheCooldownCostsAlmasPerKeptSlotAndPowerUpsExpireAfterIt()
    {
        Menu();
        MySlotMathiManager slot = MySlotMathiManager.myThis;
        slot.MyClickOnPowers();
        slot.MyClickOnSpining();
        RunUntil(() => !slot.mySlotPanel.activeSelf);
        int left = Me.myPowerUps[0];

        slot.MyClickOnPowers();
        // During the cooldown a spin costs 3 almas, and each kept slot adds 2: 3 with none kept, 5
        // with one.
        Assert.Equal("3", slot.myPriceText.text);
        slot.MyClickOnKeepButton(1);
        Assert.Equal("5", slot.myPriceText.text);
        Me.myAlmas = 4;
        // With 4 almas a 5-almas spin is refused and the exit button stays visible. With 10 the
        // spin runs and leaves 5, while myPowerUps[0] keeps its earlier value.
        slot.MyClickOnSpining();
        Assert.True(slot.myExitButton.activeSelf);
        Me.myAlmas = 10;
        slot.MyClickOnSpining();
        RunUntil(() => !slot.mySlotPanel.activeSelf);
        Assert.Equal((5, left), (Me.myAlmas, Me.myPowerUps[0]));

        // Moving the last spin time one second past the cooldown ends it. Within 2.1 s the
        // power-ups reset to 0 and the next spin is free again.
        Me.myLastTimeSpining = slot.MyGetTime() - slot.myTimeToSpin - 1;
        Run(2.1f);
        Assert.Equal(new[] { 0, 0, 0 }, Me.myPowerUps);
        slot.MyClickOnPowers();
        Assert.Equal("0", slot.myPriceText.text);
        slot.MyClickOnExit();
        Assert.False(slot.mySlotPanel.activeSelf);
    }

    [Fact]
    public void WithNoAdAvailableEachAdButtonShowsTheError()
    {
        Menu();
        UiManager ui = UiManager.myThis;
        // Each of the three ad paths is tried in turn with no ad available. The error panel must
        // open with text and close by itself within 3 s.
        foreach (Action show in new Action[] { AddManager.myThis.MyAdplay, AddManager.myThis.MyTapsell, AddManager.myThis.MyCheckAvailableAndShow })
        {
            show();
            Run(0.1f);
            Assert.True(ui.myMohafezPanel.activeSelf);
            Assert.NotEmpty(ui.myErrorTxt.text);
            Run(3);
            Assert.False(ui.myMohafezPanel.activeSelf);
        }
        Assert.Equal(1000, Me.myMoney);
    }

    [Fact]
    public void ACompletedAdGives150CoinsAndIsSaved()
    {
        Menu();
        AddManager ads = AddManager.myThis;
        // Each completed ad adds 150. The first provider takes money from 1000 to 1150 to 1300,
        // the second provider (once only it has a video) takes it to 1450 and 1600, and the
        // install callback brings it to 1750.
        ir.adPlay.plugin.adPlay.AdAvailable = true;
        ads.MyAdplay();
        Run(0.1f);
        Assert.Equal(1150, Me.myMoney);
        Assert.True(ads.myPlusFiveText.activeSelf);
        ads.MyCheckAvailableAndShow();
        Run(0.1f);
        Assert.Equal(1300, Me.myMoney);

        ir.adPlay.plugin.adPlay.AdAvailable = false;
        DeveloperInterface.VideoAvailable = true;
        ads.MyTapsell();
        Run(0.1f);
        ads.MyCheckAvailableAndShow();
        Run(0.1f);
        Assert.Equal(1600, Me.myMoney);
        AddManager.onInstallationComplete();
        Assert.Equal(1750, Me.myMoney);
        Assert.False(UiManager.myThis.myMohafezPanel.activeSelf);
        Run(2);
        // The plus text hides itself within 2 s of the last reward.
        Assert.False(ads.myPlusFiveText.activeSelf);

        Later();
        Assert.Equal(1750, Me.myMoney);
    }

    [Fact]
    public void EachPhoneRewardGivesWhatItNamesOnceThePhoneIsOpen()
    {
        Menu();
        // Collect is refused while the phone is closed, so the first call with -1 gives nothing.
        Assert.False(GlimGames.Phone.Collect(-1, 100));
        UiManager.myThis.MyShowPhone();
        GlimGames.Phone.Collect(-1, 100);
        GlimGames.Phone.Collect(-4, 3);
        GlimGames.Phone.Collect(31, 0);
        GlimGames.Phone.Collect(32, 0);
        GlimGames.Phone.Collect(34, 0);
        GlimGames.Phone.Collect(7, 0);
        // Together the rewards add 100 money and 3 almas, set dialog 1 and unlock characters 7 and
        // 19, so money goes from 1000 to 1100.
        Assert.Equal((1100, 13, 1), (Me.myMoney, Me.myAlmas, Me.myDialogBuyed[1]));
        Assert.True(MYCharacters.myThis.myCharsInfo[7].myBuyed && MYCharacters.myThis.myCharsInfo[19].myBuyed);
        Run(0.5f);

        string profile = PlayerPrefs.GetString("mySavedCharacterID");
        UiManager.myThis.myFirstPicturePanel.SetActive(true);
        // Reward 33 closes the first-picture panel without creating another profile id or undoing
        // the earlier rewards.
        GlimGames.Phone.Collect(33, 0);
        Assert.False(UiManager.myThis.myFirstPicturePanel.activeSelf);
        Run(0.5f);
        Assert.Equal(profile, PlayerPrefs.GetString("mySavedCharacterID"));
        Assert.True(MYCharacters.myThis.myCharsInfo[7].myBuyed);
        Assert.Equal(1100, Me.myMoney);

        Later();
        Assert.Equal((1100, 13, 1), (Me.myMoney, Me.myAlmas, Me.myDialogBuyed[1]));
        Assert.True(MYCharacters.myThis.myCharsInfo[7].myBuyed && MYCharacters.myThis.myCharsInfo[19].myBuyed);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void UnpaidSubscribingChangesNothingAndUnsubscribingShowsTheServerError()
    {
        Menu();
        Alraren.PhoneNumber = "09121234567";
        UiManager ui = UiManager.myThis;
        // Without a paid answer nothing changes: the subscribe button stays, ground 2 still costs
        // 500, and balls 5 and 6 cost 1 and 2.
        ui.MySubscribe();
        Run(0.5f);
        Assert.False(Alraren.IsRegistered);
        Assert.True(ui.mySubscribeButton.activeSelf && !ui.myUnSubscribeButton.activeSelf);
        Assert.Equal(500, MYNetworkLobbyManager.myThis.mySceneGheymat[2]);
        Assert.Equal((1, 2), (ShopManager.myThis.myToop[5].myGheymat, ShopManager.myThis.myToop[6].myGheymat));
        Assert.Equal("500", ui.alrarenTakhteJamshidVoroodiTxt.text);

        bool? subscribed = null;
        Alraren.GetUserState(s => subscribed = s);
        // The second argument bounds how long the loop runs while waiting for the state. The state
        // comes back false, and the wait overlay is hidden again.
        Assert.True(EngineLoop.RunUntil(() => subscribed != null, 1200));
        Assert.False(subscribed.Value);
        Assert.False(Alraren.Instance.waitOverlay.activeSelf);

        ui.MyOpenUnSubscribe();
        Assert.True(ui.myUnSubscribePanel.activeSelf);
        // Unsubscribing a number that holds no subscription ends in the error panel, with both the
        // connect and unsubscribe panels closed.
        ui.MyUnSubscribe();
        Assert.True(EngineLoop.RunUntil(() => ui.myMohafezPanel.activeSelf, 1200));
        Assert.False(ui.myConnectPanel.activeSelf || ui.myUnSubscribePanel.activeSelf);
        ui.MyShowBuyCoinAndDiamondPanel(true);
        Input.PressKey(KeyCode.Escape);
        Run(0.1f);
        Assert.False(ui.myBuyCoinAndDiamond.activeSelf);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void APaidSubscriptionSetsSubscriberPricesFreeBallsAndTheDailyReward()
    {
        Menu();
        Alraren.PhoneNumber = "09121234567";
        UiManager ui = UiManager.myThis;
        InAppPurchases.TestAnswerPaid = true;
        // A paid answer switches the buttons, makes ground 2 and balls 5 and 6 free, and gives
        // dialog 1 and character 20. It also opens the daily panel with its first reward, taking
        // money from 1000 to 1500 and almas from 10 to 15.
        ui.MySubscribe();
        Run(0.1f);
        Assert.True(Alraren.IsRegistered);
        Assert.True(ui.myUnSubscribeButton.activeSelf && !ui.mySubscribeButton.activeSelf);
        Assert.Equal(0, MYNetworkLobbyManager.myThis.mySceneGheymat[2]);
        Assert.Equal((0, 0, 1), (ShopManager.myThis.myToop[5].myGheymat, ShopManager.myThis.myToop[6].myGheymat, Me.myDialogBuyed[1]));
        Assert.True(MYCharacters.myThis.myCharsInfo[20].myBuyed);
        Assert.True(ui.myDaryaft.myDailyPanel.activeSelf);
        Assert.Equal((1500, 15), (Me.myMoney, Me.myAlmas));

        ShopPanelManager.myThis.MyShowPanel(2);
        Run(0.1f);
        UnityEngine.EventSystems.Pointer.Click(Scenes.Find("BuyBall5"));
        // Ball 5 costs nothing here: the almas stay at 15, ten of ball 5 are added, and it becomes
        // the chosen ball.
        Assert.Equal((15, 10, 5), (Me.myAlmas, Me.myToopsTedad[5], Me.myToop));

        // The menu's start asks the server once the profile is read: none more that day, one on a new day, saved.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Meno");
        Run(0.5f);
        Assert.Equal(1500, Me.myMoney);
        // Storing a last reward day two days back makes the next launch a new day. Hiding the
        // daily panel gives the reward once (1500 to 2000, 15 to 20) and saves it, and the launch
        // after that on the same day gives nothing.
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("AlrarenLastReward", DateTime.UtcNow.DayOfYear - 2);
        Later();
        Run(1.5f);
        Assert.True(UiManager.myThis.myDaryaft.myDailyPanel.activeSelf && UiManager.myThis.myUnSubscribeButton.activeSelf);
        UiManager.myThis.myDaryaft.MyHideThis();
        Assert.Equal((2000, 20), (Me.myMoney, Me.myAlmas));
        Assert.Equal((2000, 20), (AccountTests.Saved().Get<int>("money"), AccountTests.Saved().Get<int>("almas")));
        Later();
        Run(1.5f);
        Assert.Equal((2000, 20), (Me.myMoney, Me.myAlmas));

        // The subscription server cancels the subscription it holds.
        UiManager.myThis.MyUnSubscribe();
        Run(0.1f);
        Assert.False(Alraren.IsRegistered);
        UiManager.myThis.MyCloseMessage();
        RunUntil(() => EngineLoop.ActiveScene == "GetPhone");
        bool? subscribed = null;
        Alraren.GetUserState(s => subscribed = s);
        Run(0.1f);
        Assert.False(subscribed);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void LeavingTheMenuSchedulesFourReminders()
    {
        Menu();
        // Nothing is scheduled while the menu is open. Loading a scene from it schedules the four
        // reminders in this order, each with its own id.
        Assert.Empty(LocalNotification.Scheduled);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Meno");
        Run(0.1f);
        Assert.Equal(new long[] { 21600, 108000, 604800, 1209600 }, LocalNotification.Scheduled.Select(n => n.Delay));
        Assert.Equal(4, LocalNotification.Scheduled.Select(n => n.Id).Distinct().Count());
    }

    [Fact]
    public void BackendToolsActOnAccountsAndAWrongOldPasswordIsRefused()
    {
        Menu();
        MyBacktoryManager tools = Object.FindObjectOfType<MyBacktoryManager>();
        tools.MyLoginGuest();
        Run(0.1f);
        // Guest logins through these tools get a guest_ name, unlike the game's own Gst names.
        Assert.StartsWith("guest_", tools.myUser.Username);
        tools.MyUpgradeGuestToUser("bob", "Bob", "B", "bob@mail.test", "pw1");
        Run(0.1f);
        Assert.Equal("bob", BacktoryUser.CurrentUser.Username);

        // A wrong old password leaves the password unchanged and only writes this message to the
        // console.
        Assert.Contains("Old password was incorrect.", Logged(() => tools.MyUpdatePassword("wrong", "pw2")));

        tools.MyUpdatePassword("pw1", "pw2");
        Run(0.1f);
        tools.MyLogOutUser();
        Assert.Null(BacktoryUser.CurrentUser);
        // After the change, the old password fails and leaves no current user, while the new one
        // logs in.
        tools.MyLoginUser("bob", "pw1");
        Run(0.1f);
        Assert.Null(BacktoryUser.CurrentUser);
        tools.MyLoginUser("bob", "pw2");
        Run(0.1f);
        Assert.Equal("bob", BacktoryUser.CurrentUser.Username);

        tools.MyCreateUser("carl", "Carl", "C", "carl@mail.test", "pw");
        Run(0.1f);
        // The update changes both username and last name, so the next login must use the new
        // username.
        tools.MyUpdateUser("carl2", "Carl", "D", "carl@mail.test", "pw");
        Run(0.1f);
        tools.MyLogOutUser();
        tools.MyLoginUser("carl2", "pw");
        Run(0.1f);
        Assert.Equal("D", BacktoryUser.CurrentUser.LastName);
    }

    [Fact]
    public void BackendToolsWriteGameRecordsAndTellTheServerTime()
    {
        Menu();
        MyBacktoryManager tools = Object.FindObjectOfType<MyBacktoryManager>();
        tools.MyCreateUser("dan", "Dan", "D", "dan@mail.test", "pw");
        // The 5 s let the new account finish logging in before the records are written.
        Run(5);
        tools.MyWriteData();
        tools.MyUpdateData();
        Run(0.1f);
        System.Collections.Generic.IList<BacktoryObject> games = null;
        new BacktoryQuery("Game").FindInBackground(r => games = r.Body);
        Run(0.1f);
        Assert.Contains(games, g => (string)g["firstPlayer"] == "dan");
        // Writing and updating leave three game records, one with this user as first player, and
        // 45 s later only two remain.
        Assert.Equal(3, games.Count);
        Run(45);
        new BacktoryQuery("Game").FindInBackground(r => games = r.Body);
        Run(0.1f);
        Assert.Equal(2, games.Count);
        Assert.Contains("Reza", Logged(tools.MyReadData));

        DateTime? time = null;
        MYDateTime.myThis.GetTimeBacktory(t => time = t, e => { });
        Run(0.1f);
        // The server time is compared with UTC plus 4.5 hours, to within 5 s either way.
        Assert.InRange((time.Value - DateTime.UtcNow.AddHours(4.5)).TotalSeconds, -5, 5);
        UnityException error = null;
        BacktoryServer.Failing = true;
        // With the backend failing, only the error callback runs.
        MYDateTime.myThis.GetTimeBacktory(t => time = null, e => error = e);
        Run(0.1f);
        Assert.NotNull(error);

        Object.FindObjectOfType<ConsoleShow>().MyShow();
        Assert.True(global::Console.myThis.myPanel.activeSelf);
    }
}
