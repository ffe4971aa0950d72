// Stands in for Steamworks.NET's SteamManager (global namespace): the Steam sign-in. Here the user
// is whoever the start's --user option names; without it Steam is not initialised.
public static class SteamManager
{
	/// <summary>The signed-in user's name; null when no user was given.</summary>
	public static string userName;

	public static bool Initialized
	{
		get { return userName != null; }
	}
}
