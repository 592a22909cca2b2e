// Stand-in for the circuit puzzle prototype's scene file: builds it in code as the player loads it. Objects
// are made inactive, given their components and fields, then activated. Renderers get a blank material;
// only the blocks carry colliders, so the mouse ray finds the block under it.
using System;
using UnityEngine;

public static class CircuitScene {
	public static void Build() {
		// Looks straight down on the 26 x 16 grid centred on the origin; screen up is +z.
		GameObject cam = Scene.SceneObject("Main Camera", typeof(Camera));
		cam.transform.position = new Vector3(0f, 16f, 0f);
		cam.transform.rotation = Quaternion.Euler(90f, 0f, 0f);

		GameObject materials = Scene.SceneObject("Circuit Material Manager", typeof(CircuitMaterialManager));
		CircuitMaterialManager mm = materials.GetComponent<CircuitMaterialManager>();
		mm.starSource = Blank("Star Source");
		mm.starTarget = Blank("Star Target");
		mm.filledStarSprite = new Sprite { name = "Filled Star" };
		mm.emptyStarSprite = new Sprite { name = "Empty Star" };

		GameObject prefabs = Scene.SceneObject("Circuit Prefab Manager", typeof(CircuitPrefabManager));
		CircuitPrefabManager pm = prefabs.GetComponent<CircuitPrefabManager>();
		pm.emptyBlockPrefab = BlockPrefab();
		pm.producerPrefab = Prefab("Producer", typeof(MeshRenderer));
		pm.consumerPrefab = Prefab("Consumer", typeof(MeshRenderer));
		pm.pipePrefab = Prefab("Pipe", typeof(MeshRenderer), typeof(CircuitPipe));
		CircuitPipe pipe = pm.pipePrefab.GetComponent<CircuitPipe>();
		pipe.pipeRenderer = pm.pipePrefab.GetComponent<MeshRenderer>();
		pm.highlightPrefab = Prefab("Highlight", typeof(MeshRenderer));
		pm.junctionPrefab = Prefab("Junction", typeof(MeshRenderer));
		pm.agentPrefab = Prefab("Agent", typeof(MeshRenderer));
		MeshRenderer agentIcon = Child(pm.agentPrefab, "Icon");
		CircuitAgent agent = pm.agentPrefab.AddComponent<CircuitAgent>();
		agent.basicRenderer = pm.agentPrefab.GetComponent<MeshRenderer>();
		agent.iconRenderer = agentIcon;
		pm.flowIndicatorPrefab = Prefab("Flow Indicator", typeof(MeshRenderer));
		pm.node = Prefab("Node", typeof(MeshRenderer));
		MeshRenderer nodeIcon = Child(pm.node, "Icon");
		CircuitNode node = pm.node.AddComponent<CircuitNode>();
		node.meshRenderer = pm.node.GetComponent<MeshRenderer>();
		node.iconRenderer = nodeIcon;
		pm.receptor = Prefab("Receptor", typeof(MeshRenderer));
		pm.outlet = Prefab("Outlet", typeof(MeshRenderer));
		pm.targetIndicator = Prefab("Target Indicator", typeof(MeshRenderer));
		pm.consumerMaterial = Blank("Consumer");
		pm.producerMaterial = Blank("Producer");

		GameObject grid = Scene.SceneObject("Circuit Grid Manager", typeof(CircuitGridManager));

		cam.SetActive(true);
		materials.SetActive(true);
		prefabs.SetActive(true);
		grid.SetActive(true);
	}

	// A grid cell: its renderer, a unit box collider for the mouse ray and a text label above it.
	static GameObject BlockPrefab() {
		GameObject go = Prefab("Block", typeof(MeshRenderer), typeof(BoxCollider));
		GameObject label = new GameObject("Label");
		label.transform.SetParent(go.transform, false);
		label.transform.localPosition = new Vector3(0f, 0.6f, 0f);
		TextMesh text = label.AddComponent<TextMesh>();
		CircuitBlock block = go.AddComponent<CircuitBlock>();
		block.blockRenderer = go.GetComponent<MeshRenderer>();
		block.label = text;
		return go;
	}

	// Each renderer on the prefab gets a blank material.
	static GameObject Prefab(string name, params Type[] components) {
		GameObject go = Player.Prefab(name);
		foreach (Type t in components) {
			Component c = go.AddComponent(t);
			if (c is Renderer r) r.sharedMaterial = Blank(name);
		}
		return go;
	}

	static MeshRenderer Child(GameObject parent, string name) {
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		MeshRenderer r = go.AddComponent<MeshRenderer>();
		r.sharedMaterial = Blank(name);
		return r;
	}

	static Material Blank(string name) {
		return new Material((Shader)null) { name = name };
	}
}
