/*
 * Represents a resource tied to a Block that holds a stock of one item type for pickup.
 * InitializeInventory sets the item and stock, and once that item's count falls to zero the source
 * removes itself, unlinking from BuildingManager, the block and terrain tree instances. Static
 * helpers pick random render prefabs and default or randomized capacities.
 */
using UnityEngine;
using System.Collections.Generic;

using World.Block;
using LorveRen;
using World;

public class ItemSource : BehaviorTarget {

	public ItemType item;
	public Block block;

	public bool isGrowable;
	public int blockY;

	public GameObject attachedMeshRender;

	protected override void Awake() {
		base.Awake();
		// Set after base.Awake so this source permits adjacent transfer.
		isAdjacentTransferAllowed = true;
	}

	public virtual ItemSourceData GetData() {
		ItemSourceData data = new ItemSourceData();
		data.targetID = targetID;
		data.item = item;
		data.inventory = inventory.itemSlotList.itemSlots;
		return data;
	}

	public virtual void LoadFromData(ItemSourceData data) {
		// Only non-growable sources are registered with BuildingManager on load.
		if(!isGrowable) {
			BuildingManager.Instance.AddItemSource(this);
		}
	}

	public override Vector3 CubeHighlightSize() {
		return new Vector3(1.5f, 1f, 1.5f);
	}

	public override string Title() {
		// The title switches to the resource label once any stock exists.
		if(!IsGrown()) {
			return "Growing " + item.ToString();
		}
		return TextDisplay.LabelForNaturalResource(item);
	}

	public virtual void InitializeInventory(ItemType type, int amount) {
		item = type;
		inventory.CreateResourceWithCapacity(type, amount);
	}

	public bool IsGrown() {
		return inventory.totalItemCount > 0;
	}

	public override void OnInventoryChanged() {
		base.OnInventoryChanged();
		// Removal fires as soon as this source's item count is zero or less.
		if(inventory.Count(item) <= 0) {
			RemoveFromGame(true);
		}
	}

	public static GameObject RandomRenderPrefab(ItemType type) {
		switch(type) {
			case ItemType.GemRed:
				return RandomPrefabFromList(PrefabManager.Instance.gemRedRenders);
			case ItemType.GemOrange:
				return RandomPrefabFromList(PrefabManager.Instance.gemOrangeRenders);
			case ItemType.GemYellow:
				return RandomPrefabFromList(PrefabManager.Instance.gemYellowRenders);
			case ItemType.GemGreen:
				return RandomPrefabFromList(PrefabManager.Instance.gemGreenRenders);
			case ItemType.GemAqua:
				return RandomPrefabFromList(PrefabManager.Instance.gemAquaRenders);
			case ItemType.GemBlue:
				return RandomPrefabFromList(PrefabManager.Instance.gemBlueRenders);
			case ItemType.GemPurple:
				return RandomPrefabFromList(PrefabManager.Instance.gemPurpleRenders);
			case ItemType.GemPink:
				return RandomPrefabFromList(PrefabManager.Instance.gemPinkRenders);
			case ItemType.Wood:
				return RandomPrefabFromList(PrefabManager.Instance.trees);
			case ItemType.Grain:
				return RandomPrefabFromList(PrefabManager.Instance.grainRenders);
			case ItemType.Herb:
				return RandomPrefabFromList(PrefabManager.Instance.herbRenders);
			case ItemType.Coal:
				return RandomPrefabFromList(PrefabManager.Instance.coalRenders);
			case ItemType.Stone:
				return RandomPrefabFromList(PrefabManager.Instance.rockRenders);
			case ItemType.IronOre:
				return RandomPrefabFromList(PrefabManager.Instance.ironRenders);
			case ItemType.Mana:
				return RandomPrefabFromList(PrefabManager.Instance.manaRenders);
			default:
				return null;
		}
    }

    /// <summary>
    /// An empty list gives null and a single entry skips the random number generator. Otherwise
    /// Next(0, count) picks an index with an exclusive upper bound.
    /// </summary>
    public static GameObject RandomPrefabFromList(List<GameObject> list) {
		int listCount = list.Count;
		if(0 == listCount) {
			return null;
		}
		if(1 == listCount) {
			return list[0];
		}
		int randomIndex = GameManager.Instance.rng.Next(0, listCount);
		return list[randomIndex];
    }

    public static int GetRandomCapacity(ItemType sourceType) {
    	int defaultAmount = GetDefaultCapacity(sourceType);
    	// Gives ±20% of the default before rounding, for example Stone 200 gives 160 to 240; the
    	// default of 1 always rounds back to 1.
    	return Mathf.RoundToInt(Random.Range(defaultAmount * 0.8f, defaultAmount * 1.2f));
    }

	public static int GetDefaultCapacity(ItemType sourceType) {
    	switch(sourceType) {
			case ItemType.GemRed:
			case ItemType.GemOrange:
			case ItemType.GemYellow:
			case ItemType.GemGreen:
			case ItemType.GemAqua:
			case ItemType.GemBlue:
			case ItemType.GemPink:
			case ItemType.GemPurple:
				return 400;
    		case ItemType.Grain:
    			return 30;
    		case ItemType.Herb:
    			return 60;
    		case ItemType.Wood:
    			return 40;
    		case ItemType.Stone:
    			return 200;
    		case ItemType.Coal:
    			return 400;
    		case ItemType.IronOre:
    			return 500;
    		case ItemType.Mana:
    			return 300;
    		default:
    			// Types not listed get a capacity of 1.
    			return 1;
    	}
    }

    public static GameObject PrefabForResource(ItemType type) {
		switch(type) {
			case ItemType.Grain:
				return PrefabManager.Instance.grain;
			case ItemType.Wood:
				return PrefabManager.Instance.tree;
			default:
				return PrefabManager.Instance.genericItemSource;
		}
    }

    public override NavData TargetNavNode() {
    	return NavManager.Instance.GetData(block.Position);
    }

    /// <summary>
    /// Unregisters and unlinks from the block before the base removal. The tree instance is removed
    /// only when terrain details are on, and block metadata is updated only when requested.
    /// </summary>
    public override void RemoveFromGame(bool updateMetadata) {

    	BuildingManager.Instance.RemoveItemSource(this);
    	block.itemSource = null;
    	if(TerrainManager.useTerrainDetails) {
    		TerrainManager.RemoveTreeInstance(block.treeInstance, block.treeInstanceIndex);
    	}
    	if(updateMetadata) {
    		block.OnComponentRemoved();
    	}

    	base.RemoveFromGame(updateMetadata);
    }

    public virtual void CreateRandomRender() {
		GameObject prefab = RandomRenderPrefab(item);
		if(null != prefab) {
    		attachedMeshRender = Instantiate(prefab, transform);
    		attachedMeshRender.transform.rotation = Utility.RandomRotation();
    		float spread = 0.2f;
    		// Each axis is offset by up to 0.2 so renders do not line up exactly.
    		attachedMeshRender.transform.localPosition = new Vector3(
    			Random.Range(-spread, spread), Random.Range(-spread, spread), Random.Range(-spread, spread));
		}
    }

    public override List<ItemType> ItemsPotentiallyAvailableForPickup() {
    	List<ItemType> availableList = new List<ItemType>();
    	availableList.Add(item);
        return availableList;
    }

    public override GridPos TargetPos() {
		return block.Position;
	}

	/// <summary>
	/// Detaches from the old block, creates an empty block if the target has none, then places the
	/// object at the terrain-average height of the new position.
	/// </summary>
	public void MoveToBlock(GridPos nextPos) {
		Block previousBlock = block;
		previousBlock.itemSource = null;
		Block nextBlock = BlockManager.Instance.GetBlock(nextPos);
    	if(null == nextBlock) {
    		nextBlock = BlockManager.Instance.CreateEmptyBlock(nextPos);
    	}
    	nextBlock.itemSource = this;
    	block = nextBlock;
    	gameObject.transform.position = BlockManager.CreateVectorForPos(nextPos, OffsetType.TerrainAverage);
	}
	
}
