using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The connecting panel: it shows the searching line until an opponent is found, then the found
/// line with the opponent's name.
/// </summary>
public class ConnectPanel : MonoBehaviour
{
    public static ConnectPanel myThis;

    public GameObject myCancellButtonGO;
    public GameObject mySearchingGO;
    public GameObject myFoundPlayerGO;
    public Text myOpponentNameText;

    void Awake()
    {
        myThis = this;
    }

    // Each time the panel opens it starts out searching again.
    void OnEnable()
    {
        mySearchingGO.SetActive(true);
        myFoundPlayerGO.SetActive(false);
    }

    public void MyFoundPlayer()
    {
        mySearchingGO.SetActive(false);
        myFoundPlayerGO.SetActive(true);
        myOpponentNameText.text = MYGamerPropertiesOff.myThis.myName;
    }

    public void MyHideCancellButton()
    {
        myCancellButtonGO.SetActive(false);
    }
}
