using System.IO;

/// <summary>
/// Owns the folder of the saved game beside the client settings: EntityPlayer.SavePlayerData
/// writes one file per player name there, a host that continues loads it back, and New Game
/// clears it.
/// </summary>
public class SavedDataManager
{
	public static string saveFolder = "CraftingDead/saves";

	public static void ClearSavedData()
	{
		if (Directory.Exists(saveFolder))
		{
			Directory.Delete(saveFolder, true);
		}
	}

	public static string GetPlayerFile(string par1)
	{
		Directory.CreateDirectory(saveFolder);
		return saveFolder + "/" + par1 + ".json";
	}
}
