/*
 * Each received broadcast points the network manager at the sender's address and a fixed port.
 * Only the first broadcast also cancels the lobby manager's pending invokes and stops discovery.
 */
using UnityEngine;
using UnityEngine.Networking;

public class MYNetworkDiscovery : NetworkDiscovery
{
    public MYNetworkLobbyManager myNM;
    public bool myFirstLogin;
    // Use this for initialization
    void Start()
    {
        // This requires a scene object named GameMultiPlayer that carries the lobby manager.
        myNM = GameObject.Find("GameMultiPlayer").GetComponent<MYNetworkLobbyManager>();
        myFirstLogin = false;
    }
    public override void OnReceivedBroadcast(string fromAddress, string data)
    {
        NetworkManager.singleton.networkPort = 4137;
        NetworkManager.singleton.networkAddress = fromAddress;
        if (!myFirstLogin)
        {
            myFirstLogin = true;
            myNM.CancelInvoke();
            this.GetComponent<NetworkDiscovery>().StopBroadcast();
        }

    }
}
