using UnityEngine;

public class JayezeManager : MonoBehaviour
{
    public static JayezeManager myThis;

    void Awake()
    {
        myThis = this;
    }

    /// <summary>
    /// Closes the ad panel; back on the main menu the back key asks to exit again.
    /// </summary>
    public void MyHideTabligh()
    {
        UiManager.myThis.myTablighPanel.SetActive(false);
        if (UiManager.myThis.myMainMenoPanel.activeSelf)
            UiManager.myThis.myInMainMeno = true;
    }
}
