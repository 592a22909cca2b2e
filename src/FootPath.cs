/*
 * Declares FootPath as an AgentPath with no members of its own.
 */
using UnityEngine;

public class FootPath : AgentPath
{

}
