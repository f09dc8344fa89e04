/*
 * Shows each menu tutorial once, using PlayerPrefs keys as the record that it has been finished.
 * The show methods only read those keys and activate panels; they never write the keys. The
 * character tutorials run in a fixed order: buy a first character, then upgrade it, then the
 * FirstToopBuyed step.
 */
using UnityEngine;

public partial class MenoTutorialManager : MonoBehaviour {

    public static MenoTutorialManager myThis;
    public GameObject myMainMenoTutorial, myShopMenoTutorial, myNamardihaMenoTutorial, myBuyCharTutorial;
    public GameObject myUpgradeCharTutorial, myBuyToopTutorial, myUpdateGheymat;

	void Awake ()
    {
        myThis = this;
    }

    public void MyShowMainMenoTutorial()
    {
        if (!PlayerPrefs.HasKey("myIsEndOfMainMenoTutorial"))
        {
            myMainMenoTutorial.SetActive(true);
        }
    }

    public void MyShowShopMenoTutorial()
    {
        if (!PlayerPrefs.HasKey("myIsEndOfShopMenoTutorial"))
        {
            myShopMenoTutorial.SetActive(true);
        }
    }

    public void MyShowNamardihaMenoTutorial()
    {
        if (!PlayerPrefs.HasKey("myIsEndOfNamardihaMenoTutorial"))
        {
            myNamardihaMenoTutorial.SetActive(true);
        }
    }

    public void MyBuyCharMenoTutorial()
    {
        // Below level 1, no character tutorial appears.
        if (MYGamerProperties.myThis.myLevel >= 1)
        {

            if (!PlayerPrefs.HasKey("BuyFirstChar"))
            {
                myBuyCharTutorial.SetActive(true);
                // Character 1's price is set to 0 so the tutorial purchase costs nothing, and the
                // buy panel is pointed at that character.
                MYCharacters.myThis.myCharsInfo[1].myGheimat = 0;
                BuyCharPanel.myThis.myShowChar = 1;
                BuyCharPanel.myThis.myShowPanelTut();
            }
            else if (!PlayerPrefs.HasKey("UpgradeFirstChar"))
            {
                // The upgrade step waits until character 1 is bought; until then nothing shows and
                // the later steps are skipped as well, because the else-if chain stops here.
                if (MYCharacters.myThis.myCharsInfo[1].myBuyed)
                {
                    myUpgradeCharTutorial.SetActive(true);
                    myUpdateGheymat.SetActive(false);
                    BuyCharPanel.myThis.myShowChar = 0;
                    BuyCharPanel.myThis.myShowPanelTut();
                }
            }
            else if (!PlayerPrefs.HasKey("FirstToopBuyed"))
            {
                myBuyToopTutorial.SetActive(true);
            }


        }
    }

}
