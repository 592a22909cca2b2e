/*
 * Adds nothing to AgentPath; it is a distinct type for roads.
 */
using UnityEngine;

public class Road : AgentPath {
}
