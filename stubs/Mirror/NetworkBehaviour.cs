// Stand-in for Mirror.NetworkBehaviour: the in-process host's view of a spawned object, the start/stop callbacks the server and client raise and the hooks of SyncVars whose value changed since the last frame.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Mirror
{
    /// <summary>
    /// The in-process host's view of a spawned object, with SyncVar hooks driven by polling instead
    /// of Mirror's generated setters.
    /// </summary>
    public class NetworkBehaviour : MonoBehaviour
    {
        NetworkIdentity identity;
        uint assignedNetId;

        public NetworkIdentity netIdentity
        {
            get => identity ?? GetComponent<NetworkIdentity>();
            internal set => identity = value;
        }

        public uint netId
        {
            get => assignedNetId != 0 ? assignedNetId : netIdentity?.netId ?? 0;
            set => assignedNetId = value;
        }

        bool spawnedHere => netIdentity is NetworkIdentity id && id.netId != 0;

        public bool isServer => NetworkServer.active && spawnedHere;

        public bool isClient => NetworkClient.active && spawnedHere;

        public bool isLocalPlayer => spawnedHere && NetworkClient.localPlayer == netIdentity;

        public bool isHost => spawnedHere && netIdentity.owner != null && netIdentity.owner == NetworkServer.localConnection;

        public bool isOwned => NetworkClient.active && isHost;

        public virtual void OnStartServer()
        {
        }

        public virtual void OnStopServer()
        {
        }

        public virtual void OnStartClient()
        {
        }

        public virtual void OnStopClient()
        {
        }

        public virtual void OnStartLocalPlayer()
        {
        }

        public virtual void OnStopAuthority()
        {
        }

        /// <summary>
        /// Each frame this compares the SyncVar fields with the previous frame's values, so a hook
        /// fires up to a frame late, never for the first value, and not at all for a change
        /// reverted within one frame.
        /// </summary>
        internal IEnumerator RunSyncVarHooks()
        {
            const BindingFlags members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var hooks = new List<(FieldInfo field, MethodInfo hook)>();
            foreach (FieldInfo field in GetType().GetFields(members))
            {
                string hook = field.GetCustomAttribute<SyncVarAttribute>()?.hook;
                if (hook != null)
                {
                    hooks.Add((field, GetType().GetMethod(hook, members)));
                }
            }
            if (hooks.Count == 0)
            {
                yield break;
            }
            var seen = new Dictionary<FieldInfo, object>();
            while (true)
            {
                foreach ((FieldInfo field, MethodInfo hook) in hooks)
                {
                    object value = field.GetValue(this);
                    if (seen.TryGetValue(field, out object old) && !Equals(old, value))
                    {
                        hook.Invoke(this, new[] { old, value });
                    }
                    seen[field] = value;
                }
                yield return null;
            }
        }
    }
}
