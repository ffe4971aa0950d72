// Stands in for Steamworks.NET's SteamUser: the signed-in account's id, derived from the user name
// (the same name always gives the same id; 0 when nobody is signed in).
namespace Steamworks
{
	public static class SteamUser
	{
		public static CSteamID GetSteamID()
		{
			if (SteamManager.userName == null)
			{
				return new CSteamID(0);
			}
			// FNV-1a over the name's characters.
			ulong hash = 14695981039346656037UL;
			foreach (char c in SteamManager.userName)
			{
				hash = (hash ^ c) * 1099511628211UL;
			}
			return new CSteamID(hash);
		}
	}
}
