/*
 * Connects the main menu's online-game buttons to MYNetworkLobbyManager. Start finds the lobby
 * manager and, when it is flagged for a fake game, shows the loading panel as though a player had
 * been found. MyNewClickOnOnlineGame checks the first power-up and the entry price of the chosen
 * level before asking the lobby manager to start it. The component sends no network state of its
 * own.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Backtory.SDK.User;
using Backtory.SDK;
using UnityEngine.SocialPlatforms.Impl;

public partial class MatchMakerUI : NetworkBehaviour
{
    public static MatchMakerUI myThis;

    public MYNetworkLobbyManager myNLM;
    public NetworkDiscovery myNDBI;
    public GameObject myStartGameLoadingPanel, myWelcomeToTutPanel;

    private void Awake()
    {
        myThis = this;
    }

    private void Start()
    {
        // Replaces any value set in the inspector; the next line throws if the scene has no
        // MYNetworkLobbyManager.
        myNLM = FindObjectOfType<MYNetworkLobbyManager>();

        if (myNLM.myGoToFakeGame)
        {
            myThis.myStartGameLoadingPanel.SetActive(true);
            ConnectPanel.myThis.MyFoundPlayer();
            ConnectPanel.myThis.myCancellButtonGO.SetActive(false);
        }
    }

    public void MyNewClickOnOnlineGame(int myLevelNum)
    {
        // A zero count of power-up 0 opens the powers screen instead of a game, before any price
        // check.
        if (MYGamerProperties.myThis.myPowerUps[0] == 0)
        {
            MySlotMathiManager.myThis.MyClickOnPowers();
            return;
        }

        // Levels 0, 1 and 2 each compare money with their own mySceneGheymat entry, and any other
        // number does nothing. Example: with money 500 and a level-1 price of 300, level 1 starts;
        // with money 200, the coin buy panel opens with the failure sound.
        if (myLevelNum == 0)
        {
            if (MYGamerProperties.myThis.myMoney >= myNLM.mySceneGheymat[0])
            {
                myNLM.MyGoToGame(0);
                MainMenoSoundManager.myThis.MyPlay(0);
            }
            else
            {
                UiManager.myThis.MyShowBuyCoinAndDiamondPanelPoolNadari(true);
                MainMenoSoundManager.myThis.MyPlay(4);
            }
        }
        else if (myLevelNum == 1)
        {
            if (MYGamerProperties.myThis.myMoney >= myNLM.mySceneGheymat[1])
            {
                myNLM.MyGoToGame(1);
                MainMenoSoundManager.myThis.MyPlay(0);
            }
            else
            {
                UiManager.myThis.MyShowBuyCoinAndDiamondPanelPoolNadari(true);
                MainMenoSoundManager.myThis.MyPlay(4);
            }

        }
        else if (myLevelNum == 2)
        {
            if (MYGamerProperties.myThis.myMoney >= myNLM.mySceneGheymat[2])
            {
                myNLM.MyGoToGame(2);
                MainMenoSoundManager.myThis.MyPlay(0);
            }
            else
            {
                UiManager.myThis.MyShowBuyCoinAndDiamondPanelPoolNadari(true);
                MainMenoSoundManager.myThis.MyPlay(4);
            }

        }



    }

    public void myShowWelcomePanel()
    {
        myWelcomeToTutPanel.SetActive(true);
    }

    public void MyCancelConnecting()
    {
        myThis.myStartGameLoadingPanel.SetActive(false);
        myNLM.MyCancelConnecting();
    }
 
    private void UNetVersion()
    {

    }

    /// <summary>
    /// Returns false with nothing written, so this behaviour sends no sync data, and OnDeserialize
    /// reads nothing to match.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        return false;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {

    }
}
