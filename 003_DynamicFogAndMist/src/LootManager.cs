/*
 * Builds a table from each loot category to a list of weighted entries, then draws random item
 * stacks from it. The table is filled once, in the constructor of the static instance created at
 * type initialization. Every AddItemMapping overload ends in the int-based one. Entries given no
 * weight get 10, and entries given no stack maximum get 1. GetRandomItemStackObjectFromLootType
 * turns a category's entries into one slot per unit of weight, picks a slot uniformly, rolls the
 * stack size, and passes a damage value to guns. GetLootSpawnChance is a separate fixed lookup
 * that the draw never reads.
 */
using System.Collections.Generic;
using UnityEngine;

public class LootManager
{
    /// <summary>
    /// Made once by the static initializer and returned by Instance. The constructor is public, so
    /// other code can still make further instances, and each of those builds its own full table.
    /// </summary>
    private static LootManager instance = new LootManager();

    /// <summary>
    /// A category becomes a key only on its first AddItemMapping, and its list keeps insertion
    /// order. Duplicate entries are not merged. An item listed twice in one category gets its
    /// weights added together in the draw.
    /// </summary>
    private Dictionary<LootType, List<LootEntry>> lootMappings
        = new Dictionary<LootType, List<LootEntry>>();

    /// <summary>
    /// Weights only matter relative to the other entries in the same category. A bare call means
    /// weight 10 and a stack of 1, and a third argument replaces the weight. A fourth argument is
    /// the largest stack a draw may roll. The same item can carry different weights in different
    /// categories, as CROWBAR does: 10 in most categories but 12 in MILITARY.
    /// </summary>
    public LootManager()
    {
        // RESIDENTAL

        this.AddItemMapping(LootType.RESIDENTAL, Item.CANNED_BEANS);
        // RESIDENTAL ends up with 43 entries and a total weight of 362. Each unweighted entry here
        // is drawn about 10 times in 362, under 3%.
        this.AddItemMapping(LootType.RESIDENTAL, Item.CANNED_PEACHES);
        this.AddItemMapping(LootType.RESIDENTAL, Item.CANNED_TUNA);
        this.AddItemMapping(LootType.RESIDENTAL, Item.SNACK_BAR);
        this.AddItemMapping(LootType.RESIDENTAL, Item.CANDY_BAR);
        // A weight of 8 gives this entry slightly fewer slots than an unweighted entry, which has
        // 10.
        this.AddItemMapping(LootType.RESIDENTAL, Item.CEREAL_EBITS, 8);
        this.AddItemMapping(LootType.RESIDENTAL, Item.CEREAL_F3FLAKES, 2);
        this.AddItemMapping(LootType.RESIDENTAL, Item.CEREAL_NUTTYOS, 8);
        this.AddItemMapping(LootType.RESIDENTAL, Item.RICE_BAG, 4);
        this.AddItemMapping(LootType.RESIDENTAL, Item.CHIPS_RANCH);
        this.AddItemMapping(LootType.RESIDENTAL, Item.CHIPS_SV);
        this.AddItemMapping(LootType.RESIDENTAL, Item.MRE, 2);
        this.AddItemMapping(LootType.RESIDENTAL, Item.DEADBULL, 6);
        this.AddItemMapping(LootType.RESIDENTAL, Item.WATER_BOTTLE, 8);
        this.AddItemMapping(LootType.RESIDENTAL, Item.SODA_COLA);
        this.AddItemMapping(LootType.RESIDENTAL, Item.SODA_PEPE);
        this.AddItemMapping(LootType.RESIDENTAL, Item.SODA_ICEDTEA);
        this.AddItemMapping(LootType.RESIDENTAL, Item.ORANGE_SODA, 8);
        this.AddItemMapping(LootType.RESIDENTAL, Item.WATER_CANTEEN_EMPTY, 2);
        this.AddItemMapping(LootType.RESIDENTAL, Item.FIREMANS_AXE, 8);
        this.AddItemMapping(LootType.RESIDENTAL, Item.MINERS_PICKAXE, 8);
        this.AddItemMapping(LootType.RESIDENTAL, Item.SLEDGE_HAMMER);
        this.AddItemMapping(LootType.RESIDENTAL, Item.BASEBALL_BAT, 14);
        this.AddItemMapping(LootType.RESIDENTAL, Item.CROWBAR);
        this.AddItemMapping(LootType.RESIDENTAL, Item.KATANA, 6);
        this.AddItemMapping(LootType.RESIDENTAL, Item.GOLF_CLUB, 14);
        this.AddItemMapping(LootType.RESIDENTAL, Item.CAR_WRENCH);
        // Weight 8 with a stack maximum of 15: when this entry is picked, the stack size is rolled
        // from 1 to 15 inclusive.
        this.AddItemMapping(LootType.RESIDENTAL, Item.AMMO_9MM, 8, 15);
        this.AddItemMapping(LootType.RESIDENTAL, Item.AMMO_45ACP, 8, 15);
        this.AddItemMapping(LootType.RESIDENTAL, Item.CAN_OPENER, 8);
        this.AddItemMapping(LootType.RESIDENTAL, Item.WOODEN_BOWL, 2);
        // EMPTY_CAN's 30 of the 362 RESIDENTAL slots make it about one draw in twelve, the most
        // likely item in this category.
        this.AddItemMapping(LootType.RESIDENTAL, Item.EMPTY_CAN, 30);
        // At weight 2, KEVLAR comes up in roughly one RESIDENTAL draw in 181.
        this.AddItemMapping(LootType.RESIDENTAL, Item.KEVLAR, 2);
        this.AddItemMapping(LootType.RESIDENTAL, Item.STRING, 8);
        this.AddItemMapping(LootType.RESIDENTAL, Item.BACKPACK_MEDIUM_BLUE, 8);
        this.AddItemMapping(LootType.RESIDENTAL, Item.BACKPACK_MEDIUM_RED, 8);
        this.AddItemMapping(LootType.RESIDENTAL, Item.BACKPACK_MEDIUM_GREEN, 8);
        this.AddItemMapping(LootType.RESIDENTAL, Item.SYRINGE_MORPHINE, 4);
        this.AddItemMapping(LootType.RESIDENTAL, Item.BANDAGE);
        this.AddItemMapping(LootType.RESIDENTAL, Item.RAG);
        this.AddItemMapping(LootType.RESIDENTAL, Item.RAG_BLOODY, 8);
        this.AddItemMapping(LootType.RESIDENTAL, Item.PAINKILLERS, 8);
        this.AddItemMapping(LootType.RESIDENTAL, Item.FIRSTAID, 4);

        // RARE RESIDENTAL

        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.CANNED_BEANS, 6);
        // RESIDENTAL_RARE has its own list and weights. Nothing carries over from RESIDENTAL, even
        // for items listed in both.
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.CANNED_PEACHES, 6);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.CANNED_TUNA, 6);
        // The opened-can variants are separate items with their own entries, at the default weight
        // of 10.
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.CANNED_BEANS_OPEN);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.CANNED_PEACHES_OPEN);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.CANNED_TUNA_OPEN);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.SNACK_BAR);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.CEREAL_EBITS);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.RICE_BAG, 8);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.CHIPS_RANCH);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.MRE, 4);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.DEADBULL);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.WATER_BOTTLE, 14);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.SODA_COLA);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.SODA_PEPE);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.WATER_CANTEEN_EMPTY, 8);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.WATER_CANTEEN, 6);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.FIREMANS_AXE);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.MINERS_PICKAXE);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.SLEDGE_HAMMER);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.BASEBALL_BAT_NAILS, 8);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.CROWBAR);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.KATANA, 6);
        // RESIDENTAL has no gun entries, so G17, M1911 and UZI in this category are the first
        // entries the draw's gun branch can act on.
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.G17, 8);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.M1911, 6);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.UZI, 2);
        // A higher stack maximum than the same ammo has in RESIDENTAL: a roll here gives 1 to 30.
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.AMMO_9MM, 10, 30);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.AMMO_45ACP, 10, 30);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.AMMO_556MM, 6, 15);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.ATTACHMENT_GRIP, 8);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.ATTACHMENT_REDDOT, 6);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.CAN_OPENER, 12);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.EMPTY_CAN);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.KEVLAR, 6);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.RANGE_FINDER, 2);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.BACKPACK_MEDIUM_BLUE);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.BACKPACK_MEDIUM_RED);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.BACKPACK_MEDIUM_GREEN);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.BACKPACK_LARGE_GREY, 6);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.SYRINGE_MORPHINE, 4);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.BANDAGE);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.RAG);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.RAG_BLOODY, 4);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.FIRSTAID, 8);
        this.AddItemMapping(LootType.RESIDENTAL_RARE, Item.PAINKILLERS);

        // INDUSTRIAL
        this.AddItemMapping(LootType.INDUSTRIAL, Item.CANNED_BEANS, 8);
        // INDUSTRIAL has 33 entries with a total weight of 414.
        this.AddItemMapping(LootType.INDUSTRIAL, Item.CANNED_PEACHES, 8);
        this.AddItemMapping(LootType.INDUSTRIAL, Item.SNACK_BAR);
        this.AddItemMapping(LootType.INDUSTRIAL, Item.CANDY_BAR);
        this.AddItemMapping(LootType.INDUSTRIAL, Item.RICE_BAG, 8);
        this.AddItemMapping(LootType.INDUSTRIAL, Item.SODA_COLA);
        this.AddItemMapping(LootType.INDUSTRIAL, Item.SODA_PEPE);
        this.AddItemMapping(LootType.INDUSTRIAL, Item.SODA_ICEDTEA);
        this.AddItemMapping(LootType.INDUSTRIAL, Item.WATER_CANTEEN_EMPTY, 2);
        this.AddItemMapping(LootType.INDUSTRIAL, Item.DEADBULL);
        this.AddItemMapping(LootType.INDUSTRIAL, Item.FIREMANS_AXE);
        this.AddItemMapping(LootType.INDUSTRIAL, Item.MINERS_PICKAXE);
        this.AddItemMapping(LootType.INDUSTRIAL, Item.SLEDGE_HAMMER);
        this.AddItemMapping(LootType.INDUSTRIAL, Item.CROWBAR);
        this.AddItemMapping(LootType.INDUSTRIAL, Item.CAR_WRENCH);
        this.AddItemMapping(LootType.INDUSTRIAL, Item.G17, 8);
        this.AddItemMapping(LootType.INDUSTRIAL, Item.M1911, 8);
        this.AddItemMapping(LootType.INDUSTRIAL, Item.UZI, 4);
        this.AddItemMapping(LootType.INDUSTRIAL, Item.AMMO_9MM, 16, 30);
        this.AddItemMapping(LootType.INDUSTRIAL, Item.AMMO_45ACP, 14, 30);
        this.AddItemMapping(LootType.INDUSTRIAL, Item.AMMO_762MM, 8, 20);
        this.AddItemMapping(LootType.INDUSTRIAL, Item.AMMO_556MM, 8, 20);
        this.AddItemMapping(LootType.INDUSTRIAL, Item.ATTACHMENT_GRIP);
        this.AddItemMapping(LootType.INDUSTRIAL, Item.ATTACHMENT_BIPOD, 8);
        this.AddItemMapping(LootType.INDUSTRIAL, Item.ATTACHMENT_REDDOT);
        this.AddItemMapping(LootType.INDUSTRIAL, Item.ATTACHMENT_ACOG, 6);
        // SCRAP_METAL takes 85 of INDUSTRIAL's 414 slots, about one draw in five, far above every
        // other entry in this category.
        this.AddItemMapping(LootType.INDUSTRIAL, Item.SCRAP_METAL, 85);
        this.AddItemMapping(LootType.INDUSTRIAL, Item.CAN_OPENER, 14);
        this.AddItemMapping(LootType.INDUSTRIAL, Item.KEVLAR, 20);
        this.AddItemMapping(LootType.INDUSTRIAL, Item.EMPTY_CAN, 35);
        this.AddItemMapping(LootType.INDUSTRIAL, Item.RANGE_FINDER, 8);
        this.AddItemMapping(LootType.INDUSTRIAL, Item.BANDAGE);
        this.AddItemMapping(LootType.INDUSTRIAL, Item.PAINKILLERS, 6);

        // POLICE
        this.AddItemMapping(LootType.POLICE, Item.CANNED_BEANS);
        // POLICE is the only category shown with both rifle ammo and the REMINGTON700 and
        // AMMO_300WM entries, apart from MILITARY.
        this.AddItemMapping(LootType.POLICE, Item.CANNED_TUNA);
        this.AddItemMapping(LootType.POLICE, Item.CANNED_BEANS_OPEN, 4);
        this.AddItemMapping(LootType.POLICE, Item.CANNED_TUNA_OPEN, 4);
        this.AddItemMapping(LootType.POLICE, Item.SNACK_BAR);
        this.AddItemMapping(LootType.POLICE, Item.CEREAL_NUTTYOS, 8);
        this.AddItemMapping(LootType.POLICE, Item.MRE, 2);
        this.AddItemMapping(LootType.POLICE, Item.WATER_BOTTLE, 16);
        this.AddItemMapping(LootType.POLICE, Item.WATER_CANTEEN_EMPTY);
        this.AddItemMapping(LootType.POLICE, Item.WATER_CANTEEN, 6);
        this.AddItemMapping(LootType.POLICE, Item.FIREMANS_AXE, 14);
        this.AddItemMapping(LootType.POLICE, Item.SLEDGE_HAMMER);
        this.AddItemMapping(LootType.POLICE, Item.CROWBAR);
        this.AddItemMapping(LootType.POLICE, Item.CAR_WRENCH, 4);
        this.AddItemMapping(LootType.POLICE, Item.M4A1, 6);
        this.AddItemMapping(LootType.POLICE, Item.AK47, 5);
        this.AddItemMapping(LootType.POLICE, Item.G17, 10);
        this.AddItemMapping(LootType.POLICE, Item.M1911, 10);
        this.AddItemMapping(LootType.POLICE, Item.REMINGTON700, 4);
        this.AddItemMapping(LootType.POLICE, Item.UZI, 8);
        this.AddItemMapping(LootType.POLICE, Item.AMMO_762MM, 7, 20);
        this.AddItemMapping(LootType.POLICE, Item.AMMO_9MM, 14, 30);
        this.AddItemMapping(LootType.POLICE, Item.AMMO_45ACP, 14, 30);
        this.AddItemMapping(LootType.POLICE, Item.AMMO_556MM, 8, 40);
        // Weight 3 and stack maximum 20: this ammo is rarely picked here, but a pick can roll up
        // to 20.
        this.AddItemMapping(LootType.POLICE, Item.AMMO_300WM, 3, 20);
        this.AddItemMapping(LootType.POLICE, Item.ATTACHMENT_SCOPE, 6);
        this.AddItemMapping(LootType.POLICE, Item.ATTACHMENT_ACOG);
        this.AddItemMapping(LootType.POLICE, Item.ATTACHMENT_REDDOT);
        this.AddItemMapping(LootType.POLICE, Item.ATTACHMENT_GRIP, 12);
        this.AddItemMapping(LootType.POLICE, Item.ATTACHMENT_BIPOD);
        this.AddItemMapping(LootType.POLICE, Item.CAN_OPENER, 2);
        this.AddItemMapping(LootType.POLICE, Item.EMPTY_CAN, 4);
        this.AddItemMapping(LootType.POLICE, Item.KEVLAR, 18);
        this.AddItemMapping(LootType.POLICE, Item.RANGE_FINDER);
        this.AddItemMapping(LootType.POLICE, Item.ARMOR_KEVLAR_CHEST, 6);
        this.AddItemMapping(LootType.POLICE, Item.BACKPACK_MEDIUM_BLUE);
        this.AddItemMapping(LootType.POLICE, Item.BACKPACK_LARGE_GREY);
        this.AddItemMapping(LootType.POLICE, Item.SYRINGE_MORPHINE, 4);
        this.AddItemMapping(LootType.POLICE, Item.BANDAGE);
        this.AddItemMapping(LootType.POLICE, Item.RAG, 8);
        this.AddItemMapping(LootType.POLICE, Item.RAG_BLOODY, 4);
        this.AddItemMapping(LootType.POLICE, Item.PAINKILLERS);
        this.AddItemMapping(LootType.POLICE, Item.FIRSTAID, 6);

        // MILITARY
        this.AddItemMapping(LootType.MILITARY, Item.CANNED_BEANS);
        // MILITARY is the only category with L96A1, ATTACHMENT_SUPRESSOR and the helmet, glove and
        // boot armor entries.
        this.AddItemMapping(LootType.MILITARY, Item.CANNED_BEANS_OPEN, 14);
        this.AddItemMapping(LootType.MILITARY, Item.SNACK_BAR);
        this.AddItemMapping(LootType.MILITARY, Item.MRE);
        this.AddItemMapping(LootType.MILITARY, Item.WATER_BOTTLE, 14);
        this.AddItemMapping(LootType.MILITARY, Item.WATER_CANTEEN_EMPTY, 4);
        this.AddItemMapping(LootType.MILITARY, Item.WATER_CANTEEN);
        this.AddItemMapping(LootType.MILITARY, Item.DEADBULL, 6);
        this.AddItemMapping(LootType.MILITARY, Item.KATANA, 8);
        this.AddItemMapping(LootType.MILITARY, Item.SLEDGE_HAMMER);
        this.AddItemMapping(LootType.MILITARY, Item.FIREMANS_AXE);
        this.AddItemMapping(LootType.MILITARY, Item.CROWBAR, 12);
        this.AddItemMapping(LootType.MILITARY, Item.M4A1, 8);
        this.AddItemMapping(LootType.MILITARY, Item.AK47, 8);
        this.AddItemMapping(LootType.MILITARY, Item.G17, 12);
        this.AddItemMapping(LootType.MILITARY, Item.M1911, 12);
        this.AddItemMapping(LootType.MILITARY, Item.L96A1, 4);
        this.AddItemMapping(LootType.MILITARY, Item.REMINGTON700, 6);
        this.AddItemMapping(LootType.MILITARY, Item.UZI, 10);
        this.AddItemMapping(LootType.MILITARY, Item.AMMO_556MM, 12, 40);
        this.AddItemMapping(LootType.MILITARY, Item.AMMO_762MM, 12, 40);
        this.AddItemMapping(LootType.MILITARY, Item.AMMO_9MM, 16, 25);
        this.AddItemMapping(LootType.MILITARY, Item.AMMO_45ACP, 16, 25);
        // A low stack maximum of 10 at weight 8: this ammo is picked more often than in POLICE,
        // where its weight is 3, but in smaller stacks.
        this.AddItemMapping(LootType.MILITARY, Item.AMMO_300WM, 8, 10);
        this.AddItemMapping(LootType.MILITARY, Item.ATTACHMENT_ACOG);
        this.AddItemMapping(LootType.MILITARY, Item.ATTACHMENT_REDDOT, 12);
        this.AddItemMapping(LootType.MILITARY, Item.ATTACHMENT_SCOPE, 8);
        this.AddItemMapping(LootType.MILITARY, Item.ATTACHMENT_GRIP, 14);
        this.AddItemMapping(LootType.MILITARY, Item.ATTACHMENT_BIPOD, 12);
        this.AddItemMapping(LootType.MILITARY, Item.ATTACHMENT_SUPRESSOR);
        this.AddItemMapping(LootType.MILITARY, Item.CAN_OPENER);
        this.AddItemMapping(LootType.MILITARY, Item.EMPTY_CAN, 4);
        // KEVLAR's weight of 34 is the highest it has in any category.
        this.AddItemMapping(LootType.MILITARY, Item.KEVLAR, 34);
        this.AddItemMapping(LootType.MILITARY, Item.RANGE_FINDER);
        this.AddItemMapping(LootType.MILITARY, Item.ARMOR_KEVLAR_HELMET, 3);
        this.AddItemMapping(LootType.MILITARY, Item.ARMOR_KEVLAR_CHEST, 2);
        this.AddItemMapping(LootType.MILITARY, Item.ARMOR_KEVLAR_GLOVES, 3);
        this.AddItemMapping(LootType.MILITARY, Item.ARMOR_KEVLAR_BOOTS, 3);
        this.AddItemMapping(LootType.MILITARY, Item.BACKPACK_LARGE_GREY);
        this.AddItemMapping(LootType.MILITARY, Item.BACKPACK_LARGE_TAN);
        this.AddItemMapping(LootType.MILITARY, Item.BACKPACK_LARGE_GREEN);
        this.AddItemMapping(LootType.MILITARY, Item.BANDAGE);
        this.AddItemMapping(LootType.MILITARY, Item.RAG, 4);
        this.AddItemMapping(LootType.MILITARY, Item.RAG_BLOODY);
        this.AddItemMapping(LootType.MILITARY, Item.PAINKILLERS);

        // MEDICAL
        this.AddItemMapping(LootType.MEDICAL, Item.CANNED_TUNA);
        // MEDICAL is the only category holding SYRINGE_ADRENALINE, SYRINGE_CURE and MEDPACK, and
        // it has no gun entries.
        this.AddItemMapping(LootType.MEDICAL, Item.CANNED_PEACHES_OPEN);
        this.AddItemMapping(LootType.MEDICAL, Item.SNACK_BAR);
        this.AddItemMapping(LootType.MEDICAL, Item.RICE_BAG);
        this.AddItemMapping(LootType.MEDICAL, Item.MRE);
        this.AddItemMapping(LootType.MEDICAL, Item.WATER_BOTTLE);
        this.AddItemMapping(LootType.MEDICAL, Item.WATER_CANTEEN_EMPTY, 2);
        this.AddItemMapping(LootType.MEDICAL, Item.WATER_CANTEEN, 6);
        this.AddItemMapping(LootType.MEDICAL, Item.BASEBALL_BAT, 6);
        this.AddItemMapping(LootType.MEDICAL, Item.GOLF_CLUB, 6);
        this.AddItemMapping(LootType.MEDICAL, Item.EMPTY_CAN, 6);
        this.AddItemMapping(LootType.MEDICAL, Item.STRING, 30);
        this.AddItemMapping(LootType.MEDICAL, Item.BACKPACK_MEDIUM_RED, 8);
        this.AddItemMapping(LootType.MEDICAL, Item.SYRINGE_ADRENALINE);
        // Weight 16 makes SYRINGE_CURE more likely than any unweighted MEDICAL entry, which has
        // 10.
        this.AddItemMapping(LootType.MEDICAL, Item.SYRINGE_CURE, 16);
        this.AddItemMapping(LootType.MEDICAL, Item.SYRINGE_MORPHINE);
        this.AddItemMapping(LootType.MEDICAL, Item.MEDPACK, 8);
        this.AddItemMapping(LootType.MEDICAL, Item.BANDAGE);
        this.AddItemMapping(LootType.MEDICAL, Item.RAG, 12);
        this.AddItemMapping(LootType.MEDICAL, Item.RAG_BLOODY, 8);
        this.AddItemMapping(LootType.MEDICAL, Item.PAINKILLERS);
        this.AddItemMapping(LootType.MEDICAL, Item.FIRSTAID);
    }

    /// <summary>
    /// Hands out the object built by the static initializer. It never creates a new one.
    /// </summary>
    public static LootManager Instance()
    {
        return instance;
    }

    /// <summary>
    /// Fixed values per category, from 25 for MILITARY up to 65 for RESIDENTAL. A category not
    /// named in the switch gets 0. These values are independent of the entry weights and are not
    /// used by the draw below.
    /// </summary>
    public int GetLootSpawnChance(LootType par1)
    {
        switch (par1)
        {
            case LootType.RESIDENTAL:
                return 65;
            case LootType.RESIDENTAL_RARE:
                return 45;
            case LootType.MEDICAL:
                return 40;
            case LootType.POLICE:
                return 35;
            case LootType.MILITARY:
                return 25;
            case LootType.INDUSTRIAL:
                return 50;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Returns null for an unregistered or empty category. Returns null too when no entry has a
    /// positive weight. Otherwise builds the slot lists on every call, so their size equals the
    /// category's total weight, for example 414 for INDUSTRIAL.
    /// </summary>
    public ItemStack GetRandomItemStackObjectFromLootType(LootType par1)
    {
        // Null for a category that never had an entry added. The list is the live one held by the
        // table.
        List<LootEntry> entries = this.GetLootTypeItems(par1);
        // Parallel lists: position i in both comes from the same entry, so one random index reads
        // a matching id and stack maximum.
        List<int> itemIds = new List<int>();
        List<int> stackAmounts = new List<int>();

        if (entries == null || entries.Count == 0)
        {
            return null;
        }

        //Register random items
        foreach (LootEntry entry in entries)
        {
            // An entry with weight 0 or below adds no slots and can never be drawn.
            for (int i = 0; i < entry.weight; ++i)
            {
                itemIds.Add(entry.itemID);
                stackAmounts.Add(entry.stackAmount);
            }
        }

        // The null test is already settled by the guard above. The count test matters when every
        // weight is 0 or below, which leaves no slots and leads to the null return at the end.
        if (entries != null && itemIds.Count > 0)
        {
            // Unity's integer Random.Range excludes its upper bound, so the index runs from 0 to
            // Count - 1.
            int index = Random.Range(0, itemIds.Count);
            int itemId = itemIds[index];
            int amount = stackAmounts[index];

            // A stack maximum of 1 or less is used as is, so those entries always give exactly
            // that amount.
            if (amount > 1)
            {
                // The upper bound is exclusive, so one is added: a maximum of 15 gives 1 to 15.
                amount = Random.Range(1, amount + 1);
            }

            // The stack's item is looked up from the id when GetItem is called. The gun test below
            // depends on that item's runtime type.
            ItemStack stack = new ItemStack(itemId, amount);

            if (stack.GetItem() is ItemGun)
            {
                ItemGun gun = (ItemGun)stack.GetItem();

                // Random.Range(0, 5) yields 0 to 4. Four draws in five pass the gun's full ammoMax
                // to DamageItem.
                if (Random.Range(0, 5) != 0)
                {
                    stack.DamageItem(gun.ammoMax);
                }
                else
                {
                    // On the remaining one draw in five, the value passed ranges from 0 to ammoMax
                    // - 1, so it never reaches ammoMax.
                    stack.DamageItem(Random.Range(0, gun.ammoMax));
                }
            }
            return stack;
        }
        // Reached only when the category exists but has no slots, because every weight is 0 or
        // below.
        return null;
    }

    /// <summary>
    /// Returns the table's own list rather than a copy, so a caller adding to or removing from it
    /// changes later draws. Returns null, not an empty list, for unknown categories.
    /// </summary>
    public List<LootEntry> GetLootTypeItems(LootType par1)
    {
        if (this.lootMappings.ContainsKey(par1))
        {
            return this.lootMappings[par1];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Default weight 10 and stack maximum 1. Passing a null Item throws when itemID is read.
    /// </summary>
    public void AddItemMapping(LootType par1, Item par2)
    {
        this.AddItemMapping(par1, par2.itemID, 10, 1);
    }

    /// <summary>
    /// Uses the given weight with a stack maximum of 1.
    /// </summary>
    public void AddItemMapping(LootType par1, Item par2, int par3)
    {
        this.AddItemMapping(par1, par2.itemID, par3, 1);
    }

    /// <summary>
    /// Converts the Item to its id and passes weight and stack maximum through unchanged.
    /// </summary>
    public void AddItemMapping(LootType par1, Item par2, int par3, int par4)
    {
        this.AddItemMapping(par1, par2.itemID, par3, par4);
    }

    /// <summary>
    /// All overloads end here. No value is checked, so a weight of 0 or below is stored and later
    /// just gives no slots.
    /// </summary>
    public void AddItemMapping(LootType par1, int par2, int par3, int par4)
    {

        // Dictionary.Add throws on an existing key, so the list is created only for a category's
        // first entry.
        if (!this.lootMappings.ContainsKey(par1))
        {
            lootMappings.Add(par1, new List<LootEntry>());
        }

        // Appends even if the same item is already in this category's list.
        this.lootMappings[par1].Add(new LootEntry(par2, par3, par4));
    }
}
