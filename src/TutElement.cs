/*
 * Handles a click on one tutorial step: it hides the clicked element, then the first true flag
 * decides which PlayerPrefs progress key is set to 1 and which ancestor or next step is hidden or
 * shown. If no end flag is set, the navigation flags choose how many parents to hide, and the next
 * step is then activated.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public partial class TutElement : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// The end flags are tested in this order, so if several are true only the first one acts.
    /// </summary>
    public bool myIsEndOfMainMenoTutorial;
    public bool myIsEndOfShopMenoTutorial;
    public bool myIsEndOfNamardihaMenoTutorial;
    public bool myIsEndOfBuyCharMenoTutorial;
    public bool myIsEndOfUpdateMenoTutorial;
    public bool myIsEndOfToopMenoTutorial;
    [Space]
    public bool myGoToUpdateMenoTutorial;
    public bool myUpdateButtonTutorial;
    public bool myToopButtonTutorial;
    public GameObject myNextTutorialGO, myToopContent;

    public void OnPointerClick(PointerEventData data)//  بعد از کلیز میاد اینجا
    {
        this.gameObject.SetActive(false);
        if (myIsEndOfMainMenoTutorial)
        {
            PlayerPrefs.SetInt("myIsEndOfMainMenoTutorial", 1);
            this.transform.parent.gameObject.SetActive(false);
        }
        else if (myIsEndOfShopMenoTutorial)
        {
            PlayerPrefs.SetInt("myIsEndOfShopMenoTutorial", 1);
            this.transform.parent.gameObject.SetActive(false);
        }
        else if (myIsEndOfNamardihaMenoTutorial)
        {
            PlayerPrefs.SetInt("myIsEndOfNamardihaMenoTutorial", 1);
            this.transform.parent.gameObject.SetActive(false);
        }
        else if (myIsEndOfBuyCharMenoTutorial)
        {
            
            PlayerPrefs.SetInt("BuyFirstChar", 1);
            myNextTutorialGO.SetActive(true);
            MenoTutorialManager.myThis.myUpdateGheymat.SetActive(false);
            // The number of parent hops depends on where this element sits in the hierarchy;
            // nesting it differently hides a different object.
            this.transform.parent.parent.parent.parent.parent.gameObject.SetActive(false);
        }
        else if (myIsEndOfUpdateMenoTutorial)
        {
            
            PlayerPrefs.SetInt("UpgradeFirstChar", 1);
            MenoTutorialManager.myThis.myUpdateGheymat.SetActive(true);
            this.transform.parent.parent.parent.gameObject.SetActive(false);
        }
        else if (myIsEndOfToopMenoTutorial)
        {
            PlayerPrefs.SetInt("FirstToopBuyed", 1);
            MenoTutorialManager.myThis.myBuyToopTutorial.SetActive(true);
            // Index 4 assumes the shop list has at least five entries; a shorter list throws here.
            ShopManager.myThis.myToop[4].myGheymat = 0;
            ShopPanelManager.myThis.MyShowPanel(2);
            myToopContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1070, 0);

            this.transform.parent.gameObject.SetActive(false);
        }
        else
        {

            if (myGoToUpdateMenoTutorial)
            {
                this.transform.parent.parent.parent.parent.parent.gameObject.SetActive(false);

            }
            else if (myUpdateButtonTutorial)
            {
                this.transform.parent.parent.parent.gameObject.SetActive(false);
            }
            else if (myToopButtonTutorial)
            {
                this.transform.parent.parent.gameObject.SetActive(false);
            }
            
            // Runs even when no navigation flag is set, so myNextTutorialGO must be assigned for
            // every element that reaches this branch.
            myNextTutorialGO.SetActive(true);
            
        }
        // Writes the keys set above to disk so completed steps survive a restart.
        PlayerPrefs.Save();
    }

}
