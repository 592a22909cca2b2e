using UnityEngine;

/// <summary>
/// A link is a reference to a water block that allows duplicate objects that mirror a remote water block
/// Behavior target essentially.
/// </summary>
#pragma warning disable 0618
public class Link : MonoBehaviour {

	/// <summary>
	/// Nothing in this class assigns it, so whoever creates the link must set it.
	/// </summary>
	public WaterBlock parent;

}
#pragma warning restore 0618
