// Stand-in for Mirror's NetworkIdentity, NetworkBehaviour, NetworkMatch, NetworkTime, SyncList and attributes (no Mirror, no
// weaver here): a [Command]/[ClientRpc]/[TargetRpc] method is an ordinary call; SendRPCInternal delivers to the host client.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Mirror
{
    [DisallowMultipleComponent]
    public class NetworkIdentity : MonoBehaviour
    {
        public uint netId { get; internal set; }
        public bool isServer { get; internal set; }
        public bool isClient { get; internal set; }
        public bool isClientOnly { get { return isClient && !isServer; } }
        public NetworkConnectionToClient connectionToClient { get; internal set; }

        internal NetworkBehaviour[] NetworkBehaviours { get { return GetComponentsInChildren<NetworkBehaviour>(true); } }

        // Runs one callback on every behaviour of the object; an exception in one does not stop the others.
        internal void ForEachBehaviour(Action<NetworkBehaviour> callback)
        {
            foreach (NetworkBehaviour behaviour in NetworkBehaviours)
            {
                try { callback(behaviour); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal void ClearState()
        {
            netId = 0;
            isServer = isClient = false;
            connectionToClient = null;
        }

        // An object destroyed while still spawned leaves the server as NetworkServer.Destroy would take it.
        void OnDestroy()
        {
            if (NetworkServer.IsSpawned(this)) NetworkServer.Unspawn(this);
        }
    }

    [RequireComponent(typeof(NetworkIdentity))]
    public class NetworkBehaviour : MonoBehaviour
    {
        NetworkIdentity identity;

        public NetworkIdentity netIdentity
        {
            get
            {
                // A behaviour made with `new` has no GameObject, so no identity either.
                if (identity == null && gameObject != null)
                    identity = GetComponentInParent<NetworkIdentity>(true) ?? gameObject.AddComponent<NetworkIdentity>();
                return identity;
            }
        }

        public uint netId { get { return netIdentity != null ? netIdentity.netId : 0; } }
        public bool isServer { get { return netIdentity != null && netIdentity.isServer; } }
        public bool isClient { get { return netIdentity != null && netIdentity.isClient; } }
        public bool isClientOnly { get { return netIdentity != null && netIdentity.isClientOnly; } }

        internal int ComponentIndex { get { return Array.IndexOf(netIdentity.NetworkBehaviours, this); } }

        public virtual void OnStartServer() { }
        public virtual void OnStopServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStopClient() { }
        public virtual void OnStartLocalPlayer() { }

        // Sends a [ClientRpc] to the clients; in host mode the host client is the only one. The method is found by its full
        // name, "ReturnType Namespace.Class::Method(ArgType,...)" (the return type may be left out), on this object's class,
        // and its arguments are read from the writer's bytes with the registered readers, in parameter order.
        protected void SendRPCInternal(string functionFullName, NetworkWriter writer, int channelId, bool includeOwner)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC Function " + functionFullName + " called without an active server.");
                return;
            }
            NetworkIdentity id = netIdentity;
            if (id == null || !id.isServer)
            {
                Debug.LogWarning("ClientRpc " + functionFullName + " called on un-spawned object: " + name);
                return;
            }
            if (!NetworkClient.ready || !id.isClient) return;
            if (!includeOwner && id.connectionToClient != null && id.connectionToClient == NetworkServer.localConnection) return;

            MethodInfo method = RpcMethods.Find(GetType(), functionFullName);
            if (method == null)
            {
                Debug.LogWarning("ClientRpc " + functionFullName + " not found on " + GetType().FullName);
                return;
            }
            var reader = new NetworkReader(writer.ToArray());
            ParameterInfo[] parameters = method.GetParameters();
            var args = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++) args[i] = ReadWriterRegistry.Read(reader, parameters[i].ParameterType);
            try { method.Invoke(this, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }
    }

    // Finds a method by the full name the weaver gives it, e.g. "System.Void A.B::C(System.String,System.Int32)".
    static class RpcMethods
    {
        static readonly Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo>();

        internal static MethodInfo Find(Type type, string fullName)
        {
            string key = type.FullName + "|" + fullName;
            MethodInfo found;
            if (cache.TryGetValue(key, out found)) return found;

            int sep = fullName.IndexOf("::", StringComparison.Ordinal);
            int open = sep < 0 ? -1 : fullName.IndexOf('(', sep);
            if (open < 0 || !fullName.EndsWith(")")) return null;
            string owner = fullName.Substring(0, sep);
            owner = owner.Substring(owner.LastIndexOf(' ') + 1).Replace('/', '+');
            string methodName = fullName.Substring(sep + 2, open - sep - 2);
            List<string> argTypes = SplitArgs(fullName.Substring(open + 1, fullName.Length - open - 2));

            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                if (t.FullName != owner) continue;
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != methodName) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length != argTypes.Count) continue;
                    bool same = true;
                    for (int i = 0; i < ps.Length && same; i++) same = TypeName(ps[i].ParameterType) == argTypes[i];
                    if (same) { found = m; break; }
                }
            }
            cache[key] = found;
            return found;
        }

        // The weaver's spelling of a type: "System.Collections.Generic.List`1<System.String>", nested types with '/'.
        static string TypeName(Type t)
        {
            if (t.IsByRef) return TypeName(t.GetElementType()) + "&";
            if (t.IsArray) return TypeName(t.GetElementType()) + "[]";
            if (!t.IsGenericType) return t.FullName.Replace('+', '/');
            var args = new List<string>();
            foreach (Type a in t.GetGenericArguments()) args.Add(TypeName(a));
            return t.GetGenericTypeDefinition().FullName.Replace('+', '/') + "<" + string.Join(",", args) + ">";
        }

        static List<string> SplitArgs(string text)
        {
            var parts = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '<') depth++;
                else if (c == '>') depth--;
                else if (c == ',' && depth == 0) { parts.Add(text.Substring(start, i - start).Trim()); start = i + 1; }
            }
            if (text.Trim().Length > 0) parts.Add(text.Substring(start).Trim());
            return parts;
        }
    }

    // Scopes objects to a match (a room); the game sets matchId from the room name.
    public class NetworkMatch : NetworkBehaviour
    {
        public Guid matchId;
    }

    public static class NetworkTime
    {
        // The server's clock; in one process it is the game time.
        public static double time { get { return Time.timeAsDouble; } }
        // Round-trip time in seconds, measured as Mirror does over a local connection: the client's ping goes out when it
        // connects, the server answers on its next frame and the client reads the answer on the frame after, so the
        // sample is the game time of those two frames; 0 until it has come back.
        public static double rtt { get; private set; }
        static double pingSentAt;
        static int pingFrame;

        internal static void SendPing()
        {
            rtt = 0;
            pingSentAt = Time.unscaledTimeAsDouble;
            pingFrame = Engine.Frame;
            Engine.OnFrame -= ReadPong;
            Engine.OnFrame += ReadPong;
        }

        static void ReadPong()
        {
            if (!NetworkClient.isConnected) { Engine.OnFrame -= ReadPong; return; }
            if (Engine.Frame < pingFrame + 2) return;
            rtt = Time.unscaledTimeAsDouble - pingSentAt;
            Engine.OnFrame -= ReadPong;
        }
    }

    // A list that Mirror keeps in step from server to clients; here server and host client share the one list.
    public class SyncList<T> : IList<T>, IReadOnlyList<T>
    {
        readonly List<T> objects = new List<T>();

        public int Count { get { return objects.Count; } }
        public bool IsReadOnly { get { return false; } }

        public T this[int index]
        {
            get { return objects[index]; }
            set { objects[index] = value; }
        }

        public void Add(T item) { objects.Add(item); }
        public void Insert(int index, T item) { objects.Insert(index, item); }
        public bool Remove(T item) { return objects.Remove(item); }
        public void RemoveAt(int index) { objects.RemoveAt(index); }
        public void Clear() { objects.Clear(); }
        public bool Contains(T item) { return objects.Contains(item); }
        public int IndexOf(T item) { return objects.IndexOf(item); }
        public void CopyTo(T[] array, int arrayIndex) { objects.CopyTo(array, arrayIndex); }
        public IEnumerator<T> GetEnumerator() { return objects.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return objects.GetEnumerator(); }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class TargetRpcAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ServerAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute { public string hook; }
}
