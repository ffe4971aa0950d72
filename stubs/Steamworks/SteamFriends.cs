// Stands in for Steamworks.NET's SteamFriends: the signed-in user's display name.
namespace Steamworks
{
	public static class SteamFriends
	{
		public static string GetPersonaName()
		{
			return SteamManager.userName;
		}
	}
}
