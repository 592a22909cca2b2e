/*
 * Draws and clears the preview overlays shown while the player builds, selects or uses terrain
 * tools: pooled ground tiles, box-shaped volume highlights around buildings, and arc lines.
 * DrawCursorHighlights is the redraw entry point. It first clears the pooled previews, then picks
 * a drawing routine from the cursor's mode, building type, structure type or tool.
 * OnBuildItemChanged runs when the build choice changes. It rebuilds buildingFlaggedPositions,
 * which later decides which tiles glow, and recreates the unpooled overlay-plane tiles. Awake
 * creates the pools and collections, so it must run before any drawing call.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileHighlightManager : MonoBehaviour {
    /// <summary>
    /// Reads the cursor singleton on every access, so it is never cached here.
    /// </summary>
    CustomCursor cursor { get { return CustomCursor.Instance; } }
    private static TileHighlightManager _instance;
    /// <summary>
    /// Set in Awake, so it holds the most recently awakened instance.
    /// </summary>
    public static TileHighlightManager Instance { get { return _instance; } }

    /// <summary>
    /// Reset to zero by DrawCursorHighlights. Only DrawBuildingHighlightsForCursor raises it: once
    /// for each potential link that passes ShouldLinkPosition, whether that link is drawn as a tile
    /// or as a volume highlight.
    /// </summary>
    public int highlightedTileCount = 0;
    /// <summary>
    /// Maps each position in range of a related building to the nearest such building, as built by
    /// LoadFlaggedPositions. Tiles found here are drawn Glowing, and farm-tile or tree-planter
    /// previews look up the building to outline.
    /// </summary>
    public Dictionary<GridPos, Building> buildingFlaggedPositions;

    /// <summary>
    /// The tile and volume pools are Reset by ClearBuildPreviews before each redraw. Line objects
    /// are instead tracked in buildPreviewLines and deactivated there.
    /// </summary>
    public DynamicPool<PreviewTile> tilePool;
    public DynamicPool<VolumeHighlight> volumeHighlightPool;
    public DynamicPool<PreviewLine> lineRendererPool;

    /// <summary>
    /// Unpooled tiles owned by this class. ClearBuildPreviews does not touch them, so they stay
    /// through cursor redraws until CreateOverlayPlaneHighlights destroys and rebuilds them.
    /// </summary>
    List<PreviewTile> manaPlaneHighlights;
    /// <summary>
    /// Lines taken from lineRendererPool during the current redraw, kept so ClearBuildPreviews can
    /// hide them.
    /// </summary>
    public List<PreviewLine> buildPreviewLines;

    void Awake() {
        _instance = this;

        buildingFlaggedPositions = new Dictionary<GridPos, Building>();

        // Initial pool sizes are 20 tiles, 5 volumes and 1 line, all parented to this object.
        // PrefabManager.Instance must already be set when this runs.
        tilePool = new DynamicPool<PreviewTile>(PrefabManager.Instance.buildTerrainPreview, 20, transform);
        volumeHighlightPool = new DynamicPool<VolumeHighlight>(PrefabManager.Instance.movePreviewPrefab, 5, transform);
        lineRendererPool = new DynamicPool<PreviewLine>(PrefabManager.Instance.previewLinePrefab, 1, transform);

        manaPlaneHighlights = new List<PreviewTile>();
        buildPreviewLines = new List<PreviewLine>();
    }

    #region Range Highlights

    /// <summary>
    /// For each building of the type, gives every tile in its potential link range a pooled tile.
    /// The tile is Glowing if the building already links there and Default otherwise. Overlapping
    /// ranges of two buildings put two tiles at the same position.
    /// </summary>
    public void DrawRangeHighlightForAllBuildingsOfType(BuildingType type) {
        var buildings = BuildingManager.Instance.buildings.GetList(type);
        if (buildings == null) { return; }

        // Highlight all tiles that are in the range of any building of the selected type.
        foreach (var building in buildings) {
            List<GridPos> potentialLinks = Building.PotentialLinkedPositions(building.type, building.block.Position);
            // A null list means the building type has no link range, so that building draws
            // nothing.
            if (potentialLinks == null) { continue; }
            foreach (GridPos potentialLink in potentialLinks) {
                PreviewTile tile = tilePool.PooledObject();
                if (building.linkedPositions != null && building.linkedPositions.Contains(potentialLink)) {
                    tile.AdjustMeshAndMaterial(potentialLink, HighlightType.Glowing);
                }
                else {
                    tile.AdjustMeshAndMaterial(potentialLink, HighlightType.Default);
                }
            }
        }
    }

    /// <summary>
    /// Unlike the range version, this marks only positions actually linked, all as Default tiles.
    /// </summary>
    public void DrawLinkedHighlightsForAllBuildingsOfType(BuildingType type) {
        var buildings = BuildingManager.Instance.buildings.GetList(type);
        if (buildings == null) { return; }

        foreach (var building in buildings) {
            if (building.linkedPositions == null) { continue; }
            foreach (GridPos linkedPos in building.linkedPositions) {
                PreviewTile tile = tilePool.PooledObject();
                tile.AdjustMeshAndMaterial(linkedPos, HighlightType.Default);
            }
        }
    }

    #endregion

    #region Build Preview Highlights

    public void DrawCursorHighlights() {
        // Clearing first means that when no target is assigned, the previous previews simply
        // disappear.
        ClearBuildPreviews();
        highlightedTileCount = 0;

        if (cursor.highlightedTarget.isAssigned) {
            if (cursor.primaryCursorMode == CustomCursorMode.Build) {
                if (cursor.cursorBuildingType != BuildingType.None) {
                    DrawBuildingHighlightsForCursor();
                }
                else if (cursor.cursorStructureType != StructureType.None) {
                    // A structure shows the valid area within radius 4 of the cursor.
                    DrawPreviewTiles(4);


                    // Path-like structures also get a Solid tile on the exact action position, on
                    // top of the area tiles.
                    if (cursor.cursorStructureType == StructureType.Road || cursor.cursorStructureType == StructureType.FootPath || cursor.cursorStructureType == StructureType.Chute || cursor.cursorStructureType == StructureType.Rail) {
                        PreviewTile lineTile = tilePool.PooledObject();
                        lineTile.AdjustMeshAndMaterial(cursor.highlightedActionPos, HighlightType.Solid);
                    }
                    else if (cursor.cursorStructureType == StructureType.FarmTile || cursor.cursorStructureType == StructureType.TreePlanter) {
                        Building b;
                        // The flagged map holds Forester or Farm ranges here, loaded by
                        // OnBuildItemChanged, so the building serving the hovered tile is
                        // outlined.
                        if (buildingFlaggedPositions.TryGetValue(cursor.highlightedTarget.actionPosition, out b)) {
                            DrawVolumeHighlightForBuilding(b);
                        }
                    }
                }
            }
            else if (cursor.primaryCursorMode == CustomCursorMode.Select) {
                Building building = cursor.highlightedTarget.building;
                if (null != building) {
                    HighlightConnectedToBuilding(building);
                }
            }
            else if (cursor.primaryCursorMode == CustomCursorMode.Tool) {
                // Only the four block and flatten tools preview an area; other tools draw nothing.
                if (cursor.cursorTool == CursorTool.BlockUp || cursor.cursorTool == CursorTool.BlockDown
                    || cursor.cursorTool ==  CursorTool.FlattenUp || cursor.cursorTool == CursorTool.FlattenDown) {
                    DrawPreviewTiles(4);
                }
            }
        }
    }

    /// <summary>
    /// Previews a building of the cursor's type placed at the action position. Each potential link
    /// is drawn one of two ways. If it is linkable, it shows as a glowing tile when empty. If a
    /// building stands there, it instead gets an outline plus an arc from the cursor to that
    /// building. Positions that cannot be linked still show a tile when the build check passes, so
    /// the player sees where the range lands.
    /// </summary>
    void DrawBuildingHighlightsForCursor() {
        List<GridPos> potentialLinks = Building.PotentialLinkedPositions(cursor.cursorBuildingType, cursor.highlightedTarget.actionPosition);

        if (potentialLinks != null) {
            for (int i = 0; i < potentialLinks.Count; i++) {
                GridPos potentialLink = potentialLinks[i];

                if (Building.ShouldLinkPosition(potentialLink, cursor.cursorBuildingType)) {
                    Block linkedBlock = BlockManager.Instance.GetBlock(potentialLink);

                    // A missing block and a block without a building are both treated as an empty
                    // linkable spot.
                    if (linkedBlock == null || null == linkedBlock.building) {
                        PreviewTile tile = tilePool.PooledObject();
                        tile.AdjustMeshAndMaterial(potentialLink, HighlightType.Glowing);
                        highlightedTileCount++;
                    }
                    else {
                        DrawVolumeHighlightForBuilding(linkedBlock.building);
                        highlightedTileCount++;

                        PreviewLine linePreview = lineRendererPool.PooledObject();
                        linePreview.SetArc(cursor.highlightedTarget.actionPosition.WorldVector, linkedBlock.building.ArrowTargetPosition());
                        buildPreviewLines.Add(linePreview);
                    }
                }
                else {
                    InvalidReason reason = cursor.BuildCursorResult(potentialLink);
                    if (reason == InvalidReason.None) {
                        PreviewTile tile = tilePool.PooledObject();

                        // Priority order is Glowing for flagged positions, then Hydrated for water
                        // consumers next to water, then Default.
                        if (buildingFlaggedPositions.ContainsKey(potentialLink)) {
                            tile.AdjustMeshAndMaterial(potentialLink, HighlightType.Glowing);
                        }
                        else if (CustomCursor.Instance.isCurrentBuildingWaterConsumer && BlockManager.Instance.IsWaterAdjacent(potentialLink)) {
                            tile.AdjustMeshAndMaterial(potentialLink, HighlightType.Hydrated);
                        }
                        else {
                            tile.AdjustMeshAndMaterial(potentialLink, HighlightType.Default);
                        }
                    }
                }
            }

            // Other buildings of the same type also show their ranges, so overlaps are visible;
            // Lodge skips this step.
            if (cursor.cursorBuildingType != BuildingType.Lodge) {
                DrawRangeHighlightForAllBuildingsOfType(cursor.cursorBuildingType);
            }
        }
        else {
            // Building types without a link range fall back to a radius-8 area preview.
            DrawPreviewTiles(8);
        }
    }

    /// <summary>
    /// Places a pooled box at the building's position, sized by CubeHighlightSize and made 2 units
    /// taller on Y. For example, a size of (3,1,3) becomes (3,3,3).
    /// </summary>
    void DrawVolumeHighlightForBuilding(Building b) {
        VolumeHighlight cubeHi = volumeHighlightPool.PooledObject();
        cubeHi.transform.position = b.transform.position;
        cubeHi.transform.localScale = b.CubeHighlightSize();
        cubeHi.transform.localScale += new Vector3(0f, 2f, 0f);
    }

    /// <summary>
    /// Shows what a selected building is linked to. Linked buildings are outlined. Other linked
    /// positions get a Default tile lifted 0.5 units, so it sits visibly above the ground.
    /// </summary>
    public void HighlightConnectedToBuilding(Building b) {
        if (b.linkedPositions != null) {
            foreach (GridPos pos in b.linkedPositions) {
                Block linkedBlock = BlockManager.Instance.GetBlock(pos);
                if (linkedBlock != null && null != linkedBlock.building) {
                    DrawVolumeHighlightForBuilding(linkedBlock.building);
                }
                else {
                    PreviewTile tile = tilePool.PooledObject();
                    tile.AdjustMeshAndMaterial(pos, HighlightType.Default);
                    tile.transform.localPosition += new Vector3(0, 0.5f, 0);
                }
            }
        }
    }

    /// <summary>
    /// Creates a tile outside the pool; the caller owns it and must Destroy it. Here only the
    /// overlay planes use it.
    /// </summary>
    public PreviewTile GetPreviewTileUnpooled() {
        GameObject instance = Instantiate(PrefabManager.Instance.buildTerrainPreview);
        return instance.GetComponent<PreviewTile>();
    }

    #endregion
    /// <summary>
    /// Chooses whose ranges to flag. Tree planter uses Forester, farm tile uses Farm, and Market or
    /// Lodge both use Market. Anything else clears the map. The overlay planes are then rebuilt for
    /// the new structure type.
    /// </summary>
    public void OnBuildItemChanged() {
        if (CustomCursor.Instance.cursorStructureType == StructureType.TreePlanter) {
            LoadFlaggedPositions(BuildingType.Forester);
        }
        else if (CustomCursor.Instance.cursorStructureType == StructureType.FarmTile) {
            LoadFlaggedPositions(BuildingType.Farm);
        }
        else if (CustomCursor.Instance.cursorBuildingType == BuildingType.Market ||
                 CustomCursor.Instance.cursorBuildingType == BuildingType.Lodge) {
            LoadFlaggedPositions(BuildingType.Market);
        }
        else {
            LoadFlaggedPositions(BuildingType.None);
        }

        CreateOverlayPlaneHighlights(CustomCursor.Instance.cursorStructureType);
    }

    /// <summary>
    /// Destroys all earlier planes first, so switching build items never stacks them. For the steam
    /// layer, a 3x1x3 tile is placed at steam height above every building that can link to steam.
    /// For the four element consumers, the tile goes at logic height above buildings that can link
    /// to that element, with an element-specific material.
    /// </summary>
    void CreateOverlayPlaneHighlights(StructureType type) {
        foreach (PreviewTile phony in manaPlaneHighlights) {
            Destroy(phony.gameObject);
        }
        manaPlaneHighlights.Clear();

        if (Structure.OverlayLayerForStructure(type) == StructureOverlayLayer.Steam) {
            List<Building> steamBuildings = BuildingManager.Instance.buildings.GetAllItems();
            if (steamBuildings != null) {
                foreach (Building levBuilding in steamBuildings) {
                    if (levBuilding.CanLinkToSteam()) {
                        PreviewTile manaPhony = GetPreviewTileUnpooled();
                        manaPhony.transform.position = new Vector3(levBuilding.block.Position.x, GridPos.steamHeight, levBuilding.block.Position.z);
                        manaPhony.transform.localScale = new Vector3(3, 1, 3);
                        manaPlaneHighlights.Add(manaPhony);

                        MaterialManager.AssignToSteamHighlight(manaPhony.renderer);
                    }
                }
            }
        }
        else if (type == StructureType.WaterConsumer || type == StructureType.FireConsumer ||
                 type == StructureType.EarthConsumer || type == StructureType.AirConsumer) {
            ItemType itemType = Structure.AssociatedElement(type);
            List<Building> manaBuildings = BuildingManager.Instance.buildings.GetAllItems();

            if (manaBuildings != null) {
                foreach (Building levBuilding in manaBuildings) {
                    if (levBuilding.CanLinkToElement(itemType)) {
                        PreviewTile manaPhony = GetPreviewTileUnpooled();
                        manaPhony.transform.position = new Vector3(levBuilding.block.Position.x, GridPos.logicHeight, levBuilding.block.Position.z);
                        manaPhony.transform.localScale = new Vector3(3, 1, 3);
                        manaPlaneHighlights.Add(manaPhony);

                        MaterialManager.AssignToManaHighlight(manaPhony.renderer, Structure.AssociatedElement(type));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds the nearest-building map. A position claimed by several buildings goes to the one
    /// with the smaller BlockDistance. Because the comparison is strict, ties keep the building
    /// seen first. For example, a position 3 away from the first building and 2 from the second
    /// goes to the second; at 3 and 3 it stays with the first.
    /// </summary>
    void LoadFlaggedPositions(BuildingType type) {
        buildingFlaggedPositions.Clear();

        if (type == BuildingType.None) { return; }

        var buildings = BuildingManager.Instance.buildings.GetList(type);
        if (buildings == null) { return; }

        for (int i = 0; i < buildings.Count; i++) {
            Building building = buildings[i];
            var links = Building.PotentialLinkedPositions(building.type, building.block.Position);
            Debug.Log("Found potential linked: " + links.Count);
            for (int j = 0; j < links.Count; j++) {
                GridPos pos = links[j];
                Building priorBuilding;
                if (buildingFlaggedPositions.TryGetValue(pos, out priorBuilding)) {
                    int priorDist = priorBuilding.block.Position.BlockDistance(pos);
                    int myDist = building.block.Position.BlockDistance(pos);
                    if (myDist < priorDist) {
                        buildingFlaggedPositions[pos] = building;
                    }
                }
                else {
                    buildingFlaggedPositions.Add(pos, building);
                }
            }
        }
    }

    /// <summary>
    /// Scans a square from -range to range on x and z, skipping cells where |i|+|j| exceeds
    /// range+4. With range 4 the largest sum is 8, which is not above 8, so the full 9x9 square is
    /// kept. With range 8, corner cells such as (8,5), whose sum of 13 exceeds 12, are cut.
    /// </summary>
    void DrawPreviewTiles(int range) {
        if (DebugCommands.hideHighlightTiles) { return; }

        for (int i = -range; i <= range; i++) {
            for (int j = -range; j <= range; j++) {
                if (Mathf.Abs(i) + Mathf.Abs(j) > range + 4) { continue; }

                // Only x and z are offset. The height comes from the terrain column's preview
                // position, and columns without one are skipped.
                GridPos xzPos = cursor.highlightedTarget.actionPosition.Offset(new GridPos(i, 0, j));
                TerrainColumn column = BlockManager.Instance.GetTerrain(xzPos);
                if (column == null) { continue; }

                GridPos previewActionPos;
                if (!column.TryGetPreviewActionPos(xzPos.y, out previewActionPos)) {
                    continue;
                }

                // Only positions the cursor's build check accepts get a tile.
                InvalidReason reason = cursor.BuildCursorResult(previewActionPos);
                if (reason == InvalidReason.None) {
                    PreviewTile tile = tilePool.PooledObject();

                    HighlightType highlightType;
                    if (buildingFlaggedPositions.ContainsKey(previewActionPos)) {
                        highlightType = HighlightType.Glowing;
                    }
                    else if (CustomCursor.Instance.isCurrentBuildingWaterConsumer && BlockManager.Instance.IsWaterAdjacent(previewActionPos)) {
                        highlightType = HighlightType.Hydrated;
                    }
                    else {
                        highlightType = HighlightType.Default;
                    }

                    tile.AdjustMeshAndMaterial(previewActionPos, highlightType);

                    // Directional structures get an extra arrow tile for the default access at
                    // that spot. Input uses dir, and output uses the inverse of dir.
                    if (cursor.cursorStructureType == StructureType.Chute
                        || cursor.cursorStructureType == StructureType.ConveyorBelt
                        || cursor.cursorStructureType == StructureType.Rail) 
                    {
                        int dir;
                        AccessType access = BlockManager.Instance.DefaultAccessForPos(cursor.cursorStructureType, previewActionPos, out dir);

                        if (access == AccessType.In) {
                            PreviewTile tileIn = tilePool.PooledObject();
                            tileIn.AdjustMeshAndMaterial(previewActionPos, HighlightType.Input, dir);
                        }
                        else if (access == AccessType.Out) {
                            PreviewTile tileOut = tilePool.PooledObject();
                            tileOut.AdjustMeshAndMaterial(previewActionPos, HighlightType.Output, GridData.Inverse(dir));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resets the tile and volume pools, then deactivates every line from this redraw and empties
    /// the list, ready for the next redraw.
    /// </summary>
    void ClearBuildPreviews() {
        tilePool.Reset();
        volumeHighlightPool.Reset();

        for (int i = 0; i < buildPreviewLines.Count; i++) {
            buildPreviewLines[i].gameObject.SetActive(false);
        }
        buildPreviewLines.Clear();
    }
}
