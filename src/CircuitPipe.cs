/*
 * Models a directed pipe between two blocks that holds up to size agents and may be filtered to
 * one color. Agents enter with LoadAgent, CanProceedToEnd decides whether one may leave into the
 * end block's node, and NextAvailableOutlet picks the connected pipe an agent moves to next,
 * rotating through outlets with lastOutletIndex. Capacity checks read agentsInPipe, which
 * LoadAgent here and in CircuitNode keep current by removing an agent from its previous pipe.
 */
using System.Collections.Generic;
using UnityEngine;

public class CircuitPipe : MonoBehaviour {

    public MeshRenderer pipeRenderer;
    public ColorType filterColor;

    public int size;
    public float fillAmount = 0;

    public List<CircuitPipe> nextPipes;

    public bool isInPath;
    public List<CircuitAgent> agentsInPipe;

    public GameObject flowIndicator;

    public CircuitBlock startBlock;
    public CircuitBlock endBlock;

    public bool isFinalOutlet;
    /// <summary>
    /// Start offset for the round-robin scan in NextAvailableOutlet, stored as the chosen index +
    /// 1.
    /// </summary>
    public int lastOutletIndex = 0;

    void Awake() {
        nextPipes = new List<CircuitPipe>();
        agentsInPipe = new List<CircuitAgent>();
    }

    public void UpdateIndicator() {
        // A pipe without an end block has no direction, so its indicator is hidden.
        if (null == endBlock) {
            if (null != flowIndicator) {
                flowIndicator.gameObject.SetActive(false);
            }
            return;
        }
        // The indicator is created on first need and reused afterwards.
        if (null == flowIndicator) {
            flowIndicator = Instantiate(CircuitPrefabManager.Instance.flowIndicatorPrefab, transform.position + new Vector3(0, -1, 0), Quaternion.identity);
        }
        flowIndicator.gameObject.SetActive(true);

        flowIndicator.transform.position = transform.position;
        flowIndicator.transform.LookAt(endBlock.transform.position);
    }

    public bool IsFull() {
        // A pipe of size 0 counts as full at once.
        return agentsInPipe.Count >= size;
    }

    public void UpdateColor() {
        // Black means unfiltered and is drawn gray; filter colors are drawn at half brightness.
        if (filterColor == ColorType.Black) {
            pipeRenderer.material.color = Color.gray;
        } else {
            pipeRenderer.material.color = CircuitUtility.ColorForSignalColor(filterColor) * 0.5f;
        }
    }

    public void SetColor(ColorType c) {
        filterColor = c;
        UpdateColor();
    }

    public static float WidthForPipeSize(int size) {
        switch (size) {
            case 1:
                return 0.2f;
            case 2:
                return 0.33f;
            case 3:
                return 0.5f;
        }

        // Sizes outside 1 to 3 get this thinnest width.
        return 0.1f;
    }

    public static int Cost(int size) {
        switch (size) {
            case 1:
                return 10;
            case 2:
                return 15;
            case 3:
                return 20;
        }

        // Sizes outside 1 to 3 cost nothing.
        return 0;
    }

    public void LoadAgent(CircuitAgent a) {
        if (null != a.currentPipe) {
            a.currentPipe.agentsInPipe.Remove(a);
        }
        a.currentPipe = this;
        a.hasSelectedOutlet = true;
        agentsInPipe.Add(a);
    }

    /// <summary>
    /// Expects endBlock to be set. Origins take back only Black agents, such as spent ones;
    /// otherwise Black agents always pass, and consumers and filter gates require the agent's color
    /// to equal the node's producedColor.
    /// </summary>
    public bool CanProceedToEnd(CircuitAgent agent) {
        if (null != endBlock.node) {
            CircuitNode n = endBlock.node;
            if (n.IsOrigin()) {
                return agent.carriedColor == ColorType.Black;
            }
            if (agent.carriedColor == ColorType.Black) {
                return true;
            }
            if (n.IsSignalConsumer()) {
                if (agent.carriedColor != n.producedColor) {
                    return false;
                }
            }
            if (n.IsFilterGate() && agent.carriedColor != n.producedColor) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Origin-state agents and unfiltered pipes take anything; a colored pipe also takes agents
    /// already in a pipe of the same color, or any agent when it starts at a consumer node.
    /// </summary>
    public bool CanAcceptAgent(CircuitAgent agent) {
        if (agent.state == AgentState.Origin) {
            return true;
        }
        if (filterColor != ColorType.Black) {
            if (null != agent.currentPipe && agent.currentPipe.filterColor == filterColor) {
                return true;
            }
            if (null != startBlock.node && startBlock.node.IsSignalConsumer()) {
                return true;
            }
            return agent.carriedColor == filterColor;
        }
        return true;
    }

    /// <summary>
    /// isWaitingForFullPipe is set when a full candidate is met and cleared when an outlet is
    /// returned. Returns null when no outlet fits.
    /// </summary>
    public CircuitPipe NextAvailableOutlet(CircuitAgent agent, ref bool isWaitingForFullPipe) {
        if (nextPipes.Count == 0) {
            return null;
        }
        if (nextPipes.Count == 1) {
            if (nextPipes[0].IsFull()) {
                isWaitingForFullPipe = true;
                return null;
            }
            if (!nextPipes[0].CanAcceptAgent(agent)) {
                return null;
            }
            return nextPipes[0];
        }

        //if there is more than one outlet, need to work out where agent should go

        CircuitPipe nonMatchingButAvailable = null;
        int nmIndex = 0;
        // The scan rotates from lastOutletIndex: with 3 outlets and lastOutletIndex 2 it checks 2,
        // 0, 1. A pipe whose filter matches the carried color wins at once; otherwise the first
        // accepting pipe in this order is kept.
        for(int i = 0; i < nextPipes.Count; i ++) {
            int t = (i + lastOutletIndex) % nextPipes.Count;
            if (t < 0 || t >= nextPipes.Count) {
                continue;
            }
            if (nextPipes[t].IsFull()) {
                isWaitingForFullPipe = true;
                continue;
            }
            if (!nextPipes[t].CanAcceptAgent(agent)) {
                continue;
            }
            if (agent.carriedColor != ColorType.Black && nextPipes[t].filterColor == agent.carriedColor) {
                lastOutletIndex = t + 1;
                isWaitingForFullPipe = false;
                return nextPipes[t];
            }
            if (null == nonMatchingButAvailable) {
                nmIndex = t;
                nonMatchingButAvailable = nextPipes[t];
            }
        }
        if (null != nonMatchingButAvailable) {
            lastOutletIndex = nmIndex + 1;
            isWaitingForFullPipe = false;
            return nonMatchingButAvailable;
        }

        for (int i = 0; i < nextPipes.Count; i ++) {
            if (nextPipes[i].IsFull()) {
                isWaitingForFullPipe = true;
                continue;
            }
            if (!nextPipes[i].CanAcceptAgent(agent)) {
                continue;
            }
            isWaitingForFullPipe = false;
            lastOutletIndex = i + 1;
            return nextPipes[i];
        }

        return null;
    }

}
