/*
 * A Structure subtype that adds no members; Structure supplies all its behavior.
 */
using UnityEngine;

public class ChuteLoader : Structure
{

}
