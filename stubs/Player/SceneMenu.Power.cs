// Stand-in for Unity's menu and prefab files, continued: the power network inspector's lines, and the logic
// transmission effects (a line and a particle burst between linked logic structures).
using UnityEngine;

public static partial class Scene {
	static void PowerPanels(Menu m) {
		PowerNetworkInspectorPanel p = m.powerNetworkInspectorPanel;
		p.headerText = Label(p.gameObject, "Header", "");
		p.producedText = Label(p.gameObject, "Produced", "");
		p.requestedText = Label(p.gameObject, "Requested", "");
		p.fulfillmentText = Label(p.gameObject, "Fulfilled", "");
	}

	static void LogicPrefabs(PrefabManager m) {
		m.logicTransmissionEffect = Player.Prefab("Logic Transmission Effect");
		m.logicTransmissionEffect.AddComponent<LogicTransmissionEffect>().renderer = m.logicTransmissionEffect.AddComponent<LineRenderer>();
		m.logicTransmissionParticles = Player.Prefab("Logic Transmission Particles");
		m.logicTransmissionParticles.AddComponent<LogicTransmissionParticles>().particles = m.logicTransmissionParticles.AddComponent<ParticleSystem>();
	}
}
