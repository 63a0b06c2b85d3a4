// Stand-in for the networking library (BeardedManStudios' Forge): no socket is ever opened; hosting
// only makes a server object so that the game takes its networked paths.
using UnityEngine;

namespace BeardedManStudios.Network
{
    public class NetWorker
    {
        public bool IsServer;
    }

    public static class Networking
    {
        /// <summary>The socket of the match; null while offline.</summary>
        public static NetWorker PrimarySocket;

        public static NetWorker Host(ushort port)
        {
            PrimarySocket = new NetWorker { IsServer = true };
            return PrimarySocket;
        }

        public static void Disconnect()
        {
            PrimarySocket = null;
        }
    }

    public class NetworkedMonoBehavior : MonoBehaviour
    {
    }
}
