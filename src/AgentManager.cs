/*
 * Singleton registry of item agents and auto-movers. Awake sets the static instance and creates
 * empty lists. The create methods instantiate a prefab, register it here and in TargetManager
 * under a fresh ID, then place it on a nav node. Static helpers walk the agent list to drop
 * targets from behaviours, notify agents waiting for inventory changes and count agents by type;
 * instance methods manage worker homes. Every static member reads instance, so these members work
 * only after Awake has run.
 */
using UnityEngine;
using System.Collections.Generic;

public class AgentManager : MonoBehaviour
{
  private static AgentManager instance;
  public List<ItemAgent> agents;
  public List<AutoMover> conveyors;

  public static AgentManager Instance { get { return AgentManager.instance; } }

  void Awake()
  {
    AgentManager.instance = this;
    agents = new List<ItemAgent>();
    conveyors = new List<AutoMover>();
  }

  /// <summary>
  /// Each agent and mover is told to remove itself with false, and both lists are emptied only
  /// after both loops finish.
  /// </summary>
  public void ClearAll()
  {
    for (int i = 0; i < agents.Count; ++i)
    {
      ItemAgent currAgent = agents[i];
      currAgent.RemoveFromGame(false);
    }
    for (int i = 0; i < conveyors.Count; ++i)
    {
      AutoMover currConveyor = conveyors[i];
      currConveyor.RemoveFromGame(false);
    }

    agents.Clear();
    conveyors.Clear();
  }

  public static void AddAgent(ItemAgent agent)
  {
    AgentManager.instance.agents.Add(agent);
  }

  /// <summary>
  /// Besides removing the agent from the list, this also calls GameManager.OnRemoveAgent.
  /// </summary>
  public static void RemoveAgent(ItemAgent agent)
  {
    AgentManager.instance.agents.Remove(agent);
    GameManager.Instance.OnRemoveAgent(agent);
  }

  public static void AddConveyor(AutoMover conveyor)
  {
    AgentManager.instance.conveyors.Add(conveyor);
  }

  public static void RemoveConveyor(AutoMover conveyor)
  {
    AgentManager.instance.conveyors.Remove(conveyor);
  }

  public static void RemoveStructureTarget(Structure s)
  {
    foreach (ItemAgent agent in AgentManager.instance.agents)
    {
      agent.RemoveFromBehaviors(s);
    }
  }

  public static void RemoveBehaviorTarget(BehaviorTarget b)
  {
    foreach (ItemAgent agent in AgentManager.instance.agents)
    {
      agent.RemoveFromBehaviors(b);
    }
  }
    

  /// <summary>
  /// Logs an error and returns null when no nav node exists at pos.
  /// </summary>
  public ItemAgent CreateAgent(ItemType agentType, GridPos pos)
  {
    NavData node = NavManager.Instance.GetData(pos);
    if (null == node)
    {
      Debug.LogError("No nav node at " + pos);
      return null;
    }
    return CreateAgent(agentType, node);
  }

  /// <summary>
  /// Takes the ID from TargetManager.Index first, so the object name and the target registration
  /// share it. It then loads default behaviours, snaps the agent to the node, sets terrain and
  /// occupancy, and marks it idle with an idle alert.
  /// </summary>
  public ItemAgent CreateAgent(ItemType agentType, NavData node)
  {
    uint targetID = TargetManager.Index;
    ItemAgent agent = CreateAgentWithID(agentType, node.position, targetID);
    agent.LoadDefaultBehaviors();
    agent.transform.position = node.transform.position;
    agent.SetTerrainAndOccupied(node);
    agent.SetAsIdle();
    agent.SetEntityAlertState(EntityAlertType.AgentIsIdle);
    return agent;
  }

  /// <summary>
  /// Only instantiates, names and registers the agent; it does no node placement or behaviour
  /// setup. The name joins type and ID, so type Worker with ID 12 gives "Worker 12".
  /// </summary>
  public ItemAgent CreateAgentWithID(ItemType agentType, GridPos pos, uint targetID)
  {
    GameObject prefab = ItemAgent.Prefab(agentType);
    GameObject agentObj = (GameObject)GameObject.Instantiate(prefab, pos.WorldVector, Quaternion.identity);
    ItemAgent agent = agentObj.GetComponent<ItemAgent>();
    // Moves the new object to the top of its hierarchy level.
    agentObj.transform.SetAsFirstSibling();
    if (DebugCommands.hideAgentsInHierarchy)
    {
      agentObj.hideFlags = HideFlags.HideInHierarchy;
    }
    AgentManager.AddAgent(agent);
    agentObj.name = agentType + " " + targetID;
    TargetManager.Add(agent, targetID);
    return agent;
  }

  public ItemConveyor CreateConveyor(ItemType conveyorType, GridPos pos)
  {
    NavData node = NavManager.Instance.GetData(pos);
    if (null == node)
    {
      Debug.LogError("No nav node at " + pos);
      return null;
    }
    return CreateConveyor(conveyorType, node);
  }

  /// <summary>
  /// Unlike agents, conveyors get no behaviours or idle state.
  /// </summary>
  public ItemConveyor CreateConveyor(ItemType conveyorType, NavData node)
  {
    if (node == null)
    {
      Debug.LogError("Trying to create conveyor at null node");
      return null;
    }
    uint targetID = TargetManager.Index;
    ItemConveyor conveyor = CreateConveyorWithID(conveyorType, node.position, targetID);
    // conveyor node and agent node are different!
    conveyor.transform.position = node.AgentPosition();
    conveyor.SetTerrainAndOccupied(node);
    return conveyor;
  }

  public ItemConveyor CreateConveyorWithID(ItemType conveyorType, GridPos pos, uint targetID)
  {
    GameObject prefab = ItemConveyor.Prefab(conveyorType);
    GameObject conveyorObj = (GameObject)GameObject.Instantiate(
      prefab,
      pos.WorldVector,
      Quaternion.identity);
    AutoMover conveyor = conveyorObj.GetComponent<AutoMover>();
    // RailCart objects follow the agent hiding flag, and all other types follow the conveyor
    // hiding flag.
    if (conveyorType == ItemType.RailCart)
    {
      if (DebugCommands.hideAgentsInHierarchy)
      {
        conveyorObj.hideFlags = HideFlags.HideInHierarchy;
      }
    }
    else
    {
      if (DebugCommands.hideConveyorsInHierarchy)
      {
        conveyorObj.hideFlags = HideFlags.HideInHierarchy;
      }
    }
    AgentManager.AddConveyor(conveyor);
    conveyorObj.name = conveyorType.ToString() + " " + targetID;
    TargetManager.Add(conveyor, targetID);
    return conveyor;
  }

  /// <summary>
  /// Only agents whose current behaviour is invalid for WaitForInventoryChange are notified; agents
  /// with no current behaviour are skipped.
  /// </summary>
  public static void TestAgentsWaitingFor(BehaviorTarget target)
  {
    for (int i = 0; i < AgentManager.Instance.agents.Count; ++i)
    {
      ItemAgent agent = AgentManager.Instance.agents[i];
      if (null == agent.currentBehavior)
      { continue; }
      if (agent.currentBehavior.invalidReason == InvalidBehaviorReason.WaitForInventoryChange)
      {
        agent.currentBehavior.OnTargetStateChanged(target);
      }
    }
  }

  public static int NumAgentsOfType(ItemType type)
  {
    int result = 0;
    for (int i = 0; i < AgentManager.Instance.agents.Count; ++i)
    {
      ItemAgent agent = AgentManager.Instance.agents[i];
      if (agent.type == type)
      {
        ++result;
      }
    }
    return result;
  }

  /// <summary>
  /// Sets home to null on every agent whose home is b.
  /// </summary>
  public void RemoveHome(Building b)
  {
    for (int i = 0; i < agents.Count; ++i)
    {
      ItemAgent agent = agents[i];
      if (agent.home == b)
      { agent.home = null; }
    }
  }

  /// <summary>
  /// Gives b to the nearest Worker that has no home, using squared distance, which orders agents
  /// the same as plain distance without a square root. Because the comparison is strict, a tie
  /// keeps the earlier agent in the list, and if no such worker exists nothing happens.
  /// </summary>
  public void AssignHomeToClosest(Building b)
  {
    float minDist = Mathf.Infinity;
    ItemAgent closest = null;
    for (int i = 0; i < agents.Count; ++i)
    {
      ItemAgent agent = agents[i];
      if (agent.type != ItemType.Worker)
      { continue; }
      if (null != agent.home)
      { continue; }
      float dist = (agent.transform.position - b.transform.position).sqrMagnitude;
      if (dist < minDist)
      {
        minDist = dist;
        closest = agent;
      }
    }
    if (null != closest)
    {
      closest.AssignHome(b);
    }
  }
}
