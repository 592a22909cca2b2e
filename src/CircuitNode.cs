/*
 * Models one node on a circuit block: origins emit agents into their outgoing pipes in rotation,
 * and nodes react to agents that reach them. TryProduce is driven with a time delta and calls
 * Produce, which takes an agent from the grid manager and loads it into a pipe. OnReceivedAgent
 * judges each arriving agent, and LoadAgent claims an agent as delivered here.
 */
using System.Collections.Generic;
using UnityEngine;

[SelectionBase]
public class CircuitNode : MonoBehaviour {

	public CircuitBlock parentBlock;

	public ColorType producedColor;

	public MeshRenderer meshRenderer;
	public MeshRenderer iconRenderer;

	public int numReceptors;

	/// <summary>
	/// Offset where the next outlet search starts; Produce stores dir + 1, and the modulo in
	/// TryProduce wraps it, so after direction 3 the value 4 starts the search at direction 0.
	/// </summary>
	public int lastProducedDir;

	public float productionCooldown;

	public SignalType producedSignal;
	public SignalType consumedSignal;

	public float productionRate;

	public float agentReceiveCountdown;

	void Update() {
		if (agentReceiveCountdown > 0) {
			agentReceiveCountdown -= Time.deltaTime;
		}
	}

	public void SetColor(ColorType c) {
		producedColor = c;
		meshRenderer.material.color = CircuitUtility.ColorForSignalColor(c);
	}

	public void UpdateDisplay() {
		if (IsSignalProducer()) {
			iconRenderer.sharedMaterial = CircuitMaterialManager.Instance.starSource;
			iconRenderer.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
		} else if (IsSignalConsumer()) {
			iconRenderer.sharedMaterial = CircuitMaterialManager.Instance.starTarget;
			iconRenderer.transform.localScale = new Vector3(0.95f, 0.95f, 0.95f);
		} else {
			iconRenderer.enabled = false;
		}
	}

	public static Color RandomNodeColor() {
		int intColor = UnityEngine.Random.Range(0, 3);
		if (intColor == 0) {
			return Color.red;
		} else if (intColor == 1) {
			return Color.green;
		} else {
			return Color.blue;
		}
	}

	/// <summary>
	/// Cooldown drops by productionRate * t and Produce adds 1, so with rate 2 and t 0.25 the
	/// cooldown goes 1, 0.5, 0 and the node emits on every second call.
	/// </summary>
	public void TryProduce(float t) {
		if (productionRate <= 0) {
			return;
		}

		if (productionCooldown > 0) {
			productionCooldown -= productionRate * t;
			if (productionCooldown > 0) {
				return;
			}
		}

		// Tries all four directions, starting after the last one used; only non-full pipes that
		// start at this block count as outputs.
		for (int i = 0; i <= 3; i++) {
			int direction = (i + lastProducedDir) % 4;
			CircuitPipe p = parentBlock.connectedPipes[direction];
			if (null != p && !p.IsFull() && p.startBlock == parentBlock) {
				Produce(direction);
				return;
			}
		}

		// With no free outlet the cooldown is cleared, so the next call retries at once.
		productionCooldown = 0;
	}

	private void Produce(int dir) {
		lastProducedDir = dir + 1;
		productionCooldown ++;

		CircuitAgent a = CircuitGridManager.Instance.NextAgent();
		CircuitGridManager.Instance.agents.Add(a);
		a.carriedColor = producedColor;
		if (producedSignal != SignalType.None) {
			a.carriedSignal = producedSignal;
		}
		a.pipeProgress = 0;
		a.LoadPipePositions(parentBlock.connectedPipes[dir]);
		a.UpdatePosition();
		parentBlock.connectedPipes[dir].LoadAgent(a);
		// Pipe LoadAgent sets this flag true, so it is cleared afterwards to let the agent pick
		// its next outlet.
		a.hasSelectedOutlet = false;

		a.UpdateDisplay();
	}

	public void LoadAgent(CircuitAgent a) {
		if (null != a.currentPipe) {
			a.currentPipe.agentsInPipe.Remove(a);
		}
		a.currentPipe = null;
		// Setting finalNode makes OnReceivedAgent treat this agent as delivered.
		a.hasSelectedOutlet = true;
		a.finalNode = this;
	}

	public bool IsOrigin() {
		return productionRate > 0;
	}

	public bool IsFilterGate() {
		return !IsOrigin() && producedColor != ColorType.Black && producedSignal == SignalType.None && consumedSignal == SignalType.None;
	}

	public bool IsSignalConsumer() {
		return consumedSignal != SignalType.None;
	}

	public bool IsSignalProducer() {
		return producedSignal != SignalType.None;
	}

	/// <summary>
	/// A delivered agent is scored; producers turn Origin agents into carriers and consumers turn
	/// matching carriers into Spent. Any mismatch destroys the agent, and other nodes leave it
	/// alone.
	/// </summary>
	public void OnReceivedAgent(CircuitAgent a) {
		if (a.finalNode == this) {
			a.state = AgentState.ReadyForDestruction;
			CircuitGridManager.Instance.agentCollectTimers.Add(0);
			CircuitGridManager.Instance.money ++;
		} else if (IsSignalProducer()) {
			if (a.state == AgentState.Origin) {
				a.carriedSignal = producedSignal;
				a.carriedColor = producedColor;
				a.state = AgentState.Carry;
				a.UpdateDisplay();
			} else {
				Penalize(a);
			}
		} else if (IsSignalConsumer()) {
			if (a.state == AgentState.Carry && a.carriedSignal == consumedSignal) {
				a.carriedSignal = SignalType.None;
				a.carriedColor = ColorType.Black;
				a.state = AgentState.Spent;
				// Restarts the countdown that Update lowers by frame time.
				agentReceiveCountdown = 5;
				a.UpdateDisplay();
			} else {
				Penalize(a);
			}
		}
	}

	private void Penalize(CircuitAgent agent) {
		agent.FlagForDestruction();
	}

}
