/*
 * Sets up a conveyor belt whose single path moves items only toward its facing direction. On
 * placement or load, the structure type picks the belt speed. UpdatePathRenders picks a path shape
 * with TestPath and spawns it through AddPath, which binds the BeltSurface and sets this node's
 * one-way direction. It then rotates the render and assigns the belt material.
 */
using UnityEngine;

public class ConveyorBelt : MultiPath
{
    public AutoPathType loadedPathType;

    public GameObject render;
    public BeltSurface beltSurface;
    public float moveSpeed;

    public bool hasLoadedBelt;
    bool invertBeltDirection;

    public override void OnCreatedFromCursor(StructureType type)
    {
        base.OnCreatedFromCursor(type);

        AppendPathDir(0);
        ConfigureBeltFromType();
    }

    public override void LoadFromData(StructureData data)
    {
        base.LoadFromData(data);
        ConfigureBeltFromType();
    }

    void ConfigureBeltFromType()
    {
        // Types other than the three belt types leave moveSpeed unchanged.
        if(type == StructureType.ConveyorBelt)
        {
            moveSpeed = Data.ConveyorBeltMetalSpeed;
        }
        else if (type == StructureType.ConveyorBeltCloth)
        {
            moveSpeed = Data.ConveyorBeltClothSpeed;
        }
        else if (type == StructureType.ConveyorBeltMagic)
        {
            moveSpeed = Data.ConveyorBeltMagicSpeed;
        }
    }

    public override void UpdatePathRenders()
    {
        ClearPathRenders();
        
        // Folds the facing direction to 0 or 1: facing 0 or 2 gives 0, and facing 1 or 3 gives 1.
        int dir = facingDir % 2;
        
        var pe = TestPath(dir);

        var go = AddPath(pe.pathType, 0, facingDir);

        if (null == go)
        {
            Debug.LogError(
                "Null node on AddPath " + block.Position
            );
            return;
        }

        bool rotatesRender = false;

        // Straight pieces, and corners whose place direction equals the facing, take the facing
        // rotation. Other pieces turn to pe.placeDir, and the material is told that the render was
        // rotated.
        if (pe.pathType == AutoPathType.Straight ||
            pe.placeDir == facingDir)
        {
            go.transform.rotation = GridData.RotationForDir(facingDir);
        }
        else{
            go.transform.rotation = GridData.RotationForDir(pe.placeDir);
            rotatesRender = true;
        }

        MaterialManager.AssignToBelt(type, beltSurface.r, rotatesRender);
    }

    protected override GameObject AddPath(AutoPathType pathType, int pathDir, int facingDir)
    {
        var go = base.AddPath(pathType, pathDir, facingDir);

        if (null == go)
        {
            Debug.LogError(
                "Null object on AddPath " + block.Position
            );
            return null;
        }

        // Each added path rebinds beltSurface to the new render's BeltSurface and points that
        // surface back at this belt.
        beltSurface = go.GetComponentInChildren<BeltSurface>();
        beltSurface.parentBelt = this;

        var thisNode = ThisNode;
        
        // Both one-way fields of this node are set to the facing direction.
        thisNode.specifiedOneWayDirection = facingDir;
        thisNode.derivedOneWayDirection = facingDir;

        return go;
    }

    public override void CalcAllowedMoveDirections()
    {
        for(int i = 0; i<4; ++i)
        {
            // All four outlets get the same single-bit mask; for example, facingDir 2 gives 1 << 2
            // = 4 for every outlet.
            localPathOutlets[i] = (1 << facingDir);
        }
    }
}
