/*
 * Item agent subclass that adds nothing to ItemAgent.
 */
using UnityEngine;

public class Harvester : ItemAgent
{

}
