/*
 * Unlock conditions used by Research. Each Requirement answers two questions: IsMet checks global
 * game state, and IsBuildingMet checks one specific building. Most subclasses pass one of the two
 * unconditionally, so a condition only constrains the question it is written for. Research
 * requires every entry in a list to be met, while RequirementGroup gives OR over its alternatives.
 * State is read from GameManager, BuildingManager and Research on each call, so results follow the
 * game as it changes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Passes only buildings whose upgrade level lies in min..max inclusive; for example, min 1 and max
/// 2 accept levels 1 and 2 and reject 0 and 3. The global IsMet always passes.
/// </summary>
public class RequiredBuildingLevel : Requirement
{
    public int minLevel;
    public int maxLevel;

    public RequiredBuildingLevel(int min, int max) {
        minLevel = min;
        maxLevel = max;
    }

    public override bool IsMet () {
        return true;
    }

    public override bool IsBuildingMet (Building b) {
        if (b.upgradeLevel < minLevel) {return false;}
        if (b.upgradeLevel > maxLevel) {return false;}
                
        return true;
    }
}

/// <summary>
/// Passes when the base level equals one value or, with the two-argument constructor, lies in an
/// inclusive range; for example, range 1..3 accepts base level 2 and rejects 4.
/// </summary>
public class RequiredExactBaseLevel : Requirement
{
    private bool isRange = false;
    private int requiredBaseLevel;
    private int maxBaseLevel;
    
    public RequiredExactBaseLevel (int level) {
        requiredBaseLevel = level;
        // Not read when isRange is false, because the single-level check is plain equality.
        maxBaseLevel = 0;
        isRange = false;
    }

    public RequiredExactBaseLevel (int minLevelInclusive, int maxLevelInclusive) {
        requiredBaseLevel = minLevelInclusive;
        maxBaseLevel = maxLevelInclusive;
        isRange = true;
    }

    public override bool IsMet () {
        // The Data.Disabled sentinel makes the requirement permanently unmet. It is checked first,
        // so it wins even when base upgrades are off.
        if (requiredBaseLevel == Data.Disabled) { return false; }
        // With base upgrades switched off the level condition is waived entirely.
        if (GameManager.canUpgradeBase == false) { return true; }
        if (isRange) {
            if (GameManager.Instance.baseLevel < requiredBaseLevel) {
                return false;
            } else if (GameManager.Instance.baseLevel > maxBaseLevel) {
                return false;
            } else {
                return true;
            }
        } else {
            return GameManager.Instance.baseLevel == requiredBaseLevel;
        }
    }

    public override bool IsBuildingMet (Building b) {
        return true;
    }
}

/// <summary>
/// Abstract, so subclasses must supply IsMet; only the per-building check is fixed here, and it
/// always passes.
/// </summary>
public abstract class RequiredExactSourceLevel : Requirement
{
    private int requiredLevel;
    
    public RequiredExactSourceLevel (int level) {
        requiredLevel = level;
    }

    public override bool IsBuildingMet (Building b) {
        return true;
    }
}

/// <summary>
/// Inclusive upper bound on how many buildings of a type exist, so a maximum of 0 passes only while
/// none exist.
/// </summary>
public class RequiredMaxBuildingCount : Requirement
{
    private BuildingType buildingType;
    private int maxBuildingsAllowed;

    public RequiredMaxBuildingCount (BuildingType type, int maxCount) {
        buildingType = type;
        maxBuildingsAllowed = maxCount;
    }

    public override bool IsMet () {
        int numBuildings = BuildingManager.Instance.NumBuildingsOfType (buildingType);
        return numBuildings <= maxBuildingsAllowed;
    }

    public override bool IsBuildingMet (Building b) {
        return true;
    }    

}

public class RequiredMinBaseLevel : Requirement
{
    private int requiredLevel;
    
    public RequiredMinBaseLevel (int level) {
        requiredLevel = level;
    }

    /// <summary>
    /// Checks the Disabled sentinel first, then the waiver when base upgrades are off, then an
    /// inclusive lower bound on the current base level.
    /// </summary>
    public override bool IsMet () {
        if (requiredLevel == Data.Disabled) { return false; }
        if (GameManager.canUpgradeBase == false) { return true; }
        return (GameManager.Instance.baseLevel >= requiredLevel);
    }

    public override bool IsBuildingMet (Building b) {
        return true;
    }

    public override string ToString () {
        // Stored levels are zero-based but shown one-based, so requiredLevel 0 prints "Base Level
        // 1".
        return string.Format("Base Level " + (requiredLevel+1));
    }
}

public class RequiredMinBuildingCount : Requirement
{
    private BuildingType buildingType;
    private int minBuildingsRequired;

    /// <summary>
    /// The single-argument form asks for at least one building of the type.
    /// </summary>
    public RequiredMinBuildingCount (BuildingType type) {
        buildingType = type;
        minBuildingsRequired = 1;
    }

    public RequiredMinBuildingCount (BuildingType type, int count) {
        buildingType = type;
        minBuildingsRequired = count;
    }

    public override bool IsMet () {
        int numBuildings = BuildingManager.Instance.NumBuildingsOfType (buildingType);
        return numBuildings >= minBuildingsRequired;
    }

    public override bool IsBuildingMet (Building b) {
        return true;
    }
    
    public override string ToString () {
        // The count is shown only when it is not 1; a count of 3 gives the building label followed
        // by "(3)".
        if (minBuildingsRequired == 1) {
            return TextDisplay.LabelForBuilding(buildingType);
        } else {
            return string.Format ("{0} ({1})", TextDisplay.LabelForBuilding(buildingType), minBuildingsRequired);
        }
    }
}

public class RequiredResearch : Requirement
{
    public ItemType requiredResearch;

    public RequiredResearch (ItemType researchItem) {
        requiredResearch = researchItem;
    }
        
    public override bool IsMet () {
        return Research.IsCompleted(requiredResearch);
    }

    public override bool IsBuildingMet (Building b) {
        return true;
    }

    public override string ToString () {
        // Maps the knowledge item back to the research recipe that yields it, so the label names
        // the research rather than the item.
        return string.Format("Research " + TextDisplay.LabelForRecipeType(Research.ResearchTypeForKnowledgeItem (requiredResearch)));
    }
}

public class RequiredWorkerCount : Requirement
{
    private int minWorkerCount;
    private int maxWorkerCount;
    
    public RequiredWorkerCount (int count) {
        minWorkerCount = count;
        // int.MaxValue leaves only the lower bound in effect.
        maxWorkerCount = int.MaxValue;
    }

    public RequiredWorkerCount (int minCountInclusive, int maxCountInclusive) {
        minWorkerCount = minCountInclusive;
        maxWorkerCount = maxCountInclusive;
    }

    public override bool IsMet () {
        int currentWorkers = GameManager.Instance.populationCurrent;
        // Both bounds are inclusive, and the population is read at call time.
        return (currentWorkers >= minWorkerCount && currentWorkers <= maxWorkerCount);
    }

    public override bool IsBuildingMet (Building b) {
        return true;
    }
}

public class RequiredWorldEditorMode : Requirement
{
    public RequiredWorldEditorMode () {

    }

    public override bool IsMet () {
        // Passes in creative mode or when the debug world-editor flag is on.
        return GameManager.Instance.creativeMode || DebugCommands.worldEditorMode;
    }

    public override bool IsBuildingMet (Building b) {
        // Unlike most requirements, this one also constrains the per-building check, with the same
        // answer as the global one.
        return IsMet ();
    }
}

public abstract class Requirement
{
    public abstract bool IsMet ();
    public abstract bool IsBuildingMet (Building b);
}

/// <summary>
/// OR combination: the group is met when any alternative is met. Alternatives are checked in
/// insertion order, stopping at the first success.
/// </summary>
public class RequirementGroup : Requirement
{
    public List<Requirement> alternativeRequirements;

    public RequirementGroup()
    {
        alternativeRequirements = new List<Requirement>();
    }

    public void AddAltRequirement (Requirement r) {
        alternativeRequirements.Add (r);
    }

    public override bool IsMet () {
        foreach (Requirement r in alternativeRequirements) {
            if (r.IsMet ()) { 
                return true;
            }
        }
        // An empty group is never met.
        return false;
    }    

    public override bool IsBuildingMet (Building b) {
        // Alternatives are not consulted here, so a group never blocks the per-building check.
        return true;
    }
}
