/*
 * Contract for objects that receive left and right clicks with a GameObject and ItemStack.
 */
using System;
using UnityEngine;

public interface IPlayerInteractable
{
	void OnPlayerLeftClick(GameObject par1, ItemStack par2, Int32 par3, Vector3 par4);

	void OnPlayerRightClick(GameObject par1, ItemStack par2);
}
