using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static GameScene;

public class PowerTests {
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

	// A plant given water for one load burns it while its steam meter fills, then idles. A steam pipe
	// run to a lumber mill sawing planks: the plant's 400 meets the two requests of 100, and the
	// mill's steam meter fills from the plant's, so the mill works 100% faster for the power and 50%
	// for the steam. Drawn down, the plant burns on until its load is spent; with no water left it
	// offers nothing. Removing the plant takes its steam connector with it.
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
		Run("wait 2");
		Assert.True(plant.progressValueSteam.IsFull());
		Assert.Equal(ProductionState.Producing, plant.productionState);

		CustomCursor.Instance.TrySetCursor(StructureType.SteamPipe);
		Run("frames 30", "point 8 22 0", "down", "point 8 22 1", "point 8 22 6", "up", "frames 2");
		PowerNetwork network = Assert.Single(GameManager.Instance.powerNetworks);
		Assert.Equal(400f, network.totalPowerProduced);
		Assert.Equal(200f, network.totalPowerRequested);
		Assert.Equal(1f, network.fulfillmentPercent);
		Assert.True(mill.progressValueSteam.currentValue > 0.9f);
		Assert.True(plant.progressValueSteam.currentValue < 0.1f);
		Assert.Equal(unpowered + 1.5f / 3f, mill.ProductionSpeed(), 4);

		Run("wait 6");
		Assert.Equal(ProductionState.InputStarved, plant.productionState);
		Assert.Equal(0f, network.totalPowerProduced);
		Assert.Equal(0f, mill.powerConsumer.FinalFulfillment());

		plant.RemoveFromGame(true);
		Run("frames 2");
		Assert.Null(At(8, GridPos.steamLayer, 0).overlayStructure);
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

	// A player toggle sensor linked through a gate to a lamp: selected, its panel's Switch button
	// turns the lamp on and off again, as ctrl+click does.
	[Fact]
	public void SwitchButtonDrivesTheSensor() {
		NewGame();
		LogicStructure sensor = Place(StructureType.PlayerToggleSensor, 5, 4);
		LogicStructure gate = Place(StructureType.LogicGate, 5, 2);
		LogicLamp lamp = (LogicLamp)Place(StructureType.LogicLamp, 6, 2);
		sensor.ToggleLink(gate);
		gate.ToggleLink(lamp);

		Run("press Select", "point 5 0.5 4", "click", "press Switch", "frames 3");
		Assert.True(sensor.currentBoolValue);
		Assert.True(lamp.lampLight.enabled);
		Run("press Switch", "frames 3");
		Assert.False(lamp.lampLight.enabled);
		Assert.Null(Player.LastException);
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

	// An extractor given purified water and fire sends a full packet of each element it uses up into
	// the pipe at its mana producer. Filters beside the producer route them: the water packet to the
	// diffuser, whose building makes purified water of it, the fire packet to a fire consumer on a
	// forge, which takes its charge as fire value: a quarter, 0.2 of which the forge has turned into
	// 2 fuel.
	[Fact]
	public void ExtractedPacketsReachTheDiffuserAndAConsumer() {
		NewGame();
		Building extractor = Build(BuildingType.Extractor, -8, 0);
		Building diffuser = Build(BuildingType.Diffuser, -12, 0);
		Building forge = Build(BuildingType.Forge, -8, -4);
		CustomCursor.Instance.TrySetCursor(StructureType.ManaPipe);
		Run("frames 30");
		DragPipe("-8 20 0", "-9 20 0", "-12 20 0");
		DragPipe("-8 20 0", "-8 20 -1", "-8 20 -4");
		foreach (var (type, at) in new[] { (StructureType.WaterFilter, "-9 20 0"), (StructureType.FireFilter, "-8 20 -1"), (StructureType.FireConsumer, "-8 20 -4") }) {
			CustomCursor.Instance.TrySetCursor(type);
			Run("point " + at, "click");
		}

		extractor.inventory.AddItem(ItemType.PurifiedWater, 1, SlotFilter.InputOnly);
		extractor.inventory.AddItem(ItemType.PurifiedFire, 1, SlotFilter.InputOnly);
		extractor.OnInventoryChanged();
		Run("wait 3");
		Assert.Equal(0, extractor.inventory.Count());
		Assert.Equal(1, diffuser.inventory.Count(ItemType.PurifiedWater));
		Assert.Equal(1, diffuser.inventory.Count());
		Assert.Null(forge.progressValueWater);
		Assert.Equal(0.05f, forge.progressValueFire.currentValue, 4);
		Assert.Equal(2, forge.inventory.CountFilter(ItemType.FilterFuel));
		Assert.Null(Player.LastException);
	}
}
