// Stand-in for the Unity engine's high-level networking (UNet): NetworkManager, NetworkLobbyManager,
// NetworkLobbyPlayer, NetworkStartPosition, NetworkMigrationManager and NetworkDiscovery, for a host in one
// process. StartHost makes this process the server and its local client; a client started here (after joining
// a match, say) waits for a host that never answers, since no other machine can be reached.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Networking.Match;
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
    public class NetworkManager : MonoBehaviour
    {
        static NetworkManager current;
        static int nextStart;
        public static readonly List<Transform> startPositions = new List<Transform>();
        public static string networkSceneName = "";

        public string networkAddress = "localhost";
        public int networkPort = 7777;
        public string offlineScene = "";
        public string onlineScene = "";
        public GameObject playerPrefab;
        public NetworkMatch matchMaker;
        public MatchInfo matchInfo;
        public List<MatchInfoSnapshot> matches;
        public NetworkClient client;
        public NetworkMigrationManager migrationManager { get; private set; }

        static NetworkManager()
        {
            EngineLoop.Resetting += () =>
            {
                current = null;
                startPositions.Clear();
                networkSceneName = "";
            };
            EngineLoop.SceneBuilt += name =>
            {
                if (NetworkServer.active && current != null && name == networkSceneName) current.OnServerSceneBuilt(name);
            };
        }

        public static NetworkManager singleton
        {
            get
            {
                // The stub finds the manager lazily with a scene search, and StartHost,
                // StartClient and StartMatchMaker repoint it; in the engine, singleton is a static
                // field that the manager sets to itself when it wakes.
                if (current == null) current = FindObjectOfType<NetworkManager>();
                return current;
            }
        }

        public static void RegisterStartPosition(Transform start) { startPositions.Add(start); }
        public static void UnRegisterStartPosition(Transform start) { startPositions.Remove(start); }

        // The registered start positions that still exist, in turn.
        public Transform GetStartPosition()
        {
            startPositions.RemoveAll(t => t == null);
            // Start positions are always handed out in round-robin order here, because the stub
            // has no setting for the engine's random playerSpawnMethod. Destroyed start points are
            // dropped first, and only StartHost sets nextStart back to 0.
            return startPositions.Count == 0 ? null : startPositions[nextStart++ % startPositions.Count];
        }

        internal GameObject InstantiateAtStart(GameObject prefab)
        {
            Transform start = GetStartPosition();
            return start != null ? Instantiate(prefab, start.position, start.rotation) : Instantiate(prefab);
        }

        internal virtual string OnlineScene => onlineScene;

        // This process becomes the server and its own client. The scene's network objects are spawned, and the
        // host's player is added on a later frame (after the online scene is built, if one is set).
        public NetworkClient StartHost()
        {
            if (NetworkServer.active)
            {
                Debug.LogWarning("StartHost: this process already hosts");
                return client;
            }
            current = this;
            nextStart = 0;
            ResetServerState();
            NetworkServer.Listen();
            NetworkClient.active = true;
            client = new NetworkClient { connection = NetworkServer.hostConnection };
            Debug.Log("Host started on port " + networkPort);
            if (!string.IsNullOrEmpty(OnlineScene) && OnlineScene != EngineLoop.ActiveScene)
            {
                ServerChangeScene(OnlineScene);
                return client;
            }
            NetworkServer.SpawnObjects();
            NetworkConnection conn = NetworkServer.hostConnection;
            EngineLoop.Post(() =>
            {
                if (NetworkServer.hostConnection == conn) AddHostPlayer();
            });
            return client;
        }

        // The connection is never made ready: no host answers in this process.
        public NetworkClient StartClient()
        {
            current = this;
            NetworkClient.active = true;
            client = new NetworkClient { connection = new NetworkConnection { address = networkAddress } };
            Debug.Log("Client connecting to " + (matchInfo != null ? "match " + (ulong)matchInfo.networkId : networkAddress + ":" + networkPort));
            return client;
        }

        public void StopHost()
        {
            bool wasServer = NetworkServer.active;
            OnStopHost();
            StopServer();
            StopClient();
            if (wasServer && migrationManager != null) migrationManager.HostShutdown();
        }

        public void StopServer()
        {
            if (!NetworkServer.active) return;
            OnStopServer();
            DropMatch();
            NetworkServer.Shutdown();
            networkSceneName = "";
            ResetServerState();
            if (!string.IsNullOrEmpty(offlineScene)) SceneManager.LoadScene(offlineScene);
        }

        public void StopClient()
        {
            OnStopClient();
            DropMatch();
            NetworkClient.active = false;
            client = null;
            if (!string.IsNullOrEmpty(offlineScene)) SceneManager.LoadScene(offlineScene);
        }

        void DropMatch()
        {
            if (matchMaker != null && matchInfo != null) matchMaker.DropConnection(matchInfo.networkId, matchInfo.nodeId, matchInfo.domain, OnDropConnection);
            matchInfo = null;
        }

        public void StartMatchMaker()
        {
            current = this;
            matchMaker = gameObject.AddComponent<NetworkMatch>();
        }

        public void StopMatchMaker()
        {
            if (matchMaker != null) DestroyImmediate(matchMaker);
            matchMaker = null;
        }

        public void SetupMigrationManager(NetworkMigrationManager man) { migrationManager = man; }

        // Loads the scene at the end of the frame; once it is built, its network objects are spawned.
        public virtual void ServerChangeScene(string newSceneName)
        {
            networkSceneName = newSceneName;
            SceneManager.LoadScene(newSceneName);
        }

        internal virtual void OnServerSceneBuilt(string sceneName)
        {
            NetworkServer.SpawnObjects();
            AddHostPlayer();
        }

        internal virtual void AddHostPlayer()
        {
            if (playerPrefab == null || NetworkServer.HasLocalPlayer) return;
            NetworkServer.Spawn(InstantiateAtStart(playerPrefab), NetworkServer.hostConnection, true);
        }

        internal virtual void ResetServerState() { }

        public virtual void OnMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo)
        {
            if (!success)
            {
                Debug.LogError("Create Failed: " + extendedInfo);
                return;
            }
            this.matchInfo = matchInfo;
            StartHost();
        }

        public virtual void OnMatchJoined(bool success, string extendedInfo, MatchInfo matchInfo)
        {
            if (!success)
            {
                Debug.LogError("Join Failed: " + extendedInfo);
                return;
            }
            this.matchInfo = matchInfo;
            StartClient();
        }

        public virtual void OnMatchList(bool success, string extendedInfo, List<MatchInfoSnapshot> matchList) { matches = matchList; }

        public virtual void OnSetMatchAttribute(bool success, string extendedInfo)
        {
            if (!success) Debug.LogError("Set match attributes failed: " + extendedInfo);
        }

        public virtual void OnDropConnection(bool success, string extendedInfo)
        {
            if (!success) Debug.LogError("Drop connection failed: " + extendedInfo);
        }

        public virtual void OnStopHost() { }
        public virtual void OnStopServer() { }
        public virtual void OnStopClient() { }
        public virtual void OnClientDisconnect(NetworkConnection conn) { StopClient(); }
    }

    public class NetworkLobbyManager : NetworkManager
    {
        public NetworkLobbyPlayer lobbyPlayerPrefab;
        public GameObject gamePlayerPrefab;
        public string lobbyScene = "";
        public string playScene = "";
        public int minPlayers;
        public int maxPlayers = 4;
        public NetworkLobbyPlayer[] lobbySlots = new NetworkLobbyPlayer[0];

        internal override string OnlineScene => lobbyScene;

        internal override void ResetServerState() { lobbySlots = new NetworkLobbyPlayer[maxPlayers]; }

        // The host's own connection gets a lobby player: local, with authority, kept across scene loads.
        internal override void AddHostPlayer()
        {
            int slot = Array.FindIndex(lobbySlots, p => p == null);
            if (lobbyPlayerPrefab == null || slot < 0)
            {
                Debug.LogError(lobbyPlayerPrefab == null ? "NetworkLobbyManager: no lobbyPlayerPrefab" : "NetworkLobbyManager: the lobby is full");
                return;
            }
            GameObject go = Instantiate(lobbyPlayerPrefab.gameObject);
            DontDestroyOnLoad(go);
            var player = go.GetComponent<NetworkLobbyPlayer>();
            player.slot = (byte)slot;
            lobbySlots[slot] = player;
            NetworkServer.Spawn(go, NetworkServer.hostConnection, true);
            player.OnClientEnterLobby();
        }

        // Loads the play scene once at least minPlayers lobby players are there and all are ready.
        public void CheckReadyToBegin()
        {
            List<NetworkLobbyPlayer> players = lobbySlots.Where(p => p != null).ToList();
            if (!NetworkServer.active || networkSceneName == playScene || players.Count == 0 || players.Count < minPlayers || players.Any(p => !p.readyToBegin))
                return;
            if (string.IsNullOrEmpty(playScene))
            {
                Debug.LogError("NetworkLobbyManager: no playScene");
                return;
            }
            ServerChangeScene(playScene);
        }

        // In the play scene each lobby player gets a game player at a start position; the host's is its local player.
        internal override void OnServerSceneBuilt(string sceneName)
        {
            if (sceneName != playScene)
            {
                base.OnServerSceneBuilt(sceneName);
                return;
            }
            NetworkServer.SpawnObjects();
            foreach (NetworkLobbyPlayer lobbyPlayer in lobbySlots.Where(p => p != null))
            {
                if (gamePlayerPrefab == null)
                {
                    Debug.LogError("NetworkLobbyManager: no gamePlayerPrefab");
                    return;
                }
                NetworkIdentity lobbyIdentity = lobbyPlayer.GetComponent<NetworkIdentity>();
                // The lobby player object stays in the scene, and only its local-player flag is
                // cleared. In the engine, the game player replaces the lobby player for the
                // connection through ReplacePlayerForConnection.
                lobbyIdentity.isLocalPlayer = false;
                NetworkServer.Spawn(InstantiateAtStart(gamePlayerPrefab), lobbyIdentity.connectionToClient, true);
            }
        }

        public virtual void OnLobbyServerDisconnect(NetworkConnection conn) { }
    }

    public class NetworkLobbyPlayer : NetworkBehaviour
    {
        public byte slot;
        public bool readyToBegin;

        public virtual void OnClientEnterLobby() { }

        // The ready message goes to the server: this process, when it hosts.
        public void SendReadyToBeginMessage()
        {
            if (!isServer)
            {
                Debug.LogWarning("SendReadyToBeginMessage: no server answers in this process");
                return;
            }
            readyToBegin = true;
            (NetworkManager.singleton as NetworkLobbyManager)?.CheckReadyToBegin();
        }
    }

    // A spawn point: GetStartPosition hands out the registered ones in turn.
    public class NetworkStartPosition : MonoBehaviour
    {
        void Awake() { NetworkManager.RegisterStartPosition(transform); }
        void OnDestroy() { NetworkManager.UnRegisterStartPosition(transform); }
    }

    public class NetworkMigrationManager : MonoBehaviour
    {
        public enum SceneChangeOption
        {
            StayInOnlineScene,
            SwitchToOfflineScene
        }

        // This process is never left by a host (it is the host, or its host never answered), so there is
        // no game to take over.
        public bool BecomeNewHost(int port)
        {
            Debug.LogWarning("BecomeNewHost(" + port + "): this process was not disconnected from a host");
            return false;
        }

        protected virtual void OnClientDisconnectedFromHost(NetworkConnection conn, out SceneChangeOption sceneChange)
        {
            sceneChange = SceneChangeOption.StayInOnlineScene;
        }

        protected virtual void OnServerHostShutdown() { }
        internal void HostShutdown() { OnServerHostShutdown(); }
    }

    // LAN discovery: no other machine is on this network, so no broadcast is ever received.
    public class NetworkDiscovery : MonoBehaviour
    {
        bool initialized;
        public int broadcastPort = 47777;
        public string broadcastData = "HELLO";
        public bool running { get; private set; }
        public bool isServer { get; private set; }
        public bool isClient { get; private set; }

        /// <summary>
        /// Initialize always succeeds here and opens no socket. The engine's Initialize returns
        /// false when broadcastData is longer than its broadcast message limit.
        /// </summary>
        public bool Initialize() => initialized = true;
        public bool StartAsClient() => running = isClient = initialized;
        public bool StartAsServer() => running = isServer = initialized;
        public void StopBroadcast() { running = isServer = isClient = false; }
        public virtual void OnReceivedBroadcast(string fromAddress, string data) { }
    }
}
