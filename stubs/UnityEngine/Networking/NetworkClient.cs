// Part of the plain stand-in for the game engine (its networking, in one process): a client. Only the host's
// local client can be connected here; a client asking for any other server gets a failed connection.
namespace UnityEngine.Networking
{
	public class NetworkClient
	{
		public static bool active { get; internal set; }

		public bool isConnected { get; private set; }

		static NetworkClient()
		{
			EngineHost.onReset += () => active = false;
		}

		internal void ConnectLocal() { NetworkServer.ConnectLocalClient(); isConnected = true; }

		internal void Disconnect()
		{
			if (isConnected)
			{
				NetworkServer.DisconnectLocalClient();
			}
			isConnected = false;
		}

		/// <summary>Hands the message to the server's handler for msgType.</summary>
		public bool Send(short msgType, MessageBase msg)
		{
			return isConnected && NetworkServer.Deliver(msgType);
		}
	}
}
