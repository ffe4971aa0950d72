/*
 * Weapon attachment item whose fields hold modifier factors and flags. Its description lists the
 * slot, each flag that is set and each factor as a percentage.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

public class ItemAttachment : Item
{
	public string attachSlug;
	public int craftingIndex;
	public float adjustRecoil;
	public float adjustEffectiveRange;
	public bool toggleSuppress;
	public bool toggleFlash;

	public ItemAttachment(int par1, string par2, int par3): base(par1)
	{
		attachSlug = par2;
		craftingIndex = par3;
	}

	public ItemAttachment setRecoil(float par1)
	{
		adjustRecoil = par1;
		return this;
	}

	public ItemAttachment setEffectiveRange(float par1)
	{
		adjustEffectiveRange = par1;
		return this;
	}

	public ItemAttachment setFlashHidden()
	{
		toggleFlash = true;
		return this;
	}

	public ItemAttachment setSuppressor()
	{
		toggleSuppress = true;
		return this;
	}

	public override void GetDescription(ItemStack par1, List<string> par2)
	{
		// Slot lines come from comparing itemID with specific static attachment items. A new
		// attachment prints no slot line until it is added to one of these checks.
		if (itemID == Item.ATTACHMENT_SUPRESSOR.itemID) {
			par2.Add ("Barrel Attachment");
		}

		if (itemID == Item.ATTACHMENT_ACOG.itemID || itemID == Item.ATTACHMENT_REDDOT.itemID || itemID == Item.ATTACHMENT_SCOPE.itemID) {
			par2.Add ("Sight Attachment");
		}

		if (itemID == Item.ATTACHMENT_GRIP.itemID || itemID == Item.ATTACHMENT_BIPOD.itemID) {
			par2.Add ("Under Barrel Attachment");
		}

		if (toggleSuppress) {
			par2.Add ("Reduces Noise");
		}

		if (toggleFlash) {
			par2.Add ("Reduces Muzzle Flash");
		}

		// A factor of 0 means unset. Otherwise the percentage comes from truncating factor*100, so
		// 0.92 gives 100 - 92 = 8%; factors of 1 or more are reported as an increase.
		if (adjustRecoil != 0) {
			par2.Add ("Reduces Recoil: " + (100 - (int)(adjustRecoil * 100F)) + "%");
		}

		if (adjustEffectiveRange != 0) {
			if (adjustEffectiveRange >= 1) {
				par2.Add ("Increases Effective Range: " + ((int)(adjustEffectiveRange * 100) - 100) + "%");
			} else {
				par2.Add ("Reduces Effective Range: " + (100 - (int)(adjustEffectiveRange * 100F)) + "%");
			}
		}
	}
}
