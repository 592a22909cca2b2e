/// <summary>
/// Stops mana packets on its cell and starts its linked building's production (ManaPipeItem).
/// </summary>
public class ManaDiffuser : ManaPipeStructure {
}
