/*
 * Defines a data asset, created from the editor's asset menu, that holds the settings for one
 * structure kind. It stores the type name, enabled and cursor flags, category, fill, anchor, layer
 * and navigation settings, and the prefab and icon that go with it.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Structure Def", menuName = "New Structure Def")]
public class ScriptableStructureDef : ScriptableObject
{
    public string type;
    public bool enabled;
    public bool usesBlockCursor;
    public bool isDirectionAgnostic;
    public StructureCategory category;
    public GroundFillState fillState;
    public AnchorPattern anchorPattern;
    public AnchorPattern externalAnchorPattern;
    public StructureOverlayLayer overlayLayer;
    public StructureEquivalenceLayer equivalenceLayer;
    public NavPathType navTypeForCenter;
    public NavPathType navTypeForTop;
    public GameObject prefab;
    public Sprite icon;
}
