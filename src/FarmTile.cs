using UnityEngine;

public class FarmTile : Structure
{
    public override void OnCreatedFromCursor(StructureType type)
    {
        base.OnCreatedFromCursor(type);

        BuildingManager.Instance.LoadBuildingConnected(BuildingType.Farm);
    }

    public override void Initialize()
    {
        // Registers this tile's position as a target for farm seeds; RemoveFromGame removes the
        // same entry.
        BuildingManager.Instance.plantTargets.Add(ItemType.FilterFarmSeeds, block.Position);
    }

    public override void RemoveFromGame(bool updateMetadata)
    {
        BuildingManager.Instance.plantTargets.Remove(ItemType.FilterFarmSeeds, block.Position);
        if (updateMetadata)
        {
            // The block has already been removed from the game world, so we can calculate
            // next connected building by position
            BuildingManager.Instance.LoadBuildingConnected(BuildingType.Farm);
        }
        base.RemoveFromGame(updateMetadata);
    }
}
