/*
 * Shows one icon per opponent found by MYNetworkLobbyManager, up to the number of icons, and has
 * each icon's CharUIMenoManger fill in its card. MyHideOpponents turns every icon off. The static
 * myThis holds the instance that last ran Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class OpponentCharManager : MonoBehaviour
{
    public static OpponentCharManager myThis;
    public GameObject[] myOpponentIcons;

    MYNetworkLobbyManager myNLM;
    int myMxNumOfOpp;
    int myI;

    void Awake()
    {
        myThis = this;
    }


    // Use this for initialization
    void Start()
    {
        // Finds the lobby manager by the GameObject name GameMultiPlayer.
        myNLM = GameObject.Find("GameMultiPlayer").GetComponent<MYNetworkLobbyManager>();

    }

    public void MyShowOpponents()
    {
        // 4 icons and 6 opponents show 4; the loop index and the manager go to each card.
        myMxNumOfOpp = Mathf.Min(myOpponentIcons.Length, MYNetworkLobbyManager.myThis.myOpponents.Count);
        if (myMxNumOfOpp == 0)
        {
            return;
        }

        for (myI = 0; myI <= myMxNumOfOpp - 1; myI++)
        {
            myOpponentIcons[myI].gameObject.SetActive(true);

            myOpponentIcons[myI].GetComponent<CharUIMenoManger>().MySetTopInfo(myI, myNLM);
            myOpponentIcons[myI].GetComponent<CharUIMenoManger>().MySetFrontInfo(myI, myNLM);
            myOpponentIcons[myI].GetComponent<CharUIMenoManger>().MySetActiveUiCharacter(true);

        }
    }

    public void MyHideOpponents()
    {
        for ( myI = 0; myI < myOpponentIcons.Length; myI++)
        {
            myOpponentIcons[myI].SetActive(false);
        }
    }
}
