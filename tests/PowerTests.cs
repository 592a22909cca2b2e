using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PowerTests {
	static Building NewBuilding(BuildingType type) {
		GameObject go = new GameObject();
		go.AddComponent<Inventory>();
		Building b = go.AddComponent<Building>();
		b.type = type;
		return b;
	}

	static ManaPipe SteamPipe(BlockManager bm, GridPos p, Building linked) {
		ManaPipe pipe = new GameObject().AddComponent<ManaPipe>();
		pipe.type = StructureType.SteamPipe;
		pipe.Initialize();
		pipe.block = bm.CreateEmptyBlock(p);
		pipe.block.pathStructure = pipe;
		SteamConnector c = new GameObject().AddComponent<SteamConnector>();
		c.block = pipe.block;
		pipe.block.overlayStructure = c;
		c.LinkBuilding(linked);
		return pipe;
	}

	// A plant and a workshop joined by two steam pipes: the plant's output is shared by both
	// consumers, and a rescan leaves each counted in one network.
	[Fact]
	public void SteamNetworkSharesThePlantsOutput() {
		GameManager gm = new GameManager();
		gm.powerNetworks = new List<PowerNetwork>();
		typeof(GameManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, gm);
		BlockManager bm = new GameObject().AddComponent<BlockManager>();
		BuildingManager bum = new GameObject().AddComponent<BuildingManager>();

		Building plant = NewBuilding(BuildingType.SteamPowerPlant);
		plant.powerProducer = new PowerProducer { potentialOutput = 150 };
		plant.powerConsumer = new PowerConsumer();
		Building workshop = NewBuilding(BuildingType.Workshop);
		workshop.powerConsumer = new PowerConsumer();
		bum.AddBuilding(plant);
		bum.AddBuilding(workshop);
		ManaPipe a = SteamPipe(bm, new GridPos(0, GridPos.steamLayer, 0), plant);
		ManaPipe b = SteamPipe(bm, new GridPos(1, GridPos.steamLayer, 0), workshop);
		a.CalcMetadata();
		b.CalcMetadata();
		Assert.NotNull(plant.progressValueSteam);

		List<PowerConduit> conduits = new List<PowerConduit> { a.powerConduit, b.powerConduit };
		bm.ScanConduitsInList(conduits);
		bm.ScanConduitsInList(conduits);
		foreach (PowerNetwork n in gm.powerNetworks) {
			n.CalcOutput();
		}

		PowerNetwork network = Assert.Single(gm.powerNetworks);
		Assert.Equal(200f, network.totalPowerRequested);
		Assert.Equal(0.75f, workshop.powerConsumer.FinalFulfillment());
		workshop.RecalcBonusProductionRate();
		Assert.Equal(0.75f, workshop.currentBonusProductionRate, 4);
	}

	// A fire consumer drains a packet at the transfer rate into the building's fire value, only
	// as far as it has room, a full packet being worth a quarter of it.
	[Fact]
	public void ManaConsumerFillsItsBuildingsElement() {
		float oldDelta = TimeManager.deltaGameTime;
		ManaConsumer consumer = new GameObject().AddComponent<ManaConsumer>();
		consumer.type = StructureType.FireConsumer;
		consumer.Initialize();
		Assert.Equal(ItemType.PurifiedFire, consumer.elementType);
		ManaPipeItem packet = new ManaPipeItem();
		packet.inventory = new GameObject().AddComponent<Inventory>();
		packet.inventory.Init();
		packet.inventory.AddItem(ItemType.PurifiedFire, 1, SlotFilter.None);
		packet.chargeRemaining = 1f;
		Assert.False(consumer.TryDisperse(packet));

		Building forge = NewBuilding(BuildingType.Forge);
		consumer.LinkBuilding(forge);
		TimeManager.deltaGameTime = 0.0625f;
		Assert.True(consumer.TryDisperse(packet));
		Assert.Equal(0.75f, packet.chargeRemaining);
		Assert.Equal(0.0625f, forge.progressValueFire.currentValue);

		forge.progressValueFire.currentValue = 0.875f;
		TimeManager.deltaGameTime = 0.25f;
		Assert.True(consumer.TryDisperse(packet));
		Assert.Equal(0.25f, packet.chargeRemaining);
		Assert.False(consumer.TryDisperse(packet));
		TimeManager.deltaGameTime = oldDelta;
	}

	static ManaPipe ManaPipeAt(BlockManager bm, int x, int z, StructureType overlay) {
		ManaPipe pipe = new GameObject().AddComponent<ManaPipe>();
		pipe.type = StructureType.ManaPipe;
		pipe.block = bm.CreateEmptyBlock(new GridPos(x, GridPos.logicLayer, z));
		pipe.block.pathStructure = pipe;
		if (overlay != StructureType.None) {
			pipe.block.overlayStructure = new GameObject().AddComponent<ManaPipeStructure>();
			pipe.block.overlayStructure.type = overlay;
		}
		NavData node = new GameObject().AddComponent<NavData>();
		node.position = pipe.block.Position;
		node.parentBlock = pipe.block;
		node.navPathType = NavPathType.ManaPipe;
		var cache = (Dictionary<GridPos, NavData>)typeof(NavManager).GetField("navDataCache", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(NavManager.Instance);
		cache[node.position] = node;
		return pipe;
	}

	static void Lay(ManaPipe from, ManaPipe to, int dir) {
		from.AddPipeDir(dir, true);
		to.AddPipeDir(GridData.Inverse(dir), false);
		from.ThisNode.navNeighbors[dir] = to.ThisNode;
		from.matchingNeighborStructures[dir] = to;
	}

	// From a producer, one run leads east to a diffuser and one north to a dead end: the trace
	// numbers the way to the diffuser, and packets try that outlet first.
	[Fact]
	public void ManaPipesSendPacketsTowardTheDiffuser() {
		BlockManager bm = new GameObject().AddComponent<BlockManager>();
		ManaPipe producer = ManaPipeAt(bm, 0, 0, StructureType.ManaProducer);
		ManaPipe middle = ManaPipeAt(bm, 1, 0, StructureType.None);
		ManaPipe diffuser = ManaPipeAt(bm, 2, 0, StructureType.ManaDiffuser);
		ManaPipe deadEnd = ManaPipeAt(bm, 0, 1, StructureType.None);
		Lay(producer, deadEnd, GridData.dirN);
		Lay(producer, middle, GridData.dirE);
		Lay(middle, diffuser, GridData.dirE);

		bm.ScanAllPipesInList(new List<ManaPipe> { producer, middle, diffuser, deadEnd });
		Assert.Equal(2, producer.distanceFromDiffuser);
		Assert.Equal(1, middle.distanceFromDiffuser);
		Assert.Equal(0, deadEnd.distanceFromDiffuser);
		Assert.Equal(new List<int> { GridData.dirE, GridData.dirN }, producer.sortedOutlets);
		Assert.Equal(new List<int> { GridData.dirE }, middle.sortedOutlets);
		Assert.True(producer.ThisNode.IsNavigableDirectionOut(GridData.dirN));
		Assert.False(middle.ThisNode.IsNavigableDirectionIn(GridData.dirW));
	}
}
