/*
 * Defines the base item type and a static registry that maps each integer item ID to one shared
 * instance of that item. Each constructor stores the new instance in itemsList at its ID. The
 * static fields at the bottom build every item during class initialization through chained
 * setters, so lookups by ID work once the class is initialized. The virtual hooks give default
 * behavior for use, clicks, pickup, drops and descriptions, and subclasses override them. The
 * hooks receive the ItemStack and player involved, so the Item itself holds only per-kind data.
 * GetGameObject turns an item into a scene object by loading a prefab named by its slug.
 */
using System;
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine.Networking;
using EConsole;
using UnityEngine;

/// <summary>
/// One instance per ID is shared by every stack of that item. Fields here therefore describe the
/// item kind, and anything that varies per stack, such as damage or backpack contents, is read from
/// the ItemStack argument the hooks receive.
/// </summary>
public class Item
{
	/// <summary>
	/// Index into itemsList; always equal to the constructor argument.
	/// </summary>
	public int itemID;
	/// <summary>
	/// Text returned by GetDisplayName; null until setDefaultName runs.
	/// </summary>
	public string localName;
	/// <summary>
	/// Resource name used by GetGameObject, which loads the prefab at "Item/" + slug, e.g.
	/// "Item/ak47".
	/// </summary>
	public string slug;
	/// <summary>
	/// ItemArmor sets this to its durability; other types shown here leave it at 0.
	/// </summary>
	public int itemMaxDamage;
	/// <summary>
	/// Stays 64 unless setStackLimit changes it; several subclass constructors set 1 or 128
	/// themselves.
	/// </summary>
	public int stackLimit = 64;
	/// <summary>
	/// Starts as string.Empty rather than null so GetDescription can test Length without a null
	/// check.
	/// </summary>
	public string basicDescription = string.Empty;

	public Item (int par1)
	{
		// C# runs static field initializers in textual order, so itemsList must be created above
		// every static item declared in this class. An ID outside 0–4095 throws
		// IndexOutOfRangeException, and a repeated ID silently replaces the earlier entry.
		Item.itemsList [par1] = this;
		this.itemID = par1;
	}

	public virtual void OnUpdate(ItemStack par1, EntityPlayer par2)
	{
	}

	/// <summary>
	/// Empty by default, so items without special commands ignore every argument.
	/// </summary>
	public virtual void OnItemCommandReceived(ItemStack par1, EntityPlayer par2, string par3, Vector3 par4, Vector3 par5)
	{
	}

	public virtual void OnItemRpcReceived(ItemStack par1, EntityPlayer par2, string par3, Vector3 par4)
	{
	}

	public virtual void OnRightClicked(ItemStack par1, EntityPlayer par2)
	{
	}

	/// <summary>
	/// Returns true for every item that does not override it. OnLeftClickedEntity, OnInteracted and
	/// OnItemPickedup share the same true default.
	/// </summary>
	public virtual bool OnLeftClicked(ItemStack par1, EntityPlayer par2)
	{
		return true;
	}

	public virtual bool OnLeftClickedEntity(ItemStack par1, EntityPlayer par2, IEntity par3, Vector3 par4)
	{
		return true;
	}

	public virtual bool OnInteracted(ItemStack par1, EntityPlayer par2, GameObject par3, Vector3 par4)
	{
		return true;
	}

	public virtual void OnItemConsumed(ItemStack par1, EntityPlayer par2)
	{
	}

	public virtual void OnItemDropped(ItemStack par1)
	{
	}

	public virtual bool OnItemPickedup(ItemStack par1)
	{
		return true;
	}

	/// <summary>
	/// The base value of 50 applies to every item type that does not override it, including plain
	/// Items such as BONE.
	/// </summary>
	public virtual int GetDamageDealt()
	{
		return 50;
	}

	/// <summary>
	/// Ignores its argument and always returns the same trigger name; overrides can vary the name
	/// by the int passed in.
	/// </summary>
	public virtual string GetAnimationTrigger (int par1)
	{
		return "IsHoldingItem";
	}

	/// <summary>
	/// False unless a subclass overrides it.
	/// </summary>
	public virtual bool GetHandsFollowCamera()
	{
		return false;
	}

	/// <summary>
	/// All four setters return the instance typed as Item. In a chain, any subclass-specific setter
	/// must therefore come before the first of these, because after it only Item members are
	/// visible. This is why the static definitions end with setStackLimit, setUnlocalizedName and
	/// setDefaultName.
	/// </summary>
	public Item setDefaultName(string par1)
	{
		this.localName = par1;
		return this;
	}

	public Item setUnlocalizedName(string par1)
	{
		this.slug = par1;
		return this;
	}

	public Item setBasicDescription(string par1)
	{
		this.basicDescription = par1;
		return this;
	}

	public Item setStackLimit(int par1)
	{
		this.stackLimit = par1;
		return this;
	}

	/// <summary>
	/// Loads the prefab from the Resources path built from slug and returns a new instantiated copy
	/// on each call. If no prefab exists at that path, Load returns null and Instantiate throws.
	/// </summary>
	public GameObject GetGameObject ()
	{
		return UnityEngine.Object.Instantiate(Resources.Load <GameObject>("Item/" + slug));
	}

	/// <summary>
	/// Virtual so subclasses can derive the name; the base returns localName unchanged.
	/// </summary>
	public virtual string GetDisplayName()
	{
		return this.localName;
	}

	/// <summary>
	/// Appends to a list the caller owns rather than returning one. An empty basicDescription adds
	/// nothing. The overrides shown in ItemAmmo, ItemArmor, ItemAttachment and ItemBackpack replace
	/// this method without calling it, so basicDescription never appears for those types.
	/// </summary>
	public virtual void GetDescription (ItemStack par1, List<string> par2)
	{
		if (this.basicDescription.Length > 0) {
			par2.Add (this.basicDescription);
		}
	}

	/// <summary>
	/// True unless overridden.
	/// </summary>
	public virtual bool AllowItemDamageDisplayed(ItemStack par1)
	{
		return true;
	}

    //ITEMS START HERE \\

    public static Item[] itemsList = new Item[4096];

    //AR Guns
    public static Item AK47 = new ItemGun (5, 45, "rifle", GunFiremode.AUTOMATIC, 0.12F, 2, 0.8F).SetAmmunition (50, 30).SetSpreads (4.25F, 0.15F, -0.25F, 12.5F, 0.95F).SetBulletPhysics (250, 60, 0.002F).SetAimingZoomLevel(2).SetAllowedAttachments(new int[] { 550, 551, 552, 553, 554, 555 }).setUnlocalizedName("ak47").setDefaultName ("AK47");
    /// <summary>
    /// The ammo block's setGuns lists refer to guns by their first ItemGun argument. The first
    /// SetAmmunition argument equals the ID of the ammo item whose list names this gun: M4A1 (6)
    /// passes 52, and AMMO_556MM (52) lists 6. SetAllowedAttachments lists IDs of the attachment
    /// items 550–555 at the end of this class.
    /// </summary>
    public static Item M4A1 = new ItemGun (6, 35, "rifle", GunFiremode.AUTOMATIC, 0.1F, 1.75F, 0.72F).SetAmmunition (52, 30).SetSpreads (3.75F, 0.12F, -0.28F, 11, 0.8F).SetBulletPhysics (250, 60, 0.002F).SetAimingZoomLevel(2).SetAllowedAttachments(new int[] { 550, 551, 552, 553, 554, 555 }).setUnlocalizedName("m4a1").setDefaultName ("M416");
    //Small Arms
    public static Item G17 = new ItemGun (10, 20, "pistol", GunFiremode.SEMI_AUTOMATIC, 0.08F, 1.5F, 0.45F).SetAmmunition (51, 17).SetSpreads (2.25F, 0.1F, -0.3F, 8.5F, 0.6F).SetBulletPhysics (250, 20, 0.007F).SetAimingZoomLevel(1.5F).SetAllowedAttachments(new int[] { 551, 552 }).setUnlocalizedName("g17").setDefaultName ("Glock 17");
    public static Item M1911 = new ItemGun (11, 25, "pistol", GunFiremode.SEMI_AUTOMATIC, 0.1F, 1.8F, 0.52F).SetAmmunition (54, 14).SetSpreads (2.5F, 0.125F, -0.3F, 9, 0.65F).SetBulletPhysics (250, 20, 0.007F).SetAimingZoomLevel(1.5F).SetAllowedAttachments(new int[] { 551, 552 }).setUnlocalizedName("m1911").setDefaultName ("M1911");
    //Sniper Rifle
    public static Item L96A1 = new ItemGun (15, 90, "rifle", GunFiremode.SEMI_AUTOMATIC, 1.4F, 2.25F, 1.2F).SetAmmunition (53, 10).SetSpreads (5.5F, 0.2F, -0.2F, 15, 1.25F).SetBulletPhysics (250, 90, 0.001F).SetAimingZoomLevel(2.5F).SetAllowedAttachments(new int[] { 550, 552, 553, 554, 555 }).setUnlocalizedName("l96a1").setDefaultName ("L96A1");
    /// <summary>
    /// REMINGTON700 uses ammo ID 50 like AK47, which is why AMMO_762MM lists both 5 and 16.
    /// </summary>
    public static Item REMINGTON700 = new ItemGun (16, 65, "rifle", GunFiremode.SEMI_AUTOMATIC, 1.1F, 1.85F, 1).SetAmmunition (50, 5).SetSpreads (4.9F, 1.8F, -0.25F, 13, 1).SetBulletPhysics (250, 90, 0.001F).SetAimingZoomLevel(2.5F).SetAllowedAttachments(new int[] { 550, 552, 553, 554, 555 }).setUnlocalizedName("remington700").setDefaultName ("Remington 700");
    //Submachine Guns
    public static Item UZI = new ItemGun (20, 20, "rifle", GunFiremode.AUTOMATIC, 0.08F, 1.5F, 0.75F).SetAmmunition (51, 20).SetSpreads (3.2F, 0.13F, -0.25F, 7, 1).SetBulletPhysics (250, 30, 0.005F).SetAimingZoomLevel(2).SetAllowedAttachments(new int[] { 551, 552 }).setUnlocalizedName("uzi").setDefaultName ("UZI");

    //Ammo
    public static Item AMMO_762MM = new ItemAmmo (50).setGuns (new int[] { 5, 16 }).setUnlocalizedName ("ammo762").setDefaultName ("7.62mm Ammo");
    /// <summary>
    /// 9mm ammo (51) serves both G17 (10) and UZI (20). A new gun that uses an existing ammo type
    /// must also be appended to that ammo's list, or its name will not appear in the ammo
    /// description.
    /// </summary>
    public static Item AMMO_9MM = new ItemAmmo (51).setGuns (new int[] { 10, 20 }).setUnlocalizedName ("ammo9").setDefaultName ("9mm Ammo");
    public static Item AMMO_556MM = new ItemAmmo (52).setGuns (new int[] { 6 }).setUnlocalizedName ("ammo556").setDefaultName ("5.56mm Ammo");
    public static Item AMMO_300WM = new ItemAmmo (53).setGuns (new int[] { 15 }).setUnlocalizedName ("ammo762x51").setDefaultName (".300WM Ammo");
    public static Item AMMO_45ACP = new ItemAmmo (54).setGuns (new int[] { 11 }).setUnlocalizedName ("ammo45acp").setDefaultName (".45ACP Ammo");

    //Drinks
    public static Item WATER_BOTTLE = new ItemConsumable (100).setWater (20).setStackLimit (1).setUnlocalizedName ("waterBottle").setDefaultName ("Water Bottle");
    public static Item SODA_ICEDTEA = new ItemConsumable (101).setWater (15).setStackLimit (1).setUnlocalizedName ("sodaIcedTea").setDefaultName ("Iced Tea");
    public static Item SODA_COLA = new ItemConsumable (102).setWater (15).setStackLimit (1).setUnlocalizedName ("sodaCola").setDefaultName ("Coke Soda");
    public static Item SODA_PEPE = new ItemConsumable (103).setWater (15).setStackLimit (1).setUnlocalizedName ("sodaPepe").setDefaultName ("Pepe Soda");
    /// <summary>
    /// Cross-item references use integer IDs rather than the static fields, so WATER_CANTEEN can
    /// name 105 before that item exists. A static field referenced above its own declaration would
    /// still be null during class initialization.
    /// </summary>
    public static Item WATER_CANTEEN = new ItemConsumable (104).setWater (35).setReturnItem (105).setStackLimit (1).setUnlocalizedName ("waterCanteen").setDefaultName ("Water Canteen");
    /// <summary>
    /// The second ItemFillable argument points back to 104, pairing with setReturnItem(105) above.
    /// Both canteens use slug "waterCanteen", so GetGameObject loads the same prefab for each.
    /// </summary>
    public static Item WATER_CANTEEN_EMPTY = new ItemFillable (105, 104).setStackLimit (1).setUnlocalizedName ("waterCanteen").setDefaultName ("Empty Water Canteen");
    public static Item ORANGE_SODA = new ItemConsumable (106).setWater (15).setStackLimit (1).setUnlocalizedName ("orangeSoda").setDefaultName ("Orange Soda");
    public static Item DEADBULL = new ItemConsumable (107).setWater (10).setInduceAdrenaline (20).setStackLimit (1).setUnlocalizedName ("deadbull").setDefaultName ("Dead Bull");

	/// <summary>
	/// setStackLimit overrides the default of 64: the drinks above use 1, these bars use 4.
	/// </summary>
	public static Item SNACK_BAR = new ItemConsumable (200).setHunger (10).setStackLimit (4).setUnlocalizedName ("snackbar").setDefaultName ("Snack Bar");
	public static Item CANDY_BAR = new ItemConsumable (201).setHunger (5).setStackLimit (4).setUnlocalizedName ("candybar").setDefaultName ("Candy Bar");

    /// <summary>
    /// Sealed cans are plain Items carrying only a text line, and each open variant takes the next
    /// ID. Every open variant names 352, the EMPTY_CAN defined under Utility, through
    /// setReturnItemDrop.
    /// </summary>
    public static Item CANNED_BEANS = new Item (205).setBasicDescription ("Craft to Open").setStackLimit (1).setUnlocalizedName ("cannedBeans").setDefaultName ("Canned Beans");
    public static Item CANNED_BEANS_OPEN = new ItemConsumable(206).setHunger(15).setWater(5).setReturnItemDrop(352).setStackLimit(1).setUnlocalizedName("cannedBeansOpen").setDefaultName("Open Beans");
    public static Item CANNED_PEACHES = new Item (207).setBasicDescription ("Craft to Open").setStackLimit (1).setUnlocalizedName ("cannedPeaches").setDefaultName ("Canned Peaches");
    public static Item CANNED_PEACHES_OPEN = new ItemConsumable(208).setHunger(15).setWater(5).setReturnItemDrop(352).setStackLimit(1).setUnlocalizedName("cannedPeachesOpen").setDefaultName("Open Peaches");
    public static Item CANNED_TUNA = new Item (209).setBasicDescription ("Craft to Open").setStackLimit (1).setUnlocalizedName ("cannedTuna").setDefaultName ("Canned Tuna");
    public static Item CANNED_TUNA_OPEN = new ItemConsumable(210).setHunger(15).setWater(5).setReturnItemDrop(352).setStackLimit(1).setUnlocalizedName("cannedTunaOpen").setDefaultName("Open Tuna");

    //Food
    public static Item CEREAL_F3FLAKES = new ItemConsumable(211).setHunger(20).setStackLimit(1).setUnlocalizedName("cerealF3Flakes").setDefaultName("F3 Flakes Cereal");
    public static Item CEREAL_EBITS = new ItemConsumable(212).setHunger(20).setStackLimit(1).setUnlocalizedName("cerealEBits").setDefaultName("E'Bits Cereal");
    public static Item CEREAL_NUTTYOS = new ItemConsumable(213).setHunger(20).setStackLimit(1).setUnlocalizedName("cerealNuttyO").setDefaultName("Nutty Cereal");
    public static Item RICE_BAG = new ItemConsumable(214).setHunger(25).setStackLimit(1).setUnlocalizedName("riceBag").setDefaultName("Rice Bag");
    public static Item CHIPS_RANCH = new ItemConsumable(215).setHunger(10).setStackLimit(1).setUnlocalizedName("chipsRanch").setDefaultName("Ranch Chips");
    public static Item CHIPS_SV = new ItemConsumable(216).setHunger(10).setStackLimit(1).setUnlocalizedName("chipsSV").setDefaultName("S&V Chips");

    public static Item APPLE = new ItemConsumable (220).setHunger (5).setWater (3).setStackLimit (4).setUnlocalizedName ("apple").setDefaultName ("Apple");
    /// <summary>
    /// 351 is WOODEN_BOWL, declared further down.
    /// </summary>
    public static Item APPLE_SAUCE = new ItemConsumable (221).setHunger (18).setWater (12).setReturnItem (351).setStackLimit (1).setUnlocalizedName ("bowlAppleSauce").setDefaultName ("Apple Sauce");
    public static Item BLUEBERRIES = new ItemConsumable (222).setHunger (4).setWater (2).setStackLimit (32).setUnlocalizedName ("blueberries").setDefaultName ("Blueberries");
    public static Item BLUEBERRIES_POISON = new ItemConsumable (223).setHunger (4).setWater (2).setCausesInfection().setStackLimit (32).setUnlocalizedName ("blueberriespoison").setDefaultName ("Poison Blueberries");
    public static Item MRE = new ItemConsumable (250).setHunger (35).setWater (5).setStackLimit (1).setUnlocalizedName ("mre").setDefaultName ("MRE");

    //Medical
    public static Item MEDPACK = new ItemConsumable(275).setHealth(65).setStopsBrokenLeg().setStopsBleeding().setStackLimit(1).setUnlocalizedName("medpack").setDefaultName("Medpack");
    /// <summary>
    /// BANDAGE stacks to 6 and only stops bleeding, while MEDPACK above also restores health and
    /// fixes a broken leg.
    /// </summary>
    public static Item BANDAGE = new ItemConsumable(276).setStopsBleeding().setStackLimit(6).setUnlocalizedName("bandage").setDefaultName("Bandage");
    public static Item SYRINGE_MORPHINE = new ItemConsumable(278).setStopsBrokenLeg().setStackLimit(1).setUnlocalizedName("syringeMorphine").setDefaultName("Morphine Syringe");
    public static Item SYRINGE_ADRENALINE = new ItemConsumable(279).setInduceAdrenaline(30).setStackLimit(1).setUnlocalizedName("syringeAdrenaline").setDefaultName("Adrenaline Syringe");
    public static Item SYRINGE_CURE = new ItemConsumable(280).setStopsInfection().setStackLimit(1).setUnlocalizedName("syringeCure").setDefaultName("RBI Cure Syringe");
    /// <summary>
    /// RAG and RAG_BLOODY point at each other: the rag names 282 as its return item, and the bloody
    /// rag's second constructor argument is 281.
    /// </summary>
    public static Item RAG = new ItemConsumable(281).setStopsBleeding().setReturnItem(282).setStackLimit(1).setUnlocalizedName("rag").setDefaultName("Rag");
    public static Item RAG_BLOODY = new ItemReturnable(282, 281).setWaterReturn().setBasicDescription("Clean with Water").setStackLimit(1).setUnlocalizedName("ragBloody").setDefaultName("Bloody Rag");
    public static Item MAKESHIFT_SPLINT = new ItemConsumable(283).setStopsBrokenLeg().setStackLimit(1).setUnlocalizedName("makeshiftSplint").setDefaultName("Makeshift Splint");
    public static Item PAINKILLERS = new ItemConsumable(284).setHealth(15).setStackLimit(12).setUnlocalizedName("painKillers").setDefaultName("Pain Killers");
    public static Item FIRSTAID = new ItemConsumable(285).setHealth(35).setStopsBleeding().setStackLimit(1).setUnlocalizedName("firstAid").setDefaultName("First Aid");

    //Melee Weapon
    public static Item FIREMANS_AXE = new ItemMeleeWeapon(300, 25, 170).setCollectWood().setUnlocalizedName("firemansAxe").setDefaultName("Fireman's Axe");
    /// <summary>
    /// Only the two axes, FIREMANS_AXE and MAKESHIFT_AXE, call setCollectWood.
    /// </summary>
    public static Item SLEDGE_HAMMER = new ItemMeleeWeapon(301, 20, 210).setUnlocalizedName("sledgeHammer").setDefaultName("Sledge Hammer");
    public static Item CAR_WRENCH = new ItemMeleeWeapon(302, 15, 240).setUnlocalizedName("carWrench").setDefaultName("Car Wrench");
    public static Item MINERS_PICKAXE = new ItemMeleeWeapon(303, 20, 180).setUnlocalizedName("minersPickaxe").setDefaultName("Miner's Pickaxe");
    public static Item CROWBAR = new ItemMeleeWeapon(304, 20, 250).setUnlocalizedName("crowbar").setDefaultName("Crowbar");
    public static Item KATANA = new ItemMeleeWeapon(305, 45, 95).setUnlocalizedName("katana").setDefaultName("Katana");
    public static Item GOLF_CLUB = new ItemMeleeWeapon(306, 15, 70).setUnlocalizedName("golfClub").setDefaultName("Golf Club");
    public static Item BASEBALL_BAT = new ItemMeleeWeapon(307, 15, 65).setUnlocalizedName("baseballBat").setDefaultName("Baseball Bat");
    public static Item BASEBALL_BAT_NAILS = new ItemMeleeWeapon(308, 25, 85).setUnlocalizedName("baseballBatNails").setDefaultName("Baseball Bat Scrapped");
    public static Item MAKESHIFT_AXE = new ItemMeleeWeapon(309, 23, 90).setCollectWood().setUnlocalizedName("makeshiftAxe").setDefaultName("Makeshift Axe");
    public static Item MAKESHIFT_HAMMER = new ItemMeleeWeapon(310, 16, 110).setUnlocalizedName("makeshiftHammer").setDefaultName("Makeshift Hammer");
    public static Item MAKESHIFT_SWORD = new ItemMeleeWeapon(311, 32, 55).setUnlocalizedName("makeshiftSword").setDefaultName("Makeshift Sword");

    //Utility
    public static Item CAN_OPENER = new ItemCanOpener(350, 50, 50).setUnlocalizedName("canOpener").setDefaultName("Can Opener");
    /// <summary>
    /// Plain Items with no overrides, so every hook uses the defaults above. WOODEN_BOWL and
    /// EMPTY_CAN are the targets of IDs 351 and 352 named in the food entries.
    /// </summary>
    public static Item WOODEN_BOWL = new Item(351).setStackLimit(1).setUnlocalizedName("bowl").setDefaultName("Wooden Bowl");
    public static Item EMPTY_CAN = new Item(352).setStackLimit(1).setUnlocalizedName("emptyCan").setDefaultName("Empty Can");
    public static Item BONE = new Item(353).setStackLimit(64).setUnlocalizedName("bone").setDefaultName("Bone");
    public static Item RANGE_FINDER = new Item(354).setStackLimit(1).setUnlocalizedName("rangeFinder").setDefaultName("Range Finder");

    //Armor
    public static Item ARMOR_WOODEN_HELMET = new ItemArmor (400, 0, 3F, 50).setUnlocalizedName ("armorWoodenHelmet").setDefaultName ("Wooden Helmet");
    /// <summary>
    /// The ItemArmor arguments are ID, armor type, full protection and durability. GetArmorType
    /// maps type 0 to Head, 1 to Chestplate, 2 to Hands and anything else to Boots. Durability also
    /// becomes itemMaxDamage.
    /// </summary>
    public static Item ARMOR_WOODEN_CHEST = new ItemArmor (401, 1, 6F, 90).setUnlocalizedName ("armorWoodenChestplate").setDefaultName ("Wooden Chestplate");
    public static Item ARMOR_WOODEN_GLOVES = new ItemArmor (403, 2, 2F, 35).setUnlocalizedName ("armorWoodenGloves").setDefaultName ("Wooden Gloves");
    public static Item ARMOR_WOODEN_BOOTS = new ItemArmor (404, 3, 1F, 45).setUnlocalizedName ("armorWoodenBoots").setDefaultName ("Wooden Boots");
    public static Item ARMOR_SCRAP_HELMET = new ItemArmor (405, 0, 6F, 110).setUnlocalizedName ("armorScrapHelmet").setDefaultName ("Scrap Metal Helmet");
    public static Item ARMOR_SCRAP_CHEST = new ItemArmor (406, 1, 10F, 180).setUnlocalizedName ("armorScrapChest").setDefaultName ("Scrap Metal Chestplate");
    public static Item ARMOR_SCRAP_GLOVES = new ItemArmor (407, 2, 4F, 70).setUnlocalizedName ("armorScrapGloves").setDefaultName ("Scrap Metal Gloves");
    public static Item ARMOR_SCRAP_BOOTS = new ItemArmor (408, 3, 3F, 90).setUnlocalizedName ("armorScrapBoots").setDefaultName ("Scrap Metal Boots");
    public static Item ARMOR_KEVLAR_HELMET = new ItemArmor (409, 0, 8F, 190).setUnlocalizedName ("armorKevlarHelmet").setDefaultName ("Kevlar Helmet");
    public static Item ARMOR_KEVLAR_CHEST = new ItemArmor (410, 1, 12F, 280).setUnlocalizedName ("armorKevlarChestplate").setDefaultName ("Kevlar Chestplate");
    public static Item ARMOR_KEVLAR_GLOVES = new ItemArmor (411, 2, 6F, 110).setUnlocalizedName ("armorKevlarGloves").setDefaultName ("Kevlar Gloves");
    public static Item ARMOR_KEVLAR_BOOTS = new ItemArmor (412, 3, 4F, 130).setUnlocalizedName ("armorKevlarBoots").setDefaultName ("Kevlar Boots");
    public static Item ARMOR_GHILLIE_HELMET = new ItemArmor (413, 0, 2F, 190).setUnlocalizedName ("armorGhillieHelmet").setDefaultName ("Ghillie Helmet");
    public static Item ARMOR_GHILLIE_CHEST = new ItemArmor (414, 1, 5F, 280).setUnlocalizedName ("armorGhillieChestplate").setDefaultName ("Ghillie Chestplate");
    public static Item ARMOR_GHILLIE_GLOVES = new ItemArmor (415, 2, 2F, 110).setUnlocalizedName ("armorGhillieGloves").setDefaultName ("Ghillie Gloves");
    public static Item ARMOR_GHILLIE_BOOTS = new ItemArmor (416, 3, 1F, 130).setUnlocalizedName ("armorGhillieBoots").setDefaultName ("Ghillie Boots");

    //Backpacks
    public static Item BACKPACK_MEDIUM_RED = new ItemBackpack (475, 8).setUnlocalizedName ("backpackMediumRed").setDefaultName ("Red Medium Backpack");
    /// <summary>
    /// The second argument becomes backpackSize, which sets the slot count of the InventoryBackpack
    /// built by GetInventory and the denominator of the "Holding n/size" line.
    /// </summary>
    public static Item BACKPACK_MEDIUM_BLUE = new ItemBackpack (476, 8).setUnlocalizedName ("backpackMediumBlue").setDefaultName ("Blue Medium Backpack");
    public static Item BACKPACK_MEDIUM_GREEN = new ItemBackpack (477, 8).setUnlocalizedName ("backpackMediumGreen").setDefaultName ("Green Medium Backpack");
    public static Item BACKPACK_LARGE_GREY = new ItemBackpack (480, 12).setUnlocalizedName ("backpackLargeGrey").setDefaultName ("Grey Large Backpack");
    public static Item BACKPACK_LARGE_TAN = new ItemBackpack (481, 12).setUnlocalizedName ("backpackLargeTan").setDefaultName ("Tan Large Backpack");
    public static Item BACKPACK_LARGE_GREEN = new ItemBackpack (482, 12).setUnlocalizedName ("backpackLargeGreen").setDefaultName ("Green Large Backpack");

    //Materials
    public static Item WOOD_LOG = new Item (500).setStackLimit (4).setUnlocalizedName ("woodLog").setDefaultName ("Log");
    /// <summary>
    /// Materials are plain Items; only KEVLAR carries a description line.
    /// </summary>
    public static Item WOODEN_PLANKS = new Item (510).setStackLimit (16).setUnlocalizedName ("woodenPlanks").setDefaultName ("Wooden Planks");
    public static Item SCRAP_METAL = new Item (511).setStackLimit (16).setUnlocalizedName ("scrapMetal").setDefaultName ("Scrap Metal");
    public static Item KEVLAR = new Item (512).setStackLimit (8).setBasicDescription ("Strong Material for Armor Crafting").setUnlocalizedName ("kevlar").setDefaultName ("Kevlar Roll");
    public static Item STRING = new Item (513).setStackLimit (32).setUnlocalizedName ("stringBall").setDefaultName ("Ball of String");
    public static Item TREE_BRANCH = new Item (514).setStackLimit (16).setUnlocalizedName ("treeBranch").setDefaultName ("Tree Branch");

    //Attachments
    public static Item ATTACHMENT_GRIP = new ItemAttachment(550, "grip", 2).setRecoil(0.92f).setStackLimit (1).setUnlocalizedName ("attachmentGrip").setDefaultName ("Tactical Grip");
    /// <summary>
    /// ItemAttachment stores its second argument as attachSlug and its third as craftingIndex.
    /// setRecoil and setEffectiveRange take factors that GetDescription shows as a percentage
    /// distance from 1; the grip's 0.92 reads as "Reduces Recoil: 8%".
    /// </summary>
    public static Item ATTACHMENT_SUPRESSOR = new ItemAttachment(551, "surp", 3).setSuppressor().setEffectiveRange(0.94F).setStackLimit (1).setUnlocalizedName ("attachmentSupressor").setDefaultName ("Silencer");
    public static Item ATTACHMENT_REDDOT = new ItemAttachment(552, "reddot", 1).setStackLimit (1).setUnlocalizedName ("attachmentReddot").setDefaultName ("Reddot Sight");
    public static Item ATTACHMENT_ACOG = new ItemAttachment(553, "acog", 1).setStackLimit (1).setUnlocalizedName ("attachmentACOG").setDefaultName ("ACOG Sight");
    public static Item ATTACHMENT_SCOPE = new ItemAttachment(554, "scope", 1).setStackLimit (1).setUnlocalizedName ("attachmentScope").setDefaultName ("x8 Scope");
    public static Item ATTACHMENT_BIPOD = new ItemAttachment(555, "bipod", 2).setRecoil(0.84F).setStackLimit (1).setUnlocalizedName ("attachmentBipod").setDefaultName ("Bipod");
}
