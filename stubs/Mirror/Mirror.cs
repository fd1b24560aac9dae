// Plain stand-in for the Mirror networking library, in host mode only: server and client are this one process,
// so [Command] and [ClientRpc] methods simply run where they are called and [SyncVar] fields are plain fields.
// No transport, no other clients, no spawning.
using System;
using UnityEngine;

namespace Mirror
{
    public class SyncVarAttribute : Attribute { }
    public class CommandAttribute : Attribute { public bool requiresAuthority = true; }
    public class ClientRpcAttribute : Attribute { }

    public class NetworkConnection
    {
        public int connectionId;
    }

    public class NetworkIdentity : MonoBehaviour
    {
        public bool isLocalPlayer { get; internal set; }
        public NetworkConnection connectionToClient { get; internal set; }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public bool isLocalPlayer => GetComponent<NetworkIdentity>()?.isLocalPlayer == true;
        public virtual void OnStartServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStartLocalPlayer() { }
    }

    public class NetworkAnimator : NetworkBehaviour
    {
        public void SetTrigger(string name) => GetComponent<Animator>().SetTrigger(name);
    }

    public static class NetworkManager
    {
        // The host's own player joins on connection 0; every networked object then starts on the server and on this client.
        public static void StartHost(GameObject localPlayer)
        {
            NetworkIdentity identity = localPlayer.GetComponent<NetworkIdentity>();
            identity.isLocalPlayer = true;
            identity.connectionToClient = new NetworkConnection { connectionId = 0 };
            foreach (NetworkBehaviour b in UnityEngine.Object.FindObjectsOfType<NetworkBehaviour>()) b.OnStartServer();
            foreach (NetworkBehaviour b in UnityEngine.Object.FindObjectsOfType<NetworkBehaviour>()) b.OnStartClient();
            foreach (NetworkBehaviour b in UnityEngine.Object.FindObjectsOfType<NetworkBehaviour>())
                if (b.gameObject == localPlayer) b.OnStartLocalPlayer();
        }
    }
}
