using System.Collections.Generic;

// Produces wood; each tree linked nearby adds to its production speed.
public class Forester : Building {
	public static int MaxForesterRadius = 4;
	public static int BonusPercentPerTree = 5;

	protected override void Awake() {
		base.Awake();
		linkedPositions = new List<GridPos>();
	}

	public static List<GridPos> PotentialLinkedPositions(GridPos origin) {
		return Farm.TerrainPositionsAround(origin, MaxForesterRadius);
	}

	public override float ProductionSpeed() {
		return base.ProductionSpeed() * (100 + linkedPositionCount * BonusPercentPerTree) / 100f;
	}
}
