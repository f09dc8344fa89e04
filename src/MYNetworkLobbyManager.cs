/*
 * Runs matchmaking for a two-seat game on Unity's NetworkLobbyManager, as one persistent instance
 * held in myThis. MyGoToGame resets per-match state and picks a path: the tutorial hosts locally
 * at once, online play lists matches and then joins or creates a room, and otherwise a coroutine
 * hosts locally after a random wait. The level's mySceneGheymat amount is taken from myMoney when
 * a join, create or local host goes ahead, and MyHideMatch or MyBackToMeno give it back, each
 * change written through PlayFabManager. In bot play a created room is unlisted after myTime2Fake
 * seconds and the lobby starts with one player.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;

public partial class MYNetworkLobbyManager : NetworkLobbyManager
{

    /// <summary>
    /// Surviving instance chosen in Awake; OpponentCharManager and the methods here reach the
    /// manager through it.
    /// </summary>
    public static MYNetworkLobbyManager myThis;
    string myRoomName;
    /// <summary>
    /// Selected level index; it picks the scene name, the mySceneGheymat amount and field 0 of the
    /// room name.
    /// </summary>
    public int myZaminNum;
    /// <summary>
    /// mySceneNames and mySceneGheymat are indexed by myZaminNum, so each needs an entry for every
    /// level passed to MyGoToGame.
    /// </summary>
    public string[] mySceneNames;
    public int[] mySceneGheymat;
    public int[] myScenePortNum;
    private uint myRoomSize = 2;
    MatchInfo myMatchInfo;
    /// <summary>
    /// Seconds, in bot play, between a successful create and MyHideMatch unlisting the room.
    /// </summary>
    public float myTime2Fake = 10;
    public float myTimeToSetPlayerInGame;
    public bool myCreateFakePlayer;
    public bool myGoToFakeGame;
    public MYLobbyPlayer myLobbyPlayer1;
    public MYLobbyPlayer myLobbyPlayer2;
    public bool myIsOffline;
    /// <summary>
    /// Rooms accepted by MyOnMatchList; only MyGoToGame clears it, and OpponentCharManager sizes
    /// its icons by it.
    /// </summary>
    public List<MatchInfoSnapshot> myOpponents = new List<MatchInfoSnapshot>();

    void Awake()
    {
        // The first instance keeps itself across scene loads; a later copy destroys its own
        // GameObject at once and returns, so one manager survives.
        if (myThis == null)
        {
            myThis = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else if (myThis != this)
        {
            DestroyImmediate(this.gameObject);
            return;
        }

    }

    void Start()
    {
        // The matchmaker is started only if absent; the MYHostMigration component on the same
        // GameObject becomes the migration manager.
        if (this.matchMaker == null)
        {
            myThis.StartMatchMaker();
        }
        myThis.SetupMigrationManager(GetComponent<MYHostMigration>());

    }

    public void MyGoToGame(int myLevel)
    {
        if (MYGamerProperties.myThis.myShowTutorial)
        {
            MatchMakerUI.myThis.myShowWelcomePanel();
            MatchMakerUI.myThis.myStartGameLoadingPanel.SetActive(true);
        }
        else
        {
            MatchMakerUI.myThis.myStartGameLoadingPanel.SetActive(true);
        }
        ConnectPanel.myThis.myCancellButtonGO.SetActive(true);

        if (myThis.matchMaker == null)
        {
            myThis.StartMatchMaker();
        }
        // State is reset before any path runs, including minPlayers back to 2, so the 1 set by a
        // bot or local game does not carry over.
        myZaminNum = myLevel;
        myCreateFakePlayer = false;
        myGoToFakeGame = false;
        myLobbyPlayer1 = null;
        myLobbyPlayer2 = null;
        myThis.minPlayers = 2;

        myThis.playScene = mySceneNames[myLevel];

        myOpponents.Clear();

        if (MYGamerProperties.myThis.myShowTutorial)
        {
            PlayFabManager.myThis.MyGetFake(myZaminNum);
            MyCreateRoomTut();
        }
        else
        {
            UiManager.myThis.myCoinAddAmount.MyShowAmountChange(-mySceneGheymat[myZaminNum]);
            if (PlayFabManager.myThis.myPlayOnlineGame)
            {
                // The list request waits 3 s through Invoke, so CancelInvoke in MyCancelConnecting
                // can still stop it.
                Invoke("MyRefreshMatchList", 3f);
            }
            else
            {
                StartCoroutine(MyStartLocalHost());
            }
        }
    }
    [ContextMenu("refresh")]
    public void MyRefreshMatchList()
    {

        // Asks for page 0 with up to 1000 results, no name filter and private matches filtered
        // out; the results go to MyOnMatchList.
        myThis.matchMaker.ListMatches(0, 1000, string.Empty, true, 0, 0, MyOnMatchList);

    }


    public void MyOnMatchList(bool mySuccess, string extendedInfo, List<MatchInfoSnapshot> myMatchList)
    {

        // A failed or empty listing goes straight to creating a room.
        if (!mySuccess || myMatchList == null || myMatchList.Count == 0)
        {
            MyCreateRoom();
            return;
        }
        foreach (var myRoom in myMatchList)
        {
            // Room names are colon-separated; 2:7:Name:... has field 0 = 2, so it is kept only
            // when myZaminNum is 2.
            if (myRoom.name.Split(':')[0] != myZaminNum.ToString())
            {

                continue;
            }
            // Field 2 holds the creator's name, so the player's own listed room is passed over.
            if (myRoom.name.Split(':')[2] == MYGamerProperties.myThis.myName)
            {
                continue;
            }
            if (Mathf.Abs(int.Parse(myRoom.name.Split(':')[1]) - MYGamerProperties.myThis.myLevel) > 5)
            {
            }

            myOpponents.Add(myRoom);
        }

        if (myOpponents.Count > 0)
        {

            // Picks the room with the smallest field 1, the creator's level, and keeps the
            // earliest on ties: levels 8, 3, 3 choose the first 3.
            MatchInfoSnapshot myBest = myOpponents[0];
            foreach (var myOpponent in myOpponents)
            {
                if (int.Parse(myOpponent.name.Split(':')[1]) < int.Parse(myBest.name.Split(':')[1]))
                {
                    myBest = myOpponent;
                }
            }

            MyJoinRoom(myBest);
        }

        else
        {
            MyCreateRoom();
        }
    }

    public void MyJoinRoom(MatchInfoSnapshot myMatch)
    {
        MatchMakerUI.myThis.myStartGameLoadingPanel.SetActive(true);

        // MyBackToMeno runs after 90 s unless CancelInvoke clears it first; it gives the fee back
        // and leaves only if the game has not started.
        Invoke("MyBackToMeno", 90f);
        myTimeToSetPlayerInGame = 1;
        // A card's join after backing out (MyCancelConnecting) starts the matchmaker again.
        if (myThis.matchMaker == null)
        {
            myThis.StartMatchMaker();
        }
        myThis.matchMaker.JoinMatch(myMatch.networkId, string.Empty, string.Empty, string.Empty, 0, 0, MyOnMatchJoined);

    }

    private void MyOnMatchJoined(bool mySuccess, string extendedInfo, MatchInfo matchInfo)
    {
        // A failed join falls back to creating a room, whose callback takes the fee instead.
        if (!mySuccess)
        {
            MyCreateRoom();
            return;
        }
        // Money and game count change locally, each is written as PlayFab user data and pushed by
        // MyUpdateData before the base handler starts the client.
        MYGamerProperties.myThis.myMoney -= mySceneGheymat[myZaminNum];
        PlayFabManager.myThis.MySetUserData("money", MYGamerProperties.myThis.myMoney);
        MYGamerProperties.myThis.myNumberOfGame++;
        PlayFabManager.myThis.MySetUserData("myNumberOfGame", MYGamerProperties.myThis.myNumberOfGame);
        PlayFabManager.myThis.MyUpdateData();
        base.OnMatchJoined(mySuccess, extendedInfo, matchInfo);
    }

    public void MyCreateRoom()
    {
        PlayFabManager.myThis.MyGetFake(myZaminNum);
        // Field order matters: MyOnMatchList reads fields 0, 1 and 2 by position, the opponent cards
        // (CharUIMenoManger) 1 and 3 to 12. Stats use the selected character index.
        myRoomName = myZaminNum + ":" + MYGamerProperties.myThis.myLevel + ":" + MYGamerProperties.myThis.myName + ":" + MYGamerProperties.myThis.myName + ":" + MYGamerProperties.myThis.myTeam+":"
            + PlayFabManager.myThis.myUser.Username+":"+ MYGamerProperties.myThis.myCap+":"+ MYGamerProperties.myThis.myGhodrat[MYGamerProperties.myThis.myChar]+":"+ MYGamerProperties.myThis.mySpeed[MYGamerProperties.myThis.myChar]
            +":"+ MYGamerProperties.myThis.myDeghat[MYGamerProperties.myThis.myChar] + ":"+ MYGamerProperties.myThis.myNumberOfGame + ":"+ MYGamerProperties.myThis.myNumberOfWins + ":"+ MYGamerProperties.myThis.myChar;
        myTimeToSetPlayerInGame = 0.1f;
        // Advertised with myRoomSize seats and empty password and addresses; myName fills both
        // field 2 and field 3 of the name.
        myThis.matchMaker.CreateMatch(myRoomName, myRoomSize, true, string.Empty, string.Empty, string.Empty, 0, 0, MyOnInternetMatchCreate);
    }


    private void MyOnInternetMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo)
    {
        if (!success)
        {
            MyCreateRoom();
            return;
        }

        // Same charge as in MyOnMatchJoined; MyHideMatch and MyBackToMeno reverse it.
        MYGamerProperties.myThis.myMoney -= mySceneGheymat[myZaminNum];
        PlayFabManager.myThis.MySetUserData("money", MYGamerProperties.myThis.myMoney);
        MYGamerProperties.myThis.myNumberOfGame++;
        PlayFabManager.myThis.MySetUserData("myNumberOfGame", MYGamerProperties.myThis.myNumberOfGame);   
        PlayFabManager.myThis.MyUpdateData();
        myIsOffline = false;
        // The base handler starts the host; matchInfo is kept so MyHideMatch can change this
        // match's attributes later.
        base.OnMatchCreate(success, extendedInfo, matchInfo);
        myMatchInfo = matchInfo;
         
        if (PlayFabManager.myThis.myPlayWithBot)
        {
            Invoke("MyHideMatch", myTime2Fake);
        }
    }

    public void MyHideMatch()
    {
        Debug.Log("aaaaaaaaaaa");
        // Reverses the money and game count charged in MyOnInternetMatchCreate, then unlists the
        // room.
        MYGamerProperties.myThis.myMoney += mySceneGheymat[myZaminNum];
        PlayFabManager.myThis.MySetUserData("money", MYGamerProperties.myThis.myMoney);
        MYGamerProperties.myThis.myNumberOfGame--;
        PlayFabManager.myThis.MySetUserData("myNumberOfGame", MYGamerProperties.myThis.myNumberOfGame);       
        PlayFabManager.myThis.MyUpdateData();
        myThis.matchMaker.SetMatchAttributes(myMatchInfo.networkId, false, myMatchInfo.domain, OnSetMatchAttribute);
    }

    /// <summary>
    /// Once MyHideMatch has unlisted the waiting room, the computer takes the second seat.
    /// </summary>
    public override void OnSetMatchAttribute(bool success, string extendedInfo)
    {
        base.OnSetMatchAttribute(success, extendedInfo);
        if (success)
        {
            MyCheckReadyAndPlay();
        }
    }

    void MyCheckReadyAndPlay()
    {
        myCreateFakePlayer = true;
        // With minPlayers at 1, CheckReadyToBegin can go ahead with only the host's player ready.
        myThis.minPlayers = 1;
        myThis.CheckReadyToBegin();
    }

    private void MyStartLocalAfterHideOnline()
    {
        // Cleared first so the OnStopHost of this new host does not schedule another one.
        myGoToFakeGame = false;
        myThis.StartHost();
    }

    /// <summary>
    /// With myGoToFakeGame set, the stopped online host is followed by a local one a second later.
    /// </summary>
    public override void OnStopHost()
    {
        if (myGoToFakeGame)
        {
            Invoke("MyStartLocalAfterHideOnline", 1f);
        }
    }

    /// <summary>
    /// Backs out of connecting: stops what MyGoToGame started (pending invokes, the local-host
    /// coroutine, the host or the client, the matchmaker) and hides the loading panel. Refunds
    /// stay with MyBackToMeno.
    /// </summary>
    public void MyCancelConnecting()
    {
        // Clears every pending Invoke on this component, including the 3 s list refresh, the 90 s
        // MyBackToMeno and MyHideMatch.
        CancelInvoke();
        StopAllCoroutines();
        // A host is also an active client, so StopHost is tried first and covers both.
        if (NetworkServer.active)
        {
            StopHost();
        }
        else if (NetworkClient.active)
        {
            StopClient();
        }
        // Removing the matchmaker is why MyGoToGame, MyJoinRoom and Start check for null and start
        // it again.
        StopMatchMaker();
        if (MatchMakerUI.myThis != null)
        {
            MatchMakerUI.myThis.myStartGameLoadingPanel.SetActive(false);
        }
    }


    /// <summary>
    /// Overridden with an empty body, so the base handler does not run.
    /// </summary>
    public override void OnStopServer()
    {
    }

    public override void OnDropConnection(bool success, string extendedInfo)
    {
    }

    public override void OnClientDisconnect(NetworkConnection conn)
    {
        MyCancelConnecting();
        base.OnClientDisconnect(conn);
    }

    public override void OnLobbyServerDisconnect(NetworkConnection conn)
    {
        MyCancelConnecting();
        base.OnLobbyServerDisconnect(conn);
    }

    public void MyCreateRoomTut()
    {
        MatchMakerUI.myThis.myStartGameLoadingPanel.SetActive(true);
        // Tutorial hosting skips the matchmaker and the fee; the name has three fields,
        // level:name:random 0 to 99.
        myRoomName = myZaminNum + ":" + MYGamerProperties.myThis.myName + ":" + Random.Range(0, 100);
        myTimeToSetPlayerInGame = 0.1f;
        myCreateFakePlayer = true;
        ConnectPanel.myThis.MyFoundPlayer();

        myThis.minPlayers = 1;
        myIsOffline = true;
        StartHost();
    }
    public IEnumerator MyStartLocalHost()
    {
        MatchMakerUI.myThis.myStartGameLoadingPanel.SetActive(true);
        PlayFabManager.myThis.MyGetFake(myZaminNum);
        // The money is taken before the wait, while the game count changes only after it.
        MYGamerProperties.myThis.myMoney -= mySceneGheymat[myZaminNum];
        PlayFabManager.myThis.MySetUserData("money", MYGamerProperties.myThis.myMoney);
        // Integer Random.Range(4, 12) waits 4 to 11 whole seconds of real time, so timeScale does
        // not affect it.
        yield return new WaitForSecondsRealtime(Random.Range(4, 12));
        myRoomName = myZaminNum + ":" + MYGamerProperties.myThis.myName + ":" + Random.Range(0, 100);
        myTimeToSetPlayerInGame = 0.1f;
        myCreateFakePlayer = true;
        ConnectPanel.myThis.myCancellButtonGO.SetActive(false);
        MYGamerProperties.myThis.myNumberOfGame++;
        PlayFabManager.myThis.MySetUserData("myNumberOfGame", MYGamerProperties.myThis.myNumberOfGame);       
        PlayFabManager.myThis.MyUpdateData();
        ConnectPanel.myThis.MyFoundPlayer();

        myThis.minPlayers = 1;
        myIsOffline = true;
        yield return new WaitForSecondsRealtime(1);       

        StartHost();
    }

    private void OnDestroy()
    {
        // Appends ":" and the current money to myMoneyHistory and saves it, so history 100 with
        // money 80 becomes 100:80.
        PlayFabManager.myThis.myMoneyHistory += ":";
        PlayFabManager.myThis.myMoneyHistory += MYGamerProperties.myThis.myMoney;
        PlayFabManager.myThis.MySetUserData("moneyHistory", PlayFabManager.myThis.myMoneyHistory);
        PlayFabManager.myThis.MyUpdateData();
    }

    public void MyRestartGameHost()
    {
        // Restarts as host on loopback port 4137 and charges money and game count again.
        networkAddress = "127.0.0.1";
        networkPort = 4137;
        MYGamerProperties.myThis.myMoney -= mySceneGheymat[myZaminNum];
        PlayFabManager.myThis.MySetUserData("money", MYGamerProperties.myThis.myMoney);
        MYGamerProperties.myThis.myNumberOfGame++;
        PlayFabManager.myThis.MySetUserData("myNumberOfGame", MYGamerProperties.myThis.myNumberOfGame);       
        PlayFabManager.myThis.MyUpdateData();
        StartHost();
    }

    public void MyRestartGameJoin()
    {
       
        // Only the port is set; the client connects to whatever networkAddress already holds.
        networkPort = 4137;
        MYGamerProperties.myThis.myMoney -= mySceneGheymat[myZaminNum];
        PlayFabManager.myThis.MySetUserData("money", MYGamerProperties.myThis.myMoney);
        MYGamerProperties.myThis.myNumberOfGame++;
        PlayFabManager.myThis.MySetUserData("myNumberOfGame", MYGamerProperties.myThis.myNumberOfGame);
        PlayFabManager.myThis.MyUpdateData();
        StartClient();
    }

    public void MyBackToMeno()
    {

        Debug.Log("back to meno " + Time.time);
        // The money and game count come back first; then, with no TurnBaseMultiPlayer, connecting
        // is cancelled, and with one whose game has not started the room is left.
        MYGamerProperties.myThis.myMoney += mySceneGheymat[myZaminNum];
        PlayFabManager.myThis.MySetUserData("money", MYGamerProperties.myThis.myMoney);
        MYGamerProperties.myThis.myNumberOfGame--;
        PlayFabManager.myThis.MySetUserData("myNumberOfGame", MYGamerProperties.myThis.myNumberOfGame);       
        PlayFabManager.myThis.MyUpdateData();

        if (TurnBaseMultiPlayer.myThis == null)
        {
            MyCancelConnecting();

        }
        else if (!TurnBaseMultiPlayer.myThis.myStartedGame)
        {
            PauseMenuUi.myThis.MyLeaveRoom();

        }
    }
}
