/// <summary>
/// Overlay on a rail; AutoMover gives movers on its node full speed.
/// </summary>
public class PoweredRail : Structure {
}
