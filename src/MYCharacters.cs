/*
 * A data asset holding per-character info, XP thresholds for level-up, and sprites. MySetSingleton
 * publishes the instance through myThis.
 */
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(fileName = "Data", menuName = "Inventory/List", order = 1)]
public class MYCharacters : ScriptableObject
{
    public static MYCharacters myThis;
    
    public MYCharInfo[] myCharsInfo = new MYCharInfo[5];
    public Sprite[] myDialogSprites;

    public int[] myXpToLevelUp;

    public Sprite[] myPowersImages;

    /// <summary>
    /// Since myThis is only set while it is null, the first caller keeps it and later calls change
    /// nothing.
    /// </summary>
    public void MySetSingleton()
    {
        if(myThis == null)
        {
            myThis = this;
        }
    }
}

[System.Serializable]
public class MYCharInfo
{
    public string myName;
    public bool myBuyed;

    public bool myMoneyDirect;
    public bool myMoneyTrueAlmasFals;
    public int myGheimat;

    public Sprite mySprite;

    public int myFirstGhodrat;
    public int myLastGhodrat;

    public int myFirstSorat;
    public int myLastSorat;

    public int myFirstDeghat;
    public int myLastDeghat;
}
