/*
 * Plays whole matches in the engine and checks the online flow around them: matchmaking rooms,
 * entry fees and refunds, chat bubbles and voices, pause and opponent-away timeouts, rematches and
 * the tutorial match. The helpers build on each other: ChooseGround spins the slot machine and
 * picks a ground, and ToMatch waits until play is allowed. Aim uses OnScreen to turn the ball's
 * world position into a screen drag. A separate NetworkMatch creates and lists rooms in the same
 * matchmaker, so the game's choice among those rooms can be checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Backtory.Core.Public;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.SceneManagement;
using Xunit;

public class OnlineTests : GameTest
{
    /// <summary>
    /// Read fresh on every use, because the match scene brings its own TurnBaseMultiPlayer and the
    /// property is null before that scene loads.
    /// </summary>
    static TurnBaseMultiPlayer Turns => TurnBaseMultiPlayer.myThis;
    /// <summary>
    /// Player 1 is this phone's figure and player 2 is the opponent, as the voice and win checks
    /// below use them.
    /// </summary>
    static MYCharacter2 P(int n) => (n == 1 ? Turns.myPlayer1 : Turns.myPlayer2).GetComponent<MYCharacter2>();
    static MYGamerProperties Me => MYGamerProperties.myThis;
    static GameObject Loading => MatchMakerUI.myThis.myStartGameLoadingPanel;

    // Power-ups from the slot machine, then a ground chosen from the menu.
    static void ChooseGround(int ground)
    {
        // The slot panel has to close before a ground is clicked, so the wait sits between
        // spinning and choosing.
        MySlotMathiManager.myThis.MyClickOnPowers();
        MySlotMathiManager.myThis.MyClickOnSpining();
        RunUntil(() => !MySlotMathiManager.myThis.mySlotPanel.activeSelf);
        MatchMakerUI.myThis.MyNewClickOnOnlineGame(ground);
    }

    static void ToMatch()
    {
        ToMenu();
        ChooseGround(0);
        // Play is allowed only once the match scene has loaded and both players are present; up to
        // 80 seconds are allowed.
        RunUntil(() => Turns != null && Turns.myIsAllowPlay, 80);
    }

    // Where a world point shows on the screen: the inverse of the main camera's ScreenPointToRay.
    static Vector2 OnScreen(Vector3 p)
    {
        Transform cam = Camera.main.transform;
        // The point is moved into camera space, and x and y are divided by depth and by the
        // tangent of half the vertical field of view, with x also divided by the aspect ratio,
        // giving -1..1. That range is then mapped onto pixels. A point straight ahead has d.x =
        // d.y = 0 and lands at the screen centre; a point whose height equals depth times tan
        // lands on the top edge.
        Vector3 d = Quaternion.Inverse(cam.rotation) * (p - cam.position);
        float tan = (float)Math.Tan(Camera.main.fieldOfView * Mathf.Deg2Rad / 2);
        return new Vector2((d.x / d.z / (tan * Screen.width / Screen.height) + 1) * Screen.width / 2, (d.y / d.z / tan + 1) * Screen.height / 2);
    }

    [Fact]
    public void ChatShowsTheBubbleAndPlaysTheVoiceOnceInThreeSecondsAndTheComputerTalksToo()
    {
        ToMatch();
        Sprite[] bubbles = MYCharacters.myThis.myDialogSprites;
        // The chat bubble images show the first six dialog sprites, in order.
        Assert.Equal(bubbles.Take(6), UnityEngine.Object.FindObjectOfType<DialogSheklak>().myImages.Select(i => i.sprite));
        OpenDialog dialog = UnityEngine.Object.FindObjectOfType<OpenDialog>();
        dialog.MyOpenDialog();
        Run(0.6f);
        Assert.True(dialog.myDialogPanell.activeSelf);
        // After 0.6 s, the dialog panel's animator sits at position 6.
        Assert.Equal(6, dialog.myImage01Holder.GetInteger("Position"));

        // Choice 2 shows the left cloud with sprite 2 and plays this player's second voice clip
        // from player 1's AudioSource.
        Turns.MyDialogChoose(2);
        Run(0.1f);
        Assert.True(Turns.myCloudLeft.activeSelf);
        Assert.Same(bubbles[2], Turns.myDialogImageLeft.sprite);
        AudioSource voice = P(1).GetComponent<AudioSource>();
        Assert.True(voice.isPlaying);
        Assert.Equal("Voice" + Me.myChar + "_2", voice.clip.name);
        // A second choice within three seconds is ignored: after 2.8 s the bubble still shows
        // sprite 2 and the reopened panel has closed. At 3 s the cloud hides, and choice 3 then
        // goes through.
        Turns.MyDialogChoose(3);
        dialog.MyOpenDialog();
        Run(2.8f);
        Assert.Same(bubbles[2], Turns.myDialogImageLeft.sprite);
        Assert.False(dialog.myDialogPanell.activeSelf);
        Run(0.2f);
        Assert.False(Turns.myCloudLeft.activeSelf);
        Turns.MyDialogChoose(3);
        Run(0.1f);
        Assert.Same(bubbles[3], Turns.myDialogImageLeft.sprite);
        Assert.Equal("Voice" + Me.myChar + "_3", voice.clip.name);

        // A high winning score keeps the match running while the test waits up to 100 s for the
        // computer's own bubble on the right and its voice.
        Turns.myScoreToWin = 99;
        RunUntil(() => Turns.myCloudRight.activeSelf, 100);
        Assert.Contains(Turns.myDialogImageRight.sprite, bubbles);
        Assert.True(P(2).GetComponent<AudioSource>().isPlaying);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AShortPauseOrAnOpponentBackInTimeGoesOnButAPauseOverTwentySecondsLoses()
    {
        ToMatch();
        // The resume that comes at start-up, with no pause before it, is no time away.
        EngineLoop.Broadcast("OnApplicationPause", false);
        // A pause followed at once by a resume costs nothing.
        EngineLoop.Broadcast("OnApplicationPause", true);
        EngineLoop.Broadcast("OnApplicationPause", false);
        // The other phone's pause and return reach this phone as RPCs on this player's figure.
        P(1).RpcMyOpponentLeft();
        // Being away 30 s is under the 40 s limit tested below, and the return stops the count, so
        // 15 more seconds still end nothing.
        Run(30);
        P(1).RpcMyOpponentCameBack();
        Run(15);
        Assert.False(Turns.myEndOnce);

        // Away for 21 s: the phone's clock moves on while the game is paused and its frames stand still.
        EngineLoop.Broadcast("OnApplicationPause", true);
        // myLastTime is private and looked up by name. Moving it 21 s back makes the resume count
        // 21 s away, just over the 20 s limit; renaming the field breaks this lookup.
        var stamp = typeof(TurnBaseMultiPlayer).GetField("myLastTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        stamp.SetValue(Turns, ((DateTime)stamp.GetValue(Turns)).AddSeconds(-21));
        EngineLoop.Broadcast("OnApplicationPause", false);
        RunUntil(() => GameParameter.myThis.myEndPanel.myEndPanelGO.activeSelf, 10);
        // This phone lost, as shown both on its figure and in the stored last-game result.
        Assert.False(P(1).myWin);
        Assert.False(PlayFabManager.myThis.myIsLastGameWin);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void AnOpponentAwayForFortySecondsLosesTheMatch()
    {
        ToMatch();
        P(1).RpcMyOpponentLeft();
        // At 39 s the match still runs. Within the next 10 s the end panel shows, and this phone's
        // player wins.
        Run(39);
        Assert.False(Turns.myEndOnce);
        RunUntil(() => GameParameter.myThis.myEndPanel.myEndPanelGO.activeSelf, 10);
        Assert.True(P(1).myWin);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ARematchWithTheComputerGoesBackToTheMenuFreeAndEightySecondsWithNoOpponentLeave()
    {
        ToMatch();
        // Entering ground 0 took 100 from the 1000. The rematch against the computer leaves the
        // 900 untouched, clears the rematch name and starts no network.
        Assert.Equal(900, Me.myMoney);
        Turns.MyReStartGame();
        RunUntil(() => EngineLoop.ActiveScene == "Meno" && UiManager.myThis != null, 5);
        Run(5);
        Assert.Equal(900, Me.myMoney);
        Assert.True(string.IsNullOrEmpty(Me.myRestartGameName));
        Assert.False(NetworkServer.active || NetworkClient.active);
        Assert.False(Loading.activeSelf);

        // The opponent never comes into the ground.
        MatchMakerUI.myThis.MyNewClickOnOnlineGame(0);
        RunUntil(() => Turns != null, 40);
        // Cancelling MyCreateFakePlayer keeps the computer from joining, so the ground has no
        // opponent.
        Turns.CancelInvoke("MyCreateFakePlayer");
        // The match is not over at 79 s but is back in the menu by 81 s, and the entry fee is
        // kept: 900 drops to 800.
        Run(79);
        Assert.NotEqual("Meno", EngineLoop.ActiveScene);
        RunUntil(() => EngineLoop.ActiveScene == "Meno", 2);
        Assert.False(NetworkServer.active);
        Assert.Equal(800, Me.myMoney);

        // A rematch with a player on another phone: this phone hosts it once, for the fee; the next menu load starts none.
        ChooseGround(0);
        RunUntil(() => Turns != null && Turns.myIsAllowPlay, 80);
        // Marking the opponent as not fake makes the rematch count as one with a player on another
        // phone.
        P(2).myIsFake = false;
        Turns.RpcMyReStartGame(EngineLoop.ActiveScene);
        RunUntil(() => EngineLoop.ActiveScene == "Meno" && UiManager.myThis != null, 5);
        Run(0.5f);
        Assert.True(NetworkServer.active);
        // From 800, entering the ground and then hosting the rematch bring the money down to 600.
        Assert.Equal(600, Me.myMoney);
        // After cancelling, a fresh load of the menu neither hosts again nor charges again.
        MatchMakerUI.myThis.MyCancelConnecting();
        SceneManager.LoadScene("Meno");
        Run(0.5f);
        Assert.False(NetworkServer.active);
        Assert.Equal(600, Me.myMoney);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // A finger pressed on the ball and dragged down the screen, and the ball's place on the screen.
    static Vector2 Aim()
    {
        // The 0.1 s hold before the 60-pixel drag down is part of the gesture. The end point is
        // returned so the caller can lift the finger there.
        Vector2 at = OnScreen(GameParameter.myThis.myBallTrans.position);
        Pointer.Down(Scenes.TouchTarget(), at);
        Run(0.1f);
        Pointer.Drag(Scenes.TouchTarget(), at - new Vector2(0, 60));
        return at - new Vector2(0, 60);
    }

    [Fact]
    public void TheTutorialMatchFollowsThePlayersShotsCurvePowerAndMoveAndEndsInTheMenuWithTheTutorialOff()
    {
        ToMenu();
        Run(1);
        UiManager.myThis.MyPickedTeam(1);
        Assert.True(MatchMakerUI.myThis.myWelcomeToTutPanel.activeSelf);
        // The tutorial first reaches state 1 with player 1 ready in situation 0. The opponent
        // waits at y = -20, and money stays at 1000 throughout the tutorial.
        RunUntil(() => TutorialManager.myThis != null && TutorialManager.myThis.myState == 1 && P(1).mySituation == 0, 80);
        TutorialManager tut = TutorialManager.myThis;
        Assert.True(tut.myHandImage01.activeSelf);
        Assert.Equal(-20, Turns.myPlayer2.transform.position.y);
        Assert.Equal(1000, Me.myMoney);
        Vector2 to = Aim();
        Pointer.Up(Scenes.TouchTarget(), to);
        // Releasing the first shot moves the tutorial to state 2.
        Assert.Equal(2, tut.myState);

        // Aim, curve with a second finger, release.
        RunUntil(() => tut.myHandtext02_1.activeSelf && P(1).mySituation == 0, 15);
        to = Aim();
        Assert.Equal(3, tut.myState);
        Assert.True(tut.myHandtext02_2.activeSelf);
        // A second finger, pointer index 1, is dragged 100 pixels right while the first still
        // holds. State 33 marks the curve, and lifting both fingers moves the tutorial to state 4.
        Pointer.Down(Scenes.TouchTarget(), new Vector2(900, 300), 1);
        Pointer.Drag(Scenes.TouchTarget(), new Vector2(1000, 300), 1);
        Run(0.1f);
        Assert.Equal(33, tut.myState);
        Pointer.Up(Scenes.TouchTarget(), new Vector2(1000, 300), 1);
        Pointer.Up(Scenes.TouchTarget(), to);
        Assert.Equal(4, tut.myState);

        // A power-up, a shot, then a tap on the ground to wait there.
        RunUntil(() => tut.myPowerButton.activeSelf, 15);
        // The tutorial hands out six of each of the three power-ups and takes them all back at the
        // end, leaving 0, 0, 0.
        Assert.Equal(new[] { 6, 6, 6 }, Me.myPowerUps);
        Turns.MyUsePower(0);
        RunUntil(() => tut.myState == 5 && P(1).mySituation == 0, 15);
        Pointer.Up(Scenes.TouchTarget(), Aim());
        Assert.Equal(6, tut.myState);
        RunUntil(() => tut.myHandtext04.activeSelf && P(1).mySituation == 3, 15);
        // The mouse position is set as the tapped spot before MyWaitTurn runs. The tap moves the
        // tutorial to state 7, after which the match returns to the menu with the tutorial turned
        // off.
        Input.mousePosition = new Vector3(200, 300);
        UnityEngine.Object.FindObjectOfType<MoveAfterShoot>().MyWaitTurn();
        Assert.Equal(7, tut.myState);
        RunUntil(() => EngineLoop.ActiveScene == "Meno" && UiManager.myThis != null, 10);
        Assert.False(Me.myShowTutorial);
        Assert.Equal(new[] { 0, 0, 0 }, Me.myPowerUps);
        Assert.Equal(1000, Me.myMoney);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Online matches are switched on in the backend's constants before the game reads them.
    static void ToMenuOnline()
    {
        // Writes isOnline into the constants record in the background; the 0.1 s run gives it time
        // before the menu reads the constants.
        new BacktoryQuery("GameConstants").GetInBackground("595cad653a42bc0001ece25f", r =>
        {
            r.Body["isOnline"] = true;
            r.Body.SaveInBackground(_ => { });
        });
        Run(0.1f);
        ToMenu();
        // Both the online flag and the bot flag have to be read before matchmaking starts.
        RunUntil(() => PlayFabManager.myThis.myPlayOnlineGame && PlayFabManager.myThis.myPlayWithBot, 5);
    }

    // Another player's phone: its rooms, named as MyCreateRoom names them, in the same matchmaker.
    static NetworkMatch Other => GameObject.Find("OtherPhone")?.GetComponent<NetworkMatch>() ?? new GameObject("OtherPhone").AddComponent<NetworkMatch>();

    static MatchInfo Room(int ground, int level, string name, uint size = 2)
    {
        MatchInfo made = null;
        // A room name holds colon-separated fields: ground, level, the name twice, the team (1),
        // then further fixed profile values that the opponent cards read. A size of 1 leaves no
        // place for another player to join.
        Other.CreateMatch(ground + ":" + level + ":" + name + ":" + name + ":1:Gst1:237:5:6:7:20:12:2", size, true, "", "", "", 0, 0, (ok, e, info) => made = info);
        // CreateMatch answers through its callback, so the returned info is only set if the answer
        // arrives within the short run.
        Run(0.1f);
        return made;
    }

    static List<string> Listed()
    {
        List<MatchInfoSnapshot> rooms = null;
        // Lists up to 100 public rooms and returns just their names.
        Other.ListMatches(0, 100, "", true, 0, 0, (ok, e, list) => rooms = list);
        Run(0.1f);
        return rooms.Select(r => r.name).ToList();
    }

    [Fact]
    public void OnlineTheRoomOnTheSameGroundWithTheLowestLevelIsJoinedForTheFeeAndNinetySecondsWithNoGameRefund()
    {
        ToMenuOnline();
        // The ground-0 room and the room under this player's own name are skipped. Of the three
        // left on ground 1, with levels 4, 2 and 2, the first level-2 room is joined, and all
        // three are kept as opponents in creation order.
        Room(0, 1, "Ali");
        Room(1, 1, Me.myName);
        Room(1, 4, "Sara");
        MatchInfo best = Room(1, 2, "Nima");
        Room(1, 2, "Reza");
        ChooseGround(1);
        RunUntil(() => NetworkClient.active, 10);
        Assert.Equal(best.networkId, MYNetworkLobbyManager.myThis.matchInfo.networkId);
        Assert.Equal(new[] { "Sara", "Nima", "Reza" }, MYNetworkLobbyManager.myThis.myOpponents.Select(r => r.name.Split(':')[2]));
        // The ground-1 fee of 250 is taken and one game is counted. With no game after 90 s, both
        // are undone and the 1000 is saved.
        Assert.Equal(750, Me.myMoney);
        Assert.Equal(1, Me.myNumberOfGame);
        Run(85);
        Assert.True(Loading.activeSelf);
        Run(5);
        Assert.Equal(1000, Me.myMoney);
        Assert.Equal(0, Me.myNumberOfGame);
        Assert.False(NetworkClient.active || Loading.activeSelf);
        Assert.Equal(1000, AccountTests.Saved().Get<int>("money"));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void OnlineWhenNoRoomCanBeJoinedOneIsMadeForTheFeeThenWithBotsUnlistedRefundedAndPlayedAgainstTheComputer()
    {
        ToMenuOnline();
        // A room of size 1 cannot be joined, so this phone creates its own room at level 0 on
        // ground 1.
        Room(1, 0, "Sara", 1);
        ChooseGround(1);
        RunUntil(() => NetworkServer.active, 10);
        Assert.Equal(750, Me.myMoney);
        Assert.Equal(1, Me.myNumberOfGame);
        string mine = Listed().Single(n => n.StartsWith("1:0:" + Me.myName + ":"));
        string[] f = mine.Split(':');
        // Fields 3, 4, 6 and 12 carry this player's name, team, cap and character, while fields 10
        // and 11 are 0.
        Assert.Equal(new[] { Me.myName, Me.myTeam + "", Me.myCap + "", "0", "0", Me.myChar + "" }, new[] { f[3], f[4], f[6], f[10], f[11], f[12] });
        // After 10 s alone, the fee is refunded and the room is removed from the list. A computer
        // opponent then plays in the Zamin2 scene.
        Run(10);
        Assert.Equal(1000, Me.myMoney);
        Assert.DoesNotContain(mine, Listed());
        RunUntil(() => Turns != null && Turns.myIsAllowPlay, 60);
        Assert.True(P(2).myIsFake);
        Assert.Equal("Zamin2", EngineLoop.ActiveScene);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void OpponentCardsShowTheListedHostsAndACardJoinsItsRoomForTheFeeAlsoAfterBackingOut()
    {
        ToMenuOnline();
        MatchInfo sara = Room(1, 4, "Sara");
        Room(1, 2, "Nima");
        ChooseGround(1);
        RunUntil(() => NetworkClient.active, 10);
        Assert.Equal(750, Me.myMoney);
        // Backing out does not refund the 250 fee.
        MatchMakerUI.myThis.MyCancelConnecting();
        Assert.False(NetworkClient.active || Loading.activeSelf);

        // Shows cards for the listed hosts. The first card belongs to the level-4 room, and its
        // text, team image and sliders come from that room's name.
        Program.Run("call OpponentCharManager.MyShowOpponents");
        CharUIMenoManger card = OpponentCharManager.myThis.myOpponentIcons[0].GetComponent<CharUIMenoManger>();
        Assert.True(card.gameObject.activeSelf && OpponentCharManager.myThis.myOpponentIcons[1].activeSelf);
        Assert.Equal(("Sara", "4", "7", "3", "2", "12", "8", "250"), (card.myNameText.text, card.myLevelText.text, card.myBoronzText.text,
            card.myNoghreText.text, card.myGoldText.text, card.myWinText.text, card.myLooseText.text, card.myGheymatText.text));
        Assert.Same(card.myTeamImages[1], card.myTeamImage.sprite);
        Assert.True(card.transform.GetChild(2).gameObject.activeSelf && !card.transform.GetChild(0).gameObject.activeSelf);
        // The slider values 0.5, 0.6 and 0.7 match the room name's fixed values 5, 6 and 7 scaled
        // by a tenth.
        Assert.Equal((0.5f, 0.6f, 0.7f), (card.myGhodratSlider.value, card.mySoratSlider.value, card.myDeghatSlider.value));

        // Joining through the card picks that room even though one with a lower level exists, and
        // it charges 250 again, from 750 to 500.
        card.MyClickOnJoinRoomOnlineButton();
        RunUntil(() => NetworkClient.active, 5);
        Assert.Equal(sara.networkId, MYNetworkLobbyManager.myThis.matchInfo.networkId);
        Assert.Equal(500, Me.myMoney);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void MyCardShowsTheProfileAndTheFeeOfTheChosenGround()
    {
        ToMenu();
        ChooseGround(2);
        // This player's own card shows the name, level 1 and the ground-2 fee of 500.
        CharUIMenoManger card = UnityEngine.Object.FindObjectsOfType<CharUIMenoManger>().Single(c => c.myIsMe);
        card.MySetMySelfInfo();
        Assert.Equal(Me.myName, card.myNameText.text);
        Assert.Equal("1", card.myLevelText.text);
        Assert.Equal("500", card.myGheymatText.text);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
