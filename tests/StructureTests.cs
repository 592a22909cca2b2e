/*
 * Checks the static type rules on Structure and how linked logic structures pass values, without
 * booting a scene.
 */
using Xunit;

public class StructureTests {
	[Fact]
	public void TypeRules() {
		Assert.True(Structure.IsPath(StructureType.FootPath));
		Assert.True(Structure.IsOverlay(StructureType.LogicGate));
		Assert.True(Structure.IsDefaultStructure(StructureType.StoneWall));
		Assert.True(Structure.IsConveyorBelt(StructureType.ConveyorBeltCloth));
		Assert.True(Structure.UsesPipeCursor(StructureType.SteamPipe));
		Assert.True(Structure.UsesAutoPathCursor(StructureType.Rail));
		// Rails take the auto path cursor and roads do not.
		Assert.False(Structure.UsesAutoPathCursor(StructureType.Road));
		Assert.True(Structure.IsPhysicalItemPathStructure(StructureType.Chute));
		Assert.False(Structure.IsPhysicalItemPathStructure(StructureType.FootPath));

		// Walls stop water and walkers; bridges and ducts let them through.
		Assert.True(Structure.IsSolid(StructureType.StoneWall));
		Assert.False(Structure.IsSolid(StructureType.WoodBridge));
		Assert.False(Structure.IsSolid(StructureType.WaterDuct));
		Assert.True(Structure.CanSupportPathsInSameBlock(StructureType.WoodBridge));
		Assert.False(Structure.IsCenterNavigable(StructureType.StoneWall));

		// Road and FootPath count as compatible for the remove filter; Rail and Road do not.
		Assert.True(Structure.IsBlockRemoveFilterCompatible(StructureType.Road, StructureType.FootPath));
		Assert.False(Structure.IsBlockRemoveFilterCompatible(StructureType.Rail, StructureType.Road));

		// A foot path needs ground under it, and a partial ramp is enough; a logic gate needs
		// none.
		Assert.Equal(InvalidReason.NeedsSupportBlock, Structure.CalcFoundationStateForStructure(StructureType.FootPath, GroundFillState.None));
		Assert.Equal(InvalidReason.None, Structure.CalcFoundationStateForStructure(StructureType.FootPath, GroundFillState.PartialRamp));
		Assert.Equal(InvalidReason.None, Structure.CalcFoundationStateForStructure(StructureType.LogicGate, GroundFillState.None));

		// Stairs anchor at their back: west when they face east.
		Assert.True(Structure.HasInternalAnchorInGlobalDir(StructureType.Stairs, GridData.dirW, GridData.dirE));
		Assert.False(Structure.HasInternalAnchorInGlobalDir(StructureType.Stairs, GridData.dirE, GridData.dirE));
		Structure stairs = new Structure { type = StructureType.Stairs, facingDir = GridData.dirE };
		// Facing east, the front edge is at ground level and the back edge is two block heights
		// up.
		Assert.Equal(0f, stairs.NavEdgeHeightForWorldDir(GridData.dirE));
		Assert.Equal(2 * GridPos.blockHeight, stairs.NavEdgeHeightForWorldDir(GridData.dirW));

		Assert.Equal(StructureType.FarmTile, Structure.SeedAcceptingStructure(ItemType.GrainSeedsFertilized));
		Assert.Equal(StructureType.TreePlanter, Structure.SeedAcceptingStructure(ItemType.TreeSeeds));
		Assert.Equal(ItemType.FilterFarmSeeds, new Structure { type = StructureType.FarmTile }.ItemFilter());
	}

	[Fact]
	public void LogicLinksCarryValues() {
		LogicStructure a = new LogicStructure();
		LogicStructure c = new LogicStructure();
		LogicFunctionDelta delta = new LogicFunctionDelta();
		LogicGate gate = new LogicGate { logicGateType = LogicGateType.And };
		// a feeds delta and gate, and c also feeds gate, so gate has two parents.
		a.ToggleLink(delta);
		a.ToggleLink(gate);
		c.ToggleLink(gate);
		Assert.True(a.IsLinkedToOther(gate));

		a.currentValue = 3;
		a.isQueuedForSend = true;
		// Sending clears a's queue flag and gives delta the 3, which queues delta to pass it on;
		// gate still reads 0 after the send.
		a.SendValue();
		Assert.False(a.isQueuedForSend);
		Assert.Equal(3f, delta.currentValue);
		Assert.True(delta.isQueuedForSend);
		Assert.Equal(0f, gate.currentValue);

		c.currentBoolValue = true;
		gate.ReceiveValue(1);
		Assert.True(gate.GetBoolState());
		// The 4 is a's 3 plus one more from c, whose only set value is its true bool.
		Assert.Equal(4f, gate.SumFloatFromParents());

		// A second toggle removes the link, which leaves c as gate's only parent.
		a.ToggleLink(gate);
		Assert.False(a.IsLinkedToOther(gate));
		Assert.Single(gate.parentStructures);
	}
}
