/// <summary>
/// Power entry of a block (Block.powerStructure); no member is read yet.
/// </summary>
public class PowerStructure {
}
