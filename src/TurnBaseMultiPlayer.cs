/*
 * Runs a two-player turn-based match on Unity's UNet networking. It seats the first two characters
 * that ask for a number and picks which side starts. It then hands the turn back and forth: each
 * handover puts pieces back in place, tells the active and the waiting character, recolours the
 * turn markers and restarts the turn countdown. FixedUpdate drains the synced turn and match
 * clocks on every device, and on the host it checks for timeouts, while MyNextTurn compares scores
 * with myScoreToWin before passing the turn. Ten synced fields carry shared state through dirty
 * bits in a fixed order, and commands and RPCs travel by ids registered in the static constructor.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using UnityEngine.UI;

public partial class TurnBaseMultiPlayer : NetworkBehaviour
{
    /// <summary>
    /// Set in Awake, so the instance that woke last is the one other scripts and this class's
    /// coroutines reach through it.
    /// </summary>
    public static TurnBaseMultiPlayer myThis;

    /// <summary>
    /// Which side may act. MyFirstTurn chooses it and MyNextTurn flips it; every device reads it to
    /// colour the turn markers and fill the sliders.
    /// </summary>
    [SyncVar]
    public bool myIsP1Turn;
    /// <summary>
    /// Arms the timeout checks in CmdMySetupTime. MyChangeTurn sets it, and a turn timeout or a
    /// decided match clears it.
    /// </summary>
    [SyncVar]
    public bool myIsAllowPlay;
    /// <summary>
    /// Filled in order by CmdMyGetPlayerNum. A null seat once myStartedGame is true makes
    /// FixedUpdate start MyCheckInternetConnection.
    /// </summary>
    [SyncVar]
    public GameObject myPlayer1;
    [SyncVar]
    public GameObject myPlayer2;
    /// <summary>
    /// Starting value of myMachTime. FixedUpdate takes half of each step's time off, so 600 lasts
    /// about 1200 s of game time.
    /// </summary>
    public float myTimeToEndMach = 600;
    /// <summary>
    /// Value myTurnTime is reset to at each turn, and the divisor for the turn sliders, so a fresh
    /// turn fills a slider to 1.
    /// </summary>
    public float myTimeToChangeTurn = 10;
    public float myTimeToChangeTurnAfterShoot = 5;
    public float myTimeAfterGoal = 10;

    public Text myP1NameTxt;
    public Text myP1ScoreTxt;
    public Image myP1TurnImg;

    public Text myP2NameTxt;
    public Text myP2ScoreTxt;
    public Image myP2TurnImg;

    /// <summary>
    /// MyNextTurn ends the match when a score reaches this value (&gt;=). MyEndTime raises it to
    /// one above a tied score when the match clock runs out level.
    /// </summary>
    public int myScoreToWin = 3;

    public Text myMachTimeTxt;
    public Slider myTurnTimeSlider1;
    public Slider myTurnTimeSlider2;
    /// <summary>
    /// Turn countdown. FixedUpdate keeps it between 0 and 160.
    /// </summary>
    [SyncVar]
    public float myTurnTime;
    /// <summary>
    /// Match countdown. FixedUpdate keeps it between 0 and 1200.
    /// </summary>
    [SyncVar]
    public float myMachTime;

	/// <summary>
	/// Each entry gets its set-position command on every call of MyChangeTurn, before the turn is
	/// set up.
	/// </summary>
	public SetPosition[] mySetPositionSPs;
	public ResetPosition[] myResetPositionRPs;

    /// <summary>
    /// When true, MyNextTurn moves the ball to a reset point, stops it and clears this flag before
    /// the next turn.
    /// </summary>
    public bool myGoaldedInThisTurn;

    /// <summary>
    /// Set once both seats are filled. Before that, an empty seat is not treated as a departure,
    /// and the 80 s check in Awake leaves the room.
    /// </summary>
    [SyncVar]
    public bool myStartedGame;
    /// <summary>
    /// Set when a winner is decided. MyCheckInternetConnection then repeats MyWinner instead of
    /// awarding the match to the player who stayed.
    /// </summary>
    [SyncVar]
    public bool myEndedGame;

    /// <summary>
    /// Once true, FixedUpdate on this device does nothing more: no countdown, no UI refresh and no
    /// timeout checks.
    /// </summary>
    public bool myEndOnce;

    public bool myP1Hidden;
    public bool myP1Flesh;
    public bool myP1Banana;
    public bool myP1BigBall;
    public bool myP1LittleBall;
    public bool myP1MadCloud;
    public bool myP1Mirror;


    public bool myP2Hidden;
    public bool myP2Flesh;
    public bool myP2Banana;
    public bool myP2BigBall;
    public bool myP2LittleBall;
    public bool myP2MadCloud;
    public bool myP2Mirror;

    public bool myP2FakeBananaUse;

    /// <summary>
    /// Raised by CmdMySetupTime when the turn clock reaches zero during play.
    /// </summary>
    [SyncVar]
    public bool myGoToNextTurn;
    [SyncVar]
    public bool myReadyToRestart;

    private PlaySound myPs;

    /// <summary>
    /// 1 or 2, set by MyEndTime or MyNextTurn when a match is decided, and 0 until then.
    /// </summary>
    private int MyWinner;

    /// <summary>
    /// True for 3 s after a dialog pick, which blocks further picks until MyEnableDialog clears it.
    /// </summary>
    public bool myDialogDelay;

    /// <summary>
    /// When true, FixedUpdate returns at once.
    /// </summary>
    public bool myDisconnectOnePlayer;

    public Image myDialogImageLeft;
    public Image myDialogImageRight;

    public GameObject myStartPanel;
    public GameObject myGamePanel;
    public GameObject myControlPanel;
    public GameObject myDialogPanel;
    public GameObject myCloudLeft;
    public GameObject myCloudRight;
    public GameObject myFakePlayer;

    /// <summary>
    /// Limits this device to one power per turn. MyUsePower sets it and RpcMyHideBuyPanel clears it
    /// at each handover in MyNextTurn.
    /// </summary>
    public bool myUsedPowerThisTurn;
    /// <summary>
    /// Moment of the last pause. Its default value means the app has not been paused yet.
    /// </summary>
    private System.DateTime myLastTime;

    void Awake()
    {
        myThis = this;

        // The start panel stays up until MyHideStartWP hides it, 1.6 s after the match starts
        // outside the tutorial.
        myStartPanel.SetActive(true);

        myPs = GetComponent<PlaySound>();
        // MyCreateFakePlayer waits a further 4 s, so a computer opponent appears about 8 s after
        // Awake if the second seat is still empty.
        if (MYNetworkLobbyManager.myThis.myCreateFakePlayer)
        {
            Invoke("MyCreateFakePlayer", 4);
        }
		// If no match has started 80 s after Awake, MyGoToMenoOpponentNotConnected leaves the
		// room.
		Invoke("MyGoToMenoOpponentNotConnected", 80);
    }

    void Start()
    {
        PlayFabManager.myThis.MyAddGameNumber();
    }

	void MyGoToMenoOpponentNotConnected()
	{
		if (!myStartedGame) {
			PauseMenuUi.myThis.MyLeaveRoom ();
		}
	}

    IEnumerator MyCheckInternetConnection()
    {
        // Set before the request is sent. FixedUpdate returns early on myEndOnce, so it won't
        // start this coroutine again on every step while the request is pending.
        myEndOnce = true;
        WWW mWww;
        mWww = new WWW("http://google.com");
        // Suspends until the request finishes. mWww.error is then null on success and holds a
        // message on failure.
        yield return mWww;
        if (mWww.error != null)
        {
            // On a failed request, the win panel is shown through whichever player object remains.
            // The number passed is 1 when player 2's object is present and 2 when only player 1's
            // is.
            if (TurnBaseMultiPlayer.myThis.myPlayer2 != null)
            {
                TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<MYCharacter2>().CallRpcMyShowWinPanel(1);
                myEndOnce = true;
            }
            else if (TurnBaseMultiPlayer.myThis.myPlayer1 != null)
            {
                TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<MYCharacter2>().CallRpcMyShowWinPanel(2);
                myEndOnce = true;
            }
            
        }
        else
        {
            // On success, a departure by player 1 before the match ended gives the match to player
            // 2. After the match ended, MyWinner is repeated, so leaving late doesn't change the
            // result.
            if (myPlayer1 == null && myStartedGame)
            {
                if (!myEndedGame)
                {
                    myPlayer2.GetComponent<MYCharacter2>().CallRpcMyShowWinPanel(2);
                    myEndOnce = true;
                    yield break;
                }
                else if(myEndedGame)
                {
                    myPlayer2.GetComponent<MYCharacter2>().CallRpcMyShowWinPanel(MyWinner);
                    myEndOnce = true;
                    yield break;
                }
                
            }
            // The same rule with the seats swapped: player 2 gone before the end gives the match
            // to player 1, and after the end MyWinner is repeated.
            if (myPlayer2 == null && myStartedGame)
            {
                if (!myEndedGame)
                {
                    myPlayer1.GetComponent<MYCharacter2>().CallRpcMyShowWinPanel(1);
                    myEndOnce = true;
                    yield break;
                }
                else if(myEndedGame)
                {
                    myPlayer1.GetComponent<MYCharacter2>().CallRpcMyShowWinPanel(MyWinner);
                    myEndOnce = true;
                    yield break;
                }
            }
            // These last two checks are reached only when myStartedGame is false, since every
            // started-game branch above breaks out first.
            if (myPlayer2 == null)
            {
                myPlayer1.GetComponent<MYCharacter2>().CallRpcMyShowWinPanel(1);
            }
            if (myPlayer1 == null)
            {
                myPlayer2.GetComponent<MYCharacter2>().CallRpcMyShowWinPanel(2);
            }
            
        }
    }

    /// <summary>
    /// Unity calls this with true when the app goes to the background and with false when it comes
    /// back. Leaving tells the opponent's object MyOpponentLeft. Coming back within 20 s calls
    /// MyOpponentCameBack on it, and a longer absence hands the match to the opponent through
    /// GameParameter's character. The tutorial skips all of this.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)	
	{
        if (MYGamerProperties.myThis.myShowTutorial)
        {
            return;
        }

        if (!pauseStatus)
		{
            // A resume with no pause before it (the call at start-up) has no time away to measure.
            if (myLastTime == default(System.DateTime))
            {
                return;
            }
            System.TimeSpan span = (System.DateTime.Now - myLastTime);
            double totalSeconds = span.TotalSeconds;
            // For example, a resume 25 s after the pause gives 25 > 20, so player 1 sends 2 and
            // player 2 sends 1 as the winner. A resume after 12 s takes the else branch instead.
            if (totalSeconds > 20)
            {
                if (GameParameter.myThis.mycharacter.myPlayerNum == 1)
                {
                    GameParameter.myThis.mycharacter.CallRpcMyShowWinPanel(2);
                }
                else if (GameParameter.myThis.mycharacter.myPlayerNum == 2)
                {
                    GameParameter.myThis.mycharacter.CallRpcMyShowWinPanel(1);
                }
            }
            else
            {
                if (GameParameter.myThis.mycharacter.myPlayerNum == 1)
                {
                    myThis.myPlayer2.GetComponent<MYCharacter2>().MyOpponentCameBack();
                }
                else if (GameParameter.myThis.mycharacter.myPlayerNum == 2)
                {
                    myThis.myPlayer1.GetComponent<MYCharacter2>().MyOpponentCameBack();
                }
            }
            
		}
		else
		{
            // Stores the moment of leaving so the resume branch can measure the time away.
            myLastTime = System.DateTime.Now;
            if (GameParameter.myThis.mycharacter.myPlayerNum == 1)
            {
                myThis.myPlayer2.GetComponent<MYCharacter2>().MyOpponentLeft();
            }
            else if (GameParameter.myThis.mycharacter.myPlayerNum == 2)
            {
                myThis.myPlayer1.GetComponent<MYCharacter2>().MyOpponentLeft();
                
            }
		}

	}

	void FixedUpdate()
	{
        if (MYGamerProperties.myThis.myShowTutorial)
        {
            return;
        }
        if (myDisconnectOnePlayer)
        {
            return;
        }

        if (myEndOnce)
        {
            return;
        }

        // A seat emptied after the start. MyCheckInternetConnection sets myEndOnce right away, so
        // this branch starts the coroutine only once.
        if (myPlayer1 == null && myStartedGame)
        {
            StartCoroutine("MyCheckInternetConnection");
            return;
        }
        else if (myPlayer2 == null && myStartedGame)
        {
            StartCoroutine("MyCheckInternetConnection");
            return;
        }

        // Each fixed step removes half its time. With a 0.02 s step, 10 becomes 9.99, so a 10-unit
        // turn lasts about 20 s. The clamp stops both clocks at exactly 0, which the timeout
        // checks test for.
        NetworkmyTurnTime = Mathf.Clamp(myTurnTime - Time.deltaTime/2, 0f, 160f);
        NetworkmyMachTime = Mathf.Clamp(myMachTime - Time.deltaTime/2, 0f, 1200f);
        // Only the active side's slider shows the remaining fraction, and the other reads 0. For
        // example, turn time 5 out of 10 gives 0.5.
        if (myIsP1Turn)
        {
            myTurnTimeSlider1.value = myTurnTime / myTimeToChangeTurn;
            myTurnTimeSlider2.value = 0;
        }
        else
        {
            myTurnTimeSlider1.value = 0;
            myTurnTimeSlider2.value = myTurnTime / myTimeToChangeTurn;
        }
        
        // Whole minutes, then the remainder in seconds, each padded to two digits. For example,
        // 125 shows "02:05".
        myMachTimeTxt.text = Mathf.Floor(myMachTime / 60).ToString("00") + ":" + (myMachTime % 60).ToString("00");

        // Every device counts down locally, but only the host runs the timeout checks.
        // OnDeserialize overwrites the client's values whenever the host sends them.
        if (isServer)
        {
            CallCmdMySetupTime();
        }

	}
    /// <summary>
    /// Both checks require myIsAllowPlay. A turn timeout clears it, so that branch fires once per
    /// turn until MyChangeTurn re-arms it. On a tied match clock, MyEndTime leaves it set, so the
    /// match branch runs again on every step until play stops.
    /// </summary>
    [Command]
    public void CmdMySetupTime()
    {
        if (myTurnTime <= 0 && myIsAllowPlay)
        {
            NetworkmyTurnTime = myTurnTime;
            NetworkmyMachTime = myMachTime;
            NetworkmyIsAllowPlay = false;
            NetworkmyGoToNextTurn = true;
        }
        if (myMachTime <= 0 && myIsAllowPlay)
        {

            NetworkmyTurnTime = myTurnTime;
            NetworkmyMachTime = myMachTime;
            MyEndTime();
        }
    }
    [Command]
    void CmdMyCallShowTimeUi()
    {
        // Passes the request on to all clients as an RPC.
        CallRpcMyShowTimeUi();
    }
    [ClientRpc]
    void RpcMyShowTimeUi()
    {
    }

    /// <summary>
    /// Each character asks for its number once it is in the game: the first is player 1, the
    /// second player 2, and any later one is told 3, which leaves the room. With both seats taken,
    /// the match starts; the first turn is set up 2 s later, once the characters have shown up.
    /// </summary>
    [Command]
    public void CmdMyGetPlayerNum(GameObject myPlayerGO)
    {
        // A third or later caller is told number 3 with player 1's object, and the seats stay as
        // they are.
        if (myPlayer1 == null)
        {
            NetworkmyPlayer1 = myPlayerGO;
        }
        else if (myPlayer2 == null)
        {
            NetworkmyPlayer2 = myPlayerGO;
        }
        else
        {
            myPlayerGO.GetComponent<MYCharacter2>().RpcMyChangePlayerNum(3, myPlayer1);
            return;
        }
        // The first caller stops here until a second character fills the other seat.
        if (myPlayer1 == null || myPlayer2 == null)
        {
            return;
        }
        // Each seated character learns its number and gets its opponent's object.
        myPlayer1.GetComponent<MYCharacter2>().RpcMyChangePlayerNum(1, myPlayer2);
        myPlayer2.GetComponent<MYCharacter2>().RpcMyChangePlayerNum(2, myPlayer1);

        NetworkmyStartedGame = true;
        CallRpcMyHideStartWaitingPanel();
        // Both clocks start from their full values when the match begins.
        NetworkmyMachTime = myTimeToEndMach;
        NetworkmyTurnTime = myTimeToChangeTurn;
        // Starts the host's self-rescheduling sound loop.
        MyHamsyeVoice();
        // In the tutorial MySetTut runs the first turn change itself (MyNextTurn, then MyChangeTurn).
        if (MYGamerProperties.myThis.myShowTutorial)
        {
            TutorialManager.myThis.MySetTut();
        }
        else
        {
            Invoke("MyChangeTurn", 2f);
        }
    }

    /// <summary>
    /// Chooses the starting side once when the server starts. The first MyChangeTurn uses it
    /// without flipping it.
    /// </summary>
    public override void OnStartServer()
    {
        MyFirstTurn();
    }

    [Server]
    private void MyFirstTurn()
    {
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Void TurnBaseMultiPlayer::MyFirstTurn()' called on client");
            return;
        }

        // The integer overload of Random.Range excludes its maximum, so this gives 0 or 1 with
        // even odds, and 0 means player 2 starts.
        int myTrun = Random.Range(0, 2);
        if (myTrun == 0)
        {
            NetworkmyIsP1Turn = false;

        }
        else
        {
            NetworkmyIsP1Turn = true;
        }
    }

    [ClientRpc]
	public void RpcMySetPlayers()
	{
        // Both seats must be filled, because each label takes its player object's name.
        myP1NameTxt.text = myPlayer1.name;
        ChangeFont.myThis.MyChangeText(myP1NameTxt);

        myP2NameTxt.text = myPlayer2.name;
        ChangeFont.myThis.MyChangeText(myP2NameTxt);
	}
    [ClientRpc]
	private void RpcMyHideStartWaitingPanel()
	{
        // The panel is hidden 1.6 s after the RPC arrives, through MyHideStartWP.
        Invoke("MyHideStartWP", 1.6F);
        
	}
    /// <summary>
    /// In the tutorial the start panel stays up, and the turn lengths become 1000 on this device
    /// only, since these two fields aren't synced.
    /// </summary>
    void MyHideStartWP()
    {
        if (!MYGamerProperties.myThis.myShowTutorial)
        {
            myStartPanel.SetActive(false);
        }
        else
        {
            myTimeToChangeTurn = 1000;
            myTimeToChangeTurnAfterShoot = 1000;
        }
        
    }

    void MyHamsyeVoice()
    {
        // Checks the AudioSource on both player objects, so both seats must be filled before this
        // runs.
        if (!myPlayer1.GetComponent<AudioSource>().isPlaying && !myPlayer2.GetComponent<AudioSource>().isPlaying)
        {
            // When neither player object is playing audio, a sound plays and the next one is
            // scheduled 240 to 599 s later. Otherwise it tries again in 20 to 59 s.
            myPs.MyPlay(1, 1, 0);
            Invoke("MyHamsyeVoice", Random.Range(240, 600));
        }
        else
        {
            Invoke("MyHamsyeVoice", Random.Range(20, 60));
        }
        
    }

    [ClientRpc]
    public void RpcMyHideBuyPanel()
    {
        // Runs on every client at each handover in MyNextTurn. It clears the one-power-per-turn
        // flag and shows the game and control panels again.
        myUsedPowerThisTurn = false;
		myGamePanel.SetActive(true);
		myControlPanel.SetActive(true);
    }
    [Command]
    private void CmdMySetupTurn()
    {
        // Nothing happens unless both seats are filled. The active side gets RpcMyReadyTurn and
        // the waiting side CmdMyNotMyTurn.
        if (myPlayer1 != null && myPlayer2 != null)
        {
            if (myIsP1Turn)
            {

                myPlayer1.GetComponent<MYCharacter2>().CallRpcMyReadyTurn();
                myPlayer2.GetComponent<MYCharacter2>().CallCmdMyNotMyTurn();
            }
            else
            {

                myPlayer1.GetComponent<MYCharacter2>().CallCmdMyNotMyTurn();
                myPlayer2.GetComponent<MYCharacter2>().CallRpcMyReadyTurn();

            }
        }
    }
    [Command]
    private void CmdMySetVelocityToZero()
    {
        CallRpcMySetVelocityToZero();
    }

    [ClientRpc]
    private void RpcMySetVelocityToZero()
    {
        // Each client stops the ball's linear and angular motion on its own copy of the rigidbody.
        GameParameter.myThis.myBallRB.velocity = Vector3.zero;
        GameParameter.myThis.myBallRB.angularVelocity = Vector3.zero;
    }
    [Command]
    private void CmdMySetupUi()
    {
        // The UI RPC goes out 0.2 s later, through the command method named as a string.
        Invoke("CmdMyShowUi", 0.2F);
    }

    [Command]
    void CmdMyShowUi()
    {
        CallRpcMyShowUiDelay();
    }

    [ClientRpc]
    public void RpcMyShowUiDelay()
    {
        // Reads myIsP1Turn as this client holds it when the RPC arrives, and marks the side to
        // move in green.
        if (myIsP1Turn)
        {
            myP1TurnImg.color = Color.green;
            myP2TurnImg.color = Color.white;
        }
        else
        {
            myP1TurnImg.color = Color.white;
            myP2TurnImg.color = Color.green;
        }
    }

    [Server]
    public void MyEndTime()
    {
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Void TurnBaseMultiPlayer::MyEndTime()' called on client");
            return;
        }
        // The match clock has run out. A higher score wins outright, the result goes to both
        // player objects, and myEndOnce stops the host's FixedUpdate.
        if (myPlayer1.GetComponent<MYCharacter2>().myScore > myPlayer2.GetComponent<MYCharacter2>().myScore)
        {
            NetworkmyEndedGame = true;
            myEndOnce = true;
            MyWinner = 1;
            myPlayer1.GetComponent<MYCharacter2>().CallRpcMyShowWinPanel(1);
            myPlayer2.GetComponent<MYCharacter2>().CallRpcMyShowWinPanel(1);
            NetworkmyIsAllowPlay = false;
        }
        else if (myPlayer1.GetComponent<MYCharacter2>().myScore < myPlayer2.GetComponent<MYCharacter2>().myScore)
        {
            MyWinner = 2;
            NetworkmyEndedGame = true;
            myEndOnce = true;
            myPlayer1.GetComponent<MYCharacter2>().CallRpcMyShowWinPanel(2);
            myPlayer2.GetComponent<MYCharacter2>().CallRpcMyShowWinPanel(2);
            NetworkmyIsAllowPlay = false;
        }else
        {
            // A level score turns the match into sudden death. For example, at 2–2 myScoreToWin
            // becomes 3, so MyNextTurn ends the match after the next goal.
            myScoreToWin = myPlayer1.GetComponent<MYCharacter2>().myScore + 1;
        }

    }
    /// <summary>
    /// Host-side moves for a computer opponent in seat 2, made only on player 1's turns and never
    /// in the tutorial. It runs 1.8 s after MyNextTurn flips the turn, just before MyChangeTurn at
    /// 2 s.
    /// </summary>
    void MyCheckForPowerUpFake()
    {
        if (MYGamerProperties.myThis.myShowTutorial)
        {
            return;
        }
        if (myIsP1Turn && myPlayer2.GetComponent<MYCharacter2>().myIsFake)
        {
            // When player 1 is more than 15 units from the ball and the ball lies outside the band
            // -3 ≤ x ≤ 3, Random.Range(0, 4) gives a 1-in-4 chance of power 3.
            if (Vector3.Distance(myPlayer1.transform.position, GameParameter.myThis.myBallTrans.position) > 15)
            {
                if (GameParameter.myThis.myBallTrans.position.x > 3 || GameParameter.myThis.myBallTrans.position.x < -3)
                {
                    int myRand1 = Random.Range(0, 4);
                    if (myRand1 == 0)
                    {
                        myPlayer2.GetComponent<MYCharacter2>().MyCallCmdMyUsePower("2", 3);
                    }
                }
            }
            // When GameParameter's object is within 15 units of the ball, 13 outcomes are possible
            // and 0, 1 and 2 choose powers 6, 8 and 9, a 3-in-13 chance in all. Both checks can
            // fire on the same turn.
            if (Vector3.Distance(GameParameter.myThis.transform.position, GameParameter.myThis.myBallTrans.position) < 15)
            {
                int myRand1 = Random.Range(0, 13);
                if (myRand1 == 0)
                {
                    myPlayer2.GetComponent<MYCharacter2>().MyCallCmdMyUsePower("2", 6);
                }
                else if (myRand1 == 1)
                {
                    myPlayer2.GetComponent<MYCharacter2>().MyCallCmdMyUsePower("2", 8);
                }
                else if (myRand1 == 2)
                {
                    myPlayer2.GetComponent<MYCharacter2>().MyCallCmdMyUsePower("2", 9);
                }
            }
        }
    }
    [Server]
    public void MyNextTurn()
    {
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Void TurnBaseMultiPlayer::MyNextTurn()' called on client");
            return;
        }
        // Player 1 is checked first, so player 1 wins if both scores are at the threshold.
        if (myPlayer1.GetComponent<MYCharacter2>().myScore >= myScoreToWin)
        {
            MyWinner = 1;
            NetworkmyEndedGame = true;
            myPlayer1.GetComponent<MYCharacter2>().CallRpcMyShowWinPanel(1);
            myPlayer2.GetComponent<MYCharacter2>().CallRpcMyShowWinPanel(1);
            NetworkmyIsAllowPlay = false;
        }
        else if (myPlayer2.GetComponent<MYCharacter2>().myScore >= myScoreToWin)
        {
            MyWinner = 2;
            NetworkmyEndedGame = true;
            myPlayer1.GetComponent<MYCharacter2>().CallRpcMyShowWinPanel(2);
            myPlayer2.GetComponent<MYCharacter2>().CallRpcMyShowWinPanel(2);
            NetworkmyIsAllowPlay = false;
        }
        else
        {
            // No winner yet: clients reopen their panels and reset the power flag, and the ball is
            // told the turn changed.
            CallRpcMyHideBuyPanel();
            GameParameter.myThis.myBallGO.GetComponent<PushTheBall>().CallRpcMyTurnChanged();
            if (myGoaldedInThisTurn)
            {
                // After a goal, the ball is moved to a reset point and stopped before the turn
                // passes.
                GameParameter.myThis.myBallTrans.position = ResetPositions.myThis.MyGetResetPoint();
                GameParameter.myThis.myBallRB.velocity = Vector3.zero;
                GameParameter.myThis.myBallRB.angularVelocity = Vector3.zero;
                myGoaldedInThisTurn = false;
            }
            // Outside the tutorial the turn alternates. In the tutorial it always goes to player
            // 1.
            if (!MYGamerProperties.myThis.myShowTutorial)
            {
                NetworkmyIsP1Turn = !myIsP1Turn;
            }
            else
            {
                NetworkmyIsP1Turn = true;
            }
            // The computer's power check at 1.8 s comes before the handover at 2 s, and by then
            // the turn has already been flipped.
            Invoke("MyCheckForPowerUpFake", 1.8f);
            Invoke("MyChangeTurn", 2f);
        }
    }

	void MyChangeTurn()
	{
		// Reached 2 s after the match starts or after MyNextTurn. Pieces are placed and the ball
		// reset first, and play is allowed and the turn clock refilled last, so the countdown
		// starts with everything in place.
		MyCallSetPosition ();
		MyCallResetPosition ();
		CallCmdMySetupTurn ();
		CallCmdMySetupUi ();

		MyChangeBallSetting (0);
		MyChangeBallSetting (1);

		// Both player colliders are switched on again at the start of each turn.
		myPlayer1.GetComponent<CapsuleCollider> ().enabled = true;
		myPlayer2.GetComponent<CapsuleCollider> ().enabled = true;
        NetworkmyIsAllowPlay = true;
        NetworkmyTurnTime = myTimeToChangeTurn;

	}
	
    [Server]
	public void MyChangeBallSetting(int mySet)
	{
        if (!NetworkServer.active)
        {
            Debug.LogWarning("[Server] function 'System.Void TurnBaseMultiPlayer::MyChangeBallSetting(System.Int32)' called on client");
            return;
        }
		// 0 sends the ball settings with true on player 1's turn and false on player 2's, 1 asks
		// for a size change, and any other value does nothing.
		if (mySet == 0) {
			if (myIsP1Turn) {
				GameParameter.myThis.myBallGO.GetComponent<PushTheBall> ().CallRpcMyChangeBallSettings (true);
			} else {
				GameParameter.myThis.myBallGO.GetComponent<PushTheBall> ().CallRpcMyChangeBallSettings (false);
			}

		} else if (mySet == 1) {
			GameParameter.myThis.myBallGO.GetComponent<PushTheBall> ().CallRpcMyChangeSize ();
		}
	}

	public void MyCallSetPosition()
	{
		// Sends each entry's set-position command in array order.
		foreach (SetPosition myP in mySetPositionSPs) {
			myP.CallCmdMySetPosision ();
		}
	}
	public void MyCallResetPosition()
	{
		// Sends each entry's reset command in array order.
		foreach (ResetPosition myP in myResetPositionRPs) {
			myP.CallCmdMyResetBall ();
		}
	}

    public void MyUsePower(int myPower)
    {
        // Tutorial state 6 blocks powers. State 4 moves on to 5 at the first press, whether or not
        // the power can be afforded.
        if (TutorialManager.myThis.myState == 6)
        {
            return;
        }
        if (!myUsedPowerThisTurn)
        {
            if (TutorialManager.myThis.myState == 4)
            {
                TutorialManager.myThis.myState = 5;
            }

            // The power is bought only when its cost is no more than the player's myAlmas.
            if (MYPowerManager.myThis.myPowerCost <= MYGamerProperties.myThis.myAlmas)
            {

                MYPowerManager.myThis.MyUsePower();

                // The side whose character is the local player sends "1" or "2". myPowerUps turns
                // the slot index myPower into the power id that is sent.
                if (myPlayer1.GetComponent<MYCharacter2>().isLocalPlayer)
                {
                    myPlayer1.GetComponent<MYCharacter2>().MyCallCmdMyUsePower("1", MYGamerProperties.myThis.myPowerUps[myPower]);
                }
                else
                {
                    myPlayer2.GetComponent<MYCharacter2>().MyCallCmdMyUsePower("2", MYGamerProperties.myThis.myPowerUps[myPower]);
                }

                // Set only after a purchase, so a player who couldn't afford a power can still try
                // again this turn.
                myUsedPowerThisTurn = true;

                MainMenoSoundManager.myThis.MyPlay(0);
            }
            else
            {
                // When the power costs too much, the coin animation "On" and sound 1 play, and
                // nothing is bought.
                MYPowerManager.myThis.myCoinGO.Play("On");
                MainMenoSoundManager.myThis.MyPlay(1);
            }
        }
        else
        {
            // A second power in the same turn only plays sound 1.
            MainMenoSoundManager.myThis.MyPlay(1);
        }
    }

    public void MyReStartGame()
    {
        // Both seats must be filled, since the command goes through each player object.
        myPlayer1.GetComponent<MYCharacter2>().CallCmdMyRestartGame();
        myPlayer2.GetComponent<MYCharacter2>().CallCmdMyRestartGame();
    }

    /// <summary>
    /// If either player is gone, or player 2 is the computer, the room is left with no rematch. The
    /// host leaves after 1 s and the client after 4 s, with myRestartGameHost recording which role
    /// this device had.
    /// </summary>
    [ClientRpc]
    public void RpcMyReStartGame(string myLevelName)
    {
        if (myPlayer1 == null)
        {
            PauseMenuUi.myThis.MyLeaveRoom();
            return;
        }
        if (myPlayer2 == null)
        {
            PauseMenuUi.myThis.MyLeaveRoom();
            return;
        }
        if (myPlayer2.GetComponent<MYCharacter2>().myIsFake)
        {
            PauseMenuUi.myThis.MyLeaveRoom();
            return;
        }
        // The level name is stored before leaving the room, together with whether this device was
        // the host.
        MYGamerProperties.myThis.myRestartGameName = myLevelName;
        if(isServer)
        {
            MYGamerProperties.myThis.myRestartGameHost = true;
        	Invoke("MyEndGameToRestart", 1);
        }
        else
        {
            MYGamerProperties.myThis.myRestartGameHost = false;
            Invoke("MyEndGameToRestart", 4);
        }

    }
    public void MyEndGameToRestart()
    {
        PauseMenuUi.myThis.MyLeaveRoom();
    }
    public void MyCreateFakePlayer()
    {
        // The computer opponent is spawned 4 s after this call.
        Invoke("MYCreateCharacterFakeWithDelay", 4);
    }
    void MYCreateCharacterFakeWithDelay()
    {
        // If a second player has already joined, no computer opponent is created.
        if (myPlayer2 != null)
        {
            return;
        }
        // The computer opponent is placed at the lobby manager's start position and spawned with
        // authority given to player 1's connection.
        GameObject go = Instantiate(myFakePlayer, GameObject.Find("GameMultiPlayer").GetComponent<MYNetworkLobbyManager>().GetStartPosition().position, Quaternion.identity) as GameObject;
        NetworkServer.SpawnWithClientAuthority(go, myPlayer1);
    }
	public void MyShowDialog()
	{
        myDialogPanel.SetActive(true);
    }
	public void MyHideDialog()
	{
        myDialogPanel.SetActive(false);
	}

    public void MyDialogChoose(int myD)
    {
        // A pick within 3 s of the last one only plays sound 1.
        if (myDialogDelay)
        {
            MainMenoSoundManager.myThis.MyPlay(1);
            return;
        }
        // The voice request goes through whichever player object is the local player.
        if (myPlayer1.GetComponent<MYCharacter2>().isLocalPlayer)
        {
            myPlayer1.GetComponent<MYCharacter2>().CallCmdMyPlayVoice(myD);
        }
        else
        {
            myPlayer2.GetComponent<MYCharacter2>().CallCmdMyPlayVoice(myD);
        }
        myDialogDelay = true;
        Invoke("MyEnableDialog", 3f);
    }

    /// <summary>
    /// Any player number other than 1 uses the right-hand cloud. mydialogNum indexes the dialog
    /// sprites, and the cloud stays up for 3 s.
    /// </summary>
    public IEnumerator MyShowDialogImage(int myPlayerNum, int mydialogNum)
    {
        if (myPlayerNum == 1)
        {
            myThis.myDialogImageLeft.sprite = MYCharacters.myThis.myDialogSprites[mydialogNum];
            myThis.myCloudLeft.SetActive(true);
            yield return new WaitForSeconds(3f);
            myThis.myCloudLeft.SetActive(false);
        }
        else
        {
            myThis.myDialogImageRight.sprite = MYCharacters.myThis.myDialogSprites[mydialogNum];
            myThis.myCloudRight.SetActive(true);
            yield return new WaitForSeconds(3f);
            myThis.myCloudRight.SetActive(false);
        }
    }

    public void MyEnableDialog()
    {
        myDialogDelay = false;
    }

    void UNetVersion()
    {

    }
    /// <summary>
    /// Every synced field should be assigned through one of these setters. SetSyncVar stores the
    /// value and sets the field's dirty bit (1, 2, 4 … 512 in field order) so that OnSerialize
    /// sends it.
    /// </summary>
    public bool NetworkmyIsP1Turn
    {
        get
        {
            return myIsP1Turn;
        }
        set
        {
            SetSyncVar(value, ref myIsP1Turn, 1);
        }
    }
    public bool NetworkmyIsAllowPlay
    {
        get
        {
            return myIsAllowPlay;
        }
        set
        {
            SetSyncVar(value, ref myIsAllowPlay, 2);
        }
    }

    public GameObject NetworkmyPlayer1
    {
        get
        {
            return myPlayer1;
        }
        set
        {
            // For a GameObject, the setter also records the object's network id in
            // ___myPlayer1NetId.
            SetSyncVarGameObject(value, ref myPlayer1, 4, ref ___myPlayer1NetId);
        }
    }
    public GameObject NetworkmyPlayer2
    {
        get
        {
            return myPlayer2;
        }
        set
        {
            SetSyncVarGameObject(value, ref myPlayer2, 8, ref ___myPlayer2NetId);
        }
    }

    public float NetworkmyTurnTime
    {
        get
        {
            return myTurnTime;
        }
        set
        {
            SetSyncVar(value, ref myTurnTime, 16);
        }
    }
    public float NetworkmyMachTime
    {
        get
        {
            return myMachTime;
        }
        set
        {
            SetSyncVar(value, ref myMachTime, 32);
        }
    }
    public bool NetworkmyStartedGame
    {
        get
        {
            return myStartedGame;
        }
        set
        {
            SetSyncVar(value, ref myStartedGame, 64);
        }
    }
    public bool NetworkmyEndedGame
    {
        get
        {
            return myEndedGame;
        }
        set
        {
            SetSyncVar(value, ref myEndedGame, 128);
        }
    }
    public bool NetworkmyGoToNextTurn
    {
        get
        {
            return myGoToNextTurn;
        }
        set
        {
            SetSyncVar(value, ref myGoToNextTurn, 256);
        }
    }
    public bool NetworkmyReadyToRestart
    {
        get
        {
            return myReadyToRestart;
        }
        set
        {
            SetSyncVar(value, ref myReadyToRestart, 512);
        }
    }
    /// <summary>
    /// The static constructor maps each command id to its handler. A handler runs the method only
    /// on an active server and logs an error anywhere else.
    /// </summary>
    static int kCmdCmdMySetupTime = 856712754;
    protected static void InvokeCmdCmdMySetupTime(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("Command CmdMySetupTime called on client.");
        }
        else
        {
            ((TurnBaseMultiPlayer)obj).CmdMySetupTime();
        }
    }
    static int kCmdCmdMyCallShowTimeUi = -1688859052;
    protected static void InvokeCmdCmdMyCallShowTimeUi(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("Command CmdMyCallShowTimeUi called on client.");
        }
        else
        {
            ((TurnBaseMultiPlayer)obj).CmdMyCallShowTimeUi();
        }
    }
    static int kCmdCmdMySetupTurn = 856724450;
    protected static void InvokeCmdCmdMySetupTurn(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("Command CmdMySetupTurn called on client.");
        }
        else
        {
            ((TurnBaseMultiPlayer)obj).CmdMySetupTurn();
        }
    }
    static int kCmdCmdMySetVelocityToZero = 1742369610;
    protected static void InvokeCmdCmdMySetVelocityToZero(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("Command CmdMySetVelocityToZero called on client.");
        }
        else
        {
            ((TurnBaseMultiPlayer)obj).CmdMySetVelocityToZero();
        }
    }
    static int kCmdCmdMySetupUi = -727599303;
    protected static void InvokeCmdCmdMySetupUi(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("Command CmdMySetupUi called on client.");
        }
        else
        {
            ((TurnBaseMultiPlayer)obj).CmdMySetupUi();
        }
    }
    static int kCmdCmdMyShowUi = 671888425;
    protected static void InvokeCmdCmdMyShowUi(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("Command CmdMyShowUi called on client.");
        }
        else
        {
            ((TurnBaseMultiPlayer)obj).CmdMyShowUi();
        }
    }
    /// <summary>
    /// On the host the command runs directly. A remote client writes a two-short header, the packed
    /// command id and this object's netId, and sends them on channel 0.
    /// </summary>
    public void CallCmdMySetupTime()
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdMySetupTime called on server.");
        }
        else
        {
            if (isServer)
            {
                CmdMySetupTime();
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)kCmdCmdMySetupTime);
            
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            SendCommandInternal(networkWriter, 0, "CmdMySetupTime");
        }
    }
    public void CallCmdMyCallShowTimeUi()
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdMyCallShowTimeUi called on server.");
        }
        else
        {
            if (isServer)
            {
                CmdMyCallShowTimeUi();
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)kCmdCmdMyCallShowTimeUi);
            
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            SendCommandInternal(networkWriter, 0, "CmdMyCallShowTimeUi");
        }
    }
    public void CallCmdMySetupTurn()
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdMySetupTurn called on server.");
        }
        else
        {
            if (isServer)
            {
                CmdMySetupTurn();
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)kCmdCmdMySetupTurn);
            
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            SendCommandInternal(networkWriter, 0, "CmdMySetupTurn");
        }
    }
    public void CallCmdMySetVelocityToZero()
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdMySetVelocityToZero called on server.");
        }
        else
        {
            if (isServer)
            {
                CmdMySetVelocityToZero();
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)kCmdCmdMySetVelocityToZero);
            
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            SendCommandInternal(networkWriter, 0, "CmdMySetVelocityToZero");
        }
    }
    public void CallCmdMySetupUi()
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdMySetupUi called on server.");
        }
        else
        {
            if (isServer)
            {
                CmdMySetupUi();
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)kCmdCmdMySetupUi);
            
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            SendCommandInternal(networkWriter, 0, "CmdMySetupUi");
        }
    }
    public void CallCmdMyShowUi()
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("Command function CmdMyShowUi called on server.");
        }
        else
        {
            if (isServer)
            {
                CmdMyShowUi();
                return;
            }
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)5);
            networkWriter.WritePackedUInt32((uint)kCmdCmdMyShowUi);
            
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            SendCommandInternal(networkWriter, 0, "CmdMyShowUi");
        }
    }
    /// <summary>
    /// RPC handlers run the method only where a client is active.
    /// </summary>
    static int kRpcRpcMyShowTimeUi = 613106732;
    protected static void InvokeRpcRpcMyShowTimeUi(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcMyShowTimeUi called on server.");
        }
        else
        {
            ((TurnBaseMultiPlayer)obj).RpcMyShowTimeUi();
        }
    }
    static int kRpcRpcMySetPlayers = -2003182722;
    protected static void InvokeRpcRpcMySetPlayers(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcMySetPlayers called on server.");
        }
        else
        {
            ((TurnBaseMultiPlayer)obj).RpcMySetPlayers();
        }
    }
    static int kRpcRpcMyHideStartWaitingPanel = 770013897;
    protected static void InvokeRpcRpcMyHideStartWaitingPanel(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcMyHideStartWaitingPanel called on server.");
        }
        else
        {
            ((TurnBaseMultiPlayer)obj).RpcMyHideStartWaitingPanel();
        }
    }
    static int kRpcRpcMyHideBuyPanel = -1016904818;
    protected static void InvokeRpcRpcMyHideBuyPanel(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcMyHideBuyPanel called on server.");
        }
        else
        {
            ((TurnBaseMultiPlayer)obj).RpcMyHideBuyPanel();
        }
    }
    static int kRpcRpcMySetVelocityToZero = 874816436;
    protected static void InvokeRpcRpcMySetVelocityToZero(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcMySetVelocityToZero called on server.");
        }
        else
        {
            ((TurnBaseMultiPlayer)obj).RpcMySetVelocityToZero();
        }
    }
    static int kRpcRpcMyShowUiDelay = -1618866492;
    protected static void InvokeRpcRpcMyShowUiDelay(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcMyShowUiDelay called on server.");
        }
        else
        {
            ((TurnBaseMultiPlayer)obj).RpcMyShowUiDelay();
        }
    }
    static int kRpcRpcMyReStartGame = 1264476083;
    protected static void InvokeRpcRpcMyReStartGame(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            UnityEngine.Debug.LogError("RPC RpcMyReStartGame called on server.");
        }
        else
        {
            ((TurnBaseMultiPlayer)obj).RpcMyReStartGame(reader.ReadString());
        }
    }
    /// <summary>
    /// RPC wrappers send only from an active server. Unlike the command wrappers, they have no
    /// direct local call.
    /// </summary>
    public void CallRpcMyShowTimeUi()
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcMyShowTimeUi called on client.");
        }
        else
        {
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcMyShowTimeUi);
            
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            SendRPCInternal(networkWriter, 0, "RpcMyShowTimeUi");
        }
    }
    public void CallRpcMySetPlayers()
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcMySetPlayers called on client.");
        }
        else
        {
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcMySetPlayers);
            
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            SendRPCInternal(networkWriter, 0, "RpcMySetPlayers");
        }
    }
    public void CallRpcMyHideStartWaitingPanel()
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcMyHideStartWaitingPanel called on client.");
        }
        else
        {
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcMyHideStartWaitingPanel);
            
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            SendRPCInternal(networkWriter, 0, "RpcMyHideStartWaitingPanel");
        }
    }
    public void CallRpcMyHideBuyPanel()
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcMyHideBuyPanel called on client.");
        }
        else
        {
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcMyHideBuyPanel);
            
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            SendRPCInternal(networkWriter, 0, "RpcMyHideBuyPanel");
        }
    }
    public void CallRpcMySetVelocityToZero()
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcMySetVelocityToZero called on client.");
        }
        else
        {
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcMySetVelocityToZero);
            
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            SendRPCInternal(networkWriter, 0, "RpcMySetVelocityToZero");
        }
    }
    public void CallRpcMyShowUiDelay()
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcMyShowUiDelay called on client.");
        }
        else
        {
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcMyShowUiDelay);
            
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            SendRPCInternal(networkWriter, 0, "RpcMyShowUiDelay");
        }
    }
    public void CallRpcMyReStartGame(string myLevelName)
    {
        if (!NetworkServer.active)
        {
            UnityEngine.Debug.LogError("RPC Function RpcMyReStartGame called on client.");
        }
        else
        {
            NetworkWriter networkWriter = new NetworkWriter();
            networkWriter.Write((short)0);
            networkWriter.Write((short)2);
            networkWriter.WritePackedUInt32((uint)kRpcRpcMyReStartGame);
            
            networkWriter.Write(GetComponent<NetworkIdentity>().netId);
            // The level name is the only argument and comes last, where the handler reads it.
            networkWriter.Write(myLevelName);
            SendRPCInternal(networkWriter, 0, "RpcMyReStartGame");
        }
    }
    /// <summary>
    /// Runs once for the type before any instance is used. It links every command and RPC id to its
    /// handler and registers the behaviour name with NetworkCRC.
    /// </summary>
    static TurnBaseMultiPlayer()
    {
        NetworkBehaviour.RegisterCommandDelegate(typeof(TurnBaseMultiPlayer), kCmdCmdMySetupTime, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdMySetupTime));
        NetworkBehaviour.RegisterCommandDelegate(typeof(TurnBaseMultiPlayer), kCmdCmdMyCallShowTimeUi, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdMyCallShowTimeUi));
        NetworkBehaviour.RegisterCommandDelegate(typeof(TurnBaseMultiPlayer), kCmdCmdMySetupTurn, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdMySetupTurn));
        NetworkBehaviour.RegisterCommandDelegate(typeof(TurnBaseMultiPlayer), kCmdCmdMySetVelocityToZero, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdMySetVelocityToZero));
        NetworkBehaviour.RegisterCommandDelegate(typeof(TurnBaseMultiPlayer), kCmdCmdMySetupUi, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdMySetupUi));
        NetworkBehaviour.RegisterCommandDelegate(typeof(TurnBaseMultiPlayer), kCmdCmdMyShowUi, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdMyShowUi));
        NetworkBehaviour.RegisterRpcDelegate(typeof(TurnBaseMultiPlayer), kRpcRpcMyShowTimeUi, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcMyShowTimeUi));
        NetworkBehaviour.RegisterRpcDelegate(typeof(TurnBaseMultiPlayer), kRpcRpcMySetPlayers, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcMySetPlayers));
        NetworkBehaviour.RegisterRpcDelegate(typeof(TurnBaseMultiPlayer), kRpcRpcMyHideStartWaitingPanel, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcMyHideStartWaitingPanel));
        NetworkBehaviour.RegisterRpcDelegate(typeof(TurnBaseMultiPlayer), kRpcRpcMyHideBuyPanel, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcMyHideBuyPanel));
        NetworkBehaviour.RegisterRpcDelegate(typeof(TurnBaseMultiPlayer), kRpcRpcMySetVelocityToZero, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcMySetVelocityToZero));
        NetworkBehaviour.RegisterRpcDelegate(typeof(TurnBaseMultiPlayer), kRpcRpcMyShowUiDelay, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcMyShowUiDelay));
        NetworkBehaviour.RegisterRpcDelegate(typeof(TurnBaseMultiPlayer), kRpcRpcMyReStartGame, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcMyReStartGame));
        NetworkCRC.RegisterBehaviour("TurnBaseMultiPlayer", 0);
    }
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        // The full state writes all ten fields in declaration order, the order OnDeserialize reads
        // back with initialState.
        if (forceAll)
        {
            writer.Write(myIsP1Turn);
            writer.Write(myIsAllowPlay);
            // Player objects are written as network ids, which is why the initial-state read in
            // OnDeserialize takes ids here.
            writer.Write(myPlayer1);
            writer.Write(myPlayer2);
            writer.Write(myTurnTime);
            writer.Write(myMachTime);
            writer.Write(myStartedGame);
            writer.Write(myEndedGame);
            writer.Write(myGoToNextTurn);
            writer.Write(myReadyToRestart);
            return true;
        }
        bool isWriting = false;
        // The dirty mask is written once, before the first changed field, and changed fields
        // follow in bit order. For example, a change to both clocks gives mask 48 (16 + 32), then
        // turn time, then match time.
        if ((syncVarDirtyBits & 1u) != 0u)
        {
            if (!isWriting)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                isWriting = true;
            }
            writer.Write(myIsP1Turn);
        }
        if ((syncVarDirtyBits & 2u) != 0u)
        {
            if (!isWriting)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                isWriting = true;
            }
            writer.Write(myIsAllowPlay);
        }
        if ((syncVarDirtyBits & 4u) != 0u)
        {
            if (!isWriting)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                isWriting = true;
            }
            writer.Write(myPlayer1);
        }
        if ((syncVarDirtyBits & 8u) != 0u)
        {
            if (!isWriting)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                isWriting = true;
            }
            writer.Write(myPlayer2);
        }
        if ((syncVarDirtyBits & 16u) != 0u)
        {
            if (!isWriting)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                isWriting = true;
            }
            writer.Write(myTurnTime);
        }
        if ((syncVarDirtyBits & 32u) != 0u)
        {
            if (!isWriting)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                isWriting = true;
            }
            writer.Write(myMachTime);
        }
        if ((syncVarDirtyBits & 64u) != 0u)
        {
            if (!isWriting)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                isWriting = true;
            }
            writer.Write(myStartedGame);
        }
        if ((syncVarDirtyBits & 128u) != 0u)
        {
            if (!isWriting)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                isWriting = true;
            }
            writer.Write(myEndedGame);
        }
        if ((syncVarDirtyBits & 256u) != 0u)
        {
            if (!isWriting)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                isWriting = true;
            }
            writer.Write(myGoToNextTurn);
        }
        if ((syncVarDirtyBits & 512u) != 0u)
        {
            if (!isWriting)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                isWriting = true;
            }
            writer.Write(myReadyToRestart);
        }
        // When nothing changed, a zero mask is still written so the reader finds one, and false
        // reports that no field was sent.
        if (!isWriting)
        {
            writer.WritePackedUInt32(syncVarDirtyBits);
        }
        return isWriting;
    }
    /// <summary>
    /// Hold the player ids from the initial state until PreStartClient turns them into objects.
    /// </summary>
    private NetworkInstanceId ___myPlayer1NetId;
    private NetworkInstanceId ___myPlayer2NetId;
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        // The initial state keeps the player ids unresolved, because the objects may not exist on
        // this client yet.
        if (initialState)
        {
            myIsP1Turn = reader.ReadBoolean();
            myIsAllowPlay = reader.ReadBoolean();
            ___myPlayer1NetId = reader.ReadNetworkId();
            ___myPlayer2NetId = reader.ReadNetworkId();
            myTurnTime = reader.ReadSingle();
            myMachTime = reader.ReadSingle();
            myStartedGame = reader.ReadBoolean();
            myEndedGame = reader.ReadBoolean();
            myGoToNextTurn = reader.ReadBoolean();
            myReadyToRestart = reader.ReadBoolean();
            return;
        }
        // The mask says which fields follow. With mask 48, only myTurnTime and myMachTime are
        // read, in that order.
        int myDirtyBits = (int)reader.ReadPackedUInt32();
        if ((myDirtyBits & 1) != 0)
        {
            myIsP1Turn = reader.ReadBoolean();
        }
        if ((myDirtyBits & 2) != 0)
        {
            myIsAllowPlay = reader.ReadBoolean();
        }
        if ((myDirtyBits & 4) != 0)
        {
            // In an update the player object is read directly rather than as an id held for later.
            myPlayer1 = reader.ReadGameObject();
        }
        if ((myDirtyBits & 8) != 0)
        {
            myPlayer2 = reader.ReadGameObject();
        }
        if ((myDirtyBits & 16) != 0)
        {
            myTurnTime = reader.ReadSingle();
        }
        if ((myDirtyBits & 32) != 0)
        {
            myMachTime = reader.ReadSingle();
        }
        if ((myDirtyBits & 64) != 0)
        {
            myStartedGame = reader.ReadBoolean();
        }
        if ((myDirtyBits & 128) != 0)
        {
            myEndedGame = reader.ReadBoolean();
        }
        if ((myDirtyBits & 256) != 0)
        {
            myGoToNextTurn = reader.ReadBoolean();
        }
        if ((myDirtyBits & 512) != 0)
        {
            myReadyToRestart = reader.ReadBoolean();
        }
    }
    public override void PreStartClient()
    {
        // An empty id leaves the seat null. Otherwise the id is looked up among the client's
        // spawned objects and assigned to the seat.
        if (!___myPlayer1NetId.IsEmpty())
        {
            NetworkmyPlayer1 = ClientScene.FindLocalObject(___myPlayer1NetId);
        }
        if (!___myPlayer2NetId.IsEmpty())
        {
            NetworkmyPlayer2 = ClientScene.FindLocalObject(___myPlayer2NetId);
        }
    }
}
