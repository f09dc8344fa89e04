/*
 * A lobby player that sends the local gamer's profile to the server and then copies the opponent's
 * synced values into the offline profile. Timed Invoke calls drive the order. Two seconds after
 * Start, the owner sends its profile. Four seconds after that, each instance claims the first free
 * lobby slot. Twenty seconds after sending, the owner reports ready.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

public class MYLobbyPlayer : NetworkLobbyPlayer
{
    /// <summary>
    /// These fields are written on the server only by CmdMySetVariables and synced to every client.
    /// </summary>
    [SyncVar]
    public string myName;
    [SyncVar]
    public int myLevel;
    [SyncVar]
    public int myChar;
    [SyncVar]
    public int mySpeed;
    [SyncVar]
    public int myGhodrat;
    [SyncVar]
    public int myDeghat;

    void Start()
    {
        DontDestroyOnLoad(gameObject);
        Invoke("MyDelayEnableLobby", 2f);
    }
    public override void OnClientEnterLobby()
    {
        base.OnClientEnterLobby();
    }
    void MyDelayEnableLobby()
    {
        if (hasAuthority)
        {
            // The stat arrays are indexed by the chosen character, so only that character's speed,
            // ghodrat and deghat values are sent.
            CmdMySetVariables(MYGamerProperties.myThis.myName, MYGamerProperties.myThis.myLevel, MYGamerProperties.myThis.myChar,
            MYGamerProperties.myThis.mySpeed[MYGamerProperties.myThis.myChar], MYGamerProperties.myThis.myGhodrat[MYGamerProperties.myThis.myChar],
            MYGamerProperties.myThis.myDeghat[MYGamerProperties.myThis.myChar]);
        }
        Invoke("MyShowOppInfo", 4f);
        Invoke("MySetReady", 20f);
    }
    void MyShowOppInfo()
    {
        // Slots fill in the order these delayed calls run. An instance without authority is the
        // remote player, so its values overwrite the offline opponent profile and cancel the
        // manager's pending MyHideMatch.
        if (MYNetworkLobbyManager.myThis.myLobbyPlayer1 == null)
        {
            MYNetworkLobbyManager.myThis.myLobbyPlayer1 = this;
            if (!hasAuthority)
            {
                MYGamerPropertiesOff.myThis.myChar = myChar;
                MYGamerPropertiesOff.myThis.myName = myName;
                MYGamerPropertiesOff.myThis.myLevel = myLevel;
                MYGamerPropertiesOff.myThis.myGhodrat = myGhodrat;
                MYGamerPropertiesOff.myThis.mySpeed = mySpeed;
                MYGamerPropertiesOff.myThis.myDeghat = myDeghat;
                MYNetworkLobbyManager.myThis.CancelInvoke("MyHideMatch");
            }
        }
        else if (MYNetworkLobbyManager.myThis.myLobbyPlayer2 == null)
        {
            MYNetworkLobbyManager.myThis.myLobbyPlayer2 = this;
            if (!hasAuthority)
            {
                MYGamerPropertiesOff.myThis.myChar = myChar;
                MYGamerPropertiesOff.myThis.myName = myName;
                MYGamerPropertiesOff.myThis.myLevel = myLevel;
                MYGamerPropertiesOff.myThis.myGhodrat = myGhodrat;
                MYGamerPropertiesOff.myThis.mySpeed = mySpeed;
                MYGamerPropertiesOff.myThis.myDeghat = myDeghat;
                MYNetworkLobbyManager.myThis.CancelInvoke("MyHideMatch");
            }
            // Only filling the second slot hides the cancel button and reports a found player two
            // seconds later.
            ConnectPanel.myThis.MyHideCancellButton();
            Invoke("MyShowVariables", 2f);
        }
    }
    [Command]
    void CmdMySetVariables(string myNam, int myLvl, int myChr, int mySpd, int myPwr, int myDght)
    {
        myName = myNam;
        myLevel = myLvl;
        myChar = myChr;
        mySpeed = mySpd;
        myGhodrat = myPwr;
        myDeghat = myDght;
    }
    void MySetReady()
    {
        // Only the owning client sends the ready message.
        if (hasAuthority)
        {
            SendReadyToBeginMessage();
        }
    }

    void MyShowVariables()
    {
        ConnectPanel.myThis.MyFoundPlayer();
    }
}
