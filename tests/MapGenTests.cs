using UnityEngine;
using Xunit;

public class MapGenTests {
	// Corners run NE, SE, SW, NW; a side holds its two corners, and the floor block holds the lowest.
	[Fact]
	public void ColumnCornersShapeTheFloorAndTheCost() {
		BlockManager bm = new GameObject().AddComponent<BlockManager>();
		TerrainColumn c = new TerrainColumn(new GridPos(3, 0, 4), null);
		c.SetCornersToGlobalHeight(1f, false);
		Assert.Equal(2, c.globalMinBlockY);
		Assert.Equal(GroundFillState.Full, c.FillDataForBlock(1).fillState);
		Assert.Equal(GroundFillState.None, c.FillDataForBlock(2).fillState);
		Assert.Empty(bm.modifiedPositionQueue);

		c.SetHeightForCornersOnSide(GridData.dirN, 1.5f, false);
		Assert.Equal(1.5f, c.GlobalEdgeHeight(GridData.dirN));
		Assert.Equal(1.25f, c.GlobalEdgeHeight(GridData.dirE));
		Assert.Equal(1.5f, c.GetGlobalCorner(GridData.dirNW - 4));
		GroundFillData ramp = c.FillDataForBlock(2);
		Assert.Equal(GroundFillState.PartialRamp, ramp.fillState);
		Assert.Equal(GridData.dirS, ramp.rampDir);
		Assert.Equal(1.25f, c.entityHeight);

		Assert.Equal(1, c.AmountToFillToGlobalHeight(1.5f));
		Assert.Equal(0, c.AmountToFillToGlobalHeight(1f));
		Assert.Equal(2, c.AbsDiffFromGlobalHeight(0.5f));

		// Filling queues every block from the old floor to the new surface.
		c.FillToGlobalHeight(2f);
		Assert.Equal(4, c.globalMinBlockY);
		Assert.Equal(new[] { new GridPos(3, 2, 4), new GridPos(3, 3, 4), new GridPos(3, 4, 4) }, bm.modifiedPositionQueue);
		c.ClampToGlobalHeight(0.5f);
		Assert.Equal("0.5,0.5,0.5,0.5", c.DataString());
	}
}
