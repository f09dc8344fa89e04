// Stand-in for the Unity engine's high-level networking (UNet): the attributes, NetworkIdentity,
// NetworkBehaviour, NetworkWriter/NetworkReader, NetworkServer, NetworkClient and ClientScene, for a host in
// one process. This process is the server and its only, local, client: spawned objects are registered here,
// and a command or RPC message written by the generated glue is read back and run at once on its object.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.Networking
{
    [AttributeUsage(AttributeTargets.Field)] public class SyncVarAttribute : Attribute { public string hook; }
    [AttributeUsage(AttributeTargets.Method)] public class CommandAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ClientRpcAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ServerAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ClientAttribute : Attribute { }

    public readonly record struct NetworkInstanceId(uint Value)
    {
        public bool IsEmpty() => Value == 0;
        public override string ToString() => Value.ToString();
    }

    public class NetworkConnection
    {
        public int connectionId;
        public string address = "localhost";
        public bool isReady;
    }

    public static class NetworkCRC
    {
        internal static readonly Dictionary<string, int> behaviours = new Dictionary<string, int>();
        public static void RegisterBehaviour(string name, int channel) { behaviours[name] = channel; }
    }

    public sealed class NetworkIdentity : MonoBehaviour
    {
        public NetworkInstanceId netId { get; internal set; }
        public bool isServer { get; internal set; }
        public bool isClient { get; internal set; }
        public bool isLocalPlayer { get; internal set; }
        public bool hasAuthority { get; internal set; }
        public NetworkConnection connectionToClient { get; internal set; }
        internal bool sceneObject;

        internal void Clear()
        {
            netId = default(NetworkInstanceId);
            isServer = isClient = isLocalPlayer = hasAuthority = sceneObject = false;
            connectionToClient = null;
        }

        internal override void ResetEngineState()
        {
            base.ResetEngineState();
            Clear();
        }
    }

    [RequireComponent(typeof(NetworkIdentity))]
    public class NetworkBehaviour : MonoBehaviour
    {
        public delegate void CmdDelegate(NetworkBehaviour obj, NetworkReader reader);
        static readonly Dictionary<int, (Type type, CmdDelegate func)> commands = new Dictionary<int, (Type, CmdDelegate)>();
        static readonly Dictionary<int, (Type type, CmdDelegate func)> rpcs = new Dictionary<int, (Type, CmdDelegate)>();

        NetworkIdentity Identity => GetComponent<NetworkIdentity>();
        public bool isServer => Identity?.isServer == true;
        public bool isClient => Identity?.isClient == true;
        public bool isLocalPlayer => Identity?.isLocalPlayer == true;
        public bool hasAuthority => Identity?.hasAuthority == true;
        public NetworkInstanceId netId => Identity?.netId ?? default(NetworkInstanceId);
        protected uint syncVarDirtyBits { get; private set; }
        protected bool syncVarHookGuard { get; set; }

        public virtual void OnStartServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStartLocalPlayer() { }
        public virtual void PreStartClient() { }
        public virtual bool OnSerialize(NetworkWriter writer, bool initialState) => false;
        public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }

        protected static void RegisterCommandDelegate(Type invokeClass, int cmdHash, CmdDelegate func) { commands[cmdHash] = (invokeClass, func); }
        protected static void RegisterRpcDelegate(Type invokeClass, int cmdHash, CmdDelegate func) { rpcs[cmdHash] = (invokeClass, func); }

        protected void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit)
        {
            if (Equals(value, fieldValue)) return;
            syncVarDirtyBits |= dirtyBit;
            fieldValue = value;
        }

        protected void SetSyncVarGameObject(GameObject newGameObject, ref GameObject gameObjectField, uint dirtyBit, ref NetworkInstanceId netIdField)
        {
            NetworkIdentity identity = newGameObject != null ? newGameObject.GetComponent<NetworkIdentity>() : null;
            NetworkInstanceId id = identity != null ? identity.netId : default(NetworkInstanceId);
            if (newGameObject != null && identity == null) Debug.LogWarning("SetSyncVarGameObject: " + newGameObject.name + " has no NetworkIdentity");
            if (id == netIdField && ReferenceEquals(newGameObject, gameObjectField)) return;
            syncVarDirtyBits |= dirtyBit;
            gameObjectField = newGameObject;
            netIdField = id;
        }

        // A command goes to the server, which is this process: it runs at once.
        protected void SendCommandInternal(NetworkWriter writer, int channelId, string cmdName)
        {
            if (!NetworkServer.active)
            {
                Debug.LogWarning("Command " + cmdName + " sent, but no server answers in this process");
                return;
            }
            // channelId is ignored, and the handler runs at once. UNet sends the message on that
            // channel. No check is made that the sender has authority over the target object,
            // which a UNet server makes before running a command.
            Dispatch(commands, writer, cmdName);
        }

        // An RPC goes to every client; the only one is this process's local client.
        protected void SendRPCInternal(NetworkWriter writer, int channelId, string rpcName)
        {
            if (!isServer)
            {
                Debug.LogWarning("ClientRpc " + rpcName + " called on un-spawned object: " + name);
                return;
            }
            // channelId is ignored here too, and the RPC runs at once only on this process's local
            // client.
            if (NetworkClient.active) Dispatch(rpcs, writer, rpcName);
        }

        // Reads the header the glue wrote (size, message type, hash, netId) and runs the handler with the
        // reader at the arguments.
        static void Dispatch(Dictionary<int, (Type type, CmdDelegate func)> table, NetworkWriter writer, string name)
        {
            var reader = new NetworkReader(writer);
            reader.ReadInt16();
            reader.ReadInt16();
            int hash = (int)reader.ReadPackedUInt32();
            GameObject target = ClientScene.FindLocalObject(reader.ReadNetworkId());
            if (!table.TryGetValue(hash, out var handler) || target == null)
            {
                Debug.LogWarning("Found no " + (target == null ? "object" : "handler") + " for " + name);
                return;
            }
            var behaviour = target.GetComponent(handler.type) as NetworkBehaviour;
            try { handler.func(behaviour, reader); }
            catch (Exception e) { EngineLoop.Report(e); }
        }
    }

    public class NetworkWriter
    {
        readonly MemoryStream stream = new MemoryStream();
        readonly BinaryWriter w;

        public NetworkWriter() { w = new BinaryWriter(stream); }
        public byte[] ToArray() => stream.ToArray();

        public void StartMessage(short msgType)
        {
            stream.SetLength(0);
            Write((short)0);
            Write(msgType);
        }

        public void FinishMessage()
        {
            long end = stream.Position;
            stream.Position = 0;
            w.Write((ushort)(end - 4));
            stream.Position = end;
        }

        public void Write(short value) { w.Write(value); }
        public void Write(int value) { w.Write(value); }
        public void Write(uint value) { w.Write(value); }
        public void Write(float value) { w.Write(value); }
        public void Write(bool value) { w.Write(value); }
        /// <summary>
        /// Strings use BinaryWriter's 7-bit length prefix and UTF-8 bytes, not UNet's 16-bit byte
        /// count, so these bytes match only this file's NetworkReader.
        /// </summary>
        public void Write(string value) { w.Write(value ?? ""); }
        public void Write(Vector3 value) { w.Write(value.x); w.Write(value.y); w.Write(value.z); }
        /// <summary>
        /// Uses BinaryWriter's 7-bit variable-length encoding, not UNet's own packed format, so the
        /// bytes differ from UNet's. ReadPackedUInt32 reads them back with the same scheme.
        /// </summary>
        public void WritePackedUInt32(uint value) { w.Write7BitEncodedInt((int)value); }
        public void Write(NetworkInstanceId value) { WritePackedUInt32(value.Value); }
        public void Write(GameObject value)
        {
            NetworkIdentity identity = value != null ? value.GetComponent<NetworkIdentity>() : null;
            Write(identity != null ? identity.netId : default(NetworkInstanceId));
        }
    }

    public class NetworkReader
    {
        readonly BinaryReader r;

        public NetworkReader(byte[] buffer) { r = new BinaryReader(new MemoryStream(buffer)); }
        public NetworkReader(NetworkWriter writer) : this(writer.ToArray()) { }

        public short ReadInt16() => r.ReadInt16();
        public int ReadInt32() => r.ReadInt32();
        public uint ReadUInt32() => r.ReadUInt32();
        public float ReadSingle() => r.ReadSingle();
        public bool ReadBoolean() => r.ReadBoolean();
        public string ReadString() => r.ReadString();
        public Vector3 ReadVector3() => new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
        public uint ReadPackedUInt32() => (uint)r.Read7BitEncodedInt();
        public NetworkInstanceId ReadNetworkId() => new NetworkInstanceId(ReadPackedUInt32());
        public GameObject ReadGameObject() => ClientScene.FindLocalObject(ReadNetworkId());
    }

    public class NetworkClient
    {
        public static bool active { get; internal set; }
        public NetworkConnection connection { get; internal set; }
        public bool isConnected => connection != null && connection.isReady;
    }

    public static class ClientScene
    {
        /// <summary>
        /// Looks in the server's spawned table. In UNet the client keeps its own table of objects.
        /// </summary>
        public static GameObject FindLocalObject(NetworkInstanceId netId) => NetworkServer.FindLocalObject(netId);
    }

    public static class NetworkServer
    {
        static readonly Dictionary<uint, NetworkIdentity> spawned = new Dictionary<uint, NetworkIdentity>();
        static uint lastNetId;
        internal static NetworkConnection hostConnection;

        public static bool active { get; private set; }
        public static bool localClientActive => active && NetworkClient.active;

        static NetworkServer()
        {
            EngineLoop.Resetting += () =>
            {
                Shutdown();
                NetworkClient.active = false;
            };
        }

        internal static void Listen()
        {
            active = true;
            hostConnection = new NetworkConnection { connectionId = 0, isReady = true };
        }

        // Stops the server: objects it spawned at run time are destroyed, scene objects go back to unspawned.
        internal static void Shutdown()
        {
            foreach (NetworkIdentity identity in spawned.Values.Where(i => i != null).ToList())
            {
                if (!identity.sceneObject) Object.Destroy(identity.gameObject);
                identity.Clear();
            }
            spawned.Clear();
            active = false;
            hostConnection = null;
        }

        internal static bool HasLocalPlayer => spawned.Values.Any(i => i != null && i.isLocalPlayer);

        public static GameObject FindLocalObject(NetworkInstanceId netId) =>
            spawned.TryGetValue(netId.Value, out NetworkIdentity identity) && identity != null ? identity.gameObject : null;

        public static void Spawn(GameObject obj) { Spawn(obj, null, false); }

        public static bool SpawnWithClientAuthority(GameObject obj, GameObject player)
        {
            NetworkIdentity owner = player != null ? player.GetComponent<NetworkIdentity>() : null;
            if (owner == null || owner.connectionToClient == null)
            {
                Debug.LogError("SpawnWithClientAuthority: " + (player == null ? "no player" : player.name + " is not a player"));
                return false;
            }
            return SpawnWithClientAuthority(obj, owner.connectionToClient);
        }

        public static bool SpawnWithClientAuthority(GameObject obj, NetworkConnection conn) => Spawn(obj, conn, false) != null;

        // Gives the object a netId and registers it, then OnStartServer and (for the local client)
        // PreStartClient, OnStartClient and, for this process's own player, OnStartLocalPlayer.
        internal static NetworkIdentity Spawn(GameObject obj, NetworkConnection owner, bool player)
        {
            NetworkIdentity identity = SpawnOnServer(obj, owner, player, false);
            if (identity != null) StartOnClient(identity);
            return identity;
        }

        static NetworkIdentity SpawnOnServer(GameObject obj, NetworkConnection owner, bool player, bool sceneObject)
        {
            if (!active)
            {
                Debug.LogError("SpawnObject for " + obj.name + ", NetworkServer is not active. Cannot spawn objects without an active server.");
                return null;
            }
            NetworkIdentity identity = obj.GetComponent<NetworkIdentity>() ?? obj.AddComponent<NetworkIdentity>();
            if (identity.netId.IsEmpty())
            {
                identity.netId = new NetworkInstanceId(++lastNetId);
                spawned[identity.netId.Value] = identity;
            }
            identity.isServer = true;
            identity.sceneObject = sceneObject;
            identity.connectionToClient = owner;
            identity.hasAuthority = owner != null;
            identity.isLocalPlayer = player && owner == hostConnection;
            Each(obj, b => b.OnStartServer());
            return identity;
        }

        static void StartOnClient(NetworkIdentity identity)
        {
            if (!NetworkClient.active) return;
            identity.isClient = true;
            Each(identity.gameObject, b => b.PreStartClient());
            Each(identity.gameObject, b => b.OnStartClient());
            if (identity.isLocalPlayer) Each(identity.gameObject, b => b.OnStartLocalPlayer());
        }

        static void Each(GameObject go, Action<NetworkBehaviour> action)
        {
            foreach (NetworkBehaviour b in go.GetComponents<NetworkBehaviour>())
            {
                try { action(b); }
                catch (Exception e) { EngineLoop.Report(e); }
            }
        }

        // Spawns the scene's objects that carry a NetworkIdentity or a NetworkBehaviour: all start as server
        // first, then as the local client.
        public static bool SpawnObjects()
        {
            if (!active) return false;
            List<NetworkIdentity> started = EngineLoop.SceneObjects()
                .Where(g => g.components.Any(c => c is NetworkIdentity || c is NetworkBehaviour))
                .Where(g => g.GetComponent<NetworkIdentity>()?.netId.IsEmpty() != false)
                .Select(g => SpawnOnServer(g, null, false, true)).ToList();
            foreach (NetworkIdentity identity in started) StartOnClient(identity);
            return true;
        }
    }
}
