/*
 * Per-type agent settings; ConfigureAgent copies plant ability, speed and harvest filter onto an
 * agent, but not populationValue.
 */
using UnityEngine;

public class AgentDefinition {
	public bool canPlant;

	public float defaultSpeed;

	public ItemType harvestableFilter;

	public int populationValue = 1;

	public void ConfigureAgent (ItemAgent agent) {
		agent.canPlant = this.canPlant;
		agent.baseMoveSpeed = this.defaultSpeed;
		agent.harvestableFilter = this.harvestableFilter;
	}
}
