/*
 * Item-type rules for the game: a set of static helpers that sort ItemType values by integer range
 * and by hand-written lists, match concrete items against filter types, price items and set
 * consumption times, move stock between inventories, and turn item types into strings and back.
 * TryTransferList resolves each filter entry to a concrete item the source holds and hands it to
 * TryTransfer, which checks, removes from the source and then credits one destination. A package
 * is the negated value of a packable type, so PackedItem, UnpackedItem and IsPackage all rely on
 * the sign. ItemCount stores its type in XML through Serialized and Deserialized, which write a
 * package as "*" plus the positive type's name.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Pairs an item type with an amount. RandomItemFromList reads the amount as a weight rather than a
/// stock count.
/// </summary>
[System.Serializable]
public struct ItemCount {
    /// <summary>
    /// The enum field is left out of XML so that serializedItemType is the only stored form of the
    /// type, and package types round-trip as "*Name".
    /// </summary>
    [XmlIgnore]
    public ItemType itemType;
    public int count;

    public ItemCount(ItemType type, int amount) {
        itemType = type;
        count = amount;
    }

    /// <summary>
    /// Getting the value calls Item.Serialized. Setting it calls Item.Deserialized, which gives
    /// None for an empty or unknown string instead of throwing.
    /// </summary>
    [XmlElement("itemType")]
    public string serializedItemType {
        get { return Item.Serialized(itemType); }
        set { itemType = Item.Deserialized(value); }
    }

    /// <summary>
    /// A named type prints as its enum name, so Wood with count 5 gives "Wood 5".
    /// </summary>
    public override string ToString() {
        return itemType + " " + count;
    }
}


/// <summary>
/// Apart from the itemType field, every member is static, so the helpers need no instance.
/// </summary>
public class Item {

    public ItemType itemType;

    /// <summary>
    /// Moves at most one item type per call. Entries are tried in list order, and a filter entry is
    /// first swapped for a concrete item the source holds and the destination can take. The amount
    /// moved is all of it that fits. The call returns Success on the first type moved; if no entry
    /// moves anything, for whatever reason, it returns InsufficientSourceItem.
    /// </summary>
    public static ItemTransferResult TryTransferList(List<ItemType> validSourceItems, BehaviorTarget fromTarget, BehaviorTarget toTarget, int startIndex) {

        // An empty list or a null target returns None before either inventory is read.
        if (validSourceItems.Count == 0 || null == fromTarget || null == toTarget) {
            return ItemTransferResult.None;
        }

        Inventory fromInv = fromTarget.inventory;
        Inventory toInv = toTarget.inventory;

        // A null or empty accepted list puts no limit on the destination; the check below only
        // runs when the list has entries.
        List<ItemType> targetItemList = toTarget.ItemsAccepted();

        int useIndex = startIndex;
        if (useIndex >= validSourceItems.Count) {
            useIndex = 0;
        }
        ItemTransferResult result = ItemTransferResult.None;

        int transfercount = 0;

        int tooSmall = 0;

        int tooLarge = 0;



        for (int i = 0; i < validSourceItems.Count; i++) {
            ItemType testType = validSourceItems[i];


            // A filter takes the first matching entry in the source's ItemCountList order that the
            // destination has room for. With [FilterFuel] and a source holding Coal and then Wood,
            // Coal is chosen if it fits.
            if (IsFilter(testType)) {
                foreach (ItemCount ic in fromInv.itemList.ItemCountList()) {

                    if (MatchesFilter(ic.itemType, testType) && toInv.HasSpaceForItem(ic.itemType)) {
                        testType = ic.itemType;
                        break;
                    }
                }
            }
            // Still a filter means nothing in the source matched and fitted, so the entry is
            // skipped; a filter type is never moved as an item itself.
            if (IsFilter(testType)) {
                continue;
            }
            if (targetItemList != null && targetItemList.Count > 0) {
                if (!MatchesFilterList(testType, targetItemList)) {
                    continue;
                }
            }
            // The smaller of stock and free room. With 7 Coal in the source and room for 4,
            // availableCount is 4; zero on either side skips the entry.
            int availableCount = Mathf.Min(fromInv.Count(testType), toInv.RemainingItemCapacity(testType));
            if (availableCount == 0) {
                continue;
            }
            // Passing availableCount as both min and max pins TryTransfer's clamp, so it moves
            // exactly 4 in the example above or nothing at all.
            ItemTransferResult transferResult = TryTransfer(testType, availableCount, availableCount, fromInv, toInv);
            if (transferResult == ItemTransferResult.Success) {
                transfercount++;
                tooSmall = 0;
                // Both sides are told of the change only after a successful move. The early return
                // is what limits each call to a single item type.
                fromTarget.OnInventoryChanged();
                toTarget.OnInventoryChanged();
                return ItemTransferResult.Success;
            }
            else {
                // A failed move is logged, and the loop goes on to the next entry instead of
                // stopping.
                Debug.LogError("Failed " + testType);
            }
        }
        
        return ItemTransferResult.InsufficientSourceItem;
    }

    /// <summary>
    /// Returns false for the listed seed, filter, Poultice and DepletedMana types and true for
    /// every other value, None included.
    /// </summary>
    public static bool IsActive(ItemType itemType) {
        switch (itemType) {
            case ItemType.GrainSeeds:
            case ItemType.GrainSeedsFertilized:
            case ItemType.GrainSeedsEnchanted:
            case ItemType.TreeSeeds:
            case ItemType.ManaSeeds:
            case ItemType.EnchantedIronPlate:
            case ItemType.FilterWorkerFood:
            case ItemType.FilterPlantable:
            case ItemType.FilterFarmSeeds:
            case ItemType.FilterTreeSeeds:
            case ItemType.FilterManaSeeds:
            case ItemType.Poultice:
            case ItemType.DepletedMana:
            return false;
        }
        return true;
    }


    /// <summary>
    /// Checks run in this order: a None type, destination compatibility, source stock at least
    /// minCount, then room for the clamped amount. The clamp moves as much as possible within
    /// [minCount, available]: min 2, max 10 and 6 in stock gives 6. This method does not call
    /// OnInventoryChanged; TryTransferList does that after a Success.
    /// </summary>
    public static ItemTransferResult TryTransfer(ItemType type, int minCount, int maxCount, Inventory fromInv, Inventory toInv) {
        if (type == ItemType.None) {
            return ItemTransferResult.NoItemSpecified;
        }

        if (!toInv.IsCompatibleType(type)) {
            return ItemTransferResult.IncompatibleType;
        }

        int availbleItemCount = fromInv.Count(type);
        if (availbleItemCount < minCount) {
            return ItemTransferResult.InsufficientSourceItem;
        }

        // Mathf.Clamp puts maxCount into the range minCount..available. It cannot fall below
        // minCount, and the stock check above keeps that floor within reach.
        int desiredCount = Mathf.Clamp(maxCount, minCount, availbleItemCount);

        // The room check comes before any removal, so every failing return leaves both inventories
        // as they were.
        if (!toInv.HasSpaceForItem(type, desiredCount)) {
            return ItemTransferResult.NotEnoughSpace;
        }
        // The source is debited before the destination is credited. Exactly one of the four
        // branches below then receives the amount.
        fromInv.RemoveItem(type, desiredCount);

        // A consuming destination turns the drop into gold worth the sell value of every item
        // moved; 3 Bread gives 45 gold.
        if (GameManager.convertBaseDropoffToGold && toInv.consumesItems) {
            GameManager.Instance.ModifyPlayerResource(ItemType.Gold, SellValueForItem(type) * desiredCount);
        }
        else if (type == ItemType.Gold && toInv == GameManager.PlayerInventory) {
            GameManager.Instance.ModifyPlayerResource(ItemType.Gold, desiredCount);
        }
        else if (GameManager.usePlayerInventory && toInv.depositsToPlayer) {
            GameManager.Instance.ModifyPlayerResource(type, desiredCount);
        }
        else {
            toInv.AddItem(type, desiredCount);
        }
        return ItemTransferResult.Success;
    }

    /// <summary>
    /// Only Plank has a recipe, 5 Wood. Every other type returns null, not an empty list.
    /// </summary>
    public static ItemList CraftRequirements(ItemType type) {
        switch (type) {
            case ItemType.Plank:
                ItemList list = new ItemList();
                list.AddItem(ItemType.Wood, 5);
                return list;
        }
        return null;
    }

    /// <summary>
    /// Worker, Wagon, RailCart and Harvester are the only types reported as buildable.
    /// </summary>
    public static bool IsBuildableByPlayer(ItemType testType) {
        switch (testType) {
            case ItemType.Worker:
            case ItemType.Wagon:
            case ItemType.RailCart:
            case ItemType.Harvester:
                return true;
        }
        return false;
    }
    /// <summary>
    /// IsConveyor and IsItemAgent both feed IsPackable, which rejects any type for which either is
    /// true.
    /// </summary>
    public static bool IsConveyor(ItemType testType) {
        switch (testType) {
            case ItemType.RailCart:
            case ItemType.PhysicalItemMover:
            case ItemType.ManaPipeItem:
                return true;
        }
        return false;
    }
    /// <summary>
    /// The explicit false for RailCart and ManaPipeItem gives the same result as the fallthrough.
    /// RailCart is therefore buildable and a conveyor but not an agent.
    /// </summary>
    public static bool IsItemAgent(ItemType testType) {
        switch (testType) {
            case ItemType.Worker:
            case ItemType.Wagon:
            case ItemType.Harvester:
                return true;
            case ItemType.RailCart:
            case ItemType.ManaPipeItem:
                return false;
        }
        return false;
    }

    /// <summary>
    /// Two tables, picked by GameManager.useUnhappiness. Most entries are shorter or equal with it
    /// on (Bread 8 against 12), while Remedy, HealthPotion, Elixer, Cloth, Outfit, EnchantedBook
    /// and Omnistone take longer.
    /// </summary>
    public static float ConsumptionTimeForItem(ItemType type) {
        if (GameManager.useUnhappiness) {
            switch (type) {
                case ItemType.Grain:
                    return 4;
                case ItemType.Flour:
                    return 6;
                case ItemType.Bread:
                    return 8;
                case ItemType.Stone:
                    return 4;
                case ItemType.Plank:
                    return 6;
                case ItemType.IronPlate:
                    return 14;
                case ItemType.Herb:
                    return 6;
                case ItemType.Poultice:
                    return 10;
                case ItemType.Remedy:
                    return 14;
                case ItemType.HealthPotion:
                    return 16;
                case ItemType.Elixer:
                    return 30;
                case ItemType.Ward:
                    return 30;
                case ItemType.StoneSlab:
                    return 10;
                case ItemType.Cloth:
                    return 12;
                case ItemType.Outfit:
                    return 20;
                case ItemType.EnchantedBook:
                    return 30;
                case ItemType.Omnistone:
                    return 60;
            }
        }
        else {
            switch (type) {
                case ItemType.Grain:
                    return 6;
                case ItemType.Flour:
                    return 10;
                case ItemType.Bread:
                    return 12;
                case ItemType.Stone:
                    return 6;
                case ItemType.Plank:
                    return 8;
                case ItemType.IronPlate:
                    return 14;
                case ItemType.Herb:
                    return 8;
                case ItemType.Poultice:
                    return 10;
                case ItemType.Remedy:
                    return 12;
                case ItemType.HealthPotion:
                    return 14;
                case ItemType.Elixer:
                    return 20;
                case ItemType.Ward:
                    return 30;
                case ItemType.StoneSlab:
                    return 10;
                case ItemType.Cloth:
                    return 10;
                case ItemType.Outfit:
                    return 16;
                case ItemType.EnchantedBook:
                    return 20;
                case ItemType.Omnistone:
                    return 40;
            }
        }
        // Unlisted types fall back to the shortest time in the matching table: 4 with unhappiness
        // on, 6 with it off.
        return GameManager.useUnhappiness ? 4 : 6;
    }

    /// <summary>
    /// Unlisted types are worth 0. That keeps them out of FilterSellable and makes them worth no
    /// gold when dropped at a consuming destination under convertBaseDropoffToGold; for example,
    /// Elixer is worth 35.
    /// </summary>
    public static int SellValueForItem(ItemType type) {
        switch (type) {
            case ItemType.Grain:
                return 1;
            case ItemType.Flour:
                return 5;
            case ItemType.Bread:
                return 15;
            case ItemType.Stone:
                return 1;
            case ItemType.Plank:
                return 3;
            case ItemType.IronPlate:
                return 12;
            case ItemType.Herb:
                return 2;
            case ItemType.Poultice:
                return 8;
            case ItemType.Remedy:
                return 6;
            case ItemType.HealthPotion:
                return 14;
            case ItemType.Elixer:
                return 35;
            case ItemType.Ward:
                return 30;
            case ItemType.StoneSlab:
                return 8;
            case ItemType.Cloth:
                return 10;
            case ItemType.Outfit:
                return 35;
            case ItemType.EnchantedBook:
                return 45;
            case ItemType.Omnistone:
                return 100;
        }
        return 0;
    }
    /// <summary>
    /// The checks run in a fixed order. A filter of None or FilterAnything matches everything, a
    /// None item matches any filter, identical types match, and after that only the named filter
    /// groups below can match. Any other pair is false, so a concrete filter such as Wood matches
    /// only Wood or None.
    /// </summary>
    public static bool MatchesFilter(ItemType type, ItemType filter) {
        if (filter == ItemType.None || filter == ItemType.FilterAnything) {
            return true;
        }

        // A None item passes every filter, even narrow ones such as FilterFuel, because this test
        // comes before the per-filter lists.
        if (type == ItemType.None) {
            return true;
        }

        // The equality test lets a filter match itself. This is how FilterFarmSeeds passes
        // FilterPlantable and how FilterFuel passes FilterFuel.
        if (filter == type) {
            return true;
        }

        if (filter == ItemType.FilterWorkerFood) {
            switch (type) {
                case ItemType.Grain:
                case ItemType.Flour:
                case ItemType.Bread:
                    return true;
            }
            return false;
        }
        else if (filter == ItemType.FilterSellable) {
            // Sellability follows SellValueForItem directly, so giving a type a price in that
            // table also adds it to this filter.
            return SellValueForItem(type) > 0;
        }
        else if (filter == ItemType.FilterFuel) {
            return type == ItemType.Coal || type == ItemType.Fertilizer || type == ItemType.Wood;
        }
        else if (filter == ItemType.FilterNaturalResource) {
            // Wider than FilterHarvestableWorker: it also takes Mana and all eight gems.
            return type == ItemType.Wood || type == ItemType.Grain || type == ItemType.Herb || type == ItemType.Stone || type == ItemType.IronOre || type == ItemType.Coal || type == ItemType.Water || type == ItemType.Mana
                || type == ItemType.GemRed || type == ItemType.GemOrange
                || type == ItemType.GemYellow || type == ItemType.GemGreen
                || type == ItemType.GemAqua || type == ItemType.GemBlue
                || type == ItemType.GemPurple || type == ItemType.GemPink;
        }
        else if (filter == ItemType.FilterHarvestableWorker) {
            return type == ItemType.Wood || type == ItemType.Grain || type == ItemType.Herb || type == ItemType.Stone || type == ItemType.IronOre || type == ItemType.Coal || type == ItemType.Water;
        }
        else if (filter == ItemType.FilterHarvestableDrill) {
            switch (type) {
                case ItemType.Stone:
                case ItemType.IronOre:
                case ItemType.Coal:
                case ItemType.Mana:
                case ItemType.GemRed:
                case ItemType.GemOrange:
                case ItemType.GemYellow:
                case ItemType.GemGreen:
                case ItemType.GemAqua:
                case ItemType.GemBlue:
                case ItemType.GemPurple:
                case ItemType.GemPink:
                    return true;
                default:
                    return false;
            }
        }
        else if (filter == ItemType.FilterCrushable) {
            // The eight gem types, which are exactly the inputs OutputForCrushedItem turns into
            // shards.
            return type == ItemType.GemRed || type == ItemType.GemOrange
                || type == ItemType.GemYellow || type == ItemType.GemGreen
                || type == ItemType.GemAqua || type == ItemType.GemBlue
                || type == ItemType.GemPurple || type == ItemType.GemPink;
        }
        else if (filter == ItemType.FilterChargedElement) {
            switch (type) {
                case ItemType.PurifiedMana:
                case ItemType.PurifiedFire:
                case ItemType.PurifiedWater:
                case ItemType.PurifiedEarth:
                case ItemType.PurifiedAir:
                    return true;
                default:
                    return false;
            }
        }
        else if (filter == ItemType.FilterManaForgeInput) {
            switch (type) {
                case ItemType.Mana:
                case ItemType.FireShard:
                case ItemType.WaterShard:
                case ItemType.EarthShard:
                case ItemType.AirShard:
                    return true;
                default:
                    return false;
            }
        }
        else if (filter == ItemType.FilterPurifiedElement) {
            switch (type) {
                case ItemType.PurifiedMana:
                case ItemType.PurifiedFire:
                case ItemType.PurifiedWater:
                case ItemType.PurifiedEarth:
                case ItemType.PurifiedAir:
                case ItemType.DepletedAir:
                case ItemType.DepletedEarth:
                case ItemType.DepletedFire:
                case ItemType.DepletedWater:
                case ItemType.DepletedMana:
                    return true;
                default:
                    return false;
            }
        }
        else if (filter == ItemType.FilterCrushResult) {
            return type == ItemType.FireShard || type == ItemType.WaterShard || type == ItemType.EarthShard || type == ItemType.AirShard;
        }
        else if (filter == ItemType.FilterMineOutput) {
            // Only four of the eight gems are listed. The same filter selects the weighted table
            // in RandomItemFromFilter.
            switch (type) {
                case ItemType.Stone:
                case ItemType.Coal:
                case ItemType.Mana:
                case ItemType.IronOre:
                case ItemType.GemRed:
                case ItemType.GemYellow:
                case ItemType.GemAqua:
                case ItemType.GemPurple:
                return true;
            }
            return false;
        }

        else if (filter == ItemType.FilterDepletedElement) {
            switch (type) {
                case ItemType.DepletedMana:
                case ItemType.DepletedAir:
                case ItemType.DepletedEarth:
                case ItemType.DepletedFire:
                case ItemType.DepletedWater:
                    return true;
                default:
                    return false;
            }
        }
        else if (filter == ItemType.FilterPlantable) {
            // Besides the real seeds, this list names the three seed filter types as items.
            return type == ItemType.GrainSeeds || type == ItemType.GrainSeedsFertilized || type == ItemType.GrainSeedsEnchanted || type == ItemType.TreeSeeds || type == ItemType.ManaSeeds
                || type == ItemType.FilterFarmSeeds || type == ItemType.FilterTreeSeeds || type == ItemType.FilterManaSeeds;
        }
        else if (filter == ItemType.FilterFarmSeeds) {
            return type == ItemType.GrainSeeds || type == ItemType.GrainSeedsFertilized || type == ItemType.GrainSeedsEnchanted;
        }
        else if (filter == ItemType.FilterTreeSeeds) {
            return type == ItemType.TreeSeeds;
        }
        else if (filter == ItemType.FilterManaSeeds) {
            return type == ItemType.ManaSeeds;
        }
        else if (filter == ItemType.FilterRollable) {
            switch (type) {
                case ItemType.Grain:
                case ItemType.Herb:
                case ItemType.Wood:
                case ItemType.IronOre:
                case ItemType.Stone:
                case ItemType.Coal:
                case ItemType.AnimalFeed:
                case ItemType.Flour:
                case ItemType.FireShard:
                case ItemType.WaterShard:
                case ItemType.EarthShard:
                case ItemType.AirShard:
                case ItemType.Mana:
                case ItemType.PurifiedMana:
                case ItemType.PurifiedFire:
                case ItemType.PurifiedWater:
                case ItemType.PurifiedEarth:
                case ItemType.PurifiedAir:
                case ItemType.DepletedFire:
                case ItemType.DepletedWater:
                case ItemType.DepletedEarth:
                case ItemType.DepletedAir:
                    return true;
                    
            }
            return false;
        }
        else if (filter == ItemType.FilterPackable) {
            // Packable means any type that is not None, an agent, a conveyor, a filter or already
            // a package.
            return IsPackable(type);
        }
        else if (filter == ItemType.FilterPackage) {
            return IsPackage(type);
        }
        else if (filter == ItemType.FilterHouseFood) {
            switch (type) {
                case ItemType.Grain:
                case ItemType.Flour:
                case ItemType.Bread:
                    return true;
            }
            return false;
        }
        else if (filter == ItemType.FilterHouseShelter) {
            switch (type) {
                case ItemType.Stone:
                case ItemType.Plank:
                case ItemType.StoneSlab:
                case ItemType.IronPlate:
                    return true;
            }
            return false;
        }
        else if (filter == ItemType.FilterHouseClothing) {
            return type == ItemType.Cloth || type == ItemType.Outfit;
        }
        else if (filter == ItemType.FilterHouseMedicine) {
            return type == ItemType.Herb || type == ItemType.Poultice || type == ItemType.Remedy || type == ItemType.HealthPotion || type == ItemType.Elixer;
        }
        else if (filter == ItemType.FilterHouseLuxury) {
            switch (type) {
                case ItemType.EnchantedBook:
                case ItemType.Ward:
                case ItemType.Omnistone:
                    return true;
            }
            return false;
        }
        else if (filter == ItemType.FilterSchoolKnowledge) {
            return type == ItemType.Paper || type == ItemType.Book || type == ItemType.EnchantedBook;
        }
        return false;
    }
    /// <summary>
    /// The sign alone marks a package. PackedItem negates a positive type, so any negative value
    /// counts as packed.
    /// </summary>
    public static bool IsPackage(ItemType itemType) {
        return (int)itemType < 0;
    }
    /// <summary>
    /// Types in the upgrade, utility and research ranges are not excluded here, so they count as
    /// packable.
    /// </summary>
    public static bool IsPackable(ItemType itemType) {
        if (itemType == ItemType.None) {
            return false;
        }
        return !Item.IsItemAgent(itemType)
            && !Item.IsConveyor(itemType)
            && !Item.IsFilter(itemType)
            && !Item.IsPackage(itemType);
    }
    /// <summary>
    /// Public, static and writable, so every reader shares a single value that starts at 4.
    /// </summary>
    public static int packageCapacity = 4;

    /// <summary>
    /// The type ranges are half-open: filters 10000–19999, upgrades 20000–29999, utilities
    /// 30000–39999 and research 40000–49999. So 19999 is a filter and 20000 an upgrade, and
    /// negative package values fall in none of the ranges.
    /// </summary>
    public static bool IsFilter(ItemType type) {
        int intType = (int)type;
        return intType >= 10000 && intType < 20000;
    }
    public static bool IsUpgrade(ItemType type) {
        int intType = (int)type;
        return intType >= 20000 && intType < 30000;
    }
    public static bool IsUtility(ItemType type) {
        int intType = (int)type;
        return intType >= 30000 && intType < 40000;
    }
    public static bool IsResearch(ItemType type) {
        int intType = (int)type;
        return intType >= 40000 && intType < 50000;
    }
    public static bool IsSeedFilter(ItemType type) {
        return type == ItemType.FilterFarmSeeds || type == ItemType.FilterTreeSeeds || type == ItemType.FilterManaSeeds;
    }

    /// <summary>
    /// Returns true if any entry matches. A null list is false, and an empty list is also false
    /// because the loop never runs.
    /// </summary>
    public static bool MatchesFilterList(ItemType itemType, List<ItemType> filterList) {
        if (filterList == null) {
            return false;
        }
        for (int i = 0; i < filterList.Count; i++) {
            if (MatchesFilter(itemType, filterList[i])) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Keeps the items that match none of itemsToKeep. Original [Wood, Coal, Bread] with
    /// [FilterFuel] gives [Bread]; a null itemsToKeep keeps everything.
    /// </summary>
    public static List<ItemType> ItemsNotInFilterList(List<ItemType> originalList, List<ItemType> itemsToKeep) {
        List<ItemType> finalList = new List<ItemType>();
        foreach (ItemType item in originalList) {
            if (MatchesFilterList(item, itemsToKeep)) {
                continue;
            }
            finalList.Add(item);
        }
        return finalList;
    }

    /// <summary>
    /// resultList is cleared before anything else, so old entries never survive. A null list and an
    /// empty list are treated the same. When only one side has entries it is copied unchanged,
    /// duplicates included; when both do, they are intersected by MergedFilterLists.
    /// </summary>
    public static void LoadMergedIntoList(List<ItemType> one, List<ItemType> two, List<ItemType> resultList) {
        resultList.Clear();
        bool oneExists = one != null && one.Count > 0;
        bool twoExists = two != null && two.Count > 0;

        if (!oneExists && !twoExists) {
            return;
        }
        else if (!oneExists) {
            resultList.AddRange(two);
            return;
        }
        else if (!twoExists) {
            resultList.AddRange(one);
        }
        else {
            resultList.AddRange(MergedFilterLists(one, two));
        }
    }

    /// <summary>
    /// An intersection that expands filters. Two concrete types, or two filters, are kept only if
    /// equal. A filter paired with a concrete type keeps the concrete type when it matches.
    /// A=[FilterFuel, Bread] and B=[Coal, Wood, Bread] give [Coal, Wood, Bread], and two different
    /// filters give nothing even where one covers the other.
    /// </summary>
    public static List<ItemType> MergedFilterLists(List<ItemType> listA, List<ItemType> listB) {
        List<ItemType> mergedList = new List<ItemType>();
        foreach (ItemType oneType in listA) {
            foreach (ItemType twoType in listB) {
                bool oneIsFilter = Item.IsFilter(oneType);
                bool twoIsFilter = Item.IsFilter(twoType);

                if (oneIsFilter == twoIsFilter) {
                    if (oneType == twoType) {
                        // Contains checks keep the merged list free of duplicates, and order
                        // follows the first time each type is found, scanning listA in the outer
                        // loop.
                        if (!mergedList.Contains(oneType)) {
                            mergedList.Add(oneType);
                        }
                    }
                }
                else if (oneIsFilter) {
                    if (MatchesFilter(twoType, oneType) && !mergedList.Contains(twoType)) {
                        mergedList.Add(twoType);
                    }
                }
                else if (twoIsFilter && MatchesFilter(oneType, twoType) && !mergedList.Contains(oneType)) {
                    mergedList.Add(oneType);
                }
            }
        }
        return mergedList;
    }

    /// <summary>
    /// Only GrainSeeds and TreeSeeds yield anything. Fertilized, enchanted and mana seeds return
    /// None here even though CapacityForSeed lists some of them.
    /// </summary>
    public static ItemType ItemHarvestedFromSeed(ItemType seedType) {
        switch (seedType) {
            case ItemType.GrainSeeds:
                return ItemType.Grain;
            case ItemType.TreeSeeds:
                return ItemType.Wood;
        }
        return ItemType.None;
    }
    /// <summary>
    /// Unlisted seed types, ManaSeeds among them, default to a capacity of 1.
    /// </summary>
    public static int CapacityForSeed(ItemType seedType) {
        switch (seedType) {
            case ItemType.GrainSeeds:
                return 3;
            case ItemType.GrainSeedsFertilized:
                return 5;
            case ItemType.GrainSeedsEnchanted:
                return 10;
            case ItemType.TreeSeeds:
                return 10;
        }
        return 1;
    }

    /// <summary>
    /// Returns 30 for every type; the argument is not read.
    /// </summary>
    public static int MaxResourceSearchDistance(ItemType itemType) {
        return 30;
    }

    /// <summary>
    /// Writes a count prefix and then the comma list, so two items print as "Count:2;" followed by
    /// their two labels. A null list prints the word "null".
    /// </summary>
    public static string PrintedItemList(List<ItemType> list) {
        if (list == null) {
            return "null";
        }
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        builder.Append("Count:" + list.Count + ";");
        builder.Append(Item.CommaList(list));
        return builder.ToString();
    }

    /// <summary>
    /// The separator goes before every item except the first, so no trailing comma is left. A null
    /// list gives an empty string.
    /// </summary>
    public static string CommaList(List<ItemType> list) {
        if (list == null) {
            return string.Empty;
        }
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        bool first = true;
        foreach (ItemType item in list) {
            if (!first) {
                builder.Append(", ");
            }
            builder.Append(TextDisplay.LabelForItem(item));
            first = false;
        }
        return builder.ToString();
    }

    /// <summary>
    /// Gives the number of units a deposit counts for under a conversion filter. An exact type
    /// match is worth 1 before anything else, and a non-match is worth 0. For the house filters,
    /// useSimpleConsumption swaps the fixed values for sell prices. An item that matches but has no
    /// value listed falls through to 0; for example, Herb under FilterHouseMedicine with simple
    /// consumption off is worth 0.
    /// </summary>
    public static int ConvertedFilterValue(ItemType depositedType, ItemType conversionFilter) {
        if (depositedType == conversionFilter) {
            return 1;
        }

        if (!MatchesFilter(depositedType, conversionFilter)) {
            return 0;
        }

        if (conversionFilter == ItemType.FilterHouseFood) {
            if (GameManager.useSimpleConsumption) {
                return SellValueForItem(depositedType);
            }
            if (depositedType == ItemType.Grain) {
                return 1;
            }
            if (depositedType == ItemType.Flour) {
                return 6;
            }
            if (depositedType == ItemType.Bread) {
                return 10;
            }
        }
        else if (conversionFilter == ItemType.FilterHouseShelter) {
            if (GameManager.useSimpleConsumption) {
                return SellValueForItem(depositedType);
            }
            if (depositedType == ItemType.Plank) {
                return 3;
            }
            if (depositedType == ItemType.StoneSlab) {
                return 4;
            }
            if (depositedType == ItemType.IronPlate) {
                return 10;
            }
        }
        else if (conversionFilter == ItemType.FilterHouseClothing) {
            if (GameManager.useSimpleConsumption) {
                return SellValueForItem(depositedType);
            }
            if (depositedType == ItemType.Cloth) {
                return 5;
            }
            if (depositedType == ItemType.Outfit) {
                return 15;
            }
        }
        else if (conversionFilter == ItemType.FilterHouseMedicine) {
            if (GameManager.useSimpleConsumption) {
                return SellValueForItem(depositedType);
            }
            if (depositedType == ItemType.Poultice) {
                return 8;
            }
            if (depositedType == ItemType.Remedy) {
                return 8;
            }
            if (depositedType == ItemType.HealthPotion) {
                return 14;
            }
            if (depositedType == ItemType.Elixer) {
                return 20;
            }
        }
        else if (conversionFilter == ItemType.FilterHouseLuxury) {
            if (GameManager.useSimpleConsumption) {
                return SellValueForItem(depositedType);
            }
            if (depositedType == ItemType.EnchantedBook) {
                return 8;
            }
            if (depositedType == ItemType.Ward) {
                return 15;
            }
            if (depositedType == ItemType.Omnistone) {
                return 25;
            }
        }
        else if (conversionFilter == ItemType.FilterFuel) {
            // Fuel values do not depend on useSimpleConsumption: Coal 4, Fertilizer 2, Wood 1.
            switch (depositedType) {
                case ItemType.Wood:
                    return 1;
                case ItemType.Fertilizer:
                    return 2;
                case ItemType.Coal:
                    return 4;
                case ItemType.FilterFuel:
                    return 1;
            }
            return 0;
        }
        else if (conversionFilter == ItemType.FilterSchoolKnowledge) {
            if (depositedType == ItemType.Paper) {
                return 1;
            }
            if (depositedType == ItemType.Book) {
                return 10;
            }
            if (depositedType == ItemType.EnchantedBook) {
                return 25;
            }
        }
        return 0;
    }

    /// <summary>
    /// Packing negates the value, so a type stored as 5 becomes -5. A type that cannot be packed is
    /// logged and returned unchanged, so callers cannot tell the failure from the returned value
    /// alone.
    /// </summary>
    public static ItemType PackedItem(ItemType itemToPack) {
        if (!IsPackable(itemToPack)) {
            Debug.Log("Not packable " + itemToPack);
            return itemToPack;
        }
        int intType = (int)itemToPack;
        return (ItemType)(-intType);
    }
    /// <summary>
    /// The inverse of PackedItem: negating -5 gives back 5. A value that is not negative is logged
    /// and returned as it is.
    /// </summary>
    public static ItemType UnpackedItem(ItemType itemToUnpack) {
        if (!IsPackage(itemToUnpack)) {
            Debug.Log("Not unpackable " + itemToUnpack);
            return itemToUnpack;
        }
        int intType = (int)itemToUnpack;
        return (ItemType)(-intType);
    }

    /// <summary>
    /// A package is written as "*" followed by its positive type's text. If that positive value is
    /// not a named member, enum ToString gives digits, which Deserialized's numeric branch reads
    /// back.
    /// </summary>
    public static string Serialized(ItemType type) {
        if (IsPackage(type)) {
            int intType = Mathf.Abs((int)type);
            return "*" + ((ItemType)intType);
        }
        return type.ToString();
    }
    /// <summary>
    /// Null or empty input gives None. A "*" prefix marks a package: the rest is read as a number
    /// or an enum name, and the result is negated. Anything else must be an exact enum member name.
    /// Parse failures are logged and return None, so "*Wood" gives the negated Wood value.
    /// </summary>
    public static ItemType Deserialized(string itemString) {
        if (itemString == null || itemString.Length == 0) {
            return ItemType.None;
        }
        if (itemString.StartsWith("*")) {
            string rem = itemString.Remove(0,1);
            int total;
            // A numeric body such as "*5" or "*-5" is turned into abs 5 and then into its enum
            // text. If 5 is not a named member that text stays "5", IsDefined rejects it and None
            // is returned.
            if (int.TryParse(rem, out total)) {
                int abs = Mathf.Abs(total);
                rem = ((ItemType)abs).ToString();
            }
            if (System.Enum.IsDefined(typeof(ItemType), rem)) {
                ItemType intermType = (ItemType) System.Enum.Parse(typeof(ItemType), rem);
                int intType = (int)intermType;
                return (ItemType)(-intType);
            }
            else {
                Debug.LogError("Unable to parse package " + rem);
                return ItemType.None;
            }
        }
        else {
            // Enum.IsDefined with a string checks member names only, so on this path a numeric
            // string is logged as unparseable and returns None.
            if (System.Enum.IsDefined(typeof(ItemType), itemString)) {
                return (ItemType)System.Enum.Parse(typeof(ItemType), itemString);
            }
            else {
                Debug.LogError("Unable to parse item " + itemString);
            }
        }
        return ItemType.None;
    }

    /// <summary>
    /// Each gem yields two shards: a primary colour gives two of one kind and a mixed colour one
    /// each of two kinds. Any other type returns an empty list, not null.
    /// </summary>
    public static ItemList OutputForCrushedItem(ItemType type) {
        ItemList list = new ItemList();
        switch (type) {
            case ItemType.GemRed:
                list.AddItem(ItemType.FireShard, 2);
                break;
            case ItemType.GemOrange:
                list.AddItem(ItemType.FireShard, 1);
                list.AddItem(ItemType.AirShard, 1);
                break;
            case ItemType.GemYellow:
                list.AddItem(ItemType.AirShard, 2);
                break;
            case ItemType.GemGreen:
                list.AddItem(ItemType.AirShard, 1);
                list.AddItem(ItemType.WaterShard, 1);
                break;
            case ItemType.GemAqua:
                list.AddItem(ItemType.WaterShard, 2);
                break;
            case ItemType.GemBlue:
                list.AddItem(ItemType.WaterShard, 1);
                list.AddItem(ItemType.EarthShard, 1);
                break;
            case ItemType.GemPurple:
                list.AddItem(ItemType.EarthShard, 2);
                break;
            case ItemType.GemPink:
                list.AddItem(ItemType.EarthShard, 1);
                list.AddItem(ItemType.FireShard, 1);
                break;
        }
        return list;
    }

    /// <summary>
    /// The inverse of RechargedVersion across the five element pairs; any other type maps to None.
    /// </summary>
    public static ItemType DepletedVersion(ItemType type) {
        switch (type) {
            case ItemType.PurifiedMana:
                return ItemType.DepletedMana;
            case ItemType.PurifiedFire:
                return ItemType.DepletedFire;
            case ItemType.PurifiedWater:
                return ItemType.DepletedWater;
            case ItemType.PurifiedEarth:
                return ItemType.DepletedEarth;
            case ItemType.PurifiedAir:
                return ItemType.DepletedAir;
        }
        return ItemType.None;
    }

    /// <summary>
    /// Maps each depleted element back to its purified form; a type that is not depleted returns
    /// None.
    /// </summary>
    public static ItemType RechargedVersion(ItemType type) {
        switch (type) {
            case ItemType.DepletedMana:
                return ItemType.PurifiedMana;
            case ItemType.DepletedFire:
                return ItemType.PurifiedFire;
            case ItemType.DepletedWater:
                return ItemType.PurifiedWater;
            case ItemType.DepletedEarth:
                return ItemType.PurifiedEarth;
            case ItemType.DepletedAir:
                return ItemType.PurifiedAir;
        }
        return ItemType.None;
    }

    /// <summary>
    /// Only FilterMineOutput has a probability table. Every other filter logs an error and returns
    /// None.
    /// </summary>
    public static ItemType RandomItemFromFilter(ItemType filterType) {
        if (filterType == ItemType.FilterMineOutput) {
            return RandomItemFromList(Data.mineOutputProbabilities);
        }
       
        Debug.LogError("No random probabilities defined for filter: " + filterType);
        return ItemType.None;
    }

    /// <summary>
    /// Weighted pick that uses each count as a weight. A single entry is returned whatever its
    /// weight, and a total of zero gives None. An entry with weight 0 is never picked when there
    /// are two or more entries, because the roll is at least 1.
    /// </summary>
    public static ItemType RandomItemFromList(List<ItemCount> probabilityList) {
        if (probabilityList == null || probabilityList.Count == 0) {
            return ItemType.None;
        }
        if (probabilityList.Count == 1) {
            return probabilityList[0].itemType;
        }

        int sum = 0;
        for (int i = 0;i<probabilityList.Count;i++) {
            sum += probabilityList[i].count;
        }
        if (sum == 0) {
            return ItemType.None;
        }
        // UnityEngine.Random.Range with int arguments excludes the maximum, so the roll is 1..sum.
        // With weights Stone 6, Coal 3, Mana 1 the sum is 10: rolls 1–6 give Stone, 7–9 Coal and
        // 10 Mana.
        int roll = Random.Range(1, sum + 1);
        int intermSum = 0;
        for (int i =0;i<probabilityList.Count;i++) {
            intermSum += probabilityList[i].count;
            if (roll <= intermSum) {
                return probabilityList[i].itemType;
            }
        }
        Debug.LogError("no item found");
        return ItemType.None;
    }

    /// <summary>
    /// Reads the list held by Data.Instance, which is a separate list from the one hard-coded in
    /// the FilterNaturalResource branch of MatchesFilter.
    /// </summary>
    public static bool IsNaturalResource(ItemType seekItemType) {
        return Data.Instance.naturalResources.Contains(seekItemType);
    }

    /// <summary>
    /// Stone sources block movement, and wood, mana, ore, coal and gem sources only slow it.
    /// Everything else, including Grain and Herb, leaves the nav grid unchanged.
    /// </summary>
    public static NavModifier NavModifierForItemSource(ItemType sourceType) {
        switch (sourceType) {
            case ItemType.Stone:
                return NavModifier.Unwalkable;
            case ItemType.Wood:
            case ItemType.Mana:
            case ItemType.IronOre:
            case ItemType.Coal:
            case ItemType.GemRed:
            case ItemType.GemOrange:
            case ItemType.GemYellow:
            case ItemType.GemGreen:
            case ItemType.GemAqua:
            case ItemType.GemBlue:
            case ItemType.GemPurple:
            case ItemType.GemPink:
                return NavModifier.Difficult;
        }
        return NavModifier.None;
    }

    /// <summary>
    /// Fertilizer is the only byproduct; every other type returns false.
    /// </summary>
    public static bool IsByproduct(ItemType type) {
        switch (type) {
            case ItemType.Fertilizer:
                return true;
        }
        return false;
    }
}
