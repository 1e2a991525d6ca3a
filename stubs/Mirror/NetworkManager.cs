// Stand-in for Mirror's NetworkManager, NetworkServer, NetworkClient and connections (no Mirror here): host mode in one
// process. The client joins the server running in the same process; a spawned object is the same object on both sides.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mirror
{
    public class NetworkConnection
    {
        public readonly int connectionId;
        public NetworkIdentity identity { get; internal set; }

        internal NetworkConnection(int connectionId) { this.connectionId = connectionId; }
    }

    public class NetworkConnectionToClient : NetworkConnection
    {
        internal NetworkConnectionToClient(int connectionId) : base(connectionId) { }
    }

    // The server's side of the host client's connection.
    public class LocalConnectionToClient : NetworkConnectionToClient
    {
        internal LocalConnectionToClient() : base(0) { }
    }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;

        public GameObject playerPrefab;

        /// <summary>
        /// Each Awake overwrites singleton; Mirror's Awake also sets up the singleton with its
        /// duplicate-manager and DontDestroyOnLoad handling, which this stub leaves out.
        /// </summary>
        public virtual void Awake() { singleton = this; }

        // The network stops with its manager.
        public virtual void OnDestroy()
        {
            if (singleton != this) return;
            StopHost();
            singleton = null;
        }

        public void StartServer() { NetworkServer.Listen(); }
        public void StartClient() { NetworkClient.Connect(); }
        public void StopHost() { StopClient(); StopServer(); }
        public void StopClient() { NetworkClient.Shutdown(); }
        public void StopServer() { NetworkServer.Shutdown(); }

        // The server's answer to NetworkClient.AddPlayer: a new player object for the connection.
        internal void ServerAddPlayer(NetworkConnectionToClient conn)
        {
            // Unlike Mirror's virtual OnServerAddPlayer, this method cannot be overridden and
            // ignores start positions, so the player appears where the prefab places it.
            if (playerPrefab == null)
            {
                Debug.LogError("The PlayerPrefab is empty on the NetworkManager. Please setup a PlayerPrefab object.");
                return;
            }
            GameObject player = Instantiate(playerPrefab);
            player.name = playerPrefab.name + " [connId=" + conn.connectionId + "]";
            NetworkServer.AddPlayerForConnection(conn, player);
        }
    }

    public static class NetworkServer
    {
        static uint nextNetId = 1;
        static readonly HashSet<NetworkIdentity> sceneObjects = new HashSet<NetworkIdentity>();

        public static bool active { get; private set; }
        public static LocalConnectionToClient localConnection { get; private set; }
        public static readonly Dictionary<int, NetworkConnectionToClient> connections = new Dictionary<int, NetworkConnectionToClient>();
        public static readonly Dictionary<uint, NetworkIdentity> spawned = new Dictionary<uint, NetworkIdentity>();

        // Starts the server; the networked objects already in the scene are spawned.
        internal static void Listen()
        {
            if (active) return;
            active = true;
            foreach (NetworkIdentity identity in UnityEngine.Object.FindObjectsOfType<NetworkIdentity>())
            {
                if (IsSpawned(identity)) continue;
                sceneObjects.Add(identity);
                Spawn(identity.gameObject);
            }
        }

        public static void Shutdown()
        {
            if (!active) return;
            NetworkClient.Shutdown();
            foreach (NetworkConnectionToClient conn in new List<NetworkConnectionToClient>(connections.Values)) RemoveConnection(conn);
            foreach (NetworkIdentity identity in new List<NetworkIdentity>(spawned.Values))
            {
                if (identity == null) continue;
                Unspawn(identity);
                if (!sceneObjects.Contains(identity)) UnityEngine.Object.Destroy(identity.gameObject);
            }
            spawned.Clear();
            sceneObjects.Clear();
            active = false;
        }

        internal static bool IsSpawned(NetworkIdentity identity)
        {
            NetworkIdentity found;
            return !ReferenceEquals(identity, null) && identity.netId != 0 && spawned.TryGetValue(identity.netId, out found) && ReferenceEquals(found, identity);
        }

        public static void Spawn(GameObject obj, NetworkConnection ownerConnection = null)
        {
            if (!active)
            {
                Debug.LogWarning("SpawnObject for " + obj + ", NetworkServer is not active. Cannot spawn objects without an active server.");
                return;
            }
            if (obj == null)
            {
                Debug.LogError("SpawnObject: the object is null.");
                return;
            }
            // Mirror logs an error and refuses to spawn an object without a NetworkIdentity; this
            // stub adds one instead.
            NetworkIdentity identity = obj.GetComponent<NetworkIdentity>() ?? obj.AddComponent<NetworkIdentity>();
            if (IsSpawned(identity))
            {
                Debug.LogWarning(obj.name + " is already spawned.");
                return;
            }
            identity.ClearState();
            identity.netId = nextNetId++;
            identity.isServer = true;
            identity.connectionToClient = ownerConnection as NetworkConnectionToClient;
            spawned[identity.netId] = identity;
            identity.ForEachBehaviour(b => b.OnStartServer());
            if (NetworkClient.ready && IsSpawned(identity)) ShowToHostClient(identity);
        }

        // The host client sees the object: it starts on the client side too, and as the local player if it is the
        // player object of the host client's connection.
        internal static void ShowToHostClient(NetworkIdentity identity)
        {
            identity.isClient = true;
            identity.ForEachBehaviour(b => b.OnStartClient());
            if (localConnection != null && ReferenceEquals(localConnection.identity, identity))
            {
                NetworkClient.localPlayer = identity;
                identity.ForEachBehaviour(b => b.OnStartLocalPlayer());
            }
        }

        public static void Destroy(GameObject obj)
        {
            if (obj == null) return;
            NetworkIdentity identity = obj.GetComponent<NetworkIdentity>();
            if (IsSpawned(identity)) Unspawn(identity);
            UnityEngine.Object.Destroy(obj);
        }

        // Takes a spawned object off the network: it stops on the host client (if it was shown there), then on the server.
        internal static void Unspawn(NetworkIdentity identity)
        {
            spawned.Remove(identity.netId);
            if (identity.isClient) identity.ForEachBehaviour(b => b.OnStopClient());
            identity.ForEachBehaviour(b => b.OnStopServer());
            NetworkConnectionToClient owner = identity.connectionToClient;
            if (owner != null && ReferenceEquals(owner.identity, identity)) owner.identity = null;
            if (ReferenceEquals(NetworkClient.localPlayer, identity)) NetworkClient.localPlayer = null;
            identity.ClearState();
        }

        public static bool AddPlayerForConnection(NetworkConnectionToClient conn, GameObject player)
        {
            if (conn == null || player == null) return false;
            if (conn.identity != null)
            {
                Debug.Log("AddPlayer: player object already exists for connection " + conn.connectionId);
                return false;
            }
            NetworkIdentity identity = player.GetComponent<NetworkIdentity>() ?? player.AddComponent<NetworkIdentity>();
            conn.identity = identity;
            Spawn(player, conn);
            return true;
        }

        internal static void AddLocalConnection()
        {
            localConnection = new LocalConnectionToClient();
            connections[localConnection.connectionId] = localConnection;
        }

        // A client leaves: the objects it owns are destroyed.
        internal static void RemoveConnection(NetworkConnectionToClient conn)
        {
            if (conn == null || !connections.Remove(conn.connectionId)) return;
            if (ReferenceEquals(conn, localConnection)) localConnection = null;
            foreach (NetworkIdentity identity in new List<NetworkIdentity>(spawned.Values))
                if (identity != null && ReferenceEquals(identity.connectionToClient, conn)) Destroy(identity.gameObject);
            conn.identity = null;
        }
    }

    public static class NetworkClient
    {
        public static bool isConnected { get; private set; }
        public static bool ready { get; private set; }
        public static NetworkIdentity localPlayer { get; internal set; }

        // Connects to the server of this process, and marks the client ready as the NetworkManager does on connect.
        internal static void Connect()
        {
            // Unlike Mirror, no address or transport is involved: the connection is made at once,
            // within this call, to the server of this process.
            if (isConnected) return;
            if (!NetworkServer.active)
            {
                Debug.LogWarning("Client could not connect: no server is running.");
                return;
            }
            NetworkServer.AddLocalConnection();
            isConnected = true;
            NetworkTime.SendPing();
            // Mirror's default OnClientConnect also adds a player when autoCreatePlayer is set;
            // here a player exists only after an explicit AddPlayer call.
            Ready();
        }

        // The client is ready to receive objects: each spawned object starts on the host client.
        public static bool Ready()
        {
            if (!isConnected)
            {
                Debug.LogError("Ready() called without a connection to the server.");
                return false;
            }
            // A second call returns true silently, whereas Mirror logs an error and returns false
            // when the client is already ready.
            if (ready) return true;
            ready = true;
            foreach (NetworkIdentity identity in new List<NetworkIdentity>(NetworkServer.spawned.Values))
                if (identity != null && !identity.isClient && NetworkServer.IsSpawned(identity)) NetworkServer.ShowToHostClient(identity);
            return true;
        }

        public static bool AddPlayer()
        {
            if (!isConnected || !ready)
            {
                Debug.LogError("AddPlayer() requires a ready connection to the server.");
                return false;
            }
            if (NetworkManager.singleton == null)
            {
                Debug.LogError("AddPlayer() needs a NetworkManager.");
                return false;
            }
            // The server's handling runs inside this call rather than when an AddPlayerMessage
            // arrives, and true is returned even if ServerAddPlayer creates no player.
            NetworkManager.singleton.ServerAddPlayer(NetworkServer.localConnection);
            return true;
        }

        // Leaves the server: the server destroys the player's objects, and the host client no longer sees the rest.
        public static void Disconnect()
        {
            if (!isConnected) return;
            isConnected = false;
            ready = false;
            NetworkServer.RemoveConnection(NetworkServer.localConnection);
            foreach (NetworkIdentity identity in NetworkServer.spawned.Values)
            {
                if (identity == null) continue;
                identity.isClient = false;
            }
            localPlayer = null;
        }

        public static void Shutdown()
        {
            // Only disconnects; Mirror's Shutdown also clears the client's message handlers,
            // spawners and other static state.
            Disconnect();
        }
    }
}
