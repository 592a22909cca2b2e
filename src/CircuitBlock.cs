/*
 * Represents one grid cell of a circuit, which may hold a node and up to four pipes. Each array
 * slot is indexed by direction: 0 Up, 1 Right, 2 Down, 3 Left. Neighbor and pipe slots share that
 * indexing, so StoreNeighbors must fill neighbors before any direction lookup. Removing a pipe
 * also clears the opposite slot on the neighbor through Invert. The distance and color-filter
 * routines walk the pipe graph recursively, following each pipe by which end this block is.
 */
using System.Collections.Generic;
using UnityEngine;

public class CircuitBlock : MonoBehaviour {

	CircuitGridManager gm { get { return CircuitGridManager.Instance; } }

	public Coord coord;
	public MeshRenderer blockRenderer;
	public CircuitNode node;
	public GameObject junction;
	public CircuitBlock neighborUp;
	public CircuitBlock neighborLeft;
	public CircuitBlock neighborRight;
	public CircuitBlock neighborDown;
	public TextMesh label;

	public bool isOccupied;
	public bool hasAnyPipe;
	public int numInlets;
	public int numOutlets;
	public CircuitPipe[] connectedPipes;
	public CircuitBlock[] neighbors;
	public int distanceFromConsumer;
	public int distanceFromProducer;

	/// <summary>
	/// Allocates the direction-indexed arrays; neighbors stay empty until StoreNeighbors runs.
	/// </summary>
	void Awake () {
		neighbors = new CircuitBlock[4];
		connectedPipes = new CircuitPipe[4];
		label.text = string.Empty;
	}

	/// <summary>
	/// Spawns a node on this block and adds it to the grid manager's node list. Each matching check
	/// overwrites the name, so the last true check wins. Only consumers are also added as targets.
	/// </summary>
	public void AddNode(SignalType producedSignal, SignalType consumedSignal, ColorType color) {
		GameObject newNode = Instantiate (CircuitPrefabManager.Instance.node, transform.position, Quaternion.identity) as GameObject;
		node = newNode.GetComponent<CircuitNode> ();
		node.parentBlock = this;
		node.SetColor (color);
		node.producedSignal = producedSignal;
		node.consumedSignal = consumedSignal;
		// A colorless node gets production rate 1.
		if (color == ColorType.None) {
			node.productionRate = 1;
			newNode.name = "Node Origin";
		}
		if (node.IsSignalConsumer ()) {
			newNode.name = "Node Consumer " + color;
			gm.AddTarget (node);
		}
		if (node.IsSignalProducer ()) {
			newNode.name = "Node Producer " + color;
		}
		if (node.IsFilterGate ()) {
			newNode.name = "Node Filter " + color;
		}

		isOccupied = true;

		gm.nodes.Add (node);
	}

	// returns
	//0: Up
	//1: Right
	//2: Down
	//3: Left
	//-1: Not a neighbor
	public int DirToBlock(CircuitBlock other) {
		// Returns the slot in neighbors that holds other, so it depends on StoreNeighbors having
		// run.
		if (null == other)
			return -1;


		for (int i = 0; i <= 3; i++) {
			if (other == neighbors [i])
				return i;
		}

		return -1;
	}

	int DirFromBlock(CircuitBlock other) {
		return Invert (DirToBlock (other));
	}

	/// <summary>
	/// Maps a direction to its opposite, for example 1 (Right) to 3 (Left). Any value outside 0 to
	/// 3, including -1, gives -1.
	/// </summary>
	public static int Invert(int dir) {
		switch (dir) {
		case 0: return 2;
		case 1: return 3;
		case 2: return 0;
		case 3: return 1;
		}
		return -1;
	}

	public void CalcPipeVisibility() {
	}

	/// <summary>
	/// Largest pipe size among the connected pipes, or 0 when there are none.
	/// </summary>
	public int MaxPipeState() {
		int result = 0;
		for (int i = 0; i <= 3; i++) {
			if (null != connectedPipes [i])
				if (connectedPipes [i].size > result)
					result = connectedPipes [i].size;
		}
		return result;
	}

	public void RemovePipes() {
		for (int i = 0; i <= 3; i++) {
			if (connectedPipes [i] != null) {
				// Each removed pipe refunds half of CircuitPipe.Cost for its size.
				gm.money += CircuitPipe.Cost (connectedPipes [i].size) / 2;
				if (null != connectedPipes [i].flowIndicator)
					connectedPipes [i].flowIndicator.gameObject.SetActive (false);
				gm.pipes.Remove (connectedPipes [i]);
				Destroy (connectedPipes [i].gameObject);
				connectedPipes [i] = null;
				// The neighbor holds the same pipe in the opposite direction slot, which is
				// cleared there too.
				neighbors [i].RemovePipe (Invert(i));
			}
		}
		// With every slot now empty, MaxPipeState returns 0, so occupancy depends only on the
		// node.
		isOccupied = MaxPipeState () > 0 || null != node;
		hasAnyPipe = false;
		numOutlets = 0;
		numInlets = 0;
		CircuitGridManager.Instance.pipeBlocks.Remove (this);
		distanceFromConsumer = 0;
		distanceFromProducer = 0;
		label.text = string.Empty;
		CalcPipeVisibility ();

	}

	/// <summary>
	/// A pipe counts as an outlet when this block is its start and as an inlet when this block is
	/// its end.
	/// </summary>
	public void CalcPipeProperties() {
		numInlets = 0;
		numOutlets = 0;
		for (int i = 0; i <= 3; i++) {
			var p = connectedPipes [i];
			if (null != p) {
				if (this == p.startBlock)
					numOutlets++;
				else if (this == p.endBlock)
					numInlets++;
			}
		}
	}

	/// <summary>
	/// A negative dir skips clearing but still recomputes the counts, so a -1 from DirToBlock is
	/// accepted.
	/// </summary>
	public void RemovePipe(int dir) {
		if (dir >= 0) {
			connectedPipes [dir] = null;
		}
		CalcPipeProperties ();
		CalcPipeVisibility ();
	}

	public bool IsNeighborOf(CircuitBlock other) {
		if (null == other)
			return false;
		for (int i = 0; i <= 3; i++) {
			if (this.neighbors [i] == other)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Negative directions, such as DirToBlock's -1 for a non-neighbor, return false.
	/// </summary>
	public bool HasPipeDir(int dir) {
		if (dir < 0)
			return false;
		return connectedPipes [dir] != null;
	}

	public void StoreNeighbors() {
		neighbors[0] = neighborUp;
		neighbors [1] = neighborRight;
		neighbors [2] = neighborDown;
		neighbors [3] = neighborLeft;
	}

	/// <summary>
	/// Spreads distances downstream along outgoing pipes. A node block resets to 0 and always
	/// propagates. Other blocks stop when they already hold a positive distance no larger than
	/// baseDistance, which keeps shorter paths and ends the recursion. Called with 0 on a producer,
	/// the blocks along its outgoing pipes get 1, 2, 3 in turn.
	/// </summary>
	public void CalcProducerDistance(int baseDistance) {

		if (null != node) {
			this.distanceFromProducer = 0;
		} else {
			if (distanceFromProducer > 0 && distanceFromProducer <= baseDistance)
				return;
			this.distanceFromProducer = baseDistance;
		}

		for (int i = 0; i <= 3; i++) {
			CircuitPipe p = connectedPipes [i];
			if (null != p && p.startBlock == this) {
				neighbors [i].CalcProducerDistance (baseDistance + 1);
			}
		}
	}

	/// <summary>
	/// Mirrors CalcProducerDistance but walks upstream along pipes that end here, so distances
	/// count back from a consumer.
	/// </summary>
	public void CalcConsumerDistance(int baseDistance) {
		if (null != node) {
			distanceFromConsumer = 0;
		} else {
			if (distanceFromConsumer > 0 && distanceFromConsumer <= baseDistance)
				return;
			distanceFromConsumer = baseDistance;
		}

		for (int i = 0; i <= 3; i++) {
			CircuitPipe p = connectedPipes [i];
			if (null != p && p.endBlock == this) {
				CircuitBlock neighbor = neighbors [i];
				neighbors [i].CalcConsumerDistance (baseDistance + 1);
			}
		}
	}

	public int NumConnectedPipes() {
		int result = 0;
		for (int i = 0; i <= 3; i++)
			if (null != connectedPipes [i])
				result++;
		return result;
	}

	/// <summary>
	/// Applies color c as the filter of pipe p, then walks upstream. The walk stops at a pipe that
	/// already has a filter or one that starts at a consumer node. It continues through every inlet
	/// of p's start block only while that block has exactly one outlet, so a branching junction
	/// ends it.
	/// </summary>
	public void PropagateColorRestrictionToJunction(ColorType c, CircuitPipe p) {
		if (p.filterColor != ColorType.None)
			return;

		p.filterColor = c;
		p.UpdateColor ();

		if (p.startBlock.node != null && p.startBlock.node.IsSignalConsumer ()) {
			return;
		}

		if (p.startBlock.numOutlets == 1) {
			for (int j = 0; j <= 3; j++) {
				CircuitPipe newPipe = p.startBlock.connectedPipes [j];
				if (null != newPipe && newPipe.endBlock == p.startBlock) {
					p.startBlock.PropagateColorRestrictionToJunction (c, newPipe);
				}
			}
		}
	}
}
