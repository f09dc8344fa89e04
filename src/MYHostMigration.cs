/*
 * Keeps one host migration manager alive across scene loads. When a client loses its host before
 * the game has ended, it promotes itself to host and announces a winner. Delayed calls keep the
 * steps in order: become host, then after one second flag a disconnected player, then run a web
 * request. The request result and which player objects and lobby objects remain decide the index,
 * 1 or 2, that is sent through a surviving player's win-panel RPC.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class MYHostMigration : NetworkMigrationManager
{

    public static MYHostMigration myThis;
    public int myInt;
    void Awake()
    {
        // Only the first instance is kept. Later duplicates are destroyed at once, so myThis
        // always refers to the persistent manager.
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


    protected override void OnClientDisconnectedFromHost(NetworkConnection conn, out SceneChangeOption sceneChange)
    {
        base.OnClientDisconnectedFromHost(conn, out sceneChange);
        // Replaces the base class's scene choice, so the client stays in the online scene.
        sceneChange = SceneChangeOption.StayInOnlineScene;
        if (!TurnBaseMultiPlayer.myThis.myEndedGame)
        {
            // The switch to host is deferred half a second and happens only while the match is
            // still running.
            Invoke("MyReConnectAsHost", .5f);
        }
    }

    void MyReConnectAsHost()
    {
        myThis.BecomeNewHost(7777);
        Invoke("MyChooseWin", 1f);
    }
    void MyChooseWin()
    {
        TurnBaseMultiPlayer.myThis.myDisconnectOnePlayer = true;
        StartCoroutine("MyCheckInternetConnection");
    }
    IEnumerator MyCheckInternetConnection()
    {
        WWW myWww = new WWW("http://google.com");
        yield return myWww;
        // A failed request sends the panel through player2 with index 1 if player2 exists,
        // otherwise through player1 with index 2.
        if (myWww.error != null)
        {
            if (TurnBaseMultiPlayer.myThis.myPlayer2 != null)
            {
                TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<MYCharacter2>().CallRpcMyShowWinPanel(1);
                yield break;
            }
            else if (TurnBaseMultiPlayer.myThis.myPlayer1 != null)
            {
                TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<MYCharacter2>().CallRpcMyShowWinPanel(2);
                yield break;
            }
        }
        else if (TurnBaseMultiPlayer.myThis.myPlayer1 != null && TurnBaseMultiPlayer.myThis.myPlayer2 != null)
        {
            // With the request succeeding and both players present, an inactive lobby object marks
            // the missing side. For example, if player1's lobby object is inactive and player2's
            // is active, player2 gets index 2. If both are inactive, player2 gets index 1.
            if (!TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<MYCharacter2>().myLobbyPayerGO.activeSelf)
            {
                if (TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<MYCharacter2>().myLobbyPayerGO.activeSelf)
                {
                    TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<MYCharacter2>().CallRpcMyShowWinPanel(2);
                }
                else
                {
                    TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<MYCharacter2>().CallRpcMyShowWinPanel(1);
                }
                yield break;
            }
            else if (!TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<MYCharacter2>().myLobbyPayerGO.activeSelf)
            {
                if (TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<MYCharacter2>().myLobbyPayerGO.activeSelf)
                {
                    TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<MYCharacter2>().CallRpcMyShowWinPanel(1);
                }
                else
                {
                    TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<MYCharacter2>().CallRpcMyShowWinPanel(2);
                }
                yield break;
            }
        }
        // Reached when the branches above did not decide. If exactly one player object is null,
        // the other shows index 1 (player1) or 2 (player2). If both lobby objects are active,
        // nothing is sent.
        if (TurnBaseMultiPlayer.myThis.myPlayer2 == null)
        {
            TurnBaseMultiPlayer.myThis.myPlayer1.GetComponent<MYCharacter2>().CallRpcMyShowWinPanel(1);
        }
        if (TurnBaseMultiPlayer.myThis.myPlayer1 == null)
        {
            TurnBaseMultiPlayer.myThis.myPlayer2.GetComponent<MYCharacter2>().CallRpcMyShowWinPanel(2);
        }
    }
    /// <summary>
    /// The empty body means the base class's host-shutdown handling is not run.
    /// </summary>
    protected override void OnServerHostShutdown()
    {
    }
}
