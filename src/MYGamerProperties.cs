/*
 * Keeps one player's profile, currency, progress, audio settings and timers as public fields on a
 * Unity object that persists across scene loads and is reached through a static reference. Awake
 * keeps the first instance and destroys later copies, and MyGetLevel derives the level from XP
 * against a threshold table on another singleton.
 */
using UnityEngine;


public class MYGamerProperties : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance's Awake and null before any Awake has run.
    /// </summary>
    public static MYGamerProperties myThis;
    public string myName = "a";
    public int myTeam;
    public int myLevel;
    public int myXp;
    public int myCap;
    public int myMoney;
    public int myAlmas;
    public int myNumberOfLoggin;
    public int myNumberOfGame;
    public int myNumberOfWins;
    public int myChar;
    public int[] myGhodrat = new int[5];
    public int[] mySpeed = new int[5];
    public int[] myDeghat = new int[5];
    public int myToop;
    public int[] myToopsTedad = new int[7];

    public string myRestartGameName;
    public bool myRestartGameHost;
   
    public float mySoundSetting;
    public float myDialogSetting;
    public float myMusicSetting;
    public float myVibrateSetting = 1;

    public int myDialogBaste;
    public int[] myDialogBuyed = new int [2];

    public double myLastTimeSpining;
    public double myLastTimeTabligh;
    public int myTablighNum;
    public double myLastTimeFreeCoin;

    public int[] myPowerUps;

    public bool myFirstStart = true;
    public bool myShowTutorial;
    public bool myLowGraphic;

    



    private void Awake()
    {
        if (myThis == null)
        {
            DontDestroyOnLoad(this.gameObject);
            myThis = this;
        }
        else if (myThis != this)
        {
            Destroy(this.gameObject);
        }

        // Runs for every instance, including one being destroyed, and replaces any
        // inspector-assigned array with seven zeros.
        myToopsTedad = new int[7];
    }

    /// <summary>
    /// Level is the index of the first threshold above myXp, minus one. With thresholds {0, 100,
    /// 250} and myXp 150, the level is 1. Below the first threshold it is -1; at or above the last,
    /// it is the last level.
    /// </summary>
    public int MyGetLevel()
    {
        int myNewLevel = MYCharacters.myThis.myXpToLevelUp.Length - 1;
        for (int i = 0; i < MYCharacters.myThis.myXpToLevelUp.Length; i++)
        {
            if (myXp < MYCharacters.myThis.myXpToLevelUp[i])
            {
                myNewLevel = i - 1;
                // Reached only when an earlier threshold exceeds the last one; XP is then clamped
                // to the found level's threshold.
                if (myXp > MYCharacters.myThis.myXpToLevelUp[MYCharacters.myThis.myXpToLevelUp.Length - 1])
                {
                    myXp = MYCharacters.myThis.myXpToLevelUp[myNewLevel];
                }
                break;
            }
        }
        // Stores the result in myLevel, so readers of myLevel see the most recent call's value.
        myLevel = myNewLevel;

        return myNewLevel;
    }

}
