/*
 * Drives one player's character in a turn-based ball game built on Unity's UNET networking. Most
 * actions follow one path: a plain method on the owning client, or on a fake player, calls a
 * Command that runs on the server, and the server broadcasts a ClientRpc that updates every copy.
 * Setup runs as a timed chain: Start waits for GameParameter, OnStartLocalPlayer asks
 * TurnBaseMultiPlayer for a player number, and RpcMyChangePlayerNum then sends the profile, which
 * is parsed into the SyncVars and shown. During play, turns, shots, powers, goals, scores and the
 * end of the game move through the same Command/Rpc pairs, with mySituation marking the phase.
 * Shared state lives in the GameParameter, TurnBaseMultiPlayer, MYGamerProperties (real player)
 * and MYGamerPropertiesOff (fake player) singletons.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public partial class MYCharacter2 : NetworkBehaviour {
	/// <summary>
	/// When true, the character reads its profile from MYGamerPropertiesOff, starts itself from
	/// Start, may issue Commands without being the local player, and skips camera, colour and
	/// end-panel handling.
	/// </summary>
	public  bool myIsFake = false;


	/// <summary>
	/// The numbered comments give each SyncVar's declaration index, and that index fixes the
	/// field's dirty bit (see NetworkmySituation).
	/// </summary>
	[SyncVar]//0
	public int myPlayerNum = 0;

	[SyncVar]//1
	public string myName = "";

	[SyncVar]//2
	public int myLevel = 0;

	[SyncVar]//3
	public int myGodrat = 0;

	[SyncVar]//4
	public int mySpeed = 0;

	[SyncVar]//5
	public int myDeghat = 0;

	[SyncVar]//6
	public int myChar = 0;

	[SyncVar]//7
	public int myToop = 0;

	[SyncVar]//8
	public int myDialogBaste = 0;

	/// <summary>
	/// UNET calls the hook with the new value instead of assigning the field, so MyScoreChange must
	/// store it itself.
	/// </summary>
	[SyncVar(hook = "MyScoreChange")]//9
	public int myScore = 0;

	[Space]
	public Text myNumText;
	/// <summary>
	/// Filled from GameParameter in Start, so ball reset and explode particles depend on Start
	/// having got past its retry.
	/// </summary>
	Rigidbody myBallRB;

	[Space]
	public bool myTurn;
	int myS;

	[SyncVar]//10
	public int mySituation = 1;
	/// <summary>
	/// 1024 is 1 &lt;&lt; 10, the bit of SyncVar index 10, so writes through this property mark the
	/// field dirty; direct writes to mySituation skip that marking.
	/// </summary>
	public int NetworkmySituation {
		get { return mySituation; }
		set { SetSyncVar (value, ref mySituation, 1024); }
	}

	public ShowCharacterGame myShowCharacter;
	public Animator myAnimator;

	public bool myWin;
	/// <summary>
	/// Holds the toop in use before it is reset to 0, so the explode particle can be told which one
	/// was lost.
	/// </summary>
	int myLastToop;
	/// <summary>
	/// Server-side guard so a goal is counted at most once per turn; cleared by RpcMyReadyTurn and
	/// CmdMyNotMyTurn.
	/// </summary>
	[SyncVar]//11
	public bool myGoaledThisTurn = false;

	/// <summary>
	/// Walk speed is 0.3 + mySpeed * 0.02; for example mySpeed 10 gives 0.5.
	/// </summary>
	float myWalkAnimInitialSpeed = 0.3f;
	float myWalkAnimMult = 0.02f;

	PlayCharVoice myPChV;
	MYCharacter2 myOpponent;
	CameraMover myBallCam1Component;
	CameraMover2 myBallCam2Component;
	/// <summary>
	/// Score recorded at the start of each local turn.
	/// </summary>
	public int myLastGoalForGif;

	/// <summary>
	/// Indexed by MyPlaySound: 0 for the magnet power, 1 and 2 when powers 8 and 9 hit this
	/// character.
	/// </summary>
	public AudioClip[] myAudioClips;

	AudioSource myAS;

	/// <summary>
	/// Whatever is assigned in the Inspector is replaced in Start by the third child.
	/// </summary>
	public GameObject myMagnet;
	public GameObject myAbrImage;
	public GameObject myDampaeeImage;
	/// <summary>
	/// Set in RpcMySetVariables to the lobby player with the same name; the last match wins, and it
	/// keeps its old value when nothing matches.
	/// </summary>
	public GameObject myLobbyPayerGO;

	/// <summary>
	/// The AudioSource is cached here rather than in Start, so MyPlaySound works even while Start
	/// is still retrying.
	/// </summary>
	private void Awake(){
		myAS = GetComponent<AudioSource> ();
	}
	private void Start() {
		// A retried Start (below) schedules these once, when the game parameters are there.
		if (myIsFake == true && GameParameter.myThis != null) {
			Invoke ("OnStartLocalPlayer", .1f);

			if (MYGamerProperties.myThis.myShowTutorial == false)
				Invoke ("MyFakeDialog", UnityEngine.Random.Range (30f, 100f));
		}

		// Without GameParameter nothing below can be read, so Start reschedules itself every half
		// second and exits early.
		if (GameParameter.myThis == null) {
			Invoke ("Start", .5f);
			return;
		}

		myBallRB = GameParameter.myThis.myBallRB;
		myBallCam1Component = GameParameter.myThis.myBallCam1Component;
		myBallCam2Component = GameParameter.myThis.myBallCam2Component;

		myPChV = GetComponent<PlayCharVoice> ();

		// Once a second player exists, MyDestroy is checked after 10 seconds.
		if (TurnBaseMultiPlayer.myThis.myPlayer2 != null)
			Invoke ("MyDestroy", 10f);
		
		// The third child is taken to be the magnet and starts hidden.
		myMagnet = transform.GetChild (2).gameObject;
		myMagnet.SetActive (false);

		myAbrImage.SetActive (false);
		myDampaeeImage.SetActive (false);
	
	}

	/// <summary>
	/// Voice class comes from Range(0, 6), so 0 to 5; the method reschedules itself every 20 to 200
	/// seconds and stops once the game has ended.
	/// </summary>
	public void MyFakeDialog(){
		if (TurnBaseMultiPlayer.myThis.myEndedGame == false) {
			CmdMyPlayVoice (UnityEngine.Random.Range (0,6));
			Invoke ("MyFakeDialog", UnityEngine.Random.Range (20f, 200f));
		}
	}
	//Cmd
	public void MyOpponentLeft() {
		// Only a real player relays this. Each client then waits 40 seconds before declaring a
		// result, unless MyOpponentCameBack cancels the wait first.
		if(myIsFake == false)
			CmdMyOpponentLeft ();
	}
	[Command]
	public void CmdMyOpponentLeft() {
		RpcMyOpponentLeft ();
	}
	[ClientRpc]
	public void RpcMyOpponentLeft() {
		Invoke ("MyOpponentLeftAfter20Sec", 40f);
	}
	/// <summary>
	/// Acts on the registered local character, not on this instance, and declares that character's
	/// own player number the winner.
	/// </summary>
	public void MyOpponentLeftAfter20Sec(){
		if (GameParameter.myThis.mycharacter.myPlayerNum == 1) {
			GameParameter.myThis.mycharacter.RpcMyShowWinPanel (1);
		} else if (GameParameter.myThis.mycharacter.myPlayerNum == 2) {
			GameParameter.myThis.mycharacter.RpcMyShowWinPanel (2);
		}
	}


	//Cmd
	public void MyOpponentCameBack() {
		if(myIsFake == false)
			CmdMyOpponentCameBack ();
	}
	[Command]
	public void CmdMyOpponentCameBack() {
		RpcMyOpponentCameBack ();
	}
	[ClientRpc]
	public void RpcMyOpponentCameBack() {
		// CancelInvoke only stops timers scheduled on this same component, which is where
		// RpcMyOpponentLeft scheduled it.
		CancelInvoke ("MyOpponentLeftAfter20Sec");
	}


	public void MyDestroy() {
		// Destroys the object only while both of its first two children are active.
		if(transform.GetChild(0).gameObject.activeSelf == true && transform.GetChild(1).gameObject.activeSelf == true)
			Destroy (this.gameObject);
	}


	//Cmd
	public void MySetVariables() {
		// A fake player sends single stat values, while a real local player picks each stat from
		// arrays indexed by its chosen character; any other copy sends nothing.
		if (myIsFake == true) {
			string myCharVars = MyCreateCharVarString (MYGamerPropertiesOff.myThis.myName, MYGamerPropertiesOff.myThis.myLevel, MYGamerPropertiesOff.myThis.myGhodrat, MYGamerPropertiesOff.myThis.mySpeed, MYGamerPropertiesOff.myThis.myDeghat, MYGamerPropertiesOff.myThis.myChar, MYGamerPropertiesOff.myThis.myToop, MYGamerPropertiesOff.myThis.myDialogBaste);
			CmdMySetVariables (myCharVars);
		} else if(isLocalPlayer == true) {
			string myCharVars = MyCreateCharVarString (MYGamerProperties.myThis.myName, MYGamerProperties.myThis.myLevel, MYGamerProperties.myThis.myGhodrat[MYGamerProperties.myThis.myChar], MYGamerProperties.myThis.mySpeed[MYGamerProperties.myThis.myChar], MYGamerProperties.myThis.myDeghat[MYGamerProperties.myThis.myChar], MYGamerProperties.myThis.myChar, MYGamerProperties.myThis.myToop, MYGamerProperties.myThis.myDialogBaste);
			CmdMySetVariables (myCharVars);
		}
	}
	[Command]
	public void CmdMySetVariables(string myS) {
		RpcMySetVariables (myS);
	}
	[ClientRpc]
	public void RpcMySetVariables(string myS) {
		// Expects eight colon-separated fields in MyCreateCharVarString order; for example
		// "P:3:5:10:4:2:1:0" gives level 3, speed 10 and char 2. The name must not contain ':' or
		// the fields shift and int.Parse throws.
		string[] myPom = myS.Split (':');
		myName = myPom [0];
		myLevel = int.Parse (myPom [1]);
		myGodrat = int.Parse (myPom [2]);
		mySpeed = int.Parse (myPom [3]);
		myDeghat = int.Parse (myPom [4]);
		myChar = int.Parse (myPom [5]);
		myToop = int.Parse (myPom [6]);
		myDialogBaste = int.Parse (myPom [7]);

		myNumText.text = myName;
		// Renames the GameObject to the player name, which is also the key used to match the lobby
		// player below.
		name = myName;

		MYLobbyPlayer[] myLobbyPayers = FindObjectsOfType<MYLobbyPlayer> ();
		foreach (MYLobbyPlayer myLP in myLobbyPayers) {
			if (myLP.myName == myName) {
				myLobbyPayerGO = myLP.gameObject;
			}
		}

		// Only the host goes on to show the characters, which keeps the show step to one run.
		if (isServer == true)
			CmdMyShowCharacter ();

		// Registers the real local character, which MyOpponentLeftAfter20Sec later uses.
		if (isLocalPlayer == true && myIsFake == false){
			GameParameter.myThis.mycharacter = this;

		}
	}

	//Cmd
	[Command]
	public void CmdMyShowCharacter() {
		// Players are registered with TurnBaseMultiPlayer before any client shows the models.
		TurnBaseMultiPlayer.myThis.RpcMySetPlayers ();
		RpcMyShowCharacter ();
	}
	[ClientRpc]
	public void RpcMyShowCharacter() {
		myShowCharacter.MyShowCharacter ();
		// The Animator is looked up one second after MyShowCharacter runs. Until then,
		// RpcMySetAnimation does nothing because myAnimator is still null.
		Invoke ("MySet_myAnimator", 1f);
	}
	void MySet_myAnimator(){
		myAnimator = transform.GetComponentInChildren<Animator> ();
		myAnimator.SetFloat ("WalkSpeed", myWalkAnimInitialSpeed + mySpeed*myWalkAnimMult);
	}

	//Cmd
	public void MySetAnimation(int myAnimNum) {
		// Only the server or a fake player sends animation changes; calls from other clients are
		// dropped.
		if(isServer == true || myIsFake == true)
			CmdMySetAnimation (myAnimNum);
	}
	[Command]
	public void CmdMySetAnimation(int myAnimNum) {
		RpcMySetAnimation (myAnimNum);
	}
	[ClientRpc]
	public void RpcMySetAnimation(int myAnimNum) {
		if (myAnimator == null) {
			return;
		}
		// Idle is played first so each trigger starts from a known state. 1 Upset, 2 Happy, 3
		// Loose, 4 Win, 5 Shoot and 6 Hit stop the walk, and 6 also stops the automatic wait walk;
		// any other number only plays Idle.
		myAnimator.Play ("Idle");
		if (myAnimNum == 1) {
			GetComponent<GoToPosition> ().myGoToBallPos = false;
			GetComponent<GoToPosition> ().myGoToWaitPos = false;
			myAnimator.SetBool ("Walk", false);
			myAnimator.SetTrigger ("Upset");
		} else if (myAnimNum == 2) {
			GetComponent<GoToPosition> ().myGoToBallPos = false;
			GetComponent<GoToPosition> ().myGoToWaitPos = false;
			myAnimator.SetBool ("Walk", false);
			myAnimator.SetTrigger ("Happy");
		} else if (myAnimNum == 3) {
			GetComponent<GoToPosition> ().myGoToBallPos = false;
			GetComponent<GoToPosition> ().myGoToWaitPos = false;
			myAnimator.SetBool ("Walk", false);
			myAnimator.SetTrigger ("Loose");
		} else if (myAnimNum == 4) {
			GetComponent<GoToPosition> ().myGoToBallPos = false;
			GetComponent<GoToPosition> ().myGoToWaitPos = false;
			myAnimator.SetBool ("Walk", false);
			myAnimator.SetTrigger ("Win");
		} else if (myAnimNum == 5) {
			GetComponent<GoToPosition> ().myGoToBallPos = false;
			GetComponent<GoToPosition> ().myGoToWaitPos = false;
			myAnimator.SetBool ("Walk", false);
			myAnimator.SetTrigger ("Shoot");
		} else if (myAnimNum == 6) {
			GetComponent<GoToPosition> ().myGoToBallPos = false;
			GetComponent<GoToPosition> ().myGoToWaitPos = false;
			GetComponent<GoToPosition> ().myGoToWaitPosAuto = false;
			myAnimator.SetBool ("Walk", false);
			myAnimator.SetTrigger ("Hit");
		}
	}

	/// <summary>
	/// Field order must match the parsing in RpcMySetVariables.
	/// </summary>
	public string MyCreateCharVarString(string myName,int myLevel,int myGodrat,int mySpeed,int myDeghat,int myCha,int myToop,int myDlgBst) {
		string myS = myName + ":" + myLevel.ToString () + ":" + myGodrat.ToString () + ":" + mySpeed.ToString () + ":" + myDeghat.ToString () + ":" + myCha.ToString () + ":" + myToop.ToString () + ":" + myDlgBst.ToString ();
		return myS;
	}

	public override void OnStartLocalPlayer() {
		if (myIsFake == false)
			myNumText.color = Color.green;
		// Starts the setup chain: the lobby's delay, then one more second, then the Command that
		// asks for a player number.
		Invoke ("MyOnStartLOcalPlayer", MYNetworkLobbyManager.myThis.myTimeToSetPlayerInGame);
	}
	public void MyOnStartLOcalPlayer() {
		if (myIsFake == false)
			myNumText.color = Color.green;
		Invoke ("MyCallCmdMySetMyselfInServerAndGetNum", 1f);
	}

	public void MyCallCmdMySetMyselfInServerAndGetNum() {
		CmdMySetMyselfInServerAndGetNum ();
	}

	//Cmd
	[Command]
	public void CmdMySetMyselfInServerAndGetNum() {
		// The server hands this GameObject to TurnBaseMultiPlayer, which assigns the player
		// number.
		TurnBaseMultiPlayer.myThis.CmdMyGetPlayerNum (this.gameObject);
	}
	[ClientRpc]
	public void RpcMyChangePlayerNum(int myNum,GameObject myOppGO) {
		// Number 3 makes this client leave the room through the pause menu.
		if (myNum == 3) {
			PauseMenuUi.myThis.MyLeaveRoom ();
		}
		myOpponent = myOppGO.GetComponent<MYCharacter2> ();
		myPlayerNum = myNum;
		// The profile is sent half a second after the number is stored.
		Invoke ("MySetVariables", 0.5f);
	}

	public void MyScoreChange(int myI) {
		myScore = myI;
		MyShowScore ();
	}

	[ClientRpc]
	public void RpcMyReadyTurn() {
		// Every client resets per-turn state; only a real local player snapshots its score and
		// switches to the second ball camera.
		GetComponent<GoToPosition> ().MyGoToShootPosition ();
		myGoaledThisTurn = false;
		myMagnet.SetActive (false);
		if (myIsFake == true)
			return;
		if (isLocalPlayer == true) {
			myLastGoalForGif = myScore;
		}

		if (isLocalPlayer == true) {
			myBallCam2Component.myEnable = true;
			myBallCam1Component.myEnable = false;
		}
		GameParameter.myThis.myWindImage.SetActive (false);
	}

	//Cmd
	[Command]
	public void CmdMyWaitTurn(Vector3 myTargetV3) {
		RpcMyWaitTurn (myTargetV3);
	}
	[ClientRpc]
	public void RpcMyWaitTurn(Vector3 myTargetV3) {
		GetComponent<GoToPosition> ().MyGoToWaitPosition (myTargetV3);
		GameParameter.myThis.myWindImage.SetActive (false);
	}

	//Cmd
	[Command]
	public void CmdMyNotMyTurn() {
		myGoaledThisTurn = false;
		// In phase 0 the server starts the automatic wait walk and clears myTurn only on its own
		// copy; otherwise all clients run RpcMyNotMyTurn.
		if (mySituation == 0) {
			CmdMyGoToWaitPositionAutomatick ();
			myTurn = false;
		} else {
			RpcMyNotMyTurn ();
		}
	}
	[ClientRpc]
	public void RpcMyNotMyTurn() {
		myTurn = false;
		GetComponent<GoToPosition> ().myGoToWaitPos = false;
		GetComponent<GoToPosition> ().myMovToPositionGO.SetActive (false);
		// Back to phase 1, so ball hits trigger the hit reaction again.
		mySituation = 1;
		if (myAnimator != null) {
			myAnimator.Play ("Idle");
			myAnimator.SetBool ("Walk", false);
		}
		GameParameter.myThis.myWindImage.SetActive (false);
		if (myIsFake == true)
			return;
		if (isLocalPlayer == true) {
			myBallCam1Component.myEnable = true;
			myBallCam2Component.myEnable = false;
		}
	}

	//Cmd
	[Command]
	public void CmdMyGoToWaitPositionAutomatick() {
		mySituation = 1;
		GetComponent<GoToPosition> ().RpcMyGoToWaitPositionAutomatick ();
	}

	[Client]
	public void MyAddForceBall(Vector3 myForce,float myKat) {
		// Each shot uses up one of the current toop's count. When the count reaches 0, the toop
		// falls back to 0 (saved through PlayFab for a real player), and losing a non-zero toop
		// schedules the explode particle. For example, a count of 1 becomes 0 and the next shot
		// uses toop 0.
		if (myIsFake == false) {
			if (isLocalPlayer == false)
				return;


			MYGamerProperties.myThis.myToopsTedad [MYGamerProperties.myThis.myToop]--;
			if (MYGamerProperties.myThis.myToopsTedad [MYGamerProperties.myThis.myToop] <= 0) {
				PlayFabManager.myThis.MySetUserData ("toopsTedad", 0);
				myLastToop = myToop;
				MYGamerProperties.myThis.myToop = 0;
				PlayFabManager.myThis.MySetUserData ("toop", MYGamerProperties.myThis.myToop);
				PlayFabManager.myThis.MyUpdateData ();

				if (myLastToop != 0) {
					MyPlayExplodeParticle ();
				}
			}

			// Sends the toop number after any reset above, so the server records the one actually
			// used.
			CmdMyAddForce (myForce, MYGamerProperties.myThis.myToop,myKat);
		} else {
			MYGamerPropertiesOff.myThis.myToopsTedad [MYGamerPropertiesOff.myThis.myToop]--;
			if (MYGamerPropertiesOff.myThis.myToopsTedad [MYGamerPropertiesOff.myThis.myToop] <= 0) {
				myLastToop = myToop;
				MYGamerPropertiesOff.myThis.myToop = 0;
				if (myLastToop != 0) {
					MyPlayExplodeParticle ();
				}
			}

			CmdMyAddForce (myForce, MYGamerPropertiesOff.myThis.myToop,myKat);
		}



	}

	[Command]
	public void CmdMyAddForce(Vector3 myForce,int myToopNum,float myKat) {

		// Phase 3 stops collision reactions, and the turn timer is cut to the after-shot time.
		mySituation = 3;
		myToop = myToopNum;

		TurnBaseMultiPlayer.myThis.myTurnTime = TurnBaseMultiPlayer.myThis.myTimeToChangeTurnAfterShoot;

		// Under a mad cloud the shot is replaced: x is in [-9, 9], z is 9 - x, and y becomes minus
		// half the magnitude. For example, x = 3 and a random y of 0 give magnitude about 6.71 and
		// y about -3.35. The cloud is then cleared on all clients.
		float myX = UnityEngine.Random.Range (-9f, 9f);
		if (TurnBaseMultiPlayer.myThis.myP1MadCloud == true && myPlayerNum == 1) {
			if (myPlayerNum == 1) {
				myForce = new Vector3 (myX, UnityEngine.Random.Range (-3f, 3f), 9 - myX);
				myForce = new Vector3 (myForce.x, myForce.magnitude / -2, myForce.z);
				RpcDisableMadCloud1 ();
			}
		} else if (TurnBaseMultiPlayer.myThis.myP2MadCloud == true) {
			if (myPlayerNum == 2) {
				myForce = new Vector3 (myX, UnityEngine.Random.Range (-3f, 3f), 9 - myX);
				myForce = new Vector3 (myForce.x, myForce.magnitude / -2, myForce.z);
				RpcDisableMadCloud2 ();
			}
		}
		GameParameter.myThis.myBallGO.GetComponent<PushTheBall> ().RpcMyAddForce (myForce,myKat);

		// A fake player may walk to a wait spot 1.5 seconds after shooting.
		if (myIsFake == true) {
			Invoke ("MyCallMoveToWait", 1.5f);
		}
	}

	[ClientRpc]
	public void RpcDisableMadCloud1() {
		TurnBaseMultiPlayer.myThis.myP1MadCloud = false;
		TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<MYCharacter2> ().myAbrImage.SetActive (false);
	}
	[ClientRpc]
	public void RpcDisableMadCloud2() {
		TurnBaseMultiPlayer.myThis.myP2MadCloud = false;
		TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<MYCharacter2> ().myAbrImage.SetActive (false);
	}

	void MyPlayExplodeParticle () {
		// The particle fires 0.1 seconds before the turn changes after a shot.
		Invoke("MyCallCmdMyPlayExplodeParticle",TurnBaseMultiPlayer.myThis.myTimeToChangeTurnAfterShoot - .1f);
	}
	public void MyCallCmdMyPlayExplodeParticle() {
		CmdMyPlayExplodeParticle ();
	}
	[Command]
	public void CmdMyPlayExplodeParticle() {
		myBallRB.GetComponent<CreateDust> ().RpcMyPlayExplodeParticle (myLastToop);
	}

	//Cmd
	[Client]
	public void MyLostToop(){
		// Rounds the count down to a whole multiple of myToopLife; for example, 7 with a life of 5
		// becomes 5. A count below one life becomes 0, which resets the toop to 0 here and on the
		// server.
		myLastToop = myToop;
		if (myIsFake == true) {
			int myOk = Mathf.FloorToInt ((MYGamerPropertiesOff.myThis.myToopsTedad [MYGamerPropertiesOff.myThis.myToop]) * 1f / ShopManager.myThis.myToopLife [MYGamerPropertiesOff.myThis.myToop]);
			MYGamerPropertiesOff.myThis.myToopsTedad [MYGamerPropertiesOff.myThis.myToop] = myOk*ShopManager.myThis.myToopLife [MYGamerPropertiesOff.myThis.myToop];
			if (MYGamerPropertiesOff.myThis.myToop != 0)
				CmdMyPlayExplodeParticle ();
			if (MYGamerPropertiesOff.myThis.myToopsTedad [MYGamerPropertiesOff.myThis.myToop] <= 0) {
				MYGamerPropertiesOff.myThis.myToop = 0;
				CmdMySetToopNum ();
			}
		} else {
			if (isLocalPlayer == false)
				return;
			int myOk = Mathf.FloorToInt ((MYGamerProperties.myThis.myToopsTedad [MYGamerProperties.myThis.myToop]) * 1f / ShopManager.myThis.myToopLife [MYGamerProperties.myThis.myToop]) ;
			MYGamerProperties.myThis.myToopsTedad [MYGamerProperties.myThis.myToop] = myOk * ShopManager.myThis.myToopLife [MYGamerProperties.myThis.myToop];
			PlayFabManager.myThis.MySetUserData ("toopsTedad", 0);
			if(MYGamerProperties.myThis.myToop != 0)
				CmdMyPlayExplodeParticle ();
			if (MYGamerProperties.myThis.myToopsTedad [MYGamerProperties.myThis.myToop] <= 0) {
				MYGamerProperties.myThis.myToop = 0;
				CmdMySetToopNum ();
			}
			PlayFabManager.myThis.MySetUserData ("toop", MYGamerProperties.myThis.myToop);
			PlayFabManager.myThis.MyUpdateData ();

		}
	}
	[Command]
	void CmdMySetToopNum() {
		myToop = 0;
	}
	public void MyShowScore() {
		if(isLocalPlayer == false)
			return;
		CmdMyShowScore ();
	}
	//Cmd
	[Command]
	public void CmdMyShowScore() {
		RpcMyShowScore();
	}
	[ClientRpc]
	void RpcMyShowScore() {
		// Writes to the score text that matches this character's player number.
		if (myPlayerNum == 1) {
			TurnBaseMultiPlayer.myThis.myP1ScoreTxt.text = myScore.ToString ();
		} else if (myPlayerNum == 2) {
			TurnBaseMultiPlayer.myThis.myP2ScoreTxt.text = myScore.ToString ();
		}
	}

	void MyEndRecord() {
	}

	public void MyShowGoalUi() {
		if(isLocalPlayer == false)
			return;
		
		// Only the local copy reports a goal: it schedules MyEndRecord, asks the server to count
		// the goal, and triggers the goal particle.
		MyCallMyEndRecord (myIsFake);


		CmdMyShowGoalUi ();
		myBallRB.GetComponent<CheckScore> ().RpcMyPlayGoalParticle ();

	}

	//Cmd
	[Command]
	public void CmdMyShowGoalUi() {
		// The goal counts once per turn and sets the turn timer to the after-goal time.
		if (myGoaledThisTurn == false) {
			TurnBaseMultiPlayer.myThis.myTurnTime = TurnBaseMultiPlayer.myThis.myTimeAfterGoal;
			RpcMyShowUi ();
			myGoaledThisTurn = true;
		}
	}

	public void MyCallMyEndRecord(bool myIsFakee) {
		// Fake players never schedule MyEndRecord.
		if(myIsFakee == false)
			Invoke ("MyEndRecord", 2.5f);
	}
	public void MyCallCMDMyCallMyEndRecord() {
		CmdMyCallMyEndRecord (myIsFake);
	}
	[Command]
	public void CmdMyCallMyEndRecord(bool myIsFakee) {
		RpcMyCallMyEndRecord (myIsFakee);
	}
	[ClientRpc]
	public void RpcMyCallMyEndRecord(bool myIsFakee) {
		// Each client runs this only for its own local character.
		if (isLocalPlayer == true)
			MyCallMyEndRecord (myIsFakee);
	}

	[ClientRpc]
	public void RpcMyShowUi() {
		GameParameter.myThis.myGoalPannel.SetActive (true);
		// The panel stays up for twice the after-goal time.
		Invoke ("MyDeactiveGoalPanel", TurnBaseMultiPlayer.myThis.myTimeAfterGoal * 2);
		// Each client adds the point locally to whichever player's turn it is and requests the
		// Happy animation; MySetAnimation only sends that from the server or a fake player.
		if (TurnBaseMultiPlayer.myThis.myIsP1Turn == true) {
			MYCharacter2 myLocC = TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<MYCharacter2> ();
			myLocC.myScore = myLocC.myScore + 1;
			TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<MYCharacter2> ().MySetAnimation (2);
			TurnBaseMultiPlayer.myThis.myP1ScoreTxt.text = TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<MYCharacter2> ().myScore.ToString ();
		} else {
			MYCharacter2 myLocC = TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<MYCharacter2> ();
			myLocC.myScore = myLocC.myScore + 1;
			TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<MYCharacter2> ().MySetAnimation (2);
			TurnBaseMultiPlayer.myThis.myP2ScoreTxt.text = TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<MYCharacter2> ().myScore.ToString ();
		}

		TurnBaseMultiPlayer.myThis.myGoaldedInThisTurn = true;
	}
	void MyDeactiveGoalPanel(){
		GameParameter.myThis.myGoalPannel.SetActive (false);
	}

	[ClientRpc]
	public void RpcMyShowWinPanel(int MyWinner) {
		// Every client marks the game ended and stops walking; only a real local player goes on to
		// play Win (4) or Loose (3), and it shows the end panel six seconds later.
		TurnBaseMultiPlayer.myThis.myEndOnce = true;
		GetComponent<GoToPosition> ().myGoToBallPos = false;
		GetComponent<GoToPosition> ().myGoToWaitPos = false;
		if(myIsFake == false) {
			if (isLocalPlayer == false) {
				return;
			}
		} else {
			return;
		}

		if (myPlayerNum == MyWinner) {
			CmdMySetAnimation (4);
			myWin = true;
		} else {
			CmdMySetAnimation (3);
			myWin = false;
		}

		Invoke ("MyShowEndPanel", 6f);
	}
	void MyShowEndPanel() {
		if (isLocalPlayer == false) {
			return;
		}
		// Uses myOpponent, which RpcMyChangePlayerNum sets.
		GameParameter.myThis.myEndPanel.MyShowEndMeno (myWin, GetComponent<MYCharacter2> () ,myOpponent.myScore);
	}

	public void MyResetBall(Vector3 ResetPosition) {
		if(isLocalPlayer == false)
			return;
		CmdMyReset (ResetPosition);
	}
	//Cmd
	[Command]
	public void CmdMyReset(Vector3 ResetPosition) {
		RpcMyReset(ResetPosition);
	}
	[ClientRpc]
	public void RpcMyReset(Vector3 ResetPosition) {
		// Velocities are zeroed so the ball rests where it is placed.
		myBallRB.transform.position = ResetPosition;
		myBallRB.velocity = Vector3.zero;
		myBallRB.angularVelocity = Vector3.zero;
	}

	public void MyCallCmdMyUsePower(string myPlayerNumText ,int myPower) {
		// The local player or a fake player can trigger a power.
		if (isLocalPlayer == true)
			CmdMyUsePower (myPlayerNumText, myPower);
		else if (myIsFake == true)
			CmdMyUsePower (myPlayerNumText, myPower);
	}

	//Cmd
	[Command]
	public void CmdMyUsePower(string myPlayerNumText, int myPower) {
		// Range(0, 3) - 1 gives -1, 0 or 1, picked once on the server so every client gets the
		// same wind.
		RpcMyUsePower (myPlayerNumText, myPower,UnityEngine.Random.Range(0,3)-1);
	}
	[ClientRpc]
	public void RpcMyUsePower(string myPlayerNumText,int myPower,int myWindDirection) {
		// Powers 1, 2, 6 and 7 set a flag for the player named by the text and then change the
		// ball setting (0 for 1 and 2, 1 for 6 and 7). The ball setting changes even when the text
		// is neither "1" nor "2".
		if (myPower == 1) {
			if ("1" == myPlayerNumText) {
				TurnBaseMultiPlayer.myThis.myP1Hidden = true;
			} else if ("2" == myPlayerNumText) {
				TurnBaseMultiPlayer.myThis.myP2Hidden = true;
			}
			TurnBaseMultiPlayer.myThis.MyChangeBallSetting (0);
		} 

		if (myPower == 2) {
			if ("1" == myPlayerNumText) {
				TurnBaseMultiPlayer.myThis.myP1Flesh = true;
			} else if ("2" == myPlayerNumText) {
				TurnBaseMultiPlayer.myThis.myP2Flesh = true;
			}
			TurnBaseMultiPlayer.myThis.MyChangeBallSetting(0);
		}

		if (myPower == 3) {
			if ("1" == myPlayerNumText) {
				TurnBaseMultiPlayer.myThis.myP1Banana = true;
			} else if ("2" == myPlayerNumText) {
				TurnBaseMultiPlayer.myThis.myP2Banana = true;
			}
		}

		// The magnet appears on this character with parameters 10 and 6.
		if (myPower == 4) {
			myMagnet.SetActive (true);
			myMagnet.GetComponent<Magnet> ().MySetParameter (10f,6f);

			MyPlaySound(0,1f);
		}

		if (myPower == 5) {
			// A direction of 0 is shown like a positive one; only -1 mirrors the wind image.
			if (myWindDirection >= 0) {
				GameParameter.myThis.myWindImage.GetComponent<RectTransform> ().localScale = new Vector3 (1, 1, 1);
				GameParameter.myThis.myWindImage.SetActive (true);
			} else {
				GameParameter.myThis.myWindImage.GetComponent<RectTransform> ().localScale = new Vector3 (-1, 1, 1);
				GameParameter.myThis.myWindImage.SetActive (true);
			}
			Wind.myThis.MyWindOn (myWindDirection);
		}

		if (myPower == 6) {
			if ("1" == myPlayerNumText) {
				TurnBaseMultiPlayer.myThis.myP1BigBall = true;
			} else if ("2" == myPlayerNumText) {
				TurnBaseMultiPlayer.myThis.myP2BigBall = true;
			}
			TurnBaseMultiPlayer.myThis.MyChangeBallSetting (1);
		}

		if (myPower == 7) {
			if ("1" == myPlayerNumText) {
				TurnBaseMultiPlayer.myThis.myP1LittleBall = true;
			} else if ("2" == myPlayerNumText) {
				TurnBaseMultiPlayer.myThis.myP2LittleBall = true;
			}
			TurnBaseMultiPlayer.myThis.MyChangeBallSetting (1);
		}

		// Powers 8 and 9 hit the opponent of the player named by the text, showing its image and
		// playing its sound.
		if (myPower == 8) {
			if ("1" == myPlayerNumText) {
				TurnBaseMultiPlayer.myThis.myP2MadCloud = true;
				TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<MYCharacter2> ().myAbrImage.SetActive (true);
				TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<MYCharacter2> ().MyPlaySound (1,1f);
			} else if ("2" == myPlayerNumText) {
				TurnBaseMultiPlayer.myThis.myP1MadCloud = true;
				TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<MYCharacter2> ().myAbrImage.SetActive (true);
				TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<MYCharacter2> ().MyPlaySound (1,1f);
			}
		}

		if (myPower == 9) {
			if ("1" == myPlayerNumText) {
				TurnBaseMultiPlayer.myThis.myP2Mirror = true;
				TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<MYCharacter2> ().myDampaeeImage.SetActive (true);
				TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<MYCharacter2> ().MyPlaySound (2,1f);
			} else if ("2" == myPlayerNumText) {
				TurnBaseMultiPlayer.myThis.myP1Mirror = true;
				TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<MYCharacter2> ().myDampaeeImage.SetActive (true);
				TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<MYCharacter2> ().MyPlaySound (2,1f);
			}
		}

		// Power 10 shows the same object whichever player used it.
		if (myPower == 10) {
			if ("1" == myPlayerNumText) {
				GameParameter.myThis.myGrandpa.SetActive (true);
			} else if ("2" == myPlayerNumText) {
				GameParameter.myThis.myGrandpa.SetActive (true);
			}
		}
	}

	//Cmd
	[Command]
	public void CmdMyPlayVoice(int myClassVoice) {
		RpcMyPlayVoice (myClassVoice);
	}
	[ClientRpc]
	public void RpcMyPlayVoice(int myClassVoice) {
		MyPlayVoice (myClassVoice);
		// Six voices per dialog set: myDialogBaste 2 with class 3 picks image 15.
		int myBatsteNum = (myDialogBaste) * 6 + myClassVoice;
		StartCoroutine (TurnBaseMultiPlayer.myThis.MyShowDialogImage(myPlayerNum,myBatsteNum));
	}
	public void MyPlayVoice(int myClassVoice) {
		myPChV.MyPlay (1f, 1f, myChar, myClassVoice);
	}

	private void OnCollisionEnter (Collision myC) {
        // Reacts only while waiting in phase 1. The vibration length is relative speed * 50 * the
        // setting; for example, 4 with a setting of 1 gives 200.
        if (myC.collider.CompareTag("Ball") && mySituation == 1) {
			
			if (isLocalPlayer == true) {
				Vibration.Vibrate ((long)(myC.relativeVelocity.magnitude*50*MYGamerProperties.myThis.myVibrateSetting));
			}
			if (myAnimator != null) {
				myAnimator.Play ("Idle");
				myAnimator.SetBool ("Walk", false);
				myAnimator.SetTrigger ("Hit");
			}
		}
	}

	public void MyPlaySound(int myAC,float myV){
		myAS.clip = myAudioClips [myAC];
		myAS.volume = myV;
		myAS.Play ();
	}
	//Cmd
	[Command]
	public void CmdMyRestartGame() {
		// It takes two calls: the first sets the shared ready flag, and the second broadcasts the
		// restart string with a random 0 to 999 suffix.
		if (!isServer)
			return;
		if (TurnBaseMultiPlayer.myThis.myReadyToRestart == false) {
			TurnBaseMultiPlayer.myThis.myReadyToRestart = true;
		} else {
			string myRestartS = "9:99:Rematch:" + UnityEngine.Random.Range (0, 1000).ToString();
			TurnBaseMultiPlayer.myThis.RpcMyReStartGame (myRestartS);
		}
	}

	void MyCallMoveToWait() {
		// Range(0, 11) returns 0 to 10, so the walk is tried 4 times in 11.
		if (UnityEngine.Random.Range (0, 11) < 7)
			return;
		Vector3 myRandomMovePosition = Vector3.zero;
		// The target stays at zero unless myIsOneGoal is set, and the walk happens only when the
		// target is more than 6.5 from the ball.
		if (GameParameter.myThis.myIsOneGoal == true){
			myRandomMovePosition = MovePositions.myThis.MyGetPos();
		}

		if (Vector3.Distance (myRandomMovePosition, GameParameter.myThis.myBallTrans.position) > 6.5) {
			CmdMyWaitTurn (myRandomMovePosition);
		}
	}

	//Called forms: on the host a Cmd or Rpc just runs; MyReadyTurn reaches the host's own client on its next update,
	//after MyChangeTurn has switched the colliders on, so the walk to the ball switches them off.
	public void CallCmdMyNotMyTurn() { CmdMyNotMyTurn (); }
	/// <summary>
	/// Thin public wrappers let other scripts reach the Commands and Rpcs.
	/// </summary>
	public void CallCmdMyPlayVoice(int myClassVoice) { CmdMyPlayVoice (myClassVoice); }
	public void CallCmdMyRestartGame() { CmdMyRestartGame (); }
	public void CallRpcMyReadyTurn() { Invoke ("RpcMyReadyTurn", 0f); }
	public void CallRpcMyShowWinPanel(int MyWinner) { RpcMyShowWinPanel (MyWinner); }
}
