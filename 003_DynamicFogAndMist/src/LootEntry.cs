/// <summary>
/// A lootable item ID with its weight and stack amount.
/// </summary>
public class LootEntry
{
    public int itemID;
    public int weight;
    public int stackAmount = 1;

    public LootEntry(int par1, int par2, int par3)
    {
        itemID = par1;
        weight = par2;
        stackAmount = par3;
    }
}
