// Stands in for the game's master-server message types: only Room, one server in the list, with
// the fields the server browser reads.
public class MasterMsgTypes
{
	public struct Room
	{
		/// <summary>Room id given out on registration.</summary>
		public string UUID;
		/// <summary>Server name shown in the list.</summary>
		public string comment;
		/// <summary>Address a client connects to.</summary>
		public string hostIp;
		/// <summary>Address the server was seen from (pinged by the list).</summary>
		public string connectionIp;
		public int hostPort;
		public int playerCount;
		public int playerLimit;
		/// <summary>The server's SettingsManager.GAME_VERSION.</summary>
		public string version;
		/// <summary>True when the server's config names it official (non-empty "official").</summary>
		public bool official;
	}
}
