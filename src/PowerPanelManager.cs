/*
 * Shows and sells step-by-step upgrades of three stats (Ghodrat, Sorat, Deghat) for the character
 * at MYGamerProperties.myThis.myChar. On enable, each stat's row of lights is drawn from that
 * character's first and last limits in MYCharacters and the player's current levels.
 * MyCalculateReadyUpdate then works out how many steps each stat has left, picks the stat the next
 * purchase will raise, and prices it. It also marks that stat's next light as the one
 * MyBlinkReadyImage flashes every second. MyAddPower and MyAddPowerTut raise that same stat using
 * the counts MyCalculateReadyUpdate stored, so it must have run since the levels last changed.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerPanelManager : MonoBehaviour {

    /// <summary>
    /// One light per level step, indexed from 0; OnEnable shows only indices below the stat's
    /// myLast value, and MyCalculateReadyUpdate indexes a light by the current level, so each array
    /// needs at least myLast entries.
    /// </summary>
    public Image[] myGhodratLights;
    public Image[] mySoratLights;
    public Image[] myDeghatLights;
    /// <summary>
    /// Price table indexed by the sum of the three current levels plus one; see the trace where
    /// MyCalculateReadyUpdate sets the button text.
    /// </summary>
    public int[] myUpdateGheymat;
    public Button myUpgradePlus;
    public Text myUpgradeButtonText;
    public Sprite myOnSprite;
    public Sprite myOffSprite;
    public Sprite myReadySprite;
    public Image myReadyImage;
    public int myReadyUpgradeNum;
    /// <summary>
    /// Step counts set by MyCalculateReadyUpdate: each *All is myLast minus myFirst (steps the
    /// character can take), each *UpShode is the current level minus myFirst (steps already
    /// bought); MyAddPower reads them without recomputing.
    /// </summary>
    private int myGhodratAll, myGhodratUpShode, mySoratAll, mySoratUpShode, myDeghatAll, myDeghatUpShode;

    // Use this for initialization
    void Start () {
        // Flashes the current ready light once a second, starting after one second;
        // MyBlinkReadyImage returns early while myReadyImage is null.
        InvokeRepeating("MyBlinkReadyImage", 1f, 1f);
    }

    void OnEnable() {
        // Example for myLastGhodrat 5 and level 3 with 7 lights: lights 0-2 get the on sprite, 3-4
        // the off sprite, 5-6 are hidden; the next two loops apply the same rule to the mySpeed
        // and myDeghat levels.
        int myI = 0;
        for (; myI < myGhodratLights.Length; myI++) {
            if (myI < MYCharacters.myThis.myCharsInfo[MYGamerProperties.myThis.myChar].myLastGhodrat) {
                myGhodratLights[myI].gameObject.SetActive(true);
                if (myI < MYGamerProperties.myThis.myGhodrat[MYGamerProperties.myThis.myChar]) {
                    myGhodratLights[myI].sprite = myOnSprite;
                } else {
                    myGhodratLights[myI].sprite = myOffSprite;
                }
            } else {
                myGhodratLights[myI].gameObject.SetActive(false);
            }
        }
        myI = 0;
        for (; myI < mySoratLights.Length; myI++) {
            if (myI < MYCharacters.myThis.myCharsInfo[MYGamerProperties.myThis.myChar].myLastSorat) {
                mySoratLights[myI].gameObject.SetActive(true);
                if (myI < MYGamerProperties.myThis.mySpeed[MYGamerProperties.myThis.myChar]) {
                    mySoratLights[myI].sprite = myOnSprite;
                } else {
                    mySoratLights[myI].sprite = myOffSprite;
                }
            } else {
                mySoratLights[myI].gameObject.SetActive(false);
            }
        }
        myI = 0;
        for (; myI < myDeghatLights.Length; myI++) {
            if (myI < MYCharacters.myThis.myCharsInfo[MYGamerProperties.myThis.myChar].myLastDeghat) {
                myDeghatLights[myI].gameObject.SetActive(true);
                if (myI < MYGamerProperties.myThis.myDeghat[MYGamerProperties.myThis.myChar]) {
                    myDeghatLights[myI].sprite = myOnSprite;
                } else {
                    myDeghatLights[myI].sprite = myOffSprite;
                }
            } else {
                myDeghatLights[myI].gameObject.SetActive(false);
            }
        }

        // Runs after the sprites are reset, so the chosen ready light, whose index equals the
        // current level, starts on myOffSprite and the blink swaps it to myReadySprite.
        MyCalculateReadyUpdate();
    }

    /// <summary>
    /// Swaps myReadyImage to myReadySprite only when it shows myOffSprite; any other sprite,
    /// myOnSprite included, is switched to myOffSprite.
    /// </summary>
    public void MyBlinkReadyImage() {
        if (myReadyImage == null) {
            return;
        }

        if (myReadyImage.sprite == myOffSprite) {
            myReadyImage.sprite = myReadySprite;
        } else {
            myReadyImage.sprite = myOffSprite;
        }
    }

    public void MyCalculateReadyUpdate() {
        // Every value comes from the current character; e.g. myFirstGhodrat 1, myLastGhodrat 4 and
        // level 2 give myGhodratAll 3 and myGhodratUpShode 1.
        myGhodratAll = MYCharacters.myThis.myCharsInfo[MYGamerProperties.myThis.myChar].myLastGhodrat - MYCharacters.myThis.myCharsInfo[MYGamerProperties.myThis.myChar].myFirstGhodrat;
        myGhodratUpShode = MYGamerProperties.myThis.myGhodrat[MYGamerProperties.myThis.myChar] - MYCharacters.myThis.myCharsInfo[MYGamerProperties.myThis.myChar].myFirstGhodrat;
        mySoratAll = MYCharacters.myThis.myCharsInfo[MYGamerProperties.myThis.myChar].myLastSorat - MYCharacters.myThis.myCharsInfo[MYGamerProperties.myThis.myChar].myFirstSorat;
        mySoratUpShode = MYGamerProperties.myThis.mySpeed[MYGamerProperties.myThis.myChar] - MYCharacters.myThis.myCharsInfo[MYGamerProperties.myThis.myChar].myFirstSorat;
        myDeghatAll = MYCharacters.myThis.myCharsInfo[MYGamerProperties.myThis.myChar].myLastDeghat - MYCharacters.myThis.myCharsInfo[MYGamerProperties.myThis.myChar].myFirstDeghat;
        myDeghatUpShode = MYGamerProperties.myThis.myDeghat[MYGamerProperties.myThis.myChar] - MYCharacters.myThis.myCharsInfo[MYGamerProperties.myThis.myChar].myFirstDeghat;

        // myFirst plus steps bought is each stat's current level, so the index is the sum of the
        // three levels plus one: levels 2, 1, 3 read myUpdateGheymat[7]. This line runs even when
        // every stat is maxed, so the table must also hold the index for the sum of all myLast
        // values plus one.
        myUpgradeButtonText.text = myUpdateGheymat[MYCharacters.myThis.myCharsInfo[MYGamerProperties.myThis.myChar].myFirstGhodrat + MYCharacters.myThis.myCharsInfo[MYGamerProperties.myThis.myChar].myFirstSorat + MYCharacters.myThis.myCharsInfo[MYGamerProperties.myThis.myChar].myFirstDeghat + myGhodratUpShode + mySoratUpShode + myDeghatUpShode+1].ToString();

        // Picks the stat the next purchase raises: Ghodrat if it has steps left and has bought no
        // more than each other stat, or both others are maxed; otherwise Sorat by the same test
        // against Deghat; otherwise Deghat if it has steps left. Ties go to Ghodrat, then Sorat.
        // With 3 steps each, bought 1, 1, 1 picks Ghodrat; bought 1, 1, 0 fails both Ghodrat and
        // both Sorat tests and picks Deghat.
        if (myGhodratUpShode < myGhodratAll) {
            //Ready Ghodrat
            if (myGhodratUpShode <= mySoratUpShode && myGhodratUpShode <= myDeghatUpShode) {
                // myFirstGhodrat plus steps bought is the current level, so this is the first
                // light still off, the one the next purchase turns on.
                myReadyImage = myGhodratLights[MYCharacters.myThis.myCharsInfo[MYGamerProperties.myThis.myChar].myFirstGhodrat + myGhodratUpShode];
                myUpgradePlus.gameObject.SetActive(true);
                return;
            } else if(mySoratUpShode >= mySoratAll && myDeghatUpShode >= myDeghatAll) {
                myReadyImage = myGhodratLights[MYCharacters.myThis.myCharsInfo[MYGamerProperties.myThis.myChar].myFirstGhodrat + myGhodratUpShode];
                myUpgradePlus.gameObject.SetActive(true);
                return;
            }
        }

        if(mySoratUpShode < mySoratAll) {
            //Ready Sorat
            if (mySoratUpShode <= myDeghatUpShode) {
                myReadyImage = mySoratLights[MYCharacters.myThis.myCharsInfo[MYGamerProperties.myThis.myChar].myFirstSorat + mySoratUpShode];
                myUpgradePlus.gameObject.SetActive(true);
                return;
            } else if(myDeghatUpShode >= myDeghatAll) {
                myReadyImage = mySoratLights[MYCharacters.myThis.myCharsInfo[MYGamerProperties.myThis.myChar].myFirstSorat + mySoratUpShode];
                myUpgradePlus.gameObject.SetActive(true);
                return;
            }
        }

        // Deghat has no ordering test; it is reached once the earlier stats are full or not next
        // in turn.
        if(myDeghatUpShode < myDeghatAll) {
            //Ready Deghat
            myReadyImage = myDeghatLights[MYCharacters.myThis.myCharsInfo[MYGamerProperties.myThis.myChar].myFirstDeghat + myDeghatUpShode];
            myUpgradePlus.gameObject.SetActive(true);
            return;
        }

        // All three stats are maxed: the price reads "0", blinking stops because myReadyImage is
        // null, and the plus button is hidden.
        myUpgradeButtonText.text = "0";
        myReadyImage = null;
        myUpgradePlus.gameObject.SetActive(false);
    }

    /// <summary>
    /// Charges the price shown by MyCalculateReadyUpdate and raises the stat it chose, using the
    /// counts from its last run.
    /// </summary>
    public void MyAddPower() {
        // Same index as the price text, so the charge matches the displayed price while those
        // counts are current.
        int myGheymat = myUpdateGheymat[MYCharacters.myThis.myCharsInfo[MYGamerProperties.myThis.myChar].myFirstGhodrat + MYCharacters.myThis.myCharsInfo[MYGamerProperties.myThis.myChar].myFirstSorat + MYCharacters.myThis.myCharsInfo[MYGamerProperties.myThis.myChar].myFirstDeghat + myGhodratUpShode + mySoratUpShode + myDeghatUpShode+1];
        if (myGheymat <= MYGamerProperties.myThis.myMoney) {
            // The check uses less-or-equal, so an exact balance can pay and ends at 0.
            MYGamerProperties.myThis.myMoney -= myGheymat;
            UiManager.myThis.myCoinAddAmount.MyShowAmountChange(-myGheymat);
            PlayerPrefs.SetInt("UpgradeFirstChar", 1);
            // The branch order and tests repeat MyCalculateReadyUpdate, so the stat raised is the
            // one whose light was blinking; any change to the tests must be made there, here and
            // in MyAddPowerTut.
            if (myGhodratUpShode < myGhodratAll) {
                //Add Ghodrat
                if (myGhodratUpShode <= mySoratUpShode && myGhodratUpShode <= myDeghatUpShode) {
                    // Mathf.Clamp keeps the level between 0 and myLastGhodrat; e.g. level 4 with a
                    // last of 4 stays 4.
                    MYGamerProperties.myThis.myGhodrat[MYGamerProperties.myThis.myChar] = Mathf.Clamp(MYGamerProperties.myThis.myGhodrat[MYGamerProperties.myThis.myChar] + 1, 0, MYCharacters.myThis.myCharsInfo[MYGamerProperties.myThis.myChar].myLastGhodrat);
                    // Passes the stat key and the new money balance to MySetUserData, then calls
                    // MyUpdateData.
                    PlayFabManager.myThis.MySetUserData("ghodrat", 0);
                    PlayFabManager.myThis.MySetUserData("money", MYGamerProperties.myThis.myMoney);
                    PlayFabManager.myThis.MyUpdateData();
                    MainMenoSoundManager.myThis.MyPlay(0);
                    // MyShowPanel(1) deactivates every shop panel and then activates panel 1,
                    // which runs OnEnable again for components under that panel, this one included
                    // if it sits there.
                    myUpgradePlus.gameObject.SetActive(false);
                    ShopPanelManager.myThis.MyShowPanel(1);
                    return;
                } else if (mySoratUpShode >= mySoratAll && myDeghatUpShode >= myDeghatAll) {
                    MYGamerProperties.myThis.myGhodrat[MYGamerProperties.myThis.myChar] = Mathf.Clamp(MYGamerProperties.myThis.myGhodrat[MYGamerProperties.myThis.myChar] + 1, 0, MYCharacters.myThis.myCharsInfo[MYGamerProperties.myThis.myChar].myLastGhodrat);
                    PlayFabManager.myThis.MySetUserData("ghodrat", 0);
                    PlayFabManager.myThis.MySetUserData("money", MYGamerProperties.myThis.myMoney);
                    PlayFabManager.myThis.MyUpdateData();
                    MainMenoSoundManager.myThis.MyPlay(0);
                    myUpgradePlus.gameObject.SetActive(false);
                    ShopPanelManager.myThis.MyShowPanel(1);
                    return;
                }
            }

            if (mySoratUpShode < mySoratAll) {
                //Add Sorat
                if (mySoratUpShode <= myDeghatUpShode) {
                    MYGamerProperties.myThis.mySpeed[MYGamerProperties.myThis.myChar] = Mathf.Clamp(MYGamerProperties.myThis.mySpeed[MYGamerProperties.myThis.myChar] + 1, 0, MYCharacters.myThis.myCharsInfo[MYGamerProperties.myThis.myChar].myLastSorat);
                    PlayFabManager.myThis.MySetUserData("speed", 0);
                    PlayFabManager.myThis.MySetUserData("money", MYGamerProperties.myThis.myMoney);
                    PlayFabManager.myThis.MyUpdateData();
                    MainMenoSoundManager.myThis.MyPlay(0);
                    myUpgradePlus.gameObject.SetActive(false);
                    ShopPanelManager.myThis.MyShowPanel(1);
                    return;
                } else if (myDeghatUpShode >= myDeghatAll) {
                    MYGamerProperties.myThis.mySpeed[MYGamerProperties.myThis.myChar] = Mathf.Clamp(MYGamerProperties.myThis.mySpeed[MYGamerProperties.myThis.myChar] + 1, 0, MYCharacters.myThis.myCharsInfo[MYGamerProperties.myThis.myChar].myLastSorat);
                    PlayFabManager.myThis.MySetUserData("speed", 0);
                    PlayFabManager.myThis.MySetUserData("money", MYGamerProperties.myThis.myMoney);
                    PlayFabManager.myThis.MyUpdateData();
                    MainMenoSoundManager.myThis.MyPlay(0);
                    myUpgradePlus.gameObject.SetActive(false);
                    ShopPanelManager.myThis.MyShowPanel(1);
                    return;
                }
            }

            if (myDeghatUpShode < myDeghatAll) {
                //Add Deghat
                MYGamerProperties.myThis.myDeghat[MYGamerProperties.myThis.myChar] = Mathf.Clamp(MYGamerProperties.myThis.myDeghat[MYGamerProperties.myThis.myChar] + 1, 0, MYCharacters.myThis.myCharsInfo[MYGamerProperties.myThis.myChar].myLastDeghat);
                PlayFabManager.myThis.MySetUserData("deghat", 0);
                PlayFabManager.myThis.MySetUserData("money", MYGamerProperties.myThis.myMoney);
                PlayFabManager.myThis.MyUpdateData();
                MainMenoSoundManager.myThis.MyPlay(0);
                myUpgradePlus.gameObject.SetActive(false);
                ShopPanelManager.myThis.MyShowPanel(1);
                return;
            }
        } else {
            // Balance too low: nothing is deducted, the buy panel opens with true, sound 4 plays
            // and panel 1 is shown again.
            UiManager.myThis.MyShowBuyCoinAndDiamondPanelPoolNadari(true);
            MainMenoSoundManager.myThis.MyPlay(4);
            ShopPanelManager.myThis.MyShowPanel(1);
            return;
        }
    }

    /// <summary>
    /// Same choice and increment as MyAddPower at a price of 0; here the new level itself is passed
    /// with the stat key, and the failing branch opens no buy panel.
    /// </summary>
    public void MyAddPowerTut() {
        int myGheymat = 0;
        // With a price of 0 the check passes for any balance of 0 or more, and the subtraction and
        // MyShowAmountChange(-0) leave the balance as it was.
        if (myGheymat <= MYGamerProperties.myThis.myMoney) {
            MYGamerProperties.myThis.myMoney -= myGheymat;
            UiManager.myThis.myCoinAddAmount.MyShowAmountChange(-myGheymat);
            PlayerPrefs.SetInt("UpgradeFirstChar", 1);
            if (myGhodratUpShode < myGhodratAll) {
                //Add Ghodrat
                if (myGhodratUpShode <= mySoratUpShode && myGhodratUpShode <= myDeghatUpShode) {
                    MYGamerProperties.myThis.myGhodrat[MYGamerProperties.myThis.myChar] = Mathf.Clamp(MYGamerProperties.myThis.myGhodrat[MYGamerProperties.myThis.myChar] + 1, 0, MYCharacters.myThis.myCharsInfo[MYGamerProperties.myThis.myChar].myLastGhodrat);
                    PlayFabManager.myThis.MySetUserData("ghodrat", MYGamerProperties.myThis.myGhodrat[MYGamerProperties.myThis.myChar]);
                    PlayFabManager.myThis.MySetUserData("money", MYGamerProperties.myThis.myMoney);
                    PlayFabManager.myThis.MyUpdateData();
                    MainMenoSoundManager.myThis.MyPlay(0);
                    myUpgradePlus.gameObject.SetActive(false);
                    ShopPanelManager.myThis.MyShowPanel(1);
                    return;
                } else if (mySoratUpShode >= mySoratAll && myDeghatUpShode >= myDeghatAll) {
                    MYGamerProperties.myThis.myGhodrat[MYGamerProperties.myThis.myChar] = Mathf.Clamp(MYGamerProperties.myThis.myGhodrat[MYGamerProperties.myThis.myChar] + 1, 0, MYCharacters.myThis.myCharsInfo[MYGamerProperties.myThis.myChar].myLastGhodrat);
                    PlayFabManager.myThis.MySetUserData("ghodrat", MYGamerProperties.myThis.myGhodrat[MYGamerProperties.myThis.myChar]);
                    PlayFabManager.myThis.MySetUserData("money", MYGamerProperties.myThis.myMoney);
                    PlayFabManager.myThis.MyUpdateData();
                    MainMenoSoundManager.myThis.MyPlay(0);
                    myUpgradePlus.gameObject.SetActive(false);
                    ShopPanelManager.myThis.MyShowPanel(1);
                    return;
                }
            }

            if (mySoratUpShode < mySoratAll) {
                //Add Sorat
                if (mySoratUpShode <= myDeghatUpShode) {
                    MYGamerProperties.myThis.mySpeed[MYGamerProperties.myThis.myChar] = Mathf.Clamp(MYGamerProperties.myThis.mySpeed[MYGamerProperties.myThis.myChar] + 1, 0, MYCharacters.myThis.myCharsInfo[MYGamerProperties.myThis.myChar].myLastSorat);
                    PlayFabManager.myThis.MySetUserData("speed", MYGamerProperties.myThis.mySpeed[MYGamerProperties.myThis.myChar]);
                    PlayFabManager.myThis.MySetUserData("money", MYGamerProperties.myThis.myMoney);
                    PlayFabManager.myThis.MyUpdateData();
                    MainMenoSoundManager.myThis.MyPlay(0);
                    myUpgradePlus.gameObject.SetActive(false);
                    ShopPanelManager.myThis.MyShowPanel(1);
                    return;
                } else if (myDeghatUpShode >= myDeghatAll) {
                    MYGamerProperties.myThis.mySpeed[MYGamerProperties.myThis.myChar] = Mathf.Clamp(MYGamerProperties.myThis.mySpeed[MYGamerProperties.myThis.myChar] + 1, 0, MYCharacters.myThis.myCharsInfo[MYGamerProperties.myThis.myChar].myLastSorat);
                    PlayFabManager.myThis.MySetUserData("speed", MYGamerProperties.myThis.mySpeed[MYGamerProperties.myThis.myChar]);
                    PlayFabManager.myThis.MySetUserData("money", MYGamerProperties.myThis.myMoney);
                    PlayFabManager.myThis.MyUpdateData();
                    MainMenoSoundManager.myThis.MyPlay(0);
                    myUpgradePlus.gameObject.SetActive(false);
                    ShopPanelManager.myThis.MyShowPanel(1);
                    return;
                }
            }

            if (myDeghatUpShode < myDeghatAll) {
                //Add Deghat
                MYGamerProperties.myThis.myDeghat[MYGamerProperties.myThis.myChar] = Mathf.Clamp(MYGamerProperties.myThis.myDeghat[MYGamerProperties.myThis.myChar] + 1, 0, MYCharacters.myThis.myCharsInfo[MYGamerProperties.myThis.myChar].myLastDeghat);
                PlayFabManager.myThis.MySetUserData("deghat", MYGamerProperties.myThis.myDeghat[MYGamerProperties.myThis.myChar]);
                PlayFabManager.myThis.MySetUserData("money", MYGamerProperties.myThis.myMoney);
                PlayFabManager.myThis.MyUpdateData();
                MainMenoSoundManager.myThis.MyPlay(0);
                myUpgradePlus.gameObject.SetActive(false);
                ShopPanelManager.myThis.MyShowPanel(1);
                return;
            }
        } else {
            // Reached only with a negative balance.
            MainMenoSoundManager.myThis.MyPlay(4);
            ShopPanelManager.myThis.MyShowPanel(1);
            return;
        }
    }
}
