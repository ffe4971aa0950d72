// Part of the plain stand-in for the game engine (its networking, in one process): a client. Only the host's
// local client can be connected here; a client asking for any other server gets a failed connection.
namespace UnityEngine.Networking
{
	public class NetworkClient
	{
		/// <summary>The server's side of this client's connection, while connected.</summary>
		private NetworkConnection toServer;

		public static bool active { get; internal set; }

		public bool isConnected { get { return toServer != null; } }

		static NetworkClient()
		{
			EngineHost.onReset += () => active = false;
		}

		internal void ConnectLocal() { toServer = NetworkServer.ConnectLocalClient(); }

		internal void Disconnect()
		{
			if (isConnected)
			{
				NetworkServer.DisconnectLocalClient();
			}
			toServer = null;
		}

		/// <summary>Serializes the message and hands it to the server's handler for msgType.</summary>
		public bool Send(short msgType, MessageBase msg)
		{
			if (!isConnected)
			{
				return false;
			}
			NetworkWriter writer = new NetworkWriter();
			msg.Serialize(writer);
			return NetworkServer.Deliver(msgType, toServer, writer);
		}
	}
}
