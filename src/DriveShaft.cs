/*
 * Drives a power shaft that can connect in six directions and becomes a gearbox when its
 * connections do not lie on one axis. After neighbor connections are recalculated,
 * CalcGearBoxState sets connectionDir and isGearBox. UpdatePathRenders then shows either the box
 * or a shaft rotated to connectionDir. While it is not a gearbox and belongs to a power network,
 * Update spins the cylinder at a rate scaled by that network's fulfillment.
 */
using UnityEngine;

public class DriveShaft : AgentPath
{
    public int connectionDir;

    public bool isGearBox = false;

    public GameObject shaftRender;
    public GameObject shaftCylinder;
    public GameObject boxRender;
    protected override void Awake()
    {
        // The conduit is assigned before base.Awake, so it is already set while the base runs.
        powerConduit = new PowerConduit(this);
        base.Awake();
    }

    protected override int NumConnectionDirections()
    {
        return 6;
    }

    void Update()
    {
        if (!isGearBox)
        {
            if (null != powerConduit.parentPowerNetwork)
            {
                float fulfillmentPercent = powerConduit.parentPowerNetwork.fulfillmentPercent;
                // Spins at 500 degrees per game second at full fulfillment; at 0.5 fulfillment
                // that is 250 degrees per second.
                shaftCylinder.transform.Rotate(
                                new Vector3(0, 0, 500f * TimeManager.deltaGameTime * fulfillmentPercent),
                                Space.Self);
            }
        }
    }

    public override void CalcNeighborPathConnections()
    {
        base.CalcNeighborPathConnections();

        CalcGearBoxState();
    }

    public override void UpdatePathRenders()
    {
        base.UpdatePathRenders();
        if (isGearBox)
        {
            boxRender.SetActive(true);
            shaftRender.SetActive(false);
        }
        else
        {
            boxRender.SetActive(false);
            shaftRender.SetActive(true);
            shaftRender.transform.rotation = GridData.RotationForDir(connectionDir);

            // Up and down get half-length shafts on the local z axis.
            if (connectionDir == GridData.dirUp || connectionDir == GridData.dirDown)
            {
                shaftRender.transform.localScale = new Vector3(1, 1, .5f);
            }
            else
            {
                shaftRender.transform.localScale = new Vector3(1, 1, 1);
            }
        }
    }

    void CalcGearBoxState()
    {
        // Resets the state first so that no earlier result survives a recalculation.
        isGearBox = false;
        connectionDir = -1;

        // if we find a non-opposite connection, we are a gearbox. or a 
        // connection dir has not been found yet
        for (int dir = 0; dir < NumConnectionDirections(); ++dir)
        {
            if (matchingNeighbors[dir] == true)
            {
                // matchingNeighbors is indexed by loop position, which faceDirections maps to a
                // grid direction.
                var actualDir = GridData.faceDirections[dir];
                // Only up and down connected: connectionDir becomes up, and down is its inverse,
                // so it stays a shaft. Up and east connected: it becomes a gearbox with
                // connectionDir -1. With no connections, connectionDir stays -1 and isGearBox
                // stays false.
                if (connectionDir == -1)
                {
                    connectionDir = actualDir; // first direction found
                }
                else if (actualDir != GridData.Inverse(connectionDir))
                {
                    // we found a connection that is not in line with our axis
                    connectionDir = -1;
                    isGearBox = true;
                    return;
                }
            }
        }
    }
}
