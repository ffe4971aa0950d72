using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// An item stack lying in the world. The server keeps the stack; clients rebuild it from the synced
/// JSON. A right click picks it up, and it disappears after the stack's lifeTimeMax seconds.
/// </summary>
public class EntityItem : NetworkBehaviour, IPlayerInteractable
{
	[SyncVar]
	public string stackJSON;

	private ItemStack stack;
	private float tickLife;

	/// <summary>
	/// Server only. The item is not spawned yet: callers move it and then call NetworkServer.Spawn.
	/// </summary>
	public static EntityItem CreateEntityItem(ItemStack par1, Vector3 par2)
	{
		GameObject obj = Instantiate(Resources.Load<GameObject>("Entity Item"));
		obj.transform.position = par2;
		EntityItem item = obj.GetComponent<EntityItem>();
		item.stack = par1;
		JSONObject json = new JSONObject();
		par1.SaveToJSON(json);
		item.stackJSON = json.ToString();
		return item;
	}

	public ItemStack GetItemStack()
	{
		if (stack == null)
		{
			stack = ItemStack.FromJSON((JSONObject)JSONNode.Parse(stackJSON));
		}
		return stack;
	}

	public void Update()
	{
		if (isServer)
		{
			tickLife += Time.deltaTime;
			if (tickLife >= GetItemStack().lifeTimeMax)
			{
				Destroy(gameObject);
			}
		}
	}

	public void OnPlayerLeftClick(GameObject par1, ItemStack par2, int par3, Vector3 par4)
	{
	}

	/// <summary>
	/// Runs on the server. A stack that does not fit the inventory stays on the ground.
	/// </summary>
	public void OnPlayerRightClick(GameObject par1, ItemStack par2)
	{
		ItemStack s = GetItemStack();
		if (s.GetItem().OnItemPickedup(s) && par1.GetComponent<EntityPlayer>().inventory.AddItemStack(s))
		{
			Destroy(gameObject);
		}
	}
}
