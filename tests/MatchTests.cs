/*
 * Plays matches against the computer through the same touch input a player uses, and checks
 * scoring, turn timing, power-ups, the moves after a shot, out-of-bounds handling, the cameras and
 * the menu scene's layout. The constructor seeds the engine's random draw, so the opponent and its
 * choices repeat between runs. StartMatch and MyTurn bring a test to the player's turn, OnScreen
 * and Ground turn world points into screen points for Shoot and Tap, and IntoTheGoal sends the
 * ball through the goal triggers. P(1) is the player and P(2) the computer.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// A match against the computer, the power-ups, what comes after the shot, and the cameras and figures.
public class MatchTests : GameTest
{
    public MatchTests() { UnityEngine.Random.InitState(7); }

    static TurnBaseMultiPlayer Turns => TurnBaseMultiPlayer.myThis;
    static MYCharacter2 P(int n) => (n == 1 ? Turns.myPlayer1 : Turns.myPlayer2).GetComponent<MYCharacter2>();
    static Rigidbody Ball => GameParameter.myThis.myBallRB;
    static Vector3 BallAt => Ball.transform.position;

    // From the menu into a match on the first ground, with a power-up drawn.
    static void StartMatch(Action before = null)
    {
        ToMenu();
        // A power-up already in slot 0 makes the ground click start the match. With none drawn,
        // the click opens the slot machine first, as the first test shows.
        MYGamerProperties.myThis.myPowerUps[0] = 1;
        before?.Invoke();
        MatchMakerUI.myThis.MyNewClickOnOnlineGame(0);
        RunUntil(() => Turns != null && Turns.myIsAllowPlay, 80);
    }

    // The player's turn, the shooter at the ball with time left; then seconds for the camera to settle behind it.
    static void MyTurn(float settle = 0)
    {
        // Situation 0 is the shooter standing at the ball, and more than 4 s of turn time leaves
        // room for the shot.
        RunUntil(() => Turns.myIsP1Turn && Turns.myIsAllowPlay && P(1).mySituation == 0 && Turns.myTurnTime > 4, 90);
        Run(settle);
    }

    // Where a point shows on the screen: the inverse of the main camera's ScreenPointToRay.
    static Vector2 OnScreen(Vector3 p)
    {
        Transform cam = Camera.main.transform;
        // The point is moved into the camera's local frame, so d.z is its depth in front of the
        // lens and d.x, d.y are its sideways and upward offsets.
        Vector3 d = Quaternion.Inverse(cam.rotation) * (p - cam.position);
        float tan = (float)Math.Tan(Camera.main.fieldOfView * Mathf.Deg2Rad / 2);
        // Dividing by depth and by the tangent of half the vertical field of view gives -1..1
        // across the view, with x also scaled by the aspect ratio. A point on the camera's axis
        // (d.x = d.y = 0) lands at the screen centre.
        return new Vector2((d.x / d.z / (tan * Screen.width / Screen.height) + 1) * Screen.width / 2, (d.y / d.z / tan + 1) * Screen.height / 2);
    }

    /// <summary>
    /// The default threshold of 0.9998 lets the two directions differ by about 1.1 degrees.
    /// </summary>
    static bool Toward(Vector3 a, Vector3 b, float cos = 0.9998f) => Vector3.Dot(a.normalized, b.normalized) > cos;

    /// <summary>
    /// Points are dropped to height 0 before projection, so a touch aims at the ground under the
    /// ball rather than at its centre.
    /// </summary>
    static Vector2 Ground(Vector3 p) => OnScreen(new Vector3(p.x, 0, p.z));

    // A finger down at the ball, dragged 1.5 back from the goal (a second finger dragged right to curve), released;
    // gives the drag.
    static Vector3 Shoot(bool curve = false)
    {
        // back points from the goal to the ball, so the finger moves 1.5 units further from the
        // goal in the horizontal plane. For example, a ball at (0, 0.5, 0) with the goal at (0, 0,
        // 10) gives a drag end at (0, 0, -1.5).
        Vector3 back = BallAt - GameParameter.myThis.myGoalTargetTrans.position;
        Vector2 to = Ground(BallAt + new Vector3(back.x, 0, back.z).normalized * 1.5f);
        Pointer.Down(Scenes.TouchTarget(), Ground(BallAt));
        Pointer.Drag(Scenes.TouchTarget(), to);
        // The drag is read while the first finger is still down.
        Vector3 drag = GameParameter.myThis.myFromPointerGO.transform.position - BallAt;
        if (curve)
        {
            Pointer.Down(Scenes.TouchTarget(), new Vector2(900, 300), 1);
            Pointer.Drag(Scenes.TouchTarget(), new Vector2(1000, 300), 1);
            Pointer.Up(Scenes.TouchTarget(), new Vector2(1000, 300), 1);
        }
        Pointer.Up(Scenes.TouchTarget(), to);
        return drag;
    }

    // A tap on the ground after the shot: MoveAfterShoot reads where the finger was.
    static void Tap(Vector3 spot)
    {
        Vector2 at = Ground(spot);
        Pointer.Down(Scenes.TouchTarget(), at);
        Pointer.Up(Scenes.TouchTarget(), at);
        UnityEngine.Object.FindObjectOfType<MoveAfterShoot>().MyWaitTurn();
    }

    // Drives the ball through the goal's triggers.
    static void IntoTheGoal()
    {
        // Starting at z 9 at 12 units a second, the ball reaches the triggers at z 13.5 and 15
        // (used in the goal test) within about 0.4 and 0.5 s.
        Ball.transform.position = new Vector3(0, 0.5f, 9);
        Ball.velocity = new Vector3(0, 0, 12);
    }

    [Fact]
    public void AMatchAgainstTheComputerFromTheMenuPlaysToTheEndAndPays()
    {
        ToMenu();
        MatchMakerUI match = MatchMakerUI.myThis;
        match.MyNewClickOnOnlineGame(0);
        // With no power-up drawn, the first click opens the slot machine instead of loading. After
        // a spin the same click starts loading and takes the 100 fee, leaving 900.
        Assert.True(MySlotMathiManager.myThis.mySlotPanel.activeSelf);
        Assert.False(match.myStartGameLoadingPanel.activeSelf);
        MySlotMathiManager.myThis.MyClickOnSpining();
        RunUntil(() => !MySlotMathiManager.myThis.mySlotPanel.activeSelf);
        match.MyNewClickOnOnlineGame(0);
        Assert.True(match.myStartGameLoadingPanel.activeSelf);
        Run(0.1f);
        Assert.Equal(900, MYGamerProperties.myThis.myMoney);
        RunUntil(() => Turns != null && Turns.myIsAllowPlay, 80);
        Assert.Equal(MYGamerProperties.myThis.myName, P(1).myName);
        Assert.True(P(2).myIsFake);
        Assert.Contains(P(2).myName, new[] { "Reza", "Sara", "Nima" });

        MyTurn(4);
        Vector3 start = BallAt, drag = Shoot(true);
        // The second finger's drag to the right pushes myKatOffset below -0.4.
        Assert.True(PushTheBall.myThis.myKatOffset < -0.4f);
        // Away from the drag, curving right.
        Run(0.35f);
        Vector3 early = Ball.velocity;
        Run(0.3f);
        // This is the upward part of the cross product of the early and later velocities, and it
        // is positive when the heading has turned right as seen from above. For example, early (0,
        // 0, 10) and later (2, 0, 9) give 10 * 2 - 0 = 20.
        Assert.True(early.z * Ball.velocity.x - early.x * Ball.velocity.z > 0.1f);
        // A cosine below -0.8 means the ball went off within about 37 degrees of straight against
        // the drag.
        Assert.True(Vector3.Dot((BallAt - start).normalized, drag.normalized) < -0.8);

        // A goal in each of the player's turns, the computer playing its turns between, until someone has 3.
        while (!Turns.myEndedGame)
        {
            IntoTheGoal();
            // The score before the goal is kept so the wait ends on exactly one more goal, and the
            // text must then show the new number.
            int score = P(1).myScore;
            RunUntil(() => P(1).myScore == score + 1, 5);
            Assert.Equal("" + P(1).myScore, Turns.myP1ScoreTxt.text);
            RunUntil(() => Turns.myEndedGame || !Turns.myIsP1Turn, 40);
            if (Turns.myEndedGame) break;
            // The computer walks to the ball and shoots in its turn.
            RunUntil(() => P(2).mySituation == 0, 20);
            // For the computer, situation 0 means it has reached the ball (within 2 units) and 3
            // means it has shot, after which the ball moves faster than 1.
            Assert.True(Vector3.Distance(P(2).transform.position, BallAt) < 2);
            RunUntil(() => P(2).mySituation == 3, 20);
            RunUntil(() => Ball.velocity.magnitude > 1, 1);
            RunUntil(() => Turns.myEndedGame || Turns.myIsP1Turn && P(1).mySituation == 0, 60);
        }
        // Pay is counted from 900 after the fee: 50 coins and 5 xp per goal, plus 200 coins and 10
        // xp for three goals, or only 2 xp otherwise. For example, 3 goals give 900 + 150 + 200 =
        // 1250 coins and 15 + 10 = 25 xp.
        int goals = P(1).myScore, money = 900 + goals * 50 + (goals == 3 ? 200 : 0), xp = goals * 5 + (goals == 3 ? 10 : 2);
        Assert.True(goals == 3 || P(2).myScore == 3);
        RunUntil(() => GameParameter.myThis.myEndPanel.myEndPanelGO.activeSelf, 10);
        Assert.Equal(money, MYGamerProperties.myThis.myMoney);
        Assert.Equal(xp, MYGamerProperties.myThis.myXp);
        // The saved money is polled for up to 5 s, and xp is then read from the same profile.
        RunUntil(() => AccountTests.Saved().Get<int>("money") == money, 5);
        Assert.Equal(xp, AccountTests.Saved().Get<int>("xp"));

        PauseMenuUi.myThis.MyLeaveRoom();
        RunUntil(() => EngineLoop.ActiveScene == "Meno" && PlayFabManager.myThis.myFirstRWDataComplete, 10);
        Run(1);
        // Back in the menu the coin text uses the N0 format, e.g. 1250 shown as 1,250.
        Assert.Equal(money.ToString("N0"), UiManager.myThis.myCoinText.text);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void WithTooFewCoinsForTheGroundTheBuyPanelOpensInstead()
    {
        ToMenu();
        RunUntil(() => PlayFabManager.myThis.myTitleDataLoaded);
        MYGamerProperties.myThis.myPowerUps[0] = 1;
        MYGamerProperties.myThis.myMoney = 200;
        // Here 200 coins are not enough for ground 1, so the buy panel opens and nothing is
        // charged even after 20 s.
        MatchMakerUI.myThis.MyNewClickOnOnlineGame(1);
        Assert.True(UiManager.myThis.myBuyCoinAndDiamond.activeSelf);
        Assert.False(MatchMakerUI.myThis.myStartGameLoadingPanel.activeSelf);
        Run(20);
        Assert.Equal(200, MYGamerProperties.myThis.myMoney);
        Assert.Equal("Meno", EngineLoop.ActiveScene);
    }

    [Fact]
    public void ATurnRunsAtHalfSpeedAndChangesOnceTheBallHasStopped()
    {
        StartMatch();
        // The wait starts with just under 10 s on the turn clock. Ten seconds later 5 remain, so
        // the clock runs at half speed, with the player's slider at 0.5 and the computer's at 0.
        RunUntil(() => Turns.myIsP1Turn && Turns.myIsAllowPlay && Turns.myTurnTime > 9.9f, 60);
        Run(10);
        Assert.Equal(5, Turns.myTurnTime, 0.1);
        Assert.Equal(0.5, Turns.myTurnTimeSlider1.value, 0.01);
        Assert.Equal(0, Turns.myTurnTimeSlider2.value);
        RunUntil(() => Turns.myTurnTime < 0.1f, 15);
        // Once time is up, a ball still rolling at 3 keeps the turn (myGoToNextTurn set) until its
        // speed falls to 0.9 or less, and only then does the turn pass.
        Ball.transform.position = new Vector3(-20, 0.5f, 4);
        Ball.velocity = new Vector3(-3, 0, 0);
        RunUntil(() => !Turns.myIsAllowPlay, 1);
        Assert.True(Turns.myIsP1Turn && Turns.myGoToNextTurn && Ball.velocity.magnitude > 0.9f);
        RunUntil(() => !Turns.myIsP1Turn, 10);
        Assert.True(Ball.velocity.magnitude <= 0.9f && !Turns.myGoToNextTurn);
        // Play in the next turn is held for between 1.9 and 2.1 s, then starts with a full 10.
        Run(1.9f);
        Assert.False(Turns.myIsAllowPlay);
        Run(0.2f);
        Assert.True(Turns.myIsAllowPlay);
        Assert.Equal(10, Turns.myTurnTime, 0.1);
    }

    [Fact]
    public void AGoalTakesBothGoalTriggersAndCountsForThePlayerWhoseTurnItIs()
    {
        StartMatch();
        MyTurn();
        void At(float z)
        {
            Ball.transform.position = new Vector3(0, 0.5f, z);
            Ball.velocity = Vector3.zero;
            Run(0.1f);
        }
        // Only left then right within 0.1 s scores. Left then right 5 s later leaves 0, and so
        // does right, out to 12, then left.
        float left = 13.5f, right = 15, clear = 12;
        At(left);
        Run(5);
        At(right);
        At(clear);
        At(left);
        Assert.Equal(0, P(1).myScore);
        At(right);
        Run(0.5f);
        Assert.Equal(1, P(1).myScore);
        // Once the goal has shown, its halves are cleared: one half alone is no goal and no cheer.
        Run(2);
        // After the goal has shown, moving from z 10 into the right half neither scores nor plays
        // the goal particles.
        At(10);
        At(right);
        Assert.False(Ball.GetComponent<CheckScore>().myGoalParticle.isPlaying);
        RunUntil(() => !Turns.myIsP1Turn && Turns.myIsAllowPlay, 40);
        // In the computer's turn the same goal counts for it and leaves the player's 1 unchanged.
        IntoTheGoal();
        RunUntil(() => P(2).myScore == 1, 3);
        Assert.Equal(1, P(1).myScore);
        Assert.Equal("1", Turns.myP2ScoreTxt.text);
    }

    [Fact]
    public void AtMatchTimeATieGoesOnAndTheNextGoalWins()
    {
        StartMatch();
        // A near-zero match time ends regular time at once. With the score level, play goes on and
        // myScoreToWin drops to 1, so whoever's turn it is wins on the next goal.
        Turns.NetworkmyMachTime = 0.01f;
        Run(1);
        Assert.True(Turns.myIsAllowPlay && !Turns.myEndedGame);
        Assert.Equal(1, Turns.myScoreToWin);
        bool mine = Turns.myIsP1Turn;
        IntoTheGoal();
        RunUntil(() => Turns.myEndedGame, 5);
        Assert.Equal(1, P(mine ? 1 : 2).myScore);
        Assert.Equal(mine, P(1).myWin);
        RunUntil(() => GameParameter.myThis.myEndPanel.myEndPanelGO.activeSelf, 10);
    }

    [Theory]
    [InlineData(true, 2, 95, 0, 900 + 2 * 50 + 200 + 150, 95 + 2 * 5 + 10, 1, 10)]
    [InlineData(false, 1, 995, 4, 900 + 50, 995 + 5 + 2, 5, 15)]
    public void TheEndPanelPaysGoalsTheWinAndALevelUpPrize(bool win, int goals, int xp, int level, int money, int newXp, int newLevel, int almas)
    {
        StartMatch();
        // In the first row, a win with 2 goals from 95 xp at level 0 ends at 900 + 100 + 200 + 150
        // = 1350 coins, 115 xp, level 1 and 10 almas. In the second, a loss with 1 goal from 995
        // xp at level 4 ends at 950 coins, 1002 xp, level 5 and 15 almas.
        MYGamerProperties.myThis.myXp = xp;
        MYGamerProperties.myThis.myLevel = level;
        P(1).myScore = goals;
        // 1 shows the win panel and 2 the loss panel for P(1).
        P(1).CallRpcMyShowWinPanel(win ? 1 : 2);
        RunUntil(() => GameParameter.myThis.myEndPanel.myEndPanelGO.activeSelf, 10);
        Assert.Equal(money, MYGamerProperties.myThis.myMoney);
        Assert.Equal(newXp, MYGamerProperties.myThis.myXp);
        Assert.Equal(newLevel, MYGamerProperties.myThis.myLevel);
        Assert.Equal(almas, MYGamerProperties.myThis.myAlmas);
        RunUntil(() => GameParameter.myThis.myEndPanel.myLevelUpPanel.activeSelf, 10);
        var saved = AccountTests.Saved();
        // The saved profile is read once the level-up panel shows.
        Assert.True(saved.Get<int>("money") == money && saved.Get<int>("xp") == newXp && saved.Get<int>("level") == newLevel && saved.Get<int>("almas") == almas);
    }

    [Fact]
    public void EachPowerDoesItsWorkOnceATurnForAnAlmas()
    {
        StartMatch();
        MyTurn();
        // The almas count shown in the match starts at 10, matching the profile.
        Assert.Equal("10", MYPowerManager.myThis.myCoinText.text);
        GameParameter gp = GameParameter.myThis;
        // done[i] tells whether power i + 1 has taken effect, so each one must be false before its
        // use and true after.
        Func<bool>[] done =
        {
            () => Turns.myP1Hidden && Ball.gameObject.layer == 14,
            () => PushTheBall.myThis.myFlesh,
            () => Turns.myP1Banana,
            () => P(1).myMagnet.activeSelf && P(1).myMagnet.transform.localScale.x == 10,
            () => gp.myWindImage.activeSelf,
            () => Ball.transform.localScale.x == 2,
            () => Ball.transform.localScale.x == 0.5f,
            () => Turns.myP2MadCloud && P(2).myAbrImage.activeSelf,
            () => Turns.myP2Mirror && P(2).myDampaeeImage.activeSelf,
            () => gp.myGrandpa.activeSelf,
        };
        for (int power = 1; power <= 10; power++)
        {
            // Hiding the buy panel before each use clears the once-a-turn lock. Without it, as
            // below, a second use changes nothing.
            Turns.RpcMyHideBuyPanel();
            MYGamerProperties.myThis.myPowerUps[2] = power;
            Assert.False(done[power - 1](), "power " + power);
            Turns.MyUsePower(2);
            Assert.True(done[power - 1](), "power " + power);
        }
        // Ten uses bring the almas from 10 to 1.
        Assert.Equal(10 - 9, MYGamerProperties.myThis.myAlmas);
        Assert.Equal("1", MYPowerManager.myThis.myCoinText.text);
        // A second use without the hide is refused and keeps the last almas. After the hide that
        // almas is spent, and with 0 left power 1 neither hides the player nor marks the turn as
        // used.
        Turns.MyUsePower(2);
        Assert.Equal(1, MYGamerProperties.myThis.myAlmas);
        Turns.RpcMyHideBuyPanel();
        Turns.MyUsePower(2);
        Turns.RpcMyHideBuyPanel();
        Turns.myP1Hidden = false;
        MYGamerProperties.myThis.myPowerUps[2] = 1;
        Turns.MyUsePower(2);
        Assert.True(MYGamerProperties.myThis.myAlmas == 0 && !Turns.myP1Hidden && !Turns.myUsedPowerThisTurn);

        // Before the player's turn, with the ball near the goal, the computer now and then uses power 6, 8 or 9.
        Ball.transform.position = new Vector3(0, 0.5f, 8);
        for (int i = 0; i < 40 && !(Turns.myP2BigBall || Turns.myP1MadCloud || Turns.myP1Mirror); i++)
            Turns.SendMessage("MyCheckForPowerUpFake");
        Assert.True(Turns.myP2BigBall || Turns.myP1MadCloud || Turns.myP1Mirror);
    }

    // Both players under a mirror: the computer's shot takes only its own.
    [Fact]
    public void AMirrorWaitsForItsOwnersShot()
    {
        StartMatch();
        // The wait stops in the computer's turn before it shoots, so both mirrors are already set
        // when the shot comes.
        RunUntil(() => !Turns.myIsP1Turn && Turns.myIsAllowPlay && P(2).mySituation != 3, 60);
        Turns.myP1Mirror = Turns.myP2Mirror = true;
        P(2).myDampaeeImage.SetActive(true);
        RunUntil(() => P(2).mySituation == 3, 30);
        Run(0.1f);
        Assert.True(Turns.myP1Mirror);
        Assert.False(Turns.myP2Mirror || P(2).myDampaeeImage.activeSelf);
    }

    [Fact]
    public void AfterTheShotTheShooterWalksToATappedSpotAndTheBallsLastUseExplodesIt()
    {
        StartMatch(() =>
        {
            // Ball 1 chosen with one use left makes this shot its last use.
            MYGamerProperties.myThis.myToop = 1;
            MYGamerProperties.myThis.myToopsTedad[1] = 1;
        });
        MyTurn(4);
        Shoot();
        Assert.Equal(3, P(1).mySituation);
        // The shot spends that last use, so myToop falls back to 0.
        Assert.Equal(0, MYGamerProperties.myThis.myToop);
        // The spot lies 8 units toward the middle and 1 unit back from the ball.
        Vector3 spot = new Vector3(BallAt.x + (BallAt.x > 0 ? -8 : 8), 0, BallAt.z - 1);
        Tap(spot);
        // Situation 33 marks a walk to a tapped spot, and the marker is placed at the spot's x.
        Assert.Equal(33, P(1).mySituation);
        Assert.True(GameParameter.myThis.myMovToPositionGO.activeSelf);
        Assert.Equal(spot.x, GameParameter.myThis.myMovToPositionGO.transform.position.x, 0.1);
        MeshRenderer[] areas = UnityEngine.Object.FindObjectOfType<MoveAfterShoot>().myMeshesNotToMoveTo;
        // A tap 4 units from the ball shows the no-go areas for about a second: they are on at
        // once and off after 1.1 s.
        Tap(BallAt + new Vector3(BallAt.x > 0 ? -4 : 4, 0, 0));
        Assert.True(areas.All(a => a.enabled));
        Run(1.1f);
        Assert.True(areas.All(a => !a.enabled));
        RunUntil(() => P(1).mySituation == 1, 10);
        // Situation 1 means the walk has ended within 0.1 of the spot and the turn has left the
        // player.
        Assert.True(Vector3.Distance(P(1).transform.position, spot) < 0.1f && !P(1).myTurn);
        Assert.False(GameParameter.myThis.myMovToPositionGO.activeSelf);

        ParticleSystem explode = GameParameter.myThis.myExplodeGO.GetComponent<ParticleSystem>();
        // After its last use the ball explodes, its mesh is hidden, and the profile saves 0 as its
        // ball.
        RunUntil(() => explode.isPlaying, 5);
        Assert.False(Ball.GetComponent<MeshRenderer>().enabled);
        Assert.Equal(0, AccountTests.Saved().Get<int>("toop"));
    }

    [Fact]
    public void TheBoundsAndTheResetZonesMoveTheBallBackAndThePondCostsABall()
    {
        StartMatch(() =>
        {
            MYGamerProperties.myThis.myToop = 1;
            MYGamerProperties.myThis.myToopsTedad[1] = 7;
        });
        MyTurn();
        Vector3[] points = ResetPositions.myThis.myResetPoints.Select(t => t.position).ToArray();
        // Past the back line at z -12, the ball is put on one of the reset points within 2 s.
        Ball.transform.position = new Vector3(0, 0.5f, -12);
        Ball.velocity = new Vector3(0, 0, -10);
        RunUntil(() => points.Contains(BallAt), 2);

        Ball.transform.position = new Vector3(-19, 0.5f, -2);
        Ball.velocity = Vector3.zero;
        Run(0.1f);
        // From 7 uses of ball 1, the reset and the pond at (-19, 0.5, -2) leave 5, and the pond
        // also plays the explosion.
        Assert.Equal(5, MYGamerProperties.myThis.myToopsTedad[1]);
        Assert.True(GameParameter.myThis.myExplodeGO.GetComponent<ParticleSystem>().isPlaying);

        // Out at z 25, the turn passes with the first reset marker showing and the ball back at a
        // reset point.
        Ball.transform.position = new Vector3(10, 0.5f, 25);
        RunUntil(() => !Turns.myIsP1Turn && Turns.myIsAllowPlay, 40);
        Assert.True(Turns.myResetPositionRPs[0].transform.GetChild(0).gameObject.activeSelf);
        RunUntil(() => points.Contains(BallAt), 1);
    }

    [Fact]
    public void TheCamerasFollowTheBallAndTheFiguresFaceTheCameraAndFlipBySide()
    {
        StartMatch();
        MyTurn(6);
        GameParameter gp = GameParameter.myThis;
        Transform cam = gp.myCameraTrans;
        Vector3 goal = gp.myGoalTargetTrans.position, behind = BallAt - goal, back = cam.position - BallAt;
        // In the player's turn the second ball camera leads. The camera sits 10 units from the
        // ball on the side away from the goal, within about 6 degrees of the goal-ball line, and
        // looks at the goal.
        Assert.True(gp.myBallCam2Component.myEnable && !gp.myBallCam1Component.myEnable);
        Assert.True(Toward(new Vector3(behind.x, 0, behind.z), new Vector3(back.x, 0, back.z), 0.995f));
        Assert.Equal(10, new Vector3(back.x, 0, back.z).magnitude, 1.0);
        Assert.True(Toward(cam.forward, goal - cam.position, 0.998f));

        gp.myGrandpa.SetActive(true);
        Run(0.1f);
        Transform[] models = { P(1).transform.GetChild(0), P(2).transform.GetChild(0) };
        foreach (Transform figure in models.Concat(new[] { P(1).transform.GetChild(1), gp.myGrandpa.transform }))
        {
            // Only the two player models flip by side, 1 when left of the ball and -1 otherwise.
            // The second child of P(1) and the grandpa always have -1, and every figure faces the
            // camera.
            Assert.Equal(models.Contains(figure) && figure.position.x < BallAt.x ? 1 : -1, figure.localScale.x);
            Assert.True(Toward(figure.forward, cam.position - figure.position));
        }

        Font latin = Turns.myP1NameTxt.font;
        Assert.Same(latin, Turns.myP2NameTxt.font);
        // A leading non-Latin character makes MyChangeText switch to another font, while the Latin
        // names share one.
        Turns.myP2NameTxt.text = "\u0633" + P(2).myName;
        ChangeFont.myThis.MyChangeText(Turns.myP2NameTxt);
        Assert.NotSame(latin, Turns.myP2NameTxt.font);

        Shoot();
        RunUntil(() => !Turns.myIsP1Turn && Turns.myIsAllowPlay, 40);
        Run(0.5f);
        Assert.True(gp.myBallCam1Component.myEnable && !gp.myBallCam2Component.myEnable);
        // In the computer's turn the first ball camera leads. With the ball 15 units to the side
        // away from the computer, the camera ends near (side / 3, 9, -7), e.g. (5, 9, -7) for side
        // 15, and looks at the goal.
        float side = P(2).transform.position.x > 0 ? -15 : 15;
        Ball.transform.position = new Vector3(side, 0.5f, 10);
        Run(6);
        Assert.True(Vector3.Distance(new Vector3(side / 3, 9, -7), cam.position) < 2 && Toward(cam.forward, goal - cam.position, 0.99f));
    }

    [Fact]
    public void TheMenuCameraAndFigureSitByTheScreensAspectAndItsPiecesMove()
    {
        ToMenu();
        // f places a 16:9 screen between aspects 1.33 and 2: (1.778 - 1.33) / 0.67 ≈ 0.67, so the
        // camera sits near x 1.0 and the figure near x -2.67.
        float f = (16f / 9 - 1.33f) / (2 - 1.33f);
        Transform camera = CameraInTheMeno.myThis.transform, figure = Scenes.Find("MenoCharacter").transform;
        Assert.True(Vector3.Distance(new Vector3(f * 1.5f, 20, 0), camera.position) < 0.01f);
        Assert.True(Vector3.Distance(new Vector3(-2 - f, -1, 0), figure.position) < 0.01f);
        Assert.True(Toward(figure.forward, camera.position - figure.position));
        // A click on the figure plays the Hit state on the chosen character's child.
        Program.Run("click MenoCharacter");
        Assert.True(figure.GetChild(MYGamerProperties.myThis.myChar).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Hit"));

        GameObject particle = Scenes.Find("MenoParticle");
        Assert.True(particle.GetComponentsInChildren<ParticleSystem>().All(p => p.isPlaying));
        // The particles play on entry and switch themselves off within 2 s, and the ball lies at
        // 270 degrees with one of its own textures.
        RunUntil(() => !particle.activeSelf, 2);
        Transform ball = Scenes.Find("MenoBall").transform;
        Assert.Equal(270, ball.rotation.eulerAngles.x, 0.1);
        Assert.Contains(ball.GetComponent<Renderer>().material.mainTexture, ball.GetComponent<ItemStart>().myTextures);

        // The connection panel's dots, the grandpa's welcome, the ball shop's snap.
        GameObject connect = UiManager.myThis.myConnectPanel;
        connect.SetActive(true);
        Text dots = connect.GetComponentInChildren<Text>();
        dots.text = string.Empty;
        Run(4.1f);
        // A dot every 2 s, also on a panel that has opened before.
        Assert.Equal("..", dots.text);
        var seen = new System.Collections.Generic.HashSet<string>();
        for (int i = 0; i < 12; i++)
        {
            Run(1);
            seen.Add(dots.text);
        }
        // Over the next 12 s the text takes more than two different lengths, always one to five
        // dots.
        Assert.True(seen.Count > 2 && seen.All(t => t.Length > 0 && t.Length < 6 && t.Trim('.') == ""));
        connect.SetActive(false);
        GameObject welcome = MatchMakerUI.myThis.myWelcomeToTutPanel;
        MatchMakerUI.myThis.myShowWelcomePanel();
        // The welcome panel has no clip at first and picks one of its own clips within 0.5 s.
        Assert.Null(welcome.GetComponent<AudioSource>().clip);
        Run(0.5f);
        Assert.Contains(welcome.GetComponent<AudioSource>().clip, welcome.GetComponent<GrandPaTalk>().myAudioes);
        welcome.SetActive(false);
        UiManager.myThis.MyCustomizeMenoShow();
        Run(0.2f);
        UnityEngine.Object.FindObjectOfType<ShopPanelManager>().MyShowPanel(2);
        ScrollRect scroll = Scenes.Find("BallScroll").GetComponent<ScrollRect>();
        int items = scroll.content.childCount;
        Pointer.Down(scroll.gameObject, new Vector2(640, 300));
        Pointer.Drag(scroll.gameObject, new Vector2(560, 300));
        Pointer.Up(scroll.gameObject, new Vector2(560, 300));
        float at = scroll.horizontalNormalizedPosition;
        Run(10);
        // A drag snaps to the nearest item. With 5 items and a release at 0.6, 0.6 * 4 = 2.4
        // rounds to 2, and the scroll settles at 0.5.
        Assert.Equal(Math.Round(at * (items - 1)) / (items - 1), scroll.horizontalNormalizedPosition, 3);
        // Let go a little short of halfway between two balls: the nearer one.
        Pointer.Down(scroll.gameObject, new Vector2(640, 300));
        Pointer.Drag(scroll.gameObject, new Vector2(630, 300));
        scroll.horizontalNormalizedPosition = 1.45f / (items - 1);
        Pointer.Up(scroll.gameObject, new Vector2(630, 300));
        Run(10);
        Assert.Equal(1f / (items - 1), scroll.horizontalNormalizedPosition, 3);

        // Choosing a ground shows the fee spent and the loading panel's count-down.
        MYGamerProperties.myThis.myPowerUps[0] = 1;
        MatchMakerUI.myThis.MyNewClickOnOnlineGame(0);
        Text fee = UiManager.myThis.myCoinAddAmount.GetComponent<Text>();
        // The fee shows as -100 in red.
        Assert.True(fee.text == "-100" && fee.color.r == 1 && fee.color.g == 0);
        Run(4);
        // Four seconds in, the count-down image is at 0.8, which fits a fill falling from 1 by
        // 0.05 a second.
        Assert.Equal(0.8, Scenes.Find("CountDown").GetComponent<Image>().fillAmount, 0.01);
    }
}
