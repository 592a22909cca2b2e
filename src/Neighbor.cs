/*
 * Declares an empty Neighbor class with no fields or methods.
 */
using UnityEngine;
using Pathfinding;

public class Neighbor  {

}
