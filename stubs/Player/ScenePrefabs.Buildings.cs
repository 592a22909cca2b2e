// Stand-in for Unity's prefab files, continued: the building prefabs Building.PrefabForBuilding hands out, each
// its Building subclass with its inventory and a box over its footprint, and the structures' render pieces
// (rail, chute and belt pieces, pipe renders) the structures instantiate, and the cursor's build marker, which
// hold no collider; and the wagons, harvesters, rail carts and item movers the build cursor places, and the
// mana packet an extractor sends.
using System;
using UnityEngine;

public static partial class Scene {
	static void BuildingPrefabs(PrefabManager m) {
		m.bakery = BuildingPrefab("Bakery", typeof(Building));
		m.barn = BuildingPrefab("Barn", typeof(Building));
		m.construction = BuildingPrefab("Construction", typeof(Construction));
		m.crate = BuildingPrefab("Crate", typeof(Building));
		m.crusher = BuildingPrefab("Crusher", typeof(Building));
		m.diffuser = BuildingPrefab("Diffuser", typeof(Building));
		m.enchanter = BuildingPrefab("Enchanter", typeof(Building));
		m.extractor = BuildingPrefab("Extractor", typeof(Building));
		m.farmPrefab = BuildingPrefab("Farm", typeof(Farm));
		m.foresterPrefab = BuildingPrefab("Forester", typeof(Forester));
		m.foundry = BuildingPrefab("Forge", typeof(Building));
		m.enchantedForge = BuildingPrefab("Enchanted Forge", typeof(Building));
		m.mill = BuildingPrefab("Grain Mill", typeof(Building));
		m.incinerator = BuildingPrefab("Incinerator", typeof(Building), 1);
		m.infuser = BuildingPrefab("Infuser", typeof(Building));
		m.housePrefab = BuildingPrefab("Lodge", typeof(House));
		m.mine = BuildingPrefab("Mine", typeof(Building));
		m.lumberMillPrefab = BuildingPrefab("Lumber Mill", typeof(Building));
		m.market = BuildingPrefab("Market", typeof(Market));
		m.machineShop = BuildingPrefab("Machine Shop", typeof(Building));
		m.packager = BuildingPrefab("Packager", typeof(Building));
		m.sheepPasturePrefab = BuildingPrefab("Pasture", typeof(Building));
		m.powerWheel = BuildingPrefab("Power Gear", typeof(Building));
		m.railDepot = BuildingPrefab("Rail Depot", typeof(Building));
		m.recharger = BuildingPrefab("Recharger", typeof(Building), 1);
		m.school = BuildingPrefab("School", typeof(Building));
		m.silo = BuildingPrefab("Silo", typeof(Building), 1);
		m.steamPowerPlant = BuildingPrefab("Steam Power Plant", typeof(SteamPowerPlant));
		m.stockpile = BuildingPrefab("Stockpile", typeof(Building));
		m.stoneMason = BuildingPrefab("Stone Mason", typeof(Building));
		m.teleporter = BuildingPrefab("Teleporter", typeof(Teleporter));
		m.tradingPost = BuildingPrefab("Trading Post", typeof(Building));
		m.well = BuildingPrefab("Well", typeof(Well), 1);
		m.garage = BuildingPrefab("Garage", typeof(Building));
		m.voidBuilding = BuildingPrefab("Void", typeof(VoidBuilding), 1);
		m.workshop = BuildingPrefab("Workshop", typeof(Building));
		m.zipLine = BuildingPrefab("Zip Line", typeof(ZipLine));

		foreach (AutoPathType t in new[] { AutoPathType.Straight, AutoPathType.Corner, AutoPathType.Ramp, AutoPathType.SteepRamp }) {
			GameObject rail = RenderPrefab("Rail Path " + t);
			rail.AddComponent<RailPath>().railPathType = t;
			GameObject chute = RenderPrefab("Chute Path " + t);
			GameObject belt = t == AutoPathType.Corner ? null : Player.Prefab("Belt Path " + t);
			if (null != belt) {
				GameObject surface = Child(belt, "Belt Surface", typeof(MeshFilter), typeof(MeshRenderer), typeof(BeltSurface));
				surface.GetComponent<BeltSurface>().r = surface.GetComponent<MeshRenderer>();
			}
			switch (t) {
				case AutoPathType.Straight: m.railPathStraight = rail; m.chutePathStraight = chute; m.beltPathStraight = belt; break;
				case AutoPathType.Corner: m.railPathCorner = rail; m.chutePathCorner = chute; break;
				case AutoPathType.Ramp: m.railPathRamp = rail; m.chutePathRamp = chute; m.beltPathRamp = belt; break;
				default: m.railPathRampSteep = rail; m.chutePathRampSteep = chute; m.beltPathRampSteep = belt; break;
			}
		}
		m.manaPipePathStraight = RenderPrefab("Mana Pipe Path Straight");
		m.steamPipeRender = RenderPrefab("Steam Pipe Render");
		m.cursorPreviewPrefab = RenderPrefab("Cursor Preview");

		m.wagon = AgentPrefab("Wagon", typeof(ItemAgent), ItemType.Wagon);
		m.harvester = AgentPrefab("Harvester", typeof(Harvester), ItemType.Harvester);
		m.railCart = AgentPrefab("Rail Cart", typeof(RailCart), ItemType.RailCart);
		m.physicalItemMover = AgentPrefab("Physical Item Mover", typeof(PhysicalItemMover), ItemType.PhysicalItemMover);
		m.manaPipeItem = AgentPrefab("Mana Pipe Item", typeof(ManaPipeItem), ItemType.ManaPipeItem);
	}

	// An agent or conveyor the build cursor places, on the agents' layer.
	static GameObject AgentPrefab(string name, Type type, ItemType itemType) {
		GameObject go = TargetPrefab(name, type, new Vector3(0.5f, 1f, 0.5f));
		go.layer = AgentLayer;
		go.GetComponent<ItemConveyor>().type = itemType;
		return go;
	}

	// A 3x3 building four blocks high, or one cell across.
	static GameObject BuildingPrefab(string name, Type type, int width = 3) {
		GameObject go = TargetPrefab(name, type, new Vector3(width, 2f, width));
		BlankMaterials(go);
		return go;
	}

	// Every renderer of a prefab has its material, as the editor gives it.
	public static void BlankMaterials(GameObject go) {
		foreach (MeshRenderer r in go.GetComponentsInChildren<MeshRenderer>(true)) {
			if (null == r.sharedMaterial) {
				r.sharedMaterial = new Material((Shader)null) { name = r.gameObject.name };
			}
		}
	}

	static GameObject RenderPrefab(string name) {
		GameObject go = Player.Prefab(name);
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>();
		return go;
	}
}
