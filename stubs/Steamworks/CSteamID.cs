// Stands in for Steamworks.NET's CSteamID: a Steam account id.
namespace Steamworks
{
	public struct CSteamID
	{
		public ulong m_SteamID;

		public CSteamID(ulong id)
		{
			m_SteamID = id;
		}
	}
}
