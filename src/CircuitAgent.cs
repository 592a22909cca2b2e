/*
 * Moves a signal-carrying agent along circuit pipes. Each pipe is crossed as pipeProgress goes
 * from 0 to 1, passing the start block, the pipe center and the end block. At the midpoint the
 * agent picks its next pipe or waits, and waiting too long marks it for destruction.
 */
using System.Collections.Generic;
using UnityEngine;

[SelectionBase]
public class CircuitAgent : MonoBehaviour {
	public MeshRenderer basicRenderer;
	public MeshRenderer iconRenderer;

	public AgentState state;
	public CircuitPipe currentPipe;

	public Vector3 startPos;
	public Vector3 midPos;
	public Vector3 endPos;

	public bool hasSelectedOutlet;
	public bool isInFinalPipe;
	public int index;
	public float pipeProgress;
	public SignalType carriedSignal;
	public ColorType carriedColor;
	public CircuitNode finalNode;
	public float expireProgress;

	/// <summary>
	/// An agent carrying a signal shows only the icon, tinted and emissive in the carried color; an
	/// agent without one shows the plain mesh in that color.
	/// </summary>
	public void UpdateDisplay() {
		Color c = CircuitUtility.ColorForSignalColor (carriedColor);
		if (carriedSignal != SignalType.None) {
			iconRenderer.material.color = c;
			iconRenderer.material.SetColor ("_EmissionColor", c);
			basicRenderer.enabled = false;
			iconRenderer.enabled = true;
		} else {
			iconRenderer.enabled = false;
			basicRenderer.material.color = c;
			basicRenderer.enabled = true;
		}
	}

	public void LoadPipePositions(CircuitPipe p) {
		if (null != p) {
			startPos = p.startBlock.transform.position;
			midPos = p.transform.position;
			endPos = p.endBlock.transform.position;
		}
	}

	public void UpdateAgent(float t) {

		pipeProgress += t;
		if (pipeProgress >= 1) {
			//arrived at first destination
			if (null != finalNode) {
				// An agent with a final node hands itself over and stops here, with no position
				// update.
				finalNode.OnReceivedAgent (this);
				return;
			} else if (null == currentPipe) {
				FlagForDestruction ();
				return;
			} else {
				// Clears the outlet choice so the next midpoint selects again.
				hasSelectedOutlet = false;
				// Excess progress carries over, so reaching 1.2 continues at 0.2.
				pipeProgress -= 1;
				LoadPipePositions (currentPipe);
				if (null != currentPipe.startBlock.node) {
					currentPipe.startBlock.node.OnReceivedAgent (this);
				}

			}
		} else if (pipeProgress >= 0.5f) {

			if (null == currentPipe) {
				if (null == finalNode)
					FlagForDestruction ();
				return;
			}

			// Selection is skipped while an outlet is already chosen.
			if (!hasSelectedOutlet) {

				if (currentPipe.isFinalOutlet) {
					currentPipe.endBlock.node.LoadAgent (this);
					return;
				}

				//pipe is filtering out our color
				if (!currentPipe.CanProceedToEnd (this)) {
					// Holding at 0.5 parks the agent at the pipe center while it waits.
					pipeProgress = 0.5f;
					IncreaseExpiration ();
					return;
				}

				if (currentPipe.nextPipes.Count == 0) {
					pipeProgress = 0.5f;
					IncreaseExpiration ();
					return;
				}

				bool couldExit = false;
				CircuitPipe p = currentPipe.NextAvailableOutlet (this, ref couldExit);
				if (null != p) {
					p.LoadAgent (this);
				} else {
					// When NextAvailableOutlet reports couldExit, the agent waits without ageing.
					if (!couldExit)
						IncreaseExpiration ();
					pipeProgress = 0.5f;
				}
			}
		}

		UpdatePosition ();
	}

	/// <summary>
	/// Uses frame time rather than the agent's step, so about one second of accumulated waiting
	/// ends the agent.
	/// </summary>
	public void IncreaseExpiration() {
		expireProgress += Time.deltaTime;
		if (expireProgress >= 1)
			FlagForDestruction ();
	}

	public void UpdatePosition() {
		float additionalHeight = 0.6f;
		// The first half runs from the start block to the pipe center and the second from the
		// center to the end block, each 0.6 above the path. At 0.25 the agent is halfway to the
		// center.
		if (pipeProgress <= 0.5f) {
			transform.position = Vector3.Lerp (startPos, midPos, pipeProgress / 0.5f) + new Vector3 (0, additionalHeight, 0);
		} else {
			transform.position = Vector3.Lerp (midPos, endPos, (pipeProgress - 0.5f) / 0.5f) + new Vector3 (0, additionalHeight, 0);
		}
	}

	/// <summary>
	/// Removes the agent from its pipe's list and marks its state; the GameObject itself stays.
	/// </summary>
	public void FlagForDestruction() {
		if (null != currentPipe) {
			currentPipe.agentsInPipe.Remove (this);
		}
		state = AgentState.ReadyForDestruction;
	}
}
