/*
 * Declares Rail, a MultiPath subclass that adds no members.
 */
using UnityEngine;

public class Rail : MultiPath {


}
