/*
 * Greys the button when the player's money is below myGheymat. A click returns to the main menu
 * with sound 0 when money suffices, or plays sound 4 otherwise; myMoney is never changed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class  ChooseZamin : MonoBehaviour, IPointerClickHandler {

    public int myNum;
    public Sprite myNormalButton;
    public Sprite myGrayButton;
    private Image myButtonImage;

    public int myGheymat;

    private void Awake()
    {
        myButtonImage = GetComponent<Image>();
    }

    private void OnEnable()
    {
        // The sprite is chosen only on enable, so it does not follow money changes while active;
        // the click repeats the check itself.
        if (MYGamerProperties.myThis.myMoney >= myGheymat)
        {
            myButtonImage.sprite = myNormalButton;
        }
        else
        {
            myButtonImage.sprite = myGrayButton;
        }
    }

    public void OnPointerClick(PointerEventData myPointer)
    {
        if (MYGamerProperties.myThis.myMoney >= myGheymat)
        {
            MainMenoSoundManager.myThis.MyPlay(0);
            UiManager.myThis.MyMainMenoShow();
        }
        else
        {
            MainMenoSoundManager.myThis.MyPlay(4);
        }
    }

}
