// Stand-in for the Unity engine's matchmaker (UnityEngine.Networking.Match and .Types): the rooms are kept in
// this process, and each request is answered on a later frame. A created room is listed until it is hidden or
// dropped; joining a room that is not listed, or is full, fails.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking.Types
{
    public enum NetworkID : ulong { Invalid = ulong.MaxValue }
    public enum NodeID : ushort { Invalid = 0 }
}

namespace UnityEngine.Networking.Match
{
    public class MatchInfo
    {
        public string address { get; internal set; }
        public int port { get; internal set; }
        public int domain { get; internal set; }
        public NetworkID networkId { get; internal set; }
        public NodeID nodeId { get; internal set; }
    }

    public class MatchInfoSnapshot
    {
        public NetworkID networkId { get; internal set; }
        public NodeID hostNodeId { get; internal set; }
        public string name { get; internal set; }
        public int maxSize { get; internal set; }
        public int currentSize { get; internal set; }
        public bool isPrivate { get; internal set; }
        internal int domain;
        internal bool listed;
        internal string password;

        internal MatchInfoSnapshot Copy() => (MatchInfoSnapshot)MemberwiseClone();
    }

    public class NetworkMatch : MonoBehaviour
    {
        public delegate void BasicResponseDelegate(bool success, string extendedInfo);
        public delegate void DataResponseDelegate<T>(bool success, string extendedInfo, T responseData);

        static readonly List<MatchInfoSnapshot> rooms = new List<MatchInfoSnapshot>();
        static ulong lastRoom;
        static ushort lastNode;

        static NetworkMatch() { EngineLoop.Resetting += () => rooms.Clear(); }

        // Each request takes effect at once; its answer comes on a later frame, unless this matchmaker has been
        // stopped by then.
        void Answer(Action answer)
        {
            EngineLoop.Post(() =>
            {
                if (this) answer();
            });
        }

        static MatchInfoSnapshot Find(NetworkID id, int domain) => rooms.Find(r => r.networkId == id && r.domain == domain);

        /// <summary>
        /// Every MatchInfo in this stub gets the fixed address "localhost" and port 7777, while
        /// Unity fills these from the matchmaking service's answer.
        /// </summary>
        static MatchInfo Info(MatchInfoSnapshot room, NodeID node) =>
            new MatchInfo { address = "localhost", port = 7777, domain = room.domain, networkId = room.networkId, nodeId = node };

        /// <summary>
        /// This stub ignores the client addresses and the Elo score. Unity sends them with the
        /// request to its matchmaking service.
        /// </summary>
        public void CreateMatch(string matchName, uint matchSize, bool matchAdvertise, string matchPassword, string publicClientAddress,
            string privateClientAddress, int eloScoreForMatch, int requestDomain, DataResponseDelegate<MatchInfo> callback)
        {
            var room = new MatchInfoSnapshot
            {
                networkId = (NetworkID)(++lastRoom), hostNodeId = (NodeID)(++lastNode), name = matchName, maxSize = (int)matchSize,
                currentSize = 1, isPrivate = !string.IsNullOrEmpty(matchPassword), domain = requestDomain, listed = matchAdvertise,
                password = matchPassword ?? ""
            };
            rooms.Add(room);
            Answer(() => callback?.Invoke(true, "", Info(room, room.hostNodeId)));
        }

        /// <summary>
        /// This stub ignores eloScoreTarget, while Unity sends it with the list request to its
        /// matchmaking service.
        /// </summary>
        public void ListMatches(int startPageNumber, int resultPageSize, string matchNameFilter, bool filterOutPrivateMatchesFromResults,
            int eloScoreTarget, int requestDomain, DataResponseDelegate<List<MatchInfoSnapshot>> callback)
        {
            List<MatchInfoSnapshot> list = rooms
                .Where(r => r.listed && r.domain == requestDomain && (r.name ?? "").Contains(matchNameFilter ?? "") && !(filterOutPrivateMatchesFromResults && r.isPrivate))
                .Skip(startPageNumber * resultPageSize).Take(resultPageSize).Select(r => r.Copy()).ToList();
            Answer(() => callback?.Invoke(true, "", list));
        }

        /// <summary>
        /// This stub ignores the client addresses and the Elo score here as well, unlike Unity,
        /// which sends them with the join request.
        /// </summary>
        public void JoinMatch(NetworkID netId, string matchPassword, string publicClientAddress, string privateClientAddress,
            int eloScoreForClient, int requestDomain, DataResponseDelegate<MatchInfo> callback)
        {
            MatchInfoSnapshot room = Find(netId, requestDomain);
            string error = room == null || !room.listed ? "Match not found" : room.currentSize >= room.maxSize ? "Match is full"
                : room.password != (matchPassword ?? "") ? "Wrong password" : null;
            if (error != null)
            {
                Answer(() => callback?.Invoke(false, error, null));
                return;
            }
            room.currentSize++;
            MatchInfo info = Info(room, (NodeID)(++lastNode));
            Answer(() => callback?.Invoke(true, "", info));
        }

        public void SetMatchAttributes(NetworkID networkId, bool isListed, int requestDomain, BasicResponseDelegate callback)
        {
            MatchInfoSnapshot room = Find(networkId, requestDomain);
            if (room != null) room.listed = isListed;
            Answer(() => callback?.Invoke(room != null, room != null ? "" : "Match not found"));
        }

        // The host dropping out ends the room; another node dropping out frees its seat.
        public void DropConnection(NetworkID netId, NodeID dropNodeId, int requestDomain, BasicResponseDelegate callback)
        {
            MatchInfoSnapshot room = Find(netId, requestDomain);
            if (room != null && room.hostNodeId == dropNodeId) rooms.Remove(room);
            else if (room != null) room.currentSize--;
            Answer(() => callback?.Invoke(room != null, room != null ? "" : "Match not found"));
        }
    }
}
