/*
 * Declares a Platform subclass that adds nothing beyond a parameterless constructor.
 */
using UnityEngine;

public class PlatformStandalone : Platform {
    public PlatformStandalone() : base() {}
}
