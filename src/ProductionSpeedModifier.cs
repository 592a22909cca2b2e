/*
 * Declares a class with no fields, methods or behavior.
 */
using UnityEngine;

public class ProductionSpeedModifier {
	
}
