/*
 * Shows the blocked-account panel at start using the unlock time held by PlayFabManager, and
 * provides buttons to email support with the saved character ID or to quit.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class CheatUi : MonoBehaviour {
    public Text myCheatTimeText;
    public GameObject myCheatPanel, myCheatInfinitText, myCheatWaitingText;

    private void Start()
    {
        MyCheatedCatch(PlayFabManager.myThis.myCheatTimeToUnlock);
    }
    public void MyCheatedCatch(string myHours)
    {
        myCheatPanel.SetActive(true);
        // The value "a" selects the indefinite message with a blank time; any other string is
        // shown as given beside the waiting message.
        if (myHours == "a")
        {
            myCheatTimeText.text = string.Empty;
            myCheatInfinitText.SetActive(true);
            myCheatWaitingText.SetActive(false);
        }
        else
        {
            myCheatTimeText.text = myHours;
            myCheatInfinitText.SetActive(false);
            myCheatWaitingText.SetActive(true);
        }
        
    }
    public void MyCheatEmail()
    {
        string developerEmail = "support@gamestudio.example";
        string subject = "اعتراض به مسدود شدن اکانت بازی فوتبالیا";
        // The body starts with the saved ID so the message identifies the account.
        string body = PlayerPrefs.GetString("mySavedCharacterID") + "\nمتن پیام:";

        // Builds a mailto link; OpenURL hands it to the platform's default mail handler.
        string mail = string.Format("mailto:{0}?subject=\"{1}\"&body=\"{2}\"", developerEmail, subject, body);
        Debug.Log(mail);
        Application.OpenURL(mail);
    }
    public void MyMainExit()
    {
        Application.Quit();
    }
}
