/*
 * A grid path tile that can hold several of six segments at once (two straights and four corners),
 * one bit each in includedPaths, which is saved and loaded through StructureData. Segments are
 * picked from neighbouring path structures and checked against the foundation under the block by
 * GetPathEvaluation. A cursor placement with no chosen segment fills in segments toward neighbours
 * and then reshapes those neighbours to link back. After neighbour connections are recalculated,
 * CalcAllowedMoveDirections rebuilds localPathOutlets and localPathInlets, which the movement
 * queries read. UpdatePathRenders spawns one child object per set bit.
 */
using UnityEngine;

/// <summary>Paths that are able to include multiple lines</summary>

public class MultiPath : AgentPath
{
	//DIRS						DIRS						DIRS						DIRS
	public const int path0_StraightNS        = 0;
	public const int path1_StraightEW        = 1;
	public const int path2_CornerNE          = 2;
	public const int path3_CornerSE          = 3;
	public const int path4_CornerSW          = 4;
	public const int path5_CornerNW          = 5;
	public const int pathMax                 = 6;
	/// <summary>
	/// Passed to AppendPathDir or RemovePathDir to mean all segments rather than one.
	/// </summary>
	public const int pathUnassigned          = -1;

	//Path Renders are indexed by path
	public int             includedPaths;
	/// <summary>
	/// Indexed by move direction; each entry is a bitmask of directions, filled by
	/// CalcAllowedMoveDirections.
	/// </summary>
	public int[]		   localPathOutlets;
	public bool[]          localPathInlets;

	[System.NonSerialized]
	public AutoPathType autoPathType;


	protected override void Awake()
	{
		base.Awake();

		// pathRenders is indexed by segment id, while the two direction arrays cover the four
		// sides.
		pathRenders    = new GameObject[pathMax];
		localPathOutlets  = new int[ 4 ];
		localPathInlets   = new bool[ 4 ];
	}

	public override void LoadFromData( StructureData data )
	{
		base.LoadFromData( data );

		includedPaths = data.IntProperty( "includedPaths" );
	}

	public override StructureData GetData()
	{
		var data = base.GetData();

		data.AddInt( "includedPaths", includedPaths );

		return data;
	}

	public bool GetPathState( int pathDir )
	{
		// Example: includedPaths 5 and pathDir 2 give 4 & 5 = 4, so the result is true.
		return ( ( 1 << pathDir ) & includedPaths ) > 0;
	}

	public void SetPathState( int pathDir, bool state )
	{
		if( state )
		{
			includedPaths = includedPaths | ( 1 << pathDir );
		}
		else
		{
			includedPaths = includedPaths & ~( 1 << pathDir );
		}
	}

	public void TogglePathState( int pathDir )
	{
		SetPathState( pathDir, !GetPathState( pathDir ) );
	}

	public override void OnCreatedFromCursor( StructureType type )
	{
		base.OnCreatedFromCursor( type );

		// The cursor direction may be pathUnassigned, which makes AppendPathDir connect
		// automatically.
		AppendPathDir( CustomCursor.Instance.pathDir );
	}

	/// <summary>
	/// Sets the segment and returns true only if it touches testOutletDir, both its ends reach
	/// neighbours with segments facing back, and the foundation accepts it.
	/// </summary>
	public bool TryAddAutoPath( int pathDir, int testOutletDir )
	{
		if( !HasOutletFacing( pathDir, testOutletDir ) )
		{
			return false;
		}

		if( !IsPathConnectedToNeighborPaths( pathDir ) )
		{
			return false;
		}

		if( TestPath( pathDir ).isValid )
		{
			SetPathState( pathDir, true );
			return true;
		}

		return false;
	}


	public int NumIncludedPaths()
	{
		int num = 0;

		for( int i = 0; i < pathMax; i++ )
		{
			if( GetPathState( i ) )
			{
				num++;
			}
		}

		return num;
	}

	/// <summary>
	/// For each side where a matching neighbour exists and this tile has a segment touching that
	/// side, reshapes the neighbour according to how many inlets it reports.
	/// </summary>
	void AutoAttachNeighborsToSelf()
	{
		for( int i = 0; i < 4; i++ )
		{
			var match = ( MultiPath ) matchingNeighborStructures[ i ];

			if( null == match )
			{
				continue;
			}

			if( !HasPathOutletFacing( i ) )
			{
				continue;
			}

			int numInlets = match.NumPathInlets();

			if( 0 == numInlets )
			{
				continue;
			}
			else if( 1 == numInlets )
			{
				// Sides 0 and 2 give StraightNS (0), and sides 1 and 3 give StraightEW (1), so the
				// neighbour's segments are replaced by the one straight running through this tile.
				int strDir = i % 2;
				var eval = match.TestPath( strDir );
				if( eval.isValid )
				{
					match.includedPaths = 0;
					match.SetPathState( strDir, true );
				}
			}
			else if( 2 == numInlets )
			{
				// Existing segments are kept unless the neighbour has at most one, in which case
				// it starts from nothing; every connected, valid segment is then ORed in, and the
				// neighbour is written only if at least one was found.
				int finalFlags = match.includedPaths;

				if( match.NumIncludedPaths() <= 1 )
				{
					finalFlags = 0;
				}

				bool didMod = false;

				for( int j = 0; j < pathMax; j++ )
				{
					if( !match.IsPathConnectedToNeighborPaths( j ) )
					{
						continue;
					}

					if( !match.TestPath( j ).isValid )
					{
						continue;
					}

					didMod = true;

					finalFlags = finalFlags | ( 1 << j );
				}

				if( didMod )
				{
					match.includedPaths = finalFlags;
				}
			}
			else
			{
				//straights will have been defined by the first 2 cases, here we only deal with corners
				int invSubject = GridData.Inverse( i );

				// With three or more inlets, TryAddAutoPath adds only segments touching the side
				// that faces this tile.
				for( int j = 0; j < pathMax; j++ )
				{
					match.TryAddAutoPath( j, invSubject );
				}
			}
		}
	}

	public override void CalcNeighborPathConnections()
	{
		base.CalcNeighborPathConnections();

		// Runs after the base call so the local outlet masks are built from fresh neighbour data.
		CalcAllowedMoveDirections();
	}

	public override void UpdatePathRenders()
	{
		base.UpdatePathRenders();

		// Clearing first makes segments whose bits were removed lose their objects; each remaining
		// bit is evaluated again to pick its prefab type and rotation.
		ClearPathRenders();

		for( int i = 0; i < pathMax; i++ )
		{
			if( GetPathState( i ) )
			{
				var eval = TestPath( i );
				AddPath( eval.pathType, i, eval.placeDir );
			}
		}
	}

	/// <summary>
	/// Returns one end of a segment; evalIn picks which. For example CornerNW gives 3 for in and 0
	/// for out. Unknown ids return 0.
	/// </summary>
	public static int DirForPath( int pathDir, bool evalIn )
	{
		switch( pathDir )
		{
		case path0_StraightNS:
			return evalIn ? 0 : 2;

		case path1_StraightEW:
			return evalIn ? 1 : 3;

		case path2_CornerNE:
			return evalIn ? 0 : 1;

		case path3_CornerSE:
			return evalIn ? 1 : 2;

		case path4_CornerSW:
			return evalIn ? 2 : 3;

		case path5_CornerNW:
			return evalIn ? 3 : 0;

		default:
			return 0;
		}
	}

	public void LoadPathsToAllValidNeighbors()
	{
		// With no neighbours, a straight is chosen by nav edge heights: if edges 0 and 2 differ
		// (say 1.0 and 0.5) it is NS, else if 1 and 3 differ it is EW, else the straight that
		// matches facingDir.
		includedPaths = 0;

		if( numMatchingNeighbors == 0)
		{
			NavData data = ThisNode;
			float diffNS = data.globalNavEdges[ 0 ] - data.globalNavEdges[ 2 ];
			float diffEW = data.globalNavEdges[ 1 ] - data.globalNavEdges[ 3 ];

			if( 0 != diffNS )
			{
				AllowPathIfValid( path0_StraightNS );
			}
			else if( 0 != diffEW )
			{
				AllowPathIfValid( path1_StraightEW );
			}
			else
			{
				AllowPathIfValid( facingDir % 2  );
			}
		}
		else if( 1 == numMatchingNeighbors )
		{
			// A single neighbour gets the straight that runs through its side.
			for( int i = 0; i < 4; i++ )
			{
				if( null != matchingNeighbors[ i ] )
				{
					AllowPathIfValid( i % 2 );
				}
			}
		}
		else
		{
			// With two or more neighbours, every segment whose two ends both have neighbours is
			// tried.
			for( int i = 0; i < pathMax; i++ )
			{
				if( IsPathAdjacentToNeighborTiles( i ) )
				{
					AllowPathIfValid( i );
				}
			}
		}
	}

	public void AllowPathIfValid( int pathDir )
	{
		PathEvaluation eval = TestPath( pathDir );

		if( eval.isValid )
		{
			SetPathState( pathDir, true );
		}
	}

	/// <summary>
	/// True when any included segment has an end on outletDir.
	/// </summary>
	public override bool HasPathOutletFacing( int outletDir )
	{
		for( int i = 0; i < pathMax; i++ )
		{
			if( GetPathState( i ) && HasOutletFacing( i, outletDir ) )
			{
				return true;
			}
		}

		return false;
	}

	public override bool HasPathInletFacing( int inletDir )
	{
		// Reads the cache from CalcAllowedMoveDirections, so it is stale until that runs again.
		return localPathInlets[ inletDir ];
	}

	public bool IsPathAdjacentToNeighborTiles( int pathDir )
	{
		return null  != matchingNeighbors[ DirForPath( pathDir, true ) ]
			&& null != matchingNeighbors[ DirForPath( pathDir, false ) ];
	}

	/// <summary>
	/// The ends may be given in either order.
	/// </summary>
	public bool HasPathConnecting( int inlet, int outlet )
	{
		for( int i = 0; i < pathMax; i++ )
		{
			if( GetPathState( i ) )
			{
				if( DirForPath( i, true )  == inlet
					&& DirForPath( i, false ) == outlet )
				{
					return true;
				}

				if( DirForPath( i, false ) == inlet
					&& DirForPath( i, true )  == outlet )
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Both ends need a MultiPath neighbour that itself has an included segment touching the side
	/// facing back toward this tile.
	/// </summary>
	public bool IsPathConnectedToNeighborPaths( int pathDir )
	{
		int inDir = DirForPath( pathDir, true );
		var inNeighbor = ( MultiPath )matchingNeighborStructures[ inDir ];

		if( null == inNeighbor || !inNeighbor.HasPathOutletFacing( GridData.Inverse( inDir ) ) )
		{
			return false;
		}

		int outDir = DirForPath( pathDir, false );
		var outNeighbor = ( MultiPath )matchingNeighborStructures[ outDir ];

		if( null == outNeighbor || !outNeighbor.HasPathOutletFacing( GridData.Inverse( outDir ) ) )
		{
			return false;
		}

		return true;
	}

	public static PathEvaluation GetPathEvaluation(
		StructureType structureType, GridPos testPos, int pathDir )
	{
		int inleti = DirForPath( pathDir, true );
		int outlet = DirForPath( pathDir, false );

		GroundFillData testFoundation = BlockManager.Instance
			.FoundationDataForPos( testPos );

		// A straight on Full ground is a flat straight facing its inlet; cliff or uneven ground is
		// invalid; on other ground it is valid only if rampDir equals one of its ends, and it then
		// faces rampDir as a Ramp or SteepRamp.
		if( IsStraight( pathDir ) )
		{
			if( testFoundation.fillState == GroundFillState.Full )
			{
				return new PathEvaluation( AutoPathType.Straight,
					inleti, true );
			}
			else
			{
				AutoPathType pathType = AutoPathType.Ramp;

				if( testFoundation.fillState == GroundFillState.CliffBase
					|| testFoundation.fillState == GroundFillState.CliffSide
					|| testFoundation.fillState == GroundFillState.PartialUneven
					|| testFoundation.fillState == GroundFillState.SteepUneven )
				{
					return new PathEvaluation(  AutoPathType.Straight,
						inleti, false );
				}
				else
				{
					if( testFoundation.rampDir != inleti
						&& testFoundation.rampDir != outlet )
					{
						return new PathEvaluation(
							AutoPathType.Straight, inleti, false );
					}
					else
					{
						if( testFoundation.fillState == GroundFillState.SteepRamp )
						{
							return new PathEvaluation( AutoPathType.SteepRamp,
								testFoundation.rampDir, true );
						}
						else
						{
							return new PathEvaluation( AutoPathType.Ramp,
								testFoundation.rampDir, true );
						}
					}
				}
			}
		}
		else //Corner
		{
			// Corners are valid only on Full ground.
			if( testFoundation.fillState == GroundFillState.Full )
			{
				return new PathEvaluation( AutoPathType.Corner, inleti, true );
			}
			else
			{
				return new PathEvaluation( AutoPathType.Corner, inleti, false );
			}
		}
	}

	public virtual PathEvaluation TestPath( int pathDir )
	{
		return GetPathEvaluation( 
			type, block.Position, pathDir );
	}

	/// <summary>Spawns the render object for a single path and returns it</summary>
	protected virtual GameObject AddPath( AutoPathType pathType, int pathDir, int facingDir )
	{
		GameObject sub = Instantiate
			( PrefabManager.SubPathPrefab( type, pathType ), transform.position, Quaternion.identity );
		// Parented with its world position kept, and stored under its segment id so
		// ClearPathRenders can find it.
		sub.transform.SetParent( transform, true );

		sub.name = "Sub Path " + LabelForPath( pathDir );

		pathRenders[ pathDir ] = sub;

		sub.transform.rotation = GridData.RotationForDir( facingDir );

		// With several segments this holds the type of the last one spawned in loop order.
		autoPathType = pathType;

		return sub;
	}

	public static bool IsStraight( int pathDir )
	{
		return path0_StraightNS == pathDir || path1_StraightEW == pathDir;
	}

	/// <summary>
	/// Returns the opposite end of the segment, or -1 if the segment does not touch inletDir.
	/// </summary>
	public static int OutletForInlet( int pathDir, int inletDir )
	{
		if( DirForPath( pathDir, true ) == inletDir )
		{
			return DirForPath( pathDir, false );
		}
		if( DirForPath( pathDir, false ) == inletDir )
		{
			return DirForPath( pathDir, true );
		}

		return -1;
	}

	/// <summary>
	/// Static and independent of includedPaths; it only checks the segment's geometry.
	/// </summary>
	public static bool HasOutletFacing( int pathDir, int testDir )
	{
		if( DirForPath( pathDir, true ) == testDir )
		{
			return true;
		}
		if( DirForPath( pathDir, false ) == testDir )
		{
			return true;
		}

		return false;
	}

	public string LabelForPath( int pathDir )
	{
		switch( pathDir )
		{
		case path0_StraightNS:
			return "Straight 0-2";

		case path1_StraightEW:
			return "Straight 1-3";

		case path2_CornerNE:
			return "Corner 0-1";

		case path3_CornerSE:
			return "Corner 1-2";

		case path4_CornerSW:
			return "Corner 2-3";

		case path5_CornerNW:
			return "Corner 3-0";

		case pathUnassigned:
			return "Unassigned";

		default:
			return "Unknown " + pathDir;
		}
	}

	public void AppendPathDir( int pathDir )
	{
		if( pathDir == pathUnassigned )
		{
			// The fill runs first, because AutoAttachNeighborsToSelf reads this tile's own
			// outlets.
			LoadPathsToAllValidNeighbors();
			AutoAttachNeighborsToSelf();
		}
		else
		{
			SetPathState( pathDir, true );
		}

		BlockManager.Instance.UpdateMetadataNear( block );
	}

	public void RemovePathDir( int pathDir )
	{
		if( pathUnassigned == pathDir )
		{
			// Neighbours are trimmed before this tile's bits are cleared.
			RemoveNeighborPathsFacingThis();

			includedPaths = 0;
		}
		else
		{
			// Removing an absent segment returns early and skips the metadata update.
			if( !GetPathState( pathDir ) )
			{
				return;
			}

			SetPathState( pathDir, false );
		}

		BlockManager.Instance.UpdateMetadataNear( block );
	}

	public override void RemoveNeighborPathsFacingThis()
	{
		for( int i = 0; i < 4; i++ )
		{
			var dirMatch = ( MultiPath ) matchingNeighborStructures[ i ];

			if( null == dirMatch )
			{
				continue;
			}

			int invDir = GridData.Inverse( i );
			
			//no work to be done
			if( !dirMatch.HasPathExcludingOutlet( invDir ) )
			{
				continue;
			}

			for( int j = 0; j < pathMax; j++ )
			{
				if( dirMatch.GetPathState( j ) && HasOutletFacing( j, invDir ) )
				{
					dirMatch.SetPathState( j, false );
				}
			}
		}
	}

	/// <summary>
	/// True when some included segment has neither end on testDir.
	/// </summary>
	public bool HasPathExcludingOutlet( int testDir )
	{
		for( int i = 0; i < pathMax; i++ )
		{
			if( GetPathState( i )
				&& DirForPath( i, true  ) != testDir
				&& DirForPath( i, false ) != testDir )
			{
				return true;
			}
		}

		return false;
	}

	public virtual void CalcAllowedMoveDirections()
	{
		//Set the paths entering from each direction
		for( int i = 0; i < 4; i++ )
		{
			localPathOutlets[ i ] = 0;

			// The tile is entered from the opposite side, so the mask gets that side plus the far
			// end of each included segment touching it; for example, if that side is 2 and
			// StraightNS is set, the mask is 1 | 4 = 5.
			int curInlet = GridData.Inverse( i );

			for( int j = 0; j < pathMax; j++ )
			{
				if( !HasOutletFacing( j, curInlet ) )
				{
					//no outlet facing that way
					continue;
				}

				if( !GetPathState( j ) )
				{
					//it's not turned on
					continue;
				}

				localPathOutlets[ i ] = localPathOutlets[ i ]
					| ( 1 << curInlet );

				int newOutlet = OutletForInlet( j, curInlet );

				localPathOutlets[ i ] = localPathOutlets[ i ]
					| ( 1 << newOutlet );
			}

			// If no segment touches the entry side, the mask falls back to every side touched by
			// any included segment.
			if( 0 == localPathOutlets[ i ] )//i.e.: has no outlets added above
			{
				//Try adding local path outlets for enter/exits:
				for( int j = 0; j < 4; j++ )
				{
					if( HasPathOutletFacing( j ) )
					{
						//Add an outlet that's facing what (path) outlets face
						localPathOutlets[ i ] =
							localPathOutlets[ i ] | ( 1 << j );
					}
				}
			}
		}

		//Set the inlets
		for( int i = 0; i < 4; i++ )
		{
			localPathInlets[ i ] = HasPathOutletFacing( i );
		}
	}

	public override bool IsLocalPathOutletForMoveDir( int moveDir, int outletDir )
	{
		return (localPathOutlets[ moveDir ] & (1 << outletDir)) > 0;
	}

	public override void RemoveFromGame( bool updateMetadata )
	{
		//refund any agent occupying this path
		if( updateMetadata && null != ThisNode.occupyingAgent )
		{
			ThisNode.occupyingAgent.RemoveAndRefund();
		}

		base.RemoveFromGame( updateMetadata );
	}
}
