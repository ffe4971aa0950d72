/*
 * A melee weapon item whose tooltip shows one fixed line of text.
 */
using UnityEngine;

public class ItemCanOpener: ItemMeleeWeapon
{
	public ItemCanOpener(int par1, int par2, int par3):base(par1,par2,par3){
	
	}
	/// <summary>
	/// Adds one line to the list without calling the base GetDescription.
	/// </summary>
	public override void GetDescription(ItemStack par1, System.Collections.Generic.List<string> par2){
		par2.Add ("Used to Open Cans.");
	}
}
