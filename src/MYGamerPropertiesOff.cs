using UnityEngine;

/// <summary>
/// The computer opponent's profile, filled by PlayFabManager.MyReadFakeData and MYLobbyPlayer and
/// read by MYCharacter2. Stats are single numbers, not per character.
/// </summary>
public class MYGamerPropertiesOff : MonoBehaviour
{
    public static MYGamerPropertiesOff myThis;
    public string myName;
    public int myTeam;
    public int myLevel;
    public int myXp;
    public int myCap;
    public int myMoney;
    public int myNumberOfGame;
    public int myNumberOfWins;
    public int myChar;
    public int myGhodrat;
    public int mySpeed;
    public int myDeghat;
    public int myToop;
    public int[] myToopsTedad = new int[7];
    public int myDialogBaste;

    private void Awake()
    {
        // The first instance survives scene loads; any later copy removes itself.
        if (myThis == null)
        {
            DontDestroyOnLoad(this.gameObject);
            myThis = this;
        }
        else if (myThis != this)
        {
            Destroy(this.gameObject);
        }
    }
}
