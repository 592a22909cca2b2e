/// <summary>
/// Saved state of a behaviour requirement; the requirements present keep none.
/// </summary>
public class RequirementData {
}
