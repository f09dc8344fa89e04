using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class PauseMenuUi : MonoBehaviour
{
    public static PauseMenuUi myThis;

    void Awake()
    {
        myThis = this;
    }

    /// <summary>
    /// Leaves the match: the host stops hosting, a client disconnects, then the menu scene loads.
    /// </summary>
    public void MyLeaveRoom()
    {
        if (NetworkServer.active)
        {
            MYNetworkLobbyManager.myThis.StopHost();
        }
        else
        {
            MYNetworkLobbyManager.myThis.StopClient();
        }
        SceneManager.LoadScene("Meno");
    }
}
