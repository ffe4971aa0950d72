// Part of the plain stand-in for the game engine (its networking, in one process): the component that gives
// an object its network id. Server and client share the one object here, so on a host both flags are true.
namespace UnityEngine.Networking
{
	public class NetworkIdentity : MonoBehaviour
	{
		public NetworkInstanceId netId { get; internal set; }
		public bool isServer { get; internal set; }
		public bool isClient { get; internal set; }
		public bool isLocalPlayer { get; internal set; }
		/// <summary>The owning client's connection (set for player objects), else null.</summary>
		public NetworkConnection connectionToClient { get; internal set; }
		internal bool sceneObject;

		/// <summary>Starts the object on the host's local client; the host's own player becomes the local player.</summary>
		internal void StartClient()
		{
			isClient = true;
			isLocalPlayer = connectionToClient != null && connectionToClient == NetworkServer.localConnection;
		}

		internal void StopClient()
		{
			isClient = false;
			isLocalPlayer = false;
		}

		internal void Unspawn()
		{
			StopClient();
			isServer = false;
			netId = NetworkInstanceId.Zero;
			connectionToClient = null;
		}

		private void OnDestroy()
		{
			NetworkServer.Forget(this);
		}
	}
}
