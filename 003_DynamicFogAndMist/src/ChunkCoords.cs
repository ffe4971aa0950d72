/// <summary>
/// World position of a chunk's grid origin (chunks are 8 units wide) and its squared distance to
/// the player, used to sort the chunks to load.
/// </summary>
public class ChunkCoords {

	public int x;
	public int z;
	public int distanceFromPlayerSquared;

	public ChunkCoords(int par1, int par2){
		x = par1;
		z = par2;
	}

	public int GetKey(){
		return GetKey(x, z);
	}

	/// <summary>
	/// Packs both values into 16 bits each, so the key is unique for -32768..32767, negatives
	/// included.
	/// </summary>
	public static int GetKey(int par1, int par2){
		return (par1 << 16) | (par2 & 0xFFFF);
	}

	public int GetDistanceSquaredFromPoint(int par1, int par2){
		int xDist = x - par1;
		int zDist = z - par2;
		return xDist * xDist + zDist * zDist;
	}
}
