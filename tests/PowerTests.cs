using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static GameScene;

public class PowerTests {
	static Building NewBuilding(BuildingType type) {
		GameObject go = new GameObject();
		go.AddComponent<Inventory>();
		Building b = go.AddComponent<Building>();
		b.type = type;
		return b;
	}

	// A new game on the flat Empty map (base at 0,0,0, a worker at 2,0,0), building for free.
	static void NewGame() {
		NewEmptyGame();
		GameManager.Instance.creativeMode = true;
	}

	static Block At(int x, int y, int z) { return BlockManager.Instance.GetBlock(new GridPos(x, y, z)); }

	static Block PlaceAt(int x, int z) {
		Run("point " + x + " 0 " + z, "click", "point 0 0 -8", "key Escape");
		return At(x, 0, z);
	}

	static Building Build(BuildingType type, int x, int z) {
		CustomCursor.Instance.TrySetCursor(type);
		return PlaceAt(x, z).building;
	}

	static LogicStructure Place(StructureType type, int x, int z) {
		CustomCursor.Instance.TrySetCursor(type);
		return PlaceAt(x, z).GetLogicStructure();
	}

	// A steam pipe run from a producing plant to a lumber mill sawing planks: the plant's 400 meets
	// the two requests of 100 and the mill works a whole 100% faster. Removing the plant takes its
	// steam connector with it, and the mill's request goes unmet.
	[Fact]
	public void SteamPipeRunPowersTheMill() {
		NewGame();
		Building plant = Build(BuildingType.SteamPowerPlant, 8, 0);
		Building mill = Build(BuildingType.LumberMill, 8, 6);
		plant.inventory.AddItem(ItemType.Coal, 2, SlotFilter.InputOnly);
		plant.inventory.AddItem(ItemType.Water, 4, SlotFilter.InputOnly);
		plant.OnInventoryChanged();
		mill.inventory.AddItem(ItemType.Wood, 6, SlotFilter.InputOnly);
		mill.OnInventoryChanged();
		float unpowered = mill.ProductionSpeed();

		CustomCursor.Instance.TrySetCursor(StructureType.SteamPipe);
		Run("frames 30", "point 8 22 0", "down", "point 8 22 1", "point 8 22 6", "up", "frames 2");
		PowerNetwork network = Assert.Single(GameManager.Instance.powerNetworks);
		Assert.Equal(400f, network.totalPowerProduced);
		Assert.Equal(200f, network.totalPowerRequested);
		Assert.Equal(1f, network.fulfillmentPercent);
		Assert.Equal(unpowered + 1f / 3f, mill.ProductionSpeed(), 4);

		plant.RemoveFromGame(true);
		Run("frames 2");
		Assert.Null(At(8, GridPos.steamLayer, 0).overlayStructure);
		network = Assert.Single(GameManager.Instance.powerNetworks);
		Assert.Equal(0f, network.totalPowerProduced);
		Assert.Equal(0f, mill.powerConsumer.FinalFulfillment());
		Assert.Null(Player.LastException);
	}

	// A worker stepping onto an agent trigger sends 1 through an Or gate to a lamp, which lights and
	// passes it to a timer; a second later a counter counts it. Activating (ctrl+click) flips the
	// trigger to 0 and the lamp goes out; once unlinked, flipping it no longer reaches the gate.
	[Fact]
	public void TriggerSignalPassesThroughAGateToALamp() {
		NewGame();
		LogicStructure trigger = Place(StructureType.AgentTrigger, 3, 0);
		LogicStructure gate = Place(StructureType.LogicGate, 5, 2);
		LogicLamp lamp = (LogicLamp)Place(StructureType.LogicLamp, 6, 2);
		LogicStructure timer = Place(StructureType.LogicFunctionTimer, 5, -2);
		LogicStructure counter = Place(StructureType.LogicFunctionCounter, 6, -2);
		trigger.ToggleLink(gate);
		gate.ToggleLink(lamp);
		lamp.ToggleLink(timer);
		timer.ToggleLink(counter);

		ItemAgent worker = AgentManager.Instance.agents.Find(a => a.occupiedNode.position.Matches(new GridPos(2, 0, 0)));
		worker.AssignAndRunMove(new GridPos(3, 0, 0));
		Run("wait 0.5");
		Assert.Equal(1f, gate.currentValue);
		Assert.True(lamp.lampLight.enabled);
		Assert.Equal(0f, counter.currentValue);
		Run("wait 1");
		Assert.Equal(1f, counter.currentValue);

		trigger.Activate();
		Run("frames 3");
		Assert.False(trigger.currentBoolValue);
		Assert.False(lamp.lampLight.enabled);

		trigger.ToggleLink(gate);
		Assert.Empty(gate.parentStructures);
		trigger.Activate();
		Run("frames 3");
		Assert.True(trigger.currentBoolValue);
		Assert.False(lamp.lampLight.enabled);
		Assert.Null(Player.LastException);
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

	static void DragPipe(string from, string next, string to) {
		Run("point " + from, "down", "point " + next, "point " + to, "up");
	}

	// An extractor's mana producer with a run east to a diffuser and one north to a dead end: the
	// trace numbers the way to the diffuser, and packets try that outlet first.
	[Fact]
	public void ManaPipesSendPacketsTowardTheDiffuser() {
		NewGame();
		Build(BuildingType.Extractor, -10, 0);
		Build(BuildingType.Diffuser, -6, 0);
		CustomCursor.Instance.TrySetCursor(StructureType.ManaPipe);
		Run("frames 30");
		DragPipe("-10 20 0", "-9 20 0", "-6 20 0");
		DragPipe("-10 20 0", "-10 20 1", "-10 20 2");
		ManaPipe producer = (ManaPipe)At(-10, GridPos.logicLayer, 0).pathStructure;
		ManaPipe deadEnd = (ManaPipe)At(-10, GridPos.logicLayer, 2).pathStructure;
		Assert.Equal(StructureType.ManaProducer, producer.block.overlayStructure.type);
		Assert.Equal(4, producer.distanceFromDiffuser);
		Assert.Equal(0, deadEnd.distanceFromDiffuser);
		Assert.Equal(new List<int> { GridData.dirE, GridData.dirN }, producer.sortedOutlets);
		Assert.Null(Player.LastException);
	}
}
