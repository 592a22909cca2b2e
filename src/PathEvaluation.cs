/// <summary>
/// Result of testing one path segment at a position: its shape, the facing to place it with, and
/// whether the ground allows it.
/// </summary>
public class PathEvaluation {
	public AutoPathType pathType;
	public int placeDir;
	public bool isValid;

	public PathEvaluation(AutoPathType pathType, int placeDir, bool isValid) {
		this.pathType = pathType;
		this.placeDir = placeDir;
		this.isValid = isValid;
	}
}
