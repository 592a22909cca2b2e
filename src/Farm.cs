using System.Collections.Generic;

// Grows crops; each farm tile linked nearby adds to its production speed.
public class Farm : Building {
	public static int MaxFarmRadius = 3;
	public static int BonusPercentPerFarmTile = 10;

	protected override void Awake() {
		base.Awake();
		linkedPositions = new List<GridPos>();
	}

	public static List<GridPos> PotentialLinkedPositions(GridPos origin) {
		return TerrainPositionsAround(origin, MaxFarmRadius);
	}

	// The terrain top of every existing column in the square of the given radius around origin.
	public static List<GridPos> TerrainPositionsAround(GridPos origin, int radius) {
		List<GridPos> positions = new List<GridPos>();
		for (int z = -radius; z <= radius; z++) {
			for (int x = -radius; x <= radius; x++) {
				TerrainColumn column = BlockManager.Instance.GetTerrain(origin.Offset(new GridPos(x, 0, z)));
				if (null != column) {
					positions.Add(column.TerrainTopPos());
				}
			}
		}
		return positions;
	}

	public override float ProductionSpeed() {
		return base.ProductionSpeed() * (100 + linkedPositionCount * BonusPercentPerFarmTile) / 100f;
	}
}
