/*
 * Produces at a rate scaled by how many terrain columns surround it. It swaps the water mesh
 * between empty and full materials as water enters or leaves its inventory.
 */
using UnityEngine;
using System.Collections.Generic;

public class Well : Building {
	public static int MaxWellRadius = 7;
	public static int MaxWellPath = 10;
	/// <summary>
	/// Equals the number of offsets within 7 on each axis and Manhattan distance 10: 225 square
	/// cells minus 10 per corner.
	/// </summary>
	public static int MaxTileCount = 185;

	public Material emptyMaterial;
	public Material fullMaterial;
	public MeshRenderer waterRenderer;

	private bool isWaterDisplayed;
	private float productionRate;

	protected override void Awake() {
		base.Awake ();
		linkedPositions = new List<GridPos> ();
	}

	protected virtual void Start() {
		TryBeginProduction ();
	}

	public override Vector3 CubeHighlightSize() {
		return new Vector3 (1.1f, 1, 1.1f);
	}

	public override void LoadFromData(BuildingData data) {
		base.LoadFromData (data);

		// After loading, the display follows the stored water.
		isWaterDisplayed = inventory.Count (ItemType.Water) > 0;
		UpdateDisplay ();
	}

	void UpdateDisplay() {
		waterRenderer.sharedMaterial = isWaterDisplayed ? fullMaterial : emptyMaterial;
	}

	public override void OnInventoryChanged() {
		base.OnInventoryChanged ();

		int waterAmount = inventory.Count (ItemType.Water);
		// Materials change only when water presence flips, not on every inventory change.
		if (waterAmount > 0 != isWaterDisplayed) {
			isWaterDisplayed = waterAmount > 0;
			UpdateDisplay ();
		}
	}

	public static List<GridPos> LinkedTerrainPositionsForOrigin(GridPos origin) {
		List<GridPos> positions = new List<GridPos> ();
		for (int z = -MaxWellRadius; z <= MaxWellRadius; z++) {
			for (int x = -MaxWellRadius; x <= MaxWellRadius; x++) {
				// Drops the square's corners, where the combined offset exceeds 10.
				if (Mathf.Abs (z) + Mathf.Abs (x) > MaxWellPath)
					continue;
				GridPos newPosition = origin.Offset (new GridPos (z, 0, x)); 
				TerrainColumn column = BlockManager.Instance.GetTerrain (newPosition);
				// Offsets without terrain are skipped, so wells near map edges get fewer
				// positions.
				if (column == null) continue;
				positions.Add (column.TerrainTopPos());
			}
		}
		return positions;
	}

	public override void FinalizeLinkedPositions ()
	{
		base.FinalizeLinkedPositions ();
		// Fraction of the full neighborhood; 148 linked positions give 0.8, which scales
		// ProductionSpeed.
		productionRate = (float)linkedPositionCount / (float)MaxTileCount;
	}

	public override float ProductionSpeed() {
		return base.ProductionSpeed () * productionRate;
	}

	public override string DetailText() {
		return "Production " + TextDisplay.Percent (productionRate);
	}
}
