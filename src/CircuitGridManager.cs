/*
 * Builds a 26 by 16 grid of blocks, links each block to its neighbours, places nodes on random
 * free blocks and hides the blocks outside the frame around them. Each frame, Update advances
 * agents and node production by scaled time, handles keyboard and mouse input, ages the collection
 * timers and checks for success. Holding the left button while moving across neighbouring blocks
 * lays pipes through OnSelectionChanged and TryBuildPipe, and the right button removes them; each
 * pipe change is followed by CalcPipeSystems2, which rebuilds the links between pipes. Awake
 * publishes the single instance and creates the shared lists that Start and other classes then use
 * through Instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class CircuitGridManager : MonoBehaviour
{
	/// <summary>
	/// Length of the collection window in seconds; Efficiency divides the number of recent
	/// collections by speed times this value.
	/// </summary>
	static public float agentCollectWindow = 5f;
	public GameObject highlight;
	public Dictionary<Coord, CircuitBlock> blocks;
	public float speed = 1f;
	private Collider 	selectedCollider;
	[SerializeField]
	private CircuitBlock 	selectedBlock;
	[SerializeField]
	private bool 		isBuilding;
	public List<CircuitBlock> pipeBlocks;
	public List<CircuitPipe> pipes;

	public List<CircuitNode> nodes;
	public List<CircuitAgent> agents;
	public List<CircuitNode> targets;

	public float money;

	/// <summary>
	/// Each entry ages by unscaled frame time in Update and is dropped once it is older than the
	/// window plus 0.1 s, so the count is the number of collections in roughly the last window.
	/// </summary>
	public List<float> agentCollectTimers;
	public float cashUpdateCountdown;
	public int numAgents;
	public int numPipes;
	public int maxPipes;

	public int playerLevel;

	public int exp;
	public int level;
	public int floorExp;
	public int nextExp;

	public bool hasSucceeded;

	public int currentPipeSize;

	private int pipesBuilt;

    /// <summary>
    /// Inclusive upper corner of the grid, so x runs 0..25 and z runs 0..15.
    /// </summary>
    private static Coord max = new Coord(25, 15);


	private static CircuitGridManager instance;
	public static CircuitGridManager Instance {
		get {
			return instance;
		}
	}

	void Awake() {

		blocks = new Dictionary<Coord, CircuitBlock>();
		pipes = new List<CircuitPipe>();
		pipeBlocks = new List<CircuitBlock>();
		agents = new List<CircuitAgent>();
		nodes = new List<CircuitNode>();
		targets = new List<CircuitNode>();
		agentCollectTimers = new List<float>();
		instance = this;

		money = 100f;
		speed = 5;
		// With level 0 this sets floorExp to 0 and nextExp to 25.
		CalcLevel();
	}

	public float Efficiency() {
		// With speed 5 and a 5 s window, 25 live timers give 1.0 and 10 give 0.4; the float
		// divisor keeps this from being integer division.
		return Mathf.Clamp01(agentCollectTimers.Count / (speed * agentCollectWindow));
	}

	void Start () {
		currentPipeSize = 1;
		highlight = Instantiate(CircuitPrefabManager.Instance.highlightPrefab);
		highlight.SetActive(false);
		for (int x = 0; x <= max.x; ++x) {
			for (int z = 0; z <= max.z; ++z) {
				// Centres the grid on the origin: x 0 maps to -12.5 and x 25 to 12.5.
				Vector3 position = new Vector3(x - max.x * 0.5f, 0f, z - max.z * 0.5f);
				GameObject blockObj = Instantiate(CircuitPrefabManager.Instance.emptyBlockPrefab, position, Quaternion.identity);
				CircuitBlock block = blockObj.GetComponent<CircuitBlock>();
				block.coord = new Coord(x, z);
				blocks[block.coord] = block;
				blockObj.name = "Block " + x + " " + z;
			}
		}

		// Neighbours are linked only after every block exists, and nodes are placed only after
		// that.
		CalcNeighbors();
		CreateNodes();
	}

	private CircuitNode LastNode() {
		return nodes.Count > 0 ? nodes[nodes.Count - 1] : null;
	}

	private void CreateNodes() {
		// Nineteen nodes in total; each retries until it lands on a block that is not occupied.
		CreateNode(SignalType.None, SignalType.None, ColorType.None);
		CreateNode(SignalType.Star , SignalType.None, ColorType.Red);
		CreateNode(SignalType.Star , SignalType.None, ColorType.Blue);
		CreateNode(SignalType.Star , SignalType.None, ColorType.Green);
		CreateNode(SignalType.None, SignalType.Star , ColorType.Red);
		CreateNode(SignalType.None, SignalType.Star , ColorType.Blue);
		CreateNode(SignalType.None, SignalType.Star , ColorType.Green);
		CreateNode(SignalType.None, SignalType.None, ColorType.Red);
		CreateNode(SignalType.None, SignalType.None, ColorType.Red);
		CreateNode(SignalType.None, SignalType.None, ColorType.Red);
		CreateNode(SignalType.None, SignalType.None, ColorType.Blue);
		CreateNode(SignalType.None, SignalType.None, ColorType.Blue);
		CreateNode(SignalType.None, SignalType.None, ColorType.Blue);
		CreateNode(SignalType.None, SignalType.None, ColorType.Green);
		CreateNode(SignalType.None, SignalType.None, ColorType.Green);
		CreateNode(SignalType.None, SignalType.None, ColorType.Green);
		CreateNode(SignalType.None, SignalType.None, ColorType.Black);
		CreateNode(SignalType.None, SignalType.None, ColorType.Black);
		CreateNode(SignalType.None, SignalType.None, ColorType.Black);

		foreach (CircuitNode node in nodes) {
			node.UpdateDisplay();
		}

		// The frame starts at the centre block (12, 7) and grows to the bounding box of all node
		// blocks.
		int minX = max.x / 2;
		int maxX = max.x / 2;
		int minY = max.z / 2;
		int maxY = max.z / 2;

		foreach (CircuitNode node in nodes) {
			if (node.parentBlock.coord.x < minX) {
				minX = node.parentBlock.coord.x;
			}
			if (node.parentBlock.coord.x > maxX) {
				maxX = node.parentBlock.coord.x;
			}
			if (node.parentBlock.coord.z < minY) {
				minY = node.parentBlock.coord.z;
			}
			if (node.parentBlock.coord.z > maxY) {
				maxY = node.parentBlock.coord.z;
			}
		}

		Debug.Log("frame " + minX + " " + maxX + " " + minY + " " + maxY);

		foreach (CircuitBlock block in blocks.Values) {
			// Blocks more than one cell outside the frame are deactivated but stay in the
			// dictionary.
			if (block.coord.x < minX - 1 || block.coord.x > maxX + 1 || block.coord.z < minY - 1 || block.coord.z > maxY + 1) {
				block.gameObject.SetActive(false);
			}
		}
	}

	public void AddTarget(CircuitNode n) {
		targets.Add(n);
	}

	public void CreateNode(SignalType producedSignal, SignalType consumedSignal, ColorType c) {
		// Both corners are the centre (12, 7), so the integer Random.Range gives x in 0..23 and z
		// in 0..13; the last two columns and rows never receive a node.
		Coord minCoord = new Coord(max.x / 2, max.z / 2);
		Coord maxCoord = new Coord(max.x / 2, max.z / 2);
		CircuitBlock block = BlockAtCoord(Random.Range(minCoord.x - maxCoord.x, minCoord.x + maxCoord.x),
						   Random.Range(minCoord.z - maxCoord.z, minCoord.z + maxCoord.z));
		// On an occupied block the method calls itself again with a fresh random draw.
		if (block.isOccupied) {
			CreateNode(producedSignal, consumedSignal, c);
			return;
		}
		block.AddNode(producedSignal, consumedSignal, c);
	}

	private void CalcNeighbors() {
		for (int x = 0; x <= max.x; ++x) {
			for (int z = 0; z <= max.z; ++z) {
				CircuitBlock block = BlockAtCoord(x, z);
				// Blocks on the grid edge get null neighbours, because BlockAtCoord returns null
				// for coordinates that are not in the dictionary.
				block.neighborUp = BlockAtCoord(x, z + 1);
				block.neighborLeft = BlockAtCoord(x - 1, z);
				block.neighborRight = BlockAtCoord(x + 1, z);
				block.neighborDown = BlockAtCoord(x, z - 1);
				block.StoreNeighbors();
			}
		}
	}

	private CircuitBlock BlockAtCoord(int x, int y) {
		Coord coord = new Coord(x, y);
		CircuitBlock block;
		if (blocks.TryGetValue(coord, out block)) {
			return block;
		}
		return null;
	}

	void Update () {
		// Agents and production run on time scaled by speed, while the collection timers below age
		// by unscaled time.
		float timeStep = Time.deltaTime * speed;
		UpdateAgents(timeStep);
		UpdateProduction(timeStep);
		UpdateInput();

		for (int i = 0; i < agentCollectTimers.Count; ++i) {
			agentCollectTimers[i] += Time.deltaTime;
		}
		float window = agentCollectWindow + 0.1f;
		agentCollectTimers.RemoveAll(x => x > window);

		// Once set, hasSucceeded stays true for the rest of the session.
		if (!hasSucceeded && HasSucceeded()) {
			hasSucceeded = true;
		}
	}

	private bool HasSucceeded() {
		// Success needs full efficiency and a positive agentReceiveCountdown on every target; with
		// no targets, efficiency alone decides.
		if (Efficiency() < 1f) {
			return false;
		}
		for (int i = 0; i < targets.Count; ++i) {
			if (targets[i].agentReceiveCountdown <= 0f) {
				return false;
			}
		}
		return true;
	}

	private void UpdateAgents(float t) {
		for (int i = 0; i < agents.Count; ++i) {
			CircuitAgent agent = agents[i];
			agent.UpdateAgent(t);
			// Objects are destroyed inside the loop, but list entries are removed only after it,
			// so the indices do not shift during iteration.
			if (agent.state == AgentState.ReadyForDestruction) {
				Destroy(agent.gameObject);
			}
		}
		agents.RemoveAll(x => x.state == AgentState.ReadyForDestruction);
	}

	private void UpdateProduction(float t) {
		foreach (CircuitNode n in nodes) {
			n.TryProduce(t);
		}
	}

	public CircuitAgent NextAgent() {
		GameObject obj = Instantiate(CircuitPrefabManager.Instance.agentPrefab);
		CircuitAgent agent = obj.GetComponent<CircuitAgent>();
		// Indices count up from 0 in creation order; the new agent is not added to agents here.
		agent.index = numAgents;
		++numAgents;
		return agent;
	}

	void UpdateInput() {
		if (Input.GetKeyDown(KeyCode.Alpha1)) {
			currentPipeSize = 1;
		}
		if (Input.GetKeyDown(KeyCode.Alpha2)) {
			currentPipeSize = 2;
		}
		if (Input.GetKeyDown(KeyCode.Alpha3)) {
			currentPipeSize = 3;
		}
		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		if (Physics.Raycast(ray, out hit)) {
			// Selection logic runs only when the ray hits a different collider, so at most one
			// pipe is built per block the cursor enters.
			if (hit.collider != selectedCollider) {
				OnSelectionChanged(hit.collider);
			}
		}
		else {
			ClearSelection();
		}
		// Building starts only if the button is pressed while a block is under the cursor.
		if (Input.GetMouseButtonDown(0) && null != selectedBlock) {
			isBuilding = true;
		}
		if (Input.GetMouseButtonUp(0)) {
			isBuilding = false;
		}
		if (Input.GetMouseButtonDown(1) && null != selectedBlock) {
			selectedBlock.RemovePipes();
			CalcPipeSystems2();
		}
		if (Input.GetKey(KeyCode.P)) {
			foreach (var block in pipeBlocks) {
				block.label.text = block.distanceFromProducer.ToString();
			}
		}
		// When P and C are both held, the consumer distances are written last and stay visible;
		// labels are cleared when either key is released while C is not held.
		if (Input.GetKey(KeyCode.C)) {
			foreach (var block in pipeBlocks) {
				block.label.text = block.distanceFromConsumer.ToString();
			}
		}
		else if (Input.GetKeyUp(KeyCode.P) || Input.GetKeyUp(KeyCode.C)) {
			foreach (var block in pipeBlocks) {
				block.label.text = string.Empty;
			}
		}
	}

	private void ClearSelection() {
		isBuilding = false;
		selectedCollider = null;
		selectedBlock = null;
		highlight.SetActive(false);
	}

	/// <summary>
	/// Does nothing when a pipe of the current size already joins the two blocks; otherwise it
	/// builds a new pipe or resizes the existing one, and in both cases subtracts its cost from
	/// money.
	/// </summary>
	private void TryBuildPipe(CircuitBlock fromBlock, CircuitBlock toBlock) {
		int pipeSize = currentPipeSize;
		int c = fromBlock.DirToBlock(toBlock);
		CircuitPipe pipe = fromBlock.connectedPipes[c];
		if (null != pipe && pipe.size == pipeSize) {
			return;
		}
		int cost = CircuitPipe.Cost(pipeSize);
		if (!fromBlock.hasAnyPipe) {
			fromBlock.hasAnyPipe = true;
			pipeBlocks.Add(fromBlock);
		}
		if (!toBlock.hasAnyPipe) {
			toBlock.hasAnyPipe = true;
			pipeBlocks.Add(toBlock);
		}
		c = fromBlock.DirToBlock(toBlock);
		if (null == pipe) {
			GameObject pipeObj = Instantiate(CircuitPrefabManager.Instance.pipePrefab, fromBlock.transform.position, Quaternion.identity);
			pipeObj.transform.localPosition = Vector3.zero;
			++pipesBuilt;
			pipeObj.name = "Pipe " + pipesBuilt;

			CircuitPipe history = pipeObj.GetComponent<CircuitPipe>();
			history.size = currentPipeSize;

			fromBlock.isOccupied = true;
			toBlock.isOccupied = true;

			// The pipe is stored on both blocks under opposite directions and starts at the block
			// the drag came from, so the dragging order sets which way the pipe runs.
			fromBlock.connectedPipes[c] = history;
			toBlock.connectedPipes[CircuitBlock.Invert(c)] = history;
			history.startBlock = fromBlock;
			history.endBlock = toBlock;
			history.startBlock.CalcPipeProperties();
			history.endBlock.CalcPipeProperties();
			Vector3 bp = fromBlock.transform.position;
			history.transform.localScale = new Vector3(CircuitPipe.WidthForPipeSize(currentPipeSize), 1f, 1f);
			// Direction 0 is +z, 1 is +x, 2 is -z and 3 is -x; the half-unit offset puts the pipe
			// on the edge the two blocks share.
			if (c == 0) {
				history.transform.localPosition = bp + new Vector3(0f, 0f, 0.5f);
			}
			else if (c == 1) {
				history.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
				history.transform.localPosition = bp + new Vector3(0.5f, 0f, 0f);
			}
			else if (c == 2) {
				history.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
				history.transform.localPosition = bp + new Vector3(0f, 0f, -0.5f);
			}
			else if (c == 3) {
				history.transform.localRotation = Quaternion.Euler(0f, -90f, 0f);
				history.transform.localPosition = bp + new Vector3(-0.5f, 0f, 0f);
			}

			Instance.pipes.Add(history);

			// Only a new pipe triggers relinking; a resize keeps the existing links.
			CalcPipeSystems2();
		}
		else {
			pipe.size = pipeSize;
			pipe.transform.localScale = new Vector3(CircuitPipe.WidthForPipeSize(currentPipeSize), 1f, 1f);
		}

		money -= cost;
	}

	private void OnSelectionChanged(Collider collider) {
		if (null == collider) {
			ClearSelection();
			return;
		}

		highlight.transform.position = collider.gameObject.transform.position;
		highlight.SetActive(true);

		CircuitBlock block = collider.gameObject.GetComponent<CircuitBlock>();
		// A pipe is built from the previously selected block, and selectedBlock is then updated
		// below, so the next step of the drag starts from this block.
		if (isBuilding && null != block && null != selectedBlock) {
			if (Input.GetMouseButton(0) && block.IsNeighborOf(selectedBlock)) {
				TryBuildPipe(selectedBlock, block);
			}
		}
		if (Input.GetMouseButton(1) && null != block) {
			block.RemovePipes();
			CalcPipeSystems2();
		}

		selectedCollider = collider;
		selectedBlock = block;
	}

	/// <summary>
	/// Clears every pipe's colour, links and path flags and every label, then links each pipe to
	/// the pipes that start at its end block. A pipe ending on an origin node is marked as a final
	/// outlet and gets no links. Last, each filter gate passes its colour back through the pipes
	/// that end on its block.
	/// </summary>
	private void CalcPipeSystems2() {
		foreach (CircuitPipe pipe in pipes) {
			pipe.SetColor(ColorType.None);
			pipe.nextPipes.Clear();
			pipe.isInPath = false;
			pipe.UpdateIndicator();
			pipe.isFinalOutlet = false;
		}
		foreach (CircuitBlock block in pipeBlocks) {
			block.label.text = string.Empty;
		}

		foreach (CircuitPipe pipe in pipes) {
			CircuitBlock endBlock = pipe.endBlock;
			if (null != endBlock.node && endBlock.node.IsOrigin()) {
				pipe.isFinalOutlet = true;
				continue;
			}
			for (int i = 0; i <= 3; ++i) {
				CircuitPipe nextPipe = endBlock.connectedPipes[i];
				if (null != nextPipe && nextPipe.startBlock == endBlock) {
					pipe.nextPipes.Add(nextPipe);
				}
			}
		}

		foreach (var n in nodes) {
			if (n.IsFilterGate()) {
				for (int i = 0; i <= 3; ++i) {
					CircuitPipe pipe = n.parentBlock.connectedPipes[i];
					if (null != pipe && pipe.endBlock == n.parentBlock) {
						n.parentBlock.PropagateColorRestrictionToJunction(n.producedColor, pipe);
					}
				}
			}
		}

	}

	/// <summary>
	/// Sums the pipe sizes, so a size-3 pipe counts as three.
	/// </summary>
	public void CalcNumPipes() {
		numPipes = 0;
		foreach (CircuitPipe pipe in pipes) {
			numPipes += pipe.size;
		}
	}

	public void CalcMaxPipes() {
		maxPipes = 50;
	}

	public void GainExp(int amount) {
		exp += amount;
		// A single call raises the level by at most one, even when the gained exp passes several
		// thresholds.
		if (exp >= nextExp) {
			++level;
			CalcLevel();
			CalcMaxPipes();
		}
	}

	public void CalcLevel() {
		floorExp = ExpForLevel(level);
		nextExp = ExpForLevel(level + 1);
	}

	/// <summary>
	/// Level 1 needs 25 exp, and each later level needs 1.5 times the previous amount, rounded up:
	/// 38, 57, 86 and so on.
	/// </summary>
	public int ExpForLevel(int level) {
		if (level == 0) {
			return 0;
		}
		if (level == 1) {
			return 25;
		}
		int floorLevelExp = ExpForLevel(level - 1);
		return Mathf.CeilToInt(floorLevelExp * (1.5f));
	}
}
