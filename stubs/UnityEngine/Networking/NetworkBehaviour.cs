// Part of the plain stand-in for the game engine (its networking, in one process): the base of the game's
// networked scripts. Its flags come from the object's NetworkIdentity; SendRPCInternal decodes what the
// generated Call method wrote and runs the registered delegate on the local client's object.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
	public class NetworkBehaviour : MonoBehaviour
	{
		public delegate void CmdDelegate(NetworkBehaviour obj, NetworkReader reader);

		// Filled by the scripts' static constructors, which run once per process: never cleared.
		private static readonly Dictionary<int, KeyValuePair<Type, CmdDelegate>> rpcDelegates = new Dictionary<int, KeyValuePair<Type, CmdDelegate>>();

		private NetworkIdentity Identity { get { return GetComponent<NetworkIdentity>(); } }

		public bool isServer { get { NetworkIdentity id = Identity; return id != null && id.isServer; } }
		public bool isClient { get { NetworkIdentity id = Identity; return id != null && id.isClient; } }
		public bool isLocalPlayer { get { NetworkIdentity id = Identity; return id != null && id.isLocalPlayer; } }
		public NetworkInstanceId netId { get { NetworkIdentity id = Identity; return id == null ? NetworkInstanceId.Zero : id.netId; } }
		public NetworkConnection connectionToClient { get { NetworkIdentity id = Identity; return id == null ? null : id.connectionToClient; } }

		public virtual bool OnSerialize(NetworkWriter writer, bool initialState) { return false; }
		public virtual void OnDeserialize(NetworkReader reader, bool initialState) {}

		protected static void RegisterRpcDelegate(Type invokeClass, int cmdHash, CmdDelegate func)
		{
			rpcDelegates[cmdHash] = new KeyValuePair<Type, CmdDelegate>(invokeClass, func);
		}

		/// <summary>
		/// Reads the message back (size, message type, rpc hash, netId, then the arguments) and, where this
		/// process has a client holding that object, runs the registered delegate on it with the arguments.
		/// </summary>
		protected void SendRPCInternal(NetworkWriter writer, int channelId, string rpcName)
		{
			if (!isServer)
			{
				Debug.Log("ClientRpc " + rpcName + " called on un-spawned object " + name);
				return;
			}
			NetworkReader reader = new NetworkReader(writer.ToArray());
			reader.ReadInt16();
			reader.ReadInt16();
			int hash = (int)reader.ReadPackedUInt32();
			NetworkIdentity target = NetworkServer.FindSpawned(reader.ReadNetworkId());
			KeyValuePair<Type, CmdDelegate> rpc;
			if (target == null || !target.isClient || !rpcDelegates.TryGetValue(hash, out rpc))
			{
				return;
			}
			foreach (NetworkBehaviour behaviour in target.GetComponents<NetworkBehaviour>())
			{
				if (rpc.Key.IsInstanceOfType(behaviour))
				{
					rpc.Value(behaviour, reader);
					return;
				}
			}
		}
	}

	public class NetworkProximityChecker : NetworkBehaviour {}

	public class NetworkCRC
	{
		public static void RegisterBehaviour(string name, int channel) {} // nothing here reads the table back
	}
}
