/// <summary>
/// Plain data for a scenario: name, description, biome and creative flag.
/// </summary>
public class Scenario
{
    public string name;
    public string description;
    public BiomeType biomeType;
    public bool creativeMode;
}
