/*
 * Turns the mouse pointer into game actions on a block grid: selecting things, building, shaping
 * terrain, removing structures, linking logic structures and commanding a selected agent. Each
 * frame Update reads what the pointer hits (LoadCursorHitInfo) and moves it into highlightedTarget
 * (SetHighlightFromCursorHit); a real change runs OnHighlightChanged, which recomputes the preview
 * type, suggested and actual start and end targets, the preview path, the validity of the primary
 * and secondary actions, and the player message. UserInput then reports presses, holds and
 * releases through OnActionDown, OnActionHold and OnActionRelease, which act on whatever that pass
 * left valid. State is shared through the CursorTarget fields, the three CursorAction slots and
 * the forceTargetRefresh flag, which makes the next pass recompute even if the pointer has not
 * moved. Awake must run first, because it creates every holder and sets the static instance.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Text;

public partial class CustomCursor : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and returned by Instance; code that reads it before Awake sees null, and every
    /// later Awake on another component overwrites it.
    /// </summary>
    static CustomCursor instance;

    /// <summary>
    /// Refreshed at the start of each Update. While it is true and no cursorHitMenuObject is set,
    /// that frame skips the highlight and preview refresh, so the last highlight stays.
    /// </summary>
    public bool isOverMenus;
    public UserInput userInput;

    public LayerMask staticSelectionMask;
    public LayerMask universalSelectionMask;

    /// <summary>
    /// selectedTarget is what the player clicked on, and highlightedTarget is what the pointer is
    /// over now. behaviorStartTarget is where a drag began: it is copied from the highlight on
    /// mouse down while an agent is selected. ignoreTarget is the entity just acted on, so holding
    /// the button does not repeat the action on it.
    /// </summary>
    public CursorTarget selectedTarget;
    public CursorTarget highlightedTarget;
    public CursorTarget behaviorStartTarget;
    public CursorTarget ignoreTarget;
    /// <summary>
    /// suggestedTarget is the closest matching provider or acceptor, found when the player hovers
    /// with an agent selected and is not dragging. actualStartTarget and actualEndTarget are the
    /// resolved endpoints, used for the path preview and the issued command.
    /// </summary>
    public TargetData suggestedTarget;
    public TargetData actualStartTarget;
    public TargetData actualEndTarget;

    /// <summary>
    /// These debug fields mirror the live targets each Update so they can be watched in the
    /// inspector; no logic reads them.
    /// </summary>
    public GameObject debugBehavStartObj;
    public Structure debugHighlightedStructure;
    public ItemSource debugHighlightedItemSource;
    public GameObject debugSelectedObj;
    public List<ItemType> debugProvidedItems;
    public List<ItemType> debugAcceptedItems;
    /// <summary>
    /// Rebuilt by CalcActualItemTransferList on each highlight change. EndTargetAtCurrent passes it
    /// as the item list for a plant command whose end target has no structure.
    /// </summary>
    public List<ItemType> transferItemTypes;

    public CursorPreview cursorPreview;

    /// <summary>
    /// Both heights are computed in OnHighlightChanged. On mouse down, BlockUp and BlockDown copy
    /// one of them into holdHeightRestriction, so a held drag keeps filling or cutting to the
    /// height of the first click.
    /// </summary>
    public float targetCreateTerrainHeight;
    public float targetRemoveTerrainHeight;
    public float debugWorldCornerAvg;

    /// <summary>
    /// Written by LoadCursorHitInfo each frame. cursorHitDir is -1 and the height and offset are
    /// zero when nothing is hit or a modal menu is open.
    /// </summary>
    public Vector3 cursorHitVector;
    public Vector3 cursorHitNormal;
    public GridPos cursorHitOffset;
    public GameObject cursorHitObject;
    public int cursorHitDir;
    public int cursorHitGridHeight;
    /// <summary>
    /// The conveyor being carried with the Move tool. While it is set, hovering it keeps the
    /// current highlight, and each highlight change moves it onto the hovered node if that node is
    /// free and walkable for it.
    /// </summary>
    public ItemConveyor pickedUpAgent;
    StringBuilder playerMessageBuilder;

    public static CustomCursor Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// primaryAction is the chosen tool or build item. secondaryAction is derived from it in
    /// OnPrimaryActionChanged, for example BlockDown for BlockUp. altAction is what AltCursor
    /// copies into primary. Only primaryAction gets onChangedDelegate, so only its changes run the
    /// reset in OnPrimaryActionChanged.
    /// </summary>
    public CursorAction primaryAction;
    public CursorAction secondaryAction;
    public CursorAction altAction;
    public bool canRotateToAltAction;
    /// <summary>
    /// Saved by StoreBuildType and given back to primaryAction by ToggleBackToBuildType.
    /// </summary>
    object toggleBuildType;
    /// <summary>
    /// These accessors all read primaryAction, so their values follow whatever the primary slot was
    /// last assigned.
    /// </summary>
    public BuildingType cursorBuildingType
    {
        get { return primaryAction.buildingType; }
    }
    public StructureType cursorStructureType
    {
        get { return primaryAction.structureType; }
    }
    public ItemType cursorItemType
    {
        get { return primaryAction.itemType; }
    }
    public CursorTool cursorTool
    {
        get { return primaryAction.cursorTool; }
    }
    public GroundType cursorGroundType
    {
        get { return primaryAction.groundType; }
    }
    public CustomCursorMode primaryCursorMode
    {
        get { return primaryAction.cursorMode; }
    }

    public SelectionResult primarySelectionResult
    {
        get { return primaryAction.selectionResult; }
    }

    public SelectionResult secondarySelectionResult
    {
        get { return secondaryAction.selectionResult; }
    }

    /// <summary>
    /// Looks up the singleton on every access instead of caching it.
    /// </summary>
    BlockManager blockManager
    {
        get { return BlockManager.Instance; }
    }

    /// <summary>
    /// Drops the drag start and empties the item lists. It runs after every selection change and
    /// after a command is issued, so an old drag cannot leak into the next command.
    /// </summary>
    public void ResetTarget()
    {
        behaviorStartTarget.Clear();
        debugProvidedItems.Clear();
        debugAcceptedItems.Clear();
        transferItemTypes.Clear();
    }

    public BehaviorTarget selectedBehaviorTarget
    {
        get { return selectedTarget.behaviorTarget; }
    }

    public ItemAgent selectedAgent
    {
        get { return selectedTarget.agent; }
    }

    public BehaviorTarget highlightedBehaviorTarget
    {
        get { return highlightedTarget.behaviorTarget; }
    }

    public Block highlightedBlock
    {
        get { return highlightedTarget.GetHitBlock(); }
    }

    GameManager gm
    {
        get { return GameManager.Instance; }
    }


    /// <summary>
    /// The old behavior target is read before the Clear so it can still be told it lost selection.
    /// Clearing the action cache stops a stale Valid result from acting on the next click. Setting
    /// previewType to None also sets forceTargetRefresh through the setter, but only if the type
    /// was not already None.
    /// </summary>
    public void ClearSelection()
    {
        BehaviorTarget oldSelectedTarget = selectedTarget.behaviorTarget;
        selectedTarget.Clear();
        if(null != oldSelectedTarget) {
            oldSelectedTarget.OnSelectedStateChanged(false);
        }
        OnSelectionChanged();
        ClearActionCache();
        previewType = PreviewType.None;
    }

    /// <summary>
    /// The highlight is copied only when it points at a primary highlight object; otherwise the
    /// selection is emptied. The old target is always told false first. If the same object is
    /// selected again, OnSelectionChanged then tells it true.
    /// </summary>
    public void SetSelectionFromHighlight()
    {
        BehaviorTarget oldSelectedTarget = selectedTarget.behaviorTarget;
        if(highlightedTarget.IsTargetingPrimaryHighlightObject()) {
            selectedTarget.Copy(highlightedTarget);
        } else {
            selectedTarget.Clear();
        }
        if(null != oldSelectedTarget) {
            oldSelectedTarget.OnSelectedStateChanged(false);
        }
        OnSelectionChanged();
    }

    /// <summary>
    /// A selected overlay structure gets OnPlayerSelected only while the logic plane is hidden.
    /// After the menus are updated, ResetTarget drops any drag start, because it belonged to the
    /// previous selection.
    /// </summary>
    void OnSelectionChanged()
    {
        // logic function presently handles its own preview
        if (null != selectedTarget.overlayStructure && !TerrainManager.Instance.logicPlaneState) {
            selectedTarget.overlayStructure.OnPlayerSelected();
        }
        if (null != selectedTarget.behaviorTarget) {
            selectedTarget.behaviorTarget.OnSelectedStateChanged(true);
        }
        Menu.ShowPlayerMessage(null);

        Menu.Instance.UpdateMenusForSelection(selectedTarget);
        ResetTarget();
        Menu.Instance.TestSelectionPanel();
        Menu.Instance.contextTipMenu.ShowForCurrentCursor();
    }

    public GridPos highlightedActionPos
    {
        get { return highlightedTarget.actionPosition; }
    }

    /// <summary>
    /// Does nothing when no highlight is assigned, so repeated calls with nothing under the pointer
    /// do not rerun OnHighlightChanged. Otherwise the old behavior target and reveal trigger are
    /// saved before Clear, told they lost the highlight, and then the full refresh runs with an
    /// empty highlight.
    /// </summary>
    public void ClearHighlight()
    {
        if (highlightedTarget.isAssigned) {
            BehaviorTarget oldHighlightedTarget = highlightedTarget.behaviorTarget;
            TerrainRevealTrigger oldTrigger = highlightedTarget.revealTrigger;
            highlightedTarget.Clear();
            if(null != oldHighlightedTarget) {
                oldHighlightedTarget.OnHighlightStateChanged(false);
            }
            if(null != oldTrigger) {
                oldTrigger.OnHighlightStateChanged(false);
            }
            OnHighlightChanged();
        }
    }

    /// <summary>
    /// Runs once per frame after LoadCursorHitInfo and passes a series of early exits before it
    /// replaces the highlight. Only a new hit target, or a forced refresh, reaches
    /// OnHighlightChanged.
    /// </summary>
    public void SetHighlightFromCursorHit()
    {
        debugHighlight = false;
        if (debugHighlight) {
            Debug.Log("SEt highlight on " + cursorHitObject + " stale? " + forceTargetRefresh);
            Debug.Log("   current: " + highlightedTarget.gameObject);
            Debug.Log(" Hit Vector " + cursorHitVector);
            Debug.Log(" = terrain pos " + CursorTarget.TerrainPosFromVector(cursorHitVector));
            Debug.Log(" cur action pos " + highlightedTarget.actionPosition);
        }

        // If the pointer is still on the same object, height and face, and no refresh was forced,
        // nothing is recomputed. This keeps the full highlight refresh from running on every
        // frame.
        if(!forceTargetRefresh && highlightedTarget.MatchesPotentialTarget(cursorHitObject, cursorHitVector, cursorHitGridHeight, cursorHitDir)) {
            return;
        }
        // The flag is used up here, so a single request causes a single recompute.
        forceTargetRefresh = false;

        // While the pointer stays on the entity just acted on, the action results are reset to
        // None. The Valid checks in OnActionHold then fail, so holding the button does not repeat
        // the build or removal on that spot. Any other hit drops the ignore target.
        if (ignoreTarget.isAssigned && ignoreTarget.MatchesPotentialTarget(cursorHitObject, cursorHitVector, cursorHitGridHeight, cursorHitDir)) {
            ClearActionCache();
            return;
        } else {
            ignoreTarget.Clear();
        }

        // Looking or panning the camera freezes the highlight where it was.
        if (userInput.isInCameraLookMode || userInput.isInCameraPanMode) {
            return;
        }

        // An open modal menu, or hitting nothing, empties the highlight and the action results,
        // and resets the preview type.
        if(MenuClassification.None != Menu.Instance.ModalMenuState() || null == cursorHitObject) {
            ClearHighlight();
            ClearActionCache();
            previewType = PreviewType.None;
            return;
        }
        else {
            // While carrying an agent the pointer keeps hitting that agent. Keeping the old
            // highlight lets the carried agent follow the target under it instead of targeting
            // itself.
            if(null != pickedUpAgent && pickedUpAgent.gameObject == cursorHitObject) {
                // Keep highlight as is so we can still target this Agent to send it somewhere else
                return;
            }

            // The old targets and position are saved before Set overwrites the highlight, so the
            // old targets can be told they lost the highlight.
            BehaviorTarget oldHighlightedTarget = highlightedTarget.behaviorTarget;
            TerrainRevealTrigger oldTrigger = highlightedTarget.revealTrigger;
            GridPos oldPos = highlightedTarget.actionPosition;
            highlightedTarget.Set(cursorHitObject, cursorHitVector, cursorHitGridHeight, cursorHitDir);
            if(debugHighlight) 
            {
                Debug.Log(" set Hl to " + cursorHitObject);
            }
            if(null != oldHighlightedTarget) {
                oldHighlightedTarget.OnHighlightStateChanged(false);
            }
            if(null != oldTrigger) {
                oldTrigger.OnHighlightStateChanged(false);
            }
            OnHighlightChanged();
        }
    }

    void OnHighlightChanged()
    {
        // The pipe preview in CalcPreviewPath adds one for each new block, the hovered one
        // included, and the cost check multiplies by this count.
        structurePreviewCount = 0;
        // The preview type is computed first, because the suggested target, the actual endpoints,
        // the preview path and the selection result all branch on it.
        previewType = CalcPreviewType();
        // A suggestion is only searched for when an agent is selected, the highlight is assigned
        // and the player is hovering rather than dragging. A drag names its own endpoints.
        if(IsDraggingToTarget() || null == selectedAgent || !highlightedTarget.isAssigned) {
            suggestedTarget.Clear();
        } else {
            CalcSuggestedTarget();
        }
        Vector3 hitPoint = BlockManager.CreateVectorForPos(highlightedActionPos, OffsetType.BlockMax);
        // The create height is the world y of the action position plus Ground.CornerMax. The
        // remove height converts the hit block's grid y to world units by multiplying by
        // GridPos.blockHeight.
        targetCreateTerrainHeight = BlockManager.CreateVectorForPos(highlightedActionPos, OffsetType.None).y + Ground.CornerMax;
        targetRemoveTerrainHeight = highlightedTarget.hitPos.y * GridPos.blockHeight;

        // With an agent selected, the endpoints and item list are resolved before the path
        // preview, and a blank endpoint clears the preview instead of routing to nowhere.
        if (null != selectedAgent) {
            CalcActualStartAndEnd();
            CalcActualItemTransferList();
            if (actualStartTarget.isBlank || actualEndTarget.isBlank) {
                cursorPreview.previewPath.Clear();
            } else {
                CalcPreviewPath();
            }
        }

        Menu.Instance.CalcEntityPanels();
        // With nothing selected, hovering a path structure that has a power conduit shows that
        // conduit's whole power network; any other hover hides the panel.
        if(!selectedTarget.isAssigned && null != highlightedTarget.pathStructure && highlightedTarget.pathStructure.powerConduit != null) {
            Menu.Instance.powerNetworkInspectorPanel.ShowNetwork(highlightedTarget.pathStructure.powerConduit.parentPowerNetwork);
        } else {
            Menu.Instance.powerNetworkInspectorPanel.Hide();
        }
        if (!selectedTarget.isAssigned && primaryAction.cursorTool == CursorTool.Select) {
            if (highlightedTarget.IsTargetingPrimaryHighlightObject()) {
                Menu.Instance.selectionPanel.Show(highlightedTarget);
            } else {
                Menu.Instance.selectionPanel.Hide();
            }
        }
        // In specified-path mode the fixed path direction is checked again at each new position,
        // which also updates cursorDir and placeDir.
        if (previewType == PreviewType.BuildPath && Structure.UsesAutoPathCursor(cursorStructureType) && pathDir != -1) {
            EvaluateSpecifiedPath();
        }
        TileHighlightManager.Instance.DrawCursorHighlights();
        if(null != pickedUpAgent) {
            NavData potentialDest = highlightedTarget.TargetNode();
            // The carried agent moves only onto a node that exists, is unoccupied and is walkable
            // for its type; otherwise it stays where it last was.
            if (null != potentialDest && !potentialDest.isOccupied && potentialDest.IsPotentiallyWalkable(pickedUpAgent.type)) {
                pickedUpAgent.RepositionToNode(potentialDest); 
            }
        }
        // During a pipe drag the axis follows the hovered block. The first block itself means
        // Origin, directions 0 or 2 from it mean X, and 1 or 3 mean Z. Any other result keeps the
        // previous axis. The preview path and block count are then rebuilt.
        if(PipeDragDirection.None != pipeDragDirection) {
            if (firstBlockPosition.Matches(highlightedActionPos)) {
                pipeDragDirection = PipeDragDirection.Origin;
            } else {
                int heldDir = firstBlockPosition.DirTo(highlightedActionPos);
                if(0 == heldDir || 2 == heldDir) {
                    pipeDragDirection = PipeDragDirection.X;
                } else if (1 == heldDir || 3 == heldDir) {
                    pipeDragDirection = PipeDragDirection.Z;
                }
            }
            CalcPreviewPath();
        }
        // Action validity is computed after the preview path, because the build cost check
        // multiplies by structurePreviewCount. The message comes after validity, because it shows
        // primaryAction.invalidReason.
        CalculateHighlightActions();
        ShowHighlightMessage();
        Menu.Instance.contextTipMenu.ShowForCurrentCursor();
        // The new targets are told they are highlighted only after every derived value is up to
        // date.
        if ( null != highlightedTarget.behaviorTarget) {
            highlightedTarget.behaviorTarget.OnHighlightStateChanged(true);
        }
        if ( null != highlightedTarget.revealTrigger) {
            highlightedTarget.revealTrigger.OnHighlightStateChanged(true);
        }
    }

    /// <summary>
    /// Builds one of two previews. With a selected agent and a preview type, it is the agent's
    /// route from the actual start node to the actual end node. During a pipe drag, it is an
    /// L-shaped run of blocks from firstBlockPosition to the hovered block, and the number of new
    /// pipe blocks is sent to the status bar.
    /// </summary>
    void CalcPreviewPath()
    {
        cursorPreview.previewPath.Clear();

        if (null != selectedAgent && previewType != PreviewType.None) {
            NavData newStartNode = actualStartTarget.TargetNavNode();
            NavData newEndNode = actualEndTarget.TargetNavNode();

            // The same start and end node, including both being null, leaves the preview empty.
            if (newStartNode == newEndNode) {
                return;
            }

            if (null != newStartNode && null != newEndNode) {
                NavSearchCondition condition = new NavSearchCondition();
                condition.targetNode = newEndNode;
                // The route comes from the nav search for the selected agent; a null path, or null
                // nodes inside it, add nothing.
                List<NavData> path = NavManager.Instance.NavPathWithCondition(newStartNode, condition, selectedAgent);

                if (null != path)
                {
                    for (int i = 0; i < path.Count; i++)
                    {
                        NavData node = path[i];
                        if (null != node)
                        {
                            cursorPreview.previewPath.Add(node.position);
                        }
                    }
                }
            }
        }
        else if(PipeDragDirection.Origin == pipeDragDirection) {
            Menu.Instance.buildActionPanel.actionStatusBar.LoadStructureCount(cursorStructureType, 1);
        } else if(PipeDragDirection.None != pipeDragDirection) {
            // The list is filled in place, so the preview shows the run directly. The corner keeps
            // the start y for both legs.
            List<GridPos> pipePreviewPath = cursorPreview.previewPath;
            GridPos startPos = firstBlockPosition;
            GridPos endPos = highlightedActionPos;

            int deltaX = Mathf.Abs(startPos.x - endPos.x);
            int deltaZ = Mathf.Abs(startPos.z - endPos.z);

            // With an X drag, the run first covers the Z difference at the start x and then turns
            // at (start.x, start.y, end.z) to cover X. A Z drag covers X first and turns at
            // (end.x, start.y, start.z). The hovered block is appended last.
            if(PipeDragDirection.X == pipeDragDirection) {
                GridPos.AddDeltaZToList(startPos, endPos, pipePreviewPath);
                GridPos pos = new GridPos(startPos.x, startPos.y, endPos.z);
                GridPos.AddDeltaXToList(pos, endPos, pipePreviewPath);
            } else {
                GridPos.AddDeltaXToList(startPos, endPos, pipePreviewPath);
                GridPos pos = new GridPos(endPos.x, startPos.y, startPos.z);
                GridPos.AddDeltaZToList(pos, endPos, pipePreviewPath);
            }
            pipePreviewPath.Add(endPos);

            // Only blocks with no path structure are counted as new pipe. For example, a five-block
            // run with two blocks already piped gives 3.
            for (int i = 0; i < pipePreviewPath.Count; i++) {
                Block b = BlockManager.Instance.GetBlock(pipePreviewPath[i]);
                if(null == b || null == b.pathStructure) {
                    structurePreviewCount++;
                }
            }
            Menu.Instance.buildActionPanel.actionStatusBar.LoadStructureCount(cursorStructureType, structurePreviewCount);
        }
    }

    /// <summary>
    /// Picks the item types that drive the suggested-target search, checking in order: a plain
    /// structure gives its item filter; a hovered node gives its resource; an item icon gives its
    /// own item, the building's priority requests for Supply, or its row's items; Supply gives the
    /// building's priority requests; otherwise the behavior target's available pickups. Returns
    /// null when there is nothing to suggest.
    /// </summary>
    List<ItemType> CalcSuggestedItemPickups()
    {
        // A structure with no behavior target suggests only its single item filter, even if that
        // filter is ItemType.None.
        if(null != highlightedTarget.structure && null == highlightedTarget.behaviorTarget) {
            return new List<ItemType>() { highlightedTarget.structure.ItemFilter() };
        }

        if (null == highlightedBehaviorTarget) {
            NavData node = highlightedTarget.TargetNode();
            if (null != node && ItemType.None != node.resourceItem) {
                return new List<ItemType>(){ node.resourceItem};
            }
            return null;
        }
        if (null != highlightedTarget.itemTargetIcon) {
            TargetItemIcon icon = highlightedTarget.itemTargetIcon;
            TargetPanelRow contents = icon.parentTargetRow;
            // Test if mouse is over a single item and return it
            // test if mouse is over a row and try searching by relevant items in that row
            // eg over a plantable item while an agent is selected
            if(ItemType.None != icon.itemType) {
                return new List<ItemType>(){ highlightedTarget.itemTargetIcon.itemType};
            }            
            if(PreviewType.Supply == previewType) {
                return highlightedTarget.building.PriorityItemsRequested();
            }
            return contents.itemList;
        }
        if(PreviewType.Supply == previewType) {
            return highlightedTarget.building.PriorityItemsRequested();
        }
        return highlightedBehaviorTarget.ItemsPotentiallyAvailableForPickup();
    }

    /// <summary>
    /// Serialized so the current preview type shows in the inspector.
    /// </summary>
    [SerializeField]
    PreviewType _previewType;
    public PreviewType previewType
    {
        get { return _previewType; }
        // Only a real change sets forceTargetRefresh. A new preview type then recomputes the
        // highlight next frame even if the pointer stays still.
        set 
        {
            if (value == _previewType)
                return;
            _previewType = value;
            forceTargetRefresh = true;
        }
    }

    public StructureType removedStructureType;
    /// <summary>
    /// Set from the primary building type in OnPrimaryActionChanged. CalculateHighlightActions
    /// checks water adjacency only when this is true.
    /// </summary>
    public bool isCurrentBuildingWaterConsumer;
    public bool isBuildPlacementWaterAdjacent;
    public GameObject _selectedEntity;
    public int cursorDir;
    public int placeDir;
    /// <summary>
    /// pathType is the result of the last MultiPath evaluation. OnPrimaryActionChanged resets
    /// pathDir to -1 and pathDirIndex to 0, so each new build item starts in facing mode.
    /// </summary>
    public AutoPathType pathType;
    public int pathDir;
    public int pathDirIndex;
    GridPos lastTargetPosition;
    /// <summary>
    /// Checked and cleared in SetHighlightFromCursorHit. Setting it makes the next frame rebuild
    /// the highlight and everything derived from it.
    /// </summary>
    public bool forceTargetRefresh;
    GameObject lastCursorWorldEntity;
    /// <summary>
    /// None when no pipe drag is active. It becomes Origin on a valid pipe press and X or Z once
    /// the pointer leaves the first block; release and Escape set it back to None.
    /// </summary>
    public PipeDragDirection pipeDragDirection;
    [SerializeField]
    float holdHeightRestriction;
    [SerializeField]
    Vector3 firstClickPosition;
    public GridPos firstBlockPosition;
    public bool tempHideCursor;
    [SerializeField]
    bool restrictSelectionDepth;
    [SerializeField]
    bool restrictSelectionAxis;
    /// <summary>
    /// Set by SetCursorEntityAsIgnore and handled once in LateUpdate, after the action has changed
    /// the world.
    /// </summary>
    [SerializeField]
    bool ignoreNextSelection;
    float clickCountdown;
    /// <summary>
    /// Set by SnapToMouseAxis, read by BreaksAxisLock and reset by ClearAxisLock on each primary
    /// action change.
    /// </summary>
    bool hasEstablishedAxis;
    bool lockX;
    bool lockZ;
    Vector3 lockNormal;
    public bool didClickOnInventoryItem;

    /// <summary>
    /// Creates every target holder, list and action slot before any other method can use them. The
    /// change delegate is attached before the first Assign, and only the primary slot gets it.
    /// </summary>
    void Awake()
    {
        instance = this;

        highlightedTarget = new CursorTarget();
        selectedTarget = new CursorTarget();
        behaviorStartTarget = new CursorTarget();
        ignoreTarget = new CursorTarget();
        suggestedTarget = new TargetData();
        actualStartTarget = new TargetData();
        actualEndTarget = new TargetData();

        transferItemTypes = new List<ItemType>();
        debugAcceptedItems = new List<ItemType>();
        debugProvidedItems = new List<ItemType>();
        playerMessageBuilder = new StringBuilder();

        primaryAction = new CursorAction();
        primaryAction.onChangedDelegate = OnPrimaryActionChanged;
        secondaryAction = new CursorAction();
        altAction = new CursorAction();


        primaryAction.Assign(CursorTool.Select);
    }

    /// <summary>
    /// RevertToSelect also hides the active modal panel and clears the player message through
    /// Menu.Instance. Awake never touches Menu, so this step runs separately once the menus exist.
    /// </summary>
    public void Initialize()
    {
        RevertToSelect();
    }

    /// <summary>
    /// Marks where a drag starts. IsDraggingToTarget becomes true as soon as the highlight moves to
    /// a different target.
    /// </summary>
    public void BeginTargetAtHighlightedBehavior()
    {
        behaviorStartTarget.Copy(highlightedTarget);
        Menu.Instance.CalcEntityPanels();
    }

    /// <summary>
    /// True when the drag began on an item source, such as a resource in the world.
    /// </summary>
    public bool isResourceTargeting
    {
        get { return null != behaviorStartTarget.itemSource; }
    }
    // This gets called each time we change something about the cursor
    // to keep the bottom-center cursor menu current
    void OnPrimaryActionChanged()
    {
        // Changing the tool or build item resets all cursor state: a forced refresh, a stale
        // preview, empty action results, no removal filter, no axis lock, no highlight or
        // selection, and the facing path mode.
        forceTargetRefresh = true;
        cursorPreview.isStale = true;
        ClearActionCache();
        removedStructureType = StructureType.None;
        isCurrentBuildingWaterConsumer = false;
        didClickOnInventoryItem = false;
        ClearAxisLock();
        ClearHighlight();
        ClearSelection();
        Menu.Instance.hotbarPanel.DeselectAll();
        pathDir = -1;
        pathDirIndex = 0;
        // A structure build item switches the map overlay to that structure's layer. Other items
        // leave the overlay as it was.
        if (primaryAction.structureType != StructureType.None) {
            StructureOverlayLayer overlayLayer = Data.GetStructureDef(primaryAction.structureType).overlayLayer;
            Menu.Instance.targetOverlayState = overlayLayer;
        }
        Menu.Instance.buildActionPanel.SetBuildItem(primaryAction);
        Menu.Instance.itemTooltipPanel.Hide();
        TileHighlightManager.Instance.OnBuildItemChanged();
        // The water-consumer flag is always cleared above and set again only for a building type.
        if(BuildingType.None != primaryAction.buildingType) {
            isCurrentBuildingWaterConsumer = Building.CanAbsorbWater(primaryAction.buildingType);
        }
        // Secondary actions are checked in order. Select and Move map to camera look, and the
        // terrain tools map to their opposites. Block-cursor structures, Build with a structure,
        // and Pipe map to the removal filter. Build with a building or item maps to Cancel, Select
        // mode maps to camera look, and anything else clears the slot.
        if(CursorTool.Select == primaryAction.cursorTool) {
            secondaryAction.Assign(CursorTool.CameraLook);
        }
        else if (CursorTool.Move == primaryAction.cursorTool) {
            secondaryAction.Assign(CursorTool.CameraLook);
        } else if(CursorTool.BlockUp == primaryAction.cursorTool) {
            secondaryAction.Assign(CursorTool.BlockDown);
        } else if(CursorTool.BlockDown == primaryAction.cursorTool) {
            secondaryAction.Assign(CursorTool.BlockUp);
        } else if(CursorTool.FlattenUp == primaryAction.cursorTool) {
            secondaryAction.Assign(CursorTool.FlattenDown);
        } else if(CursorTool.FlattenDown == primaryAction.cursorTool) {
            secondaryAction.Assign(CursorTool.FlattenUp);
        } else if(Structure.UsesBlockCursor(cursorStructureType)) {
            secondaryAction.Assign(CursorTool.RemoveBlockFilter);
        } else if(CustomCursorMode.Build == primaryAction.cursorMode) {
            if (StructureType.None != primaryAction.structureType) {
                secondaryAction.Assign(CursorTool.RemoveBlockFilter);
            } else {
                secondaryAction.Assign(CursorTool.Cancel);
            }
        } else if(CustomCursorMode.Pipe == primaryAction.cursorMode) {
            secondaryAction.Assign(CursorTool.RemoveBlockFilter);
        } else if(CustomCursorMode.Select == primaryAction.cursorMode) {
            secondaryAction.Assign(CursorTool.CameraLook);
        } else {
            secondaryAction.Clear();
        }

        // The alt action swaps a half support with its ramp, swaps RemoveBlock with its filtered
        // form, or repeats an auto-path structure with specified-path mode flipped. Every other
        // case clears it, and AltCursor then does nothing.
        if(StructureType.SupportHalf == primaryAction.structureType) {
            altAction.Assign(StructureType.HalfSupportRamp);
        } else if (StructureType.HalfSupportRamp == primaryAction.structureType) {
            altAction.Assign(StructureType.SupportHalf);
        }
        else if (primaryAction.cursorTool == CursorTool.RemoveBlock) {
            altAction.Assign(CursorTool.RemoveBlockFilter);
        } else if (primaryAction.cursorTool == CursorTool.RemoveBlockFilter) {
            altAction.Assign(CursorTool.RemoveBlock);
        } else if (Structure.UsesAutoPathCursor(primaryAction.structureType)) {
            altAction.Assign(cursorStructureType);
            altAction.isSpecifiedPathMode = !(primaryAction.isSpecifiedPathMode);
        } else {
            altAction.Clear();
        }
        // Rotation can switch into the alt action only for an auto-path structure that is still in
        // facing mode. After the switch, rotation steps through path directions instead.
        canRotateToAltAction = Structure.UsesAutoPathCursor(primaryAction.structureType) && !primaryAction.isSpecifiedPathMode;
        userInput.OnCursorModeChanged(primaryAction.cursorMode);
        Menu.Instance.contextTipMenu.ShowForCurrentCursor();
    }

    /// <summary>
    /// Issues the command for the current preview when a drag or click with a selected agent ends.
    /// The save is marked stale even with no agent selected.
    /// </summary>
    public void EndTargetAtCurrent()
    {
        GameManager.Instance.isSaveFileStale = true;

        if(null == selectedAgent) {
            return;
        }

        // An invalid target shows its reason for a while and drops the drag start; the selection
        // stays, so the player can try again.
        if (SelectionResult.Valid != primarySelectionResult) {
            Menu.ShowTimedMessage(TextDisplay.LabelForInvalidReason(primaryAction.invalidReason));
            behaviorStartTarget.Clear();
            return;
        }

        // closeWhenDone starts true and no branch sets it false, so each issued command ends by
        // clearing the selection and going back to the Select tool.
        bool closeWhenDone = true;
        if (PreviewType.Supply == previewType) {
            selectedAgent.AssignAndRunSupply(actualStartTarget, actualEndTarget);
        } else if(PreviewType.Move == previewType) {
            closeWhenDone = true;
            selectedAgent.AssignAndRunMove(highlightedActionPos);
        } else if (PreviewType.Drink == previewType) {
            selectedAgent.AssignAndRunDrink(highlightedBlock);
        } else if (PreviewType.GoToBuilding == previewType) {
            selectedAgent.AssignAndRunInhabit(highlightedTarget);
        } else if (PreviewType.ItemDropoff == previewType) {
            selectedAgent.AssignAndRunDeliverAll(actualEndTarget);
        } else if (PreviewType.Plant == previewType) {
            // Planting from the agent's own inventory is a single plant at the end target.
            // Otherwise the seed list is transferItemTypes when the end has no structure, or the
            // items the end structure accepts.
            if(actualStartTarget.behaviorTarget == selectedAgent) {
                selectedAgent.AssignAndRunSinglePlant(actualEndTarget);
            } else {
                if (null == actualEndTarget.structure) {
                    selectedAgent.AssignAndRunPlant(transferItemTypes, actualStartTarget, actualEndTarget);
                } else {
                    selectedAgent.AssignAndRunPlant(actualEndTarget.ItemsAccepted(), actualStartTarget, actualEndTarget);
                }
            }
        } else if (PreviewType.Harvest == previewType) {
            selectedAgent.AssignAndRunHarvest(actualStartTarget.specifiedItem, actualStartTarget.TargetNavNode(), actualEndTarget);
        } else if (PreviewType.ItemPickup == previewType) {
            // A pickup that starts on an item source runs as a harvest, and only if the agent can
            // harvest that source's item; otherwise nothing is issued.
            if (null != behaviorStartTarget.itemSource) {
                Debug.LogWarning("Running itemPickup from itemSource - not sure if actualStartTarget will be calculated correctly for preview type pickup");
                if (selectedAgent.CanHarvest(behaviorStartTarget.itemSource.item)) {
                    selectedAgent.AssignAndRunHarvest(actualStartTarget.specifiedItem, actualStartTarget.TargetNavNode(), actualEndTarget);
                }
            } else {
                selectedAgent.AssignAndRunDistribute(actualStartTarget, actualEndTarget);
                closeWhenDone = true;
            }
        }
        // The preview is cleared before the selection, so the path preview does not outlive the
        // command.
        previewType = PreviewType.None;
        suggestedTarget.Clear();
        cursorPreview.UpdatePreview();
        ResetTarget();
        
        if (closeWhenDone) {
            ClearSelection();
            RevertToSelect();
        }
    }

    /// <summary>
    /// Maps a behavior type to the preview that shows it; every type other than supply, pick up and
    /// harvest maps to None.
    /// </summary>
    public static PreviewType PreviewTypeForBehaviorType(BehaviorType behaviorType)
    {
        switch (behaviorType) {
            case BehaviorType.SupplyItem: {
                return PreviewType.Supply;
            }
            case BehaviorType.PickUpItem: {
                return PreviewType.ItemPickup;
            }
            case BehaviorType.HarvestItem: {
                return PreviewType.Harvest;
            }
            default: {
                return PreviewType.None;
            }
        }
    }

    /// <summary>
    /// True only when a drag start exists and the pointer is now on a different target. Pressing
    /// and releasing on the start target counts as a click, not a drag.
    /// </summary>
    public bool IsDraggingToTarget()
    {
        return behaviorStartTarget.isAssigned && !behaviorStartTarget.Matches(highlightedTarget);
    }

    /// <summary>
    /// Decides what hovering means in Select mode. With nothing selected, only logic structures and
    /// reveal triggers give a preview. With an agent selected, the target decides the preview: the
    /// drag start while dragging, otherwise the hover. A selected logic structure, or the logic
    /// plane, leads to trigger targeting.
    /// </summary>
    public PreviewType SelectionAction()
    {
        if(!highlightedTarget.isAssigned) {
            return PreviewType.None;
        }
        if(!selectedTarget.isAssigned) {
            if(null != highlightedTarget.overlayStructure && highlightedTarget.overlayStructure is LogicStructure) {
                return PreviewType.PreviewTriggerTarget;
            }
            if(null != highlightedTarget.revealTrigger) {
                return PreviewType.RevealTerrain;
            }
            return PreviewType.None;
        }
        // Calc conversion to state where we can pick an item up and drop it down
        if (null != selectedAgent) {
            // Hovering another agent, or carrying an agent, never gives an agent command.
            if (null != highlightedTarget.agent) {
                return PreviewType.None;
            }
            if (null != pickedUpAgent) {
                return PreviewType.None;
            }
            CursorTarget preferredTarget;
            if (IsDraggingToTarget()) {
                // Dragging from one building to another is always a pickup-and-deliver, whatever
                // the start target holds.
                if(null != behaviorStartTarget.building && null != highlightedTarget.building) {
                    return PreviewType.ItemPickup;
                }
                preferredTarget = behaviorStartTarget;
            } else {
                preferredTarget = highlightedTarget;
            }
            if (null != preferredTarget.itemTargetIcon) {
                return preferredTarget.itemTargetIcon.ActionPreviewType();
            }
            if (null != preferredTarget.itemSource) {
                return PreviewType.Harvest;
            }
            
            Structure structure = preferredTarget.GetActionStructure();
            if (null != structure) {
                // On a physical item path structure, a drag means pickup. Without a drag, an agent
                // carrying anything drops it off, and an empty agent picks up.
                if(Structure.IsPhysicalItemPathStructure(structure.type)) {
                    if(IsDraggingToTarget()) {
                        return PreviewType.ItemPickup;
                    }
                    if (selectedAgent.inventory.totalItemCount > 0) {
                        return PreviewType.ItemDropoff;
                    }
                    return PreviewType.ItemPickup;
                }

                // A planting agent over a structure whose item filter is plantable gets a Plant
                // preview; other structures fall through to the node checks below.
                if (selectedAgent.canPlant) {
                    ItemType type = structure.ItemFilter();
                    if (ItemType.None != type && Item.MatchesFilter(type, ItemType.FilterPlantable)) {
                        return PreviewType.Plant;
                    }
                }

            }
            
            NavData data = preferredTarget.TargetNode();
            // A water node means harvesting water. Any other walkable-looking node means a move,
            // but only when not dragging.
            if (null != data && data.resourceItem == ItemType.Water) {
                return PreviewType.Harvest;
            }
            if (!IsDraggingToTarget() && null != data) {
                return PreviewType.Move;
            }
        }
        LogicStructure ls = selectedTarget.GetLogicStructure();
        if (null != ls) {
            // Once sensor offset mode is active it stays active while a logic structure is
            // selected, regardless of what is hovered.
            if(previewType == PreviewType.SelectSensorOffset) {
                return PreviewType.SelectSensorOffset;
            }
            if (null != highlightedTarget.GetLogicStructure()) {
                return PreviewType.SelectTriggerTarget;
            } 
        }
        if (TerrainManager.Instance.logicPlaneState && selectedTarget.CanSendLogic()) {
            return PreviewType.SelectTriggerTarget;
        }
        return PreviewType.None;

    }
    

    void Update()
    {
        // Pointer id -1 asks the EventSystem about the left mouse pointer.
        isOverMenus = EventSystem.current.IsPointerOverGameObject(-1);
        debugBehavStartObj = behaviorStartTarget.gameObject;
        debugHighlightedStructure = highlightedTarget.structure;
        debugHighlightedItemSource = highlightedTarget.itemSource;
        debugSelectedObj = selectedTarget.gameObject;
        // A menu object that acts as a hit target lets the highlight update even while the pointer
        // is over the UI.
        if(!isOverMenus || null != cursorHitMenuObject) {
            UpdateHighlight();
            cursorPreview.UpdatePreview();
            Menu.Instance.entityHighlightPanel.highlightImage.color = (SelectionResult.Valid == primarySelectionResult) ? Color.green : Color.red;
        }
        // Input is processed after the highlight refresh, so a click this frame acts on this
        // frame's highlight and action results.
        userInput.UpdateInput();
    }

    private void LateUpdate()
    {
        // Moved this to late update so that we can allow menu clicks under or ahead of the cursor
        // Without this visual cursor sometimes blocked things like, opening the build menu
        if(ignoreNextSelection) {
            // The hit is read again after the action has run, so ignoreTarget records whatever is
            // under the pointer now, such as a block that was just built.
            ProcessIgnoreCursor();
            ignoreNextSelection = false;
        }
    }
    public GameObject cursorHitMenuObject;
    /// <summary>
    /// Fills the cursorHit fields either from cursorHitMenuObject, with up vectors, or from the
    /// world entity under the pointer. It then converts them to a grid height, an offset from the
    /// surface normal, and a face direction.
    /// </summary>
    void LoadCursorHitInfo()
    {
        if (null != cursorHitMenuObject) {
            cursorHitObject = cursorHitMenuObject;
            cursorHitVector = Vector3.up;
            cursorHitNormal = Vector3.up;
        } else {
            cursorHitObject = WorldEntityAtCursor(out cursorHitVector, out cursorHitNormal);
        }

        if (MenuClassification.None != Menu.Instance.ModalMenuState() || null == cursorHitObject) {
            cursorHitGridHeight = 0;
            cursorHitOffset = GridPos.Zero;
            cursorHitDir = -1;
        } else {
            // With block height h, a hit at y = 2.5h gives ceil(2.5) - 1 = 2, and a hit exactly on
            // the top face at y = 2h gives 1. A hit on a block's top surface therefore maps to
            // that block, not the empty one above it.
            cursorHitGridHeight = Mathf.CeilToInt(cursorHitVector.y / GridPos.blockHeight) - 1;
            cursorHitOffset = new GridPos(cursorHitNormal);
            cursorHitDir = cursorHitOffset.CalcDir();
        }
    }

    void UpdateHighlight()
    {
        LoadCursorHitInfo();
        SetHighlightFromCursorHit();
        debugHighlight = false;
    }

    /// <summary>
    /// Only raises a flag. LateUpdate records the ignore target after the world change, not before
    /// it.
    /// </summary>
    void SetCursorEntityAsIgnore()
    {
        ignoreNextSelection = true;
    }

    void ProcessIgnoreCursor()
    {
        LoadCursorHitInfo();
        ignoreTarget.Set(cursorHitObject, cursorHitVector, cursorHitGridHeight, cursorHitDir);
    }

    /// <summary>
    /// None results fail every Valid check in the press and hold handlers until
    /// CalculateHighlightActions runs again.
    /// </summary>
    void ClearActionCache()
    {
        primaryAction.invalidReason = InvalidReason.None;
        secondaryAction.invalidReason = InvalidReason.None;
        primaryAction.selectionResult = SelectionResult.None;
        secondaryAction.selectionResult = SelectionResult.None;
    }

    /// <summary>
    /// Computes the primary and secondary action positions and results for the current highlight. A
    /// position out of bounds, off the drag axis or off the drag depth leaves both results None.
    /// </summary>
    void CalculateHighlightActions()
    {
        // The build overlaps the selection when the secondary action's position is the block under
        // the cursor.
        isBuildOverlappingSelection = secondaryAction.hasActionPos && secondaryAction.actionPos.Equals(highlightedTarget.actionPosition);
        if(!blockManager.InBounds(highlightedActionPos)) {
            ClearActionCache();
            // An out-of-bounds position forces another try next frame instead of keeping a stale
            // valid result.
            forceTargetRefresh = true;
            Debug.LogWarning("Out of bounds");
            return;
        }
        if (restrictSelectionAxis) {
            // A position passes if it shares x or z with the first block. With a first block at
            // (3, y, 7), (3, y, 9) and (5, y, 7) pass, but (5, y, 9) is rejected.
            if (highlightedActionPos.x != firstBlockPosition.x && highlightedActionPos.z != firstBlockPosition.z) {
                ClearActionCache();
                return;
            }
        }
        if (restrictSelectionDepth) {
            if (highlightedActionPos.y != firstBlockPosition.y) {
                ClearActionCache();
                return;
            }
        }
        lastTargetPosition = highlightedActionPos;
        tempHideCursor = false;
        // The primary action position and result come before the secondary ones.
        primaryAction.CalcPrimaryActionPos(highlightedTarget);
        primaryAction.selectionResult = CalcPrimarySelectionResult();
        secondaryAction.CalcSecondaryActionPos(highlightedTarget);
        secondaryAction.selectionResult = CalcSecondarySelectionResult();
        // Water adjacency depends on the building's footprint, so it uses the current placement
        // direction.
        isBuildPlacementWaterAdjacent = isCurrentBuildingWaterConsumer && BlockManager.Instance.IsWaterAdjacent(highlightedActionPos, cursorBuildingType, placeDir);
    }
    /// <summary>
    /// Shows one message line for the hover. An invalid reason always wins and returns early.
    /// Otherwise the build mode gives its hint, and with an agent selected the command summary for
    /// the preview type replaces it. With a selected logic sender, the link hint is shown instead.
    /// </summary>
    void ShowHighlightMessage() {
        if (InvalidReason.None != primaryAction.invalidReason) {
            Menu.ShowPlayerMessage(TextDisplay.LabelForInvalidReason(primaryAction.invalidReason));
            return;
        } else if (CustomCursorMode.Build == primaryCursorMode) {
            if (BuildingType.Forester == cursorBuildingType) {
                int nearbyTreeCount = TileHighlightManager.Instance.highlightedTileCount;
                // Production is 100 plus the number of highlighted tiles times the per-tree bonus.
                // With a bonus of 10 and three nearby trees, it would read 130%.
                int productionPercent = 100 + nearbyTreeCount * Forester.BonusPercentPerTree;
                Menu.ShowPlayerMessage("Nearby Trees: " + nearbyTreeCount + " Production: " + productionPercent + "%");
            } else if (BuildingType.Farm == cursorBuildingType) {
                int nearbyFarmCount = TileHighlightManager.Instance.highlightedTileCount;

                // Farms show the field bonus only when fields are nearby. Otherwise they fall back
                // to the water hint, as other buildings do.
                if (nearbyFarmCount > 0) {
                    int productionPercent = 100 + nearbyFarmCount * Farm.BonusPercentPerFarmTile;
                    Menu.ShowPlayerMessage("Nearby Fields: " + nearbyFarmCount + " Production: " + productionPercent + "%");
                } else {
                    if (isBuildPlacementWaterAdjacent) {
                        Menu.ShowPlayerMessage("Water will auto-supply");
                    } else {
                        Menu.ShowPlayerMessage(null);
                    }
                }
            } else if (BuildingType.Market == cursorBuildingType) {
                int houseCount = TileHighlightManager.Instance.highlightedTileCount;
                Menu.ShowPlayerMessage("Nearby Houses: " + houseCount);
            } else {
                if (isBuildPlacementWaterAdjacent) {
                    Menu.ShowPlayerMessage("Water will auto-supply");
                } else {
                    Menu.ShowPlayerMessage(null);
                }
            }
        } else if (Structure.UsesBlockCursor(primaryAction.structureType)) {
            Menu.ShowPlayerMessage(null);
        } else if (CustomCursorMode.Pipe == primaryCursorMode) {
            Menu.ShowPlayerMessage("Pipe");
        }
        // An agent's command summary is shown after the build hint and replaces it. The "all"
        // wording is used when the endpoint has no specified item.
        if (null != selectedAgent) {
            if (PreviewType.Harvest == previewType) {
                if (actualEndTarget.isAssigned) {
                    Menu.ShowPlayerMessage("Bring " + actualStartTarget.specifiedItem + " to " + actualEndTarget.DisplayString());
                } else {
                    Menu.ShowPlayerMessage("Harvest " + actualStartTarget.specifiedItem);
                }
            } else if (PreviewType.Supply == previewType) {
                string suppliedString;
                if (ItemType.None != actualEndTarget.specifiedItem) {
                    suppliedString = TextDisplay.LabelForItem(actualEndTarget.specifiedItem);
                } else {
                    suppliedString = "all";
                }
                Menu.ShowPlayerMessage("Supply " + actualEndTarget.DisplayString() + " with " + suppliedString);
            } else if (PreviewType.ItemPickup == previewType) {
                string itemString;
                if (ItemType.None != actualStartTarget.specifiedItem) {
                    itemString = TextDisplay.LabelForItem(actualStartTarget.specifiedItem);
                } else {
                    itemString = "all";
                }
                Menu.ShowPlayerMessage("Deliver " + itemString + " from " + actualStartTarget.DisplayString() + " to " + actualEndTarget.DisplayString());
            } else if (PreviewType.Plant == previewType) {
                string itemString;
                if (ItemType.None != actualStartTarget.specifiedItem) {
                    itemString = TextDisplay.LabelForItem(actualStartTarget.specifiedItem);
                } else {
                    itemString = "all seeds";
                }
                Menu.ShowPlayerMessage("Plant " + itemString + " to " + actualEndTarget.DisplayString());
            } else if (PreviewType.ItemDropoff == previewType) {
                string itemString;
                if (ItemType.None != actualEndTarget.specifiedItem) {
                    itemString = TextDisplay.LabelForItem(actualEndTarget.specifiedItem);
                } else {
                    itemString = "all";
                }
                Menu.ShowPlayerMessage("Drop off " + itemString + " into " + actualEndTarget.DisplayString());              
            } else if (highlightedTarget.agent != selectedAgent) {
                Menu.ShowPlayerMessage(null);
            }
        } else 
        if(null != selectedTarget && selectedTarget.CanSendLogic()) {
            if (PreviewType.SelectTriggerTarget == previewType || PreviewType.SelectSensorOffset == previewType) {
                if (SelectionResult.Valid == primarySelectionResult) {
                    bool unlink = selectedTarget.GetLogicStructure().IsLinkedToOther(highlightedTarget.GetLogicStructure());
                    if (unlink) {
                        Menu.ShowPlayerMessage("Left-click to remove link");
                    } else {
                        Menu.ShowPlayerMessage("Left-click to assign target");
                    }
                }
                else if(InvalidReason.None != primaryAction.invalidReason) {
                    Menu.ShowPlayerMessage(TextDisplay.LabelForInvalidReason(primaryAction.invalidReason));
                }
                else {
                    Menu.ShowPlayerMessage("Select a Target");
                }
            }
        }
    }

    /// <summary>
    /// Copies the alt action into the primary slot. In specified-path mode this also toggles
    /// between a fixed path direction and facing mode, then refreshes the highlight at once so the
    /// preview updates.
    /// </summary>
    public void AltCursor()
    {
        Debug.Log("Alt cursor");
        if (!altAction.isAssigned) {
            return;
        }
        Debug.Log("!Copy from: " + altAction.Label());
        primaryAction.Copy(altAction);
        forceTargetRefresh = true;

        if (primaryAction.isSpecifiedPathMode) {
            // Entering a fixed direction from facing mode starts at rotation index 1 when none was
            // chosen, which gives pathDir 0. Leaving it sets pathDir back to -1.
            if (-1 == pathDir) {
                if (0 == pathDirIndex) {
                    pathDirIndex = 1;
                }
                pathDir = PathDirForRotationIndex(pathDirIndex);
            } else {
                pathDir = -1;
            }
            cursorPreview.isStale = true;
            OnHighlightChanged();
        }
    }

    /// <summary>
    /// For an auto-path build preview, rotation steps through path directions. In facing mode the
    /// first rotation switches to the alt (specified) mode instead. Other cursors turn cursorDir by
    /// one step, unless the structure ignores direction. Both paths copy cursorDir into placeDir.
    /// </summary>
    public void RotateCursor(bool reverse)
    {
        Debug.Log("Rotate cursor");
        if (previewType == PreviewType.BuildPath && Structure.UsesAutoPathCursor(cursorStructureType)) {
            Debug.Log("Rotate autoPath cursor. ");
            if (-1 == pathDir) {
                AltCursor();
                return;
            }
            if (reverse) {
                // Indexes cycle through 1 to 8 and never land on 0. Forward from 8 gives (8 + 1) %
                // 9 = 0, which is moved to 1; backward from 1 gives 0, which is moved to 8.
                pathDirIndex--;
                if (0 == pathDirIndex) {
                    pathDirIndex = 8;
                }
            }
            else {
                pathDirIndex = (pathDirIndex + 1) % 9;
                if (0 == pathDirIndex) {
                    pathDirIndex = 1;
                }
            }
            pathDir = PathDirForRotationIndex(pathDirIndex);
            cursorPreview.isStale = true;
            OnHighlightChanged();
        } else {
            if (StructureType.None != cursorStructureType && Structure.IsDirectionAgnostic(cursorStructureType)) {
                return;
            }
            if (reverse) {
                cursorDir = GridData.Rotate(cursorDir, -1);
            } else {
                cursorDir = GridData.Rotate(cursorDir, 1);
            }
        }
        placeDir = cursorDir;
        forceTargetRefresh = true;
    }
    // An assigned path dir means we maintain the specified path even if we hover near another pathtype (eg drag to mirror)
    // path index is the ordinal index for pathdir -1 = use path in facing direction
    // placeDir is derived from cursorDir, but when we don't specify a path the system derives it from the highlighted block
    // cursorDir is manually assigned, and used to derive all other options
    int PathDirForRotationIndex(int index)
    {
        switch (index) {
            case 0: {
                    return -1;
                }
            case 1: {
                    return 0;
                }
            case 2: {
                    return 3;
                }
            case 3: {
                    return 1;
                }
            case 4: {
                    return 4;
                }
            case 5: {
                    return 0;
                }
            case 6: {
                    return 5;
                }
            case 7: {
                    return 1;
                }
            case 8: {
                    return 2;
                }
            default: {
                    return -1;
                }
        }
    }

    void EvaluateFacingPath()
    {
        // Facings 0 and 2 both give 0, and 1 and 3 both give 1, so opposite facings share one path
        // axis.
        int derivedPathDir = placeDir % 2; // convert 0-3 dir into 0 - 1 dirs
        Debug.Log("Eval facing " + placeDir + " drived " + pathDir);
        PathEvaluation p = MultiPath.GetPathEvaluation(cursorStructureType, highlightedTarget.actionPosition, derivedPathDir);
        pathType = p.pathType;
        cursorPreview.isStale = true;
    }

    /// <summary>
    /// In specified mode the evaluation decides cursorDir and placeDir, overriding whatever
    /// direction was set by hand.
    /// </summary>
    void EvaluateSpecifiedPath()
    {
        PathEvaluation p = MultiPath.GetPathEvaluation(cursorStructureType, highlightedTarget.actionPosition, pathDir);

        pathType = p.pathType;
        cursorDir = p.placeDir;
        placeDir = cursorDir;
        cursorPreview.isStale = true;
    }

    /// <summary>
    /// Places the action's building, structure or item at its action position. Call it only when
    /// the action has a position; without one it logs an error and does nothing.
    /// </summary>
    void BuildCurrent(CursorAction action)
    {
        if(!action.hasActionPos) {
            Debug.LogError("No action pos specified!");
            return;
        }
        GridPos actionPos = action.actionPos;
        firstClickPosition = Input.mousePosition;
        tempHideCursor = true;

        if (BuildingType.None != action.buildingType) {
            // Instant buildings are paid for and created at once. Others become a construction
            // site that records its target type and sets up fixed item slots.
            if(Building.CanBuildInstantly(action.buildingType)) {
                GameManager.Instance.SubtractFromShared(Crafting.GetBuildingCost(action.buildingType));
                blockManager.CreateBuildingFromCursor(action.buildingType, actionPos, placeDir);
                SoundManager.PlayInterfaceSoundEffect(SoundEffectType.BuildBuilding);
                Menu.Instance.inventoryPanel.isStale = true;
            }
            else {
                Construction newBuilding = (Construction)blockManager.CreateBuildingFromCursor(BuildingType.Construction, actionPos, placeDir);
                newBuilding.AssignConstructionType(action.buildingType);
                newBuilding.InitializeFixedItemSlots();
            }
        } else if (StructureType.None != action.structureType) {
            // After placing a path or block-cursor structure, the rest of the drag is limited to
            // the first block's x or z line.
            if (Structure.IsPath(action.structureType) || Structure.UsesBlockCursor(action.structureType)) {
                restrictSelectionAxis = true;
            }
            blockManager.CreateStructureFromCursor(action.structureType, actionPos, placeDir, true);
            SoundManager.QueueBuildSound(action.structureType);
        } else if (ItemType.None != action.itemType) {
            if (Item.IsConveyor(action.itemType)) {
                // Conveyors and agents are created at the highlighted action position with no
                // movement direction. An agent is marked as having no command so the player sees
                // it needs orders.
                ItemConveyor newConveyor = AgentManager.Instance.CreateConveyor(action.itemType, highlightedActionPos);
                newConveyor.moveDir = -1;
                GameManager.Instance.OnCraftedAgent(action.itemType);
            } else if (Item.IsItemAgent(action.itemType)) {
                ItemAgent newAgent = AgentManager.Instance.CreateAgent(action.itemType, highlightedActionPos);
                newAgent.moveDir = -1;
                newAgent.SetEntityAlertState(EntityAlertType.AgentHasNoCommand);
                GameManager.Instance.OnCraftedAgent(action.itemType);
            } else {
                BlockManager.Instance.CreateFullyGrownItemSource(action.itemType, actionPos, true);
            }
            SoundManager.PlaySoundEffect(SoundManager.EffectForSpawn(action.itemType));
            forceTargetRefresh = true;
            GameManager.Instance.isSaveFileStale = true;
            // Item costs are skipped in creative mode. A new conveyor or agent may then drop back
            // out of build mode through TestBuildCursorCancel.
            if (! GameManager.Instance.creativeMode) { 
                GameManager.Instance.SubtractFromShared(Crafting.CostForBuildItem(action.itemType));
            }
            if(Item.IsConveyor(action.itemType) || Item.IsItemAgent(action.itemType)) {
                TestBuildCursorCancel();
            }
        } else {
            Debug.Log("Can't build " + action.GetHeader());
        }
        Menu.Instance.OnMainInventoryChanged();
    }

    void ClearAxisLock()
    {
        hasEstablishedAxis = false;
        lockX = false;
        lockZ = false;
    }

    /// <summary>
    /// Valid only for a block that has ground, no neighbor at index 8, no water and no item source.
    /// A missing block, missing ground, or such a neighbor gives None rather than Invalid.
    /// </summary>
    SelectionResult GrowCursorResult()
    {
        Block b = highlightedBlock;
        if (null == b || null == b.ground) {
            return SelectionResult.None;
        }
        if (null != b.NeighborBlock(8)) {
            return SelectionResult.None;
        }
        if (null != b.water) {
            return SelectionResult.Invalid;
        }
        if (null != b.itemSource) {
            return SelectionResult.Invalid;
        }
        return SelectionResult.Valid;
    }

    /// <summary>
    /// Works like the primary check but for the secondary slot. Tools use CalcToolResult, and pipe
    /// mode is valid only over a block that already has a path structure.
    /// </summary>
    SelectionResult CalcSecondarySelectionResult()
    {
        if (Menu.Instance.activeModalMenu != null && !Menu.Instance.activeModalMenu.AllowsObjectSelection()) {
            return SelectionResult.None;
        }
        if (!highlightedTarget.isAssigned || !secondaryAction.isAssigned) {
            return SelectionResult.None;
        }
        if (CursorTool.None != secondaryAction.cursorTool) {
            return CalcToolResult(secondaryAction);
        }
        if (CustomCursorMode.Pipe == secondaryAction.cursorMode) {
            Block b = BlockManager.Instance.GetBlock(secondaryAction.actionPos);
            if(null != b && null != b.pathStructure) {
                return SelectionResult.Valid;
            }
            return SelectionResult.Invalid;
        }
        return SelectionResult.None;
    }

    /// <summary>
    /// A position with no block counts as modifiable. A block holding a building or a structure
    /// refuses terrain edits.
    /// </summary>
    public bool IsTerrainModificationAllowed(GridPos p, bool checkNeighbors)
    {
        Block b = blockManager.GetBlock(p);
        if(null == b) {
            return true;
        }
        if(null != b.building) {
            return false;
        }
        if(null != b.structure) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Looks for the closest target that fits suggestedItem and the current preview type. It
    /// returns TargetData.Blank when there is no match or no item.
    /// </summary>
    TargetData GetSuggestedTarget(ItemType suggestedItem)
    {
        switch (previewType) {
            case PreviewType.Supply: { 
                Debug.Log("Get suggested supply for: " + suggestedItem);
                if(null == highlightedBehaviorTarget) {
                    Debug.LogError("Null highlighted behavior target, was wrong preview type selected? " + previewType);
                    return TargetData.Blank;
                }
                if(ItemType.None == suggestedItem) {
                    return TargetData.Blank;
                }
                // For Supply, it finds the closest provider of the item within that item's search
                // distance. The search starts from the hovered target, which is the one being
                // supplied.
                return BuildingManager.ClosestTargetProviding(
                    suggestedItem, 
                    selectedAgent, 
                    highlightedTarget.SearchOriginPos(),
                    highlightedBehaviorTarget, 
                    true,
                    false,
                    Item.MaxResourceSearchDistance(suggestedItem)
                );
            }
            case PreviewType.ItemPickup:
            case PreviewType.Harvest: {
                // For ItemPickup and Harvest, it finds the closest acceptor. Only Harvest lets the
                // target's output count.
                bool allowTargetOutput = previewType == PreviewType.Harvest;
                return BuildingManager.ClosestTargetAccepting(
                    suggestedItem, 
                    highlightedTarget.WorldVector(), 
                    highlightedBehaviorTarget,
                    allowTargetOutput
                );
            }
            case PreviewType.Plant: {
                Debug.Log("Test plant for " + suggestedItem);
                // Planting from a hovered behavior target searches for a plant node near the
                // agent, passing 20 as the search limit. Without one, it finds the closest
                // provider of seeds near the hovered node.
                if(null != highlightedBehaviorTarget) {
                    return BuildingManager.ClosestPlantTargetNode(
                        selectedAgent, 
                        suggestedItem, 
                        selectedAgent.occupiedNode, 
                        20,
                        false
                    );
                }
                return BuildingManager.ClosestTargetProviding(
                    suggestedItem, 
                    selectedAgent, 
                    highlightedTarget.TargetNode().position,
                    null,
                    false,
                    false,
                    Item.MaxResourceSearchDistance(suggestedItem)
                );
            }
        }
        return TargetData.Blank;
    }

    /// <summary>
    /// Resolves where the selected agent picks up and where it delivers, for each preview type.
    /// Both endpoints are cleared first, so a None preview or no agent leaves them blank. An
    /// endpoint is marked specified when the player chose it instead of the suggestion.
    /// </summary>
    void CalcActualStartAndEnd()
    {
        actualStartTarget.Clear();
        actualEndTarget.Clear();
        if (null == selectedAgent || previewType == PreviewType.None) {
            return;
        }
        if(PreviewType.Harvest == previewType) {

            if(IsDraggingToTarget()) {
                actualEndTarget.LoadFromCursor(highlightedTarget);
                actualEndTarget.isSpecified = true;
            } else {
                actualEndTarget.Load(suggestedTarget);
            }

            // For Harvest, the start is the resource node on the path from the source node to the
            // end. The terrain-agnostic search lets the route cross any terrain, and a path of one
            // node or none leaves the start unset.
            NavSearchCondition condition = new NavSearchCondition();
            NavData source;

            if(IsDraggingToTarget()) {
                source = behaviorStartTarget.TargetNode();
            } else {
                source = highlightedTarget.TargetNode();
            }
            
            condition.targetNode = actualEndTarget.TargetNavNode();
            ItemType resourceItem = source.resourceItem;

            condition.terrainAgnostic = true;
            List<NavData> path = NavManager.Instance.NavPathWithCondition(source, condition, selectedAgent);
            if (null != path && path.Count > 1) {
                NavData possibleStart = NavManager.TargetResourceNodeInPath(path, resourceItem);
                actualStartTarget.nodeTarget = possibleStart;
            } else {
                Debug.LogError("ERROR: path was null or count was 1 - unable to set actual start/end!");
            }
            actualStartTarget.specifiedItem = resourceItem;
            actualEndTarget.specifiedItem = resourceItem;
        } else if(PreviewType.Move == previewType) {
            actualStartTarget.nodeTarget = selectedAgent.occupiedNode;
            actualEndTarget.nodeTarget = highlightedTarget.TargetNode();
            actualEndTarget.isSpecified = true;
        } else if(PreviewType.Supply == previewType) {
            // Supply runs the other way round: while dragging, the hovered target is the provider
            // and the drag start is the target being supplied.
            if (IsDraggingToTarget()) {
                actualStartTarget.LoadFromCursor(highlightedTarget);
                actualEndTarget.LoadFromCursor(behaviorStartTarget);
                actualStartTarget.isSpecified = true;
                actualEndTarget.isSpecified = true;
            } else {
                actualStartTarget.Load(suggestedTarget);
                actualEndTarget.LoadFromCursor(highlightedTarget);
                actualEndTarget.isSpecified = true;
            }
        } else if (PreviewType.Plant == previewType) {
            if (IsDraggingToTarget()) {
                actualStartTarget.LoadFromCursor(behaviorStartTarget);
                actualEndTarget.LoadFromCursor(highlightedTarget);
                actualStartTarget.isSpecified = true;
                actualEndTarget.isSpecified = true;
            } else {
                if(null != highlightedTarget.behaviorTarget) {
                    Debug.Log("Calc start/end for plant from highlighted " + highlightedTarget.behaviorTarget);
                    actualStartTarget.LoadFromCursor(highlightedTarget);
                    actualStartTarget.isSpecified = true;
                    actualEndTarget.Load(suggestedTarget);
                } else {
                    // Planting on open ground uses the agent's own seeds when it carries any farm
                    // seeds. Otherwise it fetches them from the suggested provider.
                    ItemType type = ItemType.FilterFarmSeeds;
                    if(selectedAgent.inventory.CountFilter(type) > 0) {
                        actualStartTarget.behaviorTarget = selectedAgent;
                        actualStartTarget.nodeTarget = selectedAgent.occupiedNode;
                        actualEndTarget.LoadFromCursor(highlightedTarget);
                        actualEndTarget.isSpecified = true;
                    } else {
                        actualStartTarget.Load(suggestedTarget);
                        actualEndTarget.LoadFromCursor(highlightedTarget);
                    }
                }
            }
        } else if (PreviewType.ItemDropoff == previewType) {
            actualStartTarget.nodeTarget = selectedAgent.occupiedNode;
            actualEndTarget.LoadFromCursor(highlightedTarget);
            actualEndTarget.isSpecified = true;
        } else {
            // Every other preview without a drag starts at the hovered target and ends at the
            // suggestion.
            if (IsDraggingToTarget()) {
                //user dragged from target to target so items flow from initial (start) to final (end).
                //actual start means the actual target (hub or storehouse) where the agent should go to to pick up the item.
                //actual end means the actual target (another chute, market, or player) where the agent should go to to drop of the item.
                actualStartTarget.LoadFromCursor(behaviorStartTarget);
                actualEndTarget.LoadFromCursor(highlightedTarget);
                actualStartTarget.isSpecified = true;
                actualEndTarget.isSpecified = true;
            } else {
                actualStartTarget.LoadFromCursor(highlightedTarget);
                actualEndTarget.Load(suggestedTarget);
                actualStartTarget.isSpecified = true;
            }
        }
    }

    /// <summary>
    /// Supply moves either the end's one specified item or every item the end accepts. Other
    /// previews merge the start's available pickups with the end's accepted items into
    /// transferItemTypes.
    /// </summary>
    void CalcActualItemTransferList()
    {
        debugProvidedItems.Clear();
        debugAcceptedItems.Clear();
        if(PreviewType.Supply == previewType) {
            transferItemTypes.Clear();
            if (ItemType.None == actualEndTarget.specifiedItem) {
                List<ItemType> l = actualEndTarget.ItemsAccepted();
                if (null != l) {
                    transferItemTypes.AddRange(actualEndTarget.ItemsAccepted());
                }
            } else {
                transferItemTypes.Add(actualEndTarget.specifiedItem);
            }
            debugAcceptedItems.AddRange(transferItemTypes);
        } else {
            Item.LoadMergedIntoList(actualStartTarget.ItemsAvailableForPickup(), actualEndTarget.ItemsAccepted(), transferItemTypes);
        }
    }

    /// <summary>
    /// The first suggested item that gives an assigned target wins. For example, a list of seed
    /// then wood stops at seed if any seed provider is found. With no list or no match, the
    /// suggestion is cleared.
    /// </summary>
    void CalcSuggestedTarget()
    {
        List<ItemType> suggestedProvisions = CalcSuggestedItemPickups();
        if(null != suggestedProvisions) {
            foreach (ItemType suggestedItem in suggestedProvisions) {
                TargetData t = GetSuggestedTarget(suggestedItem);
                if (TargetData.IsAssigned(t)) {
                    suggestedTarget.Load(t);
                    return;
                }
            }
        }
        suggestedTarget.Clear(); 
    }

    /// <summary>
    /// Maps the cursor mode and build item to a preview type. Camera look or pan always gives None,
    /// and Select mode defers to SelectionAction.
    /// </summary>
    PreviewType CalcPreviewType()
    {
        if(userInput.isInCameraLookMode || userInput.isInCameraPanMode) {
            return PreviewType.None;
        }
        if (primaryCursorMode == CustomCursorMode.Select) {
            return SelectionAction();
        }

        if(primaryCursorMode == CustomCursorMode.Build) {

            if (StructureType.None != cursorStructureType) {
                // The conveyor belt check runs before the path check, so a conveyor belt gets a
                // Structure preview, not BuildPath.
                if (Structure.IsConveyorBelt(cursorStructureType)) {
                    return PreviewType.Structure;
                }
                if (Structure.IsPath(cursorStructureType)) {
                    return PreviewType.BuildPath;
                }
                return PreviewType.Structure;
            }
            if(BuildingType.None != cursorBuildingType) {
                return PreviewType.Building;
            }
            if(ItemType.None != cursorItemType) {
                return PreviewType.CreateItem;
            }
        } else if(primaryCursorMode == CustomCursorMode.BlockStructure) {
            return PreviewType.Block;
        } else if(primaryCursorMode == CustomCursorMode.Pipe) {
            return PreviewType.Pipe;
        } else if(primaryCursorMode == CustomCursorMode.Tool) {
            // Tools that act on an existing block highlight that block. The other tools, such as
            // the terrain and water tools, preview terrain.
            if(cursorTool == CursorTool.RemoveBlock
               || cursorTool == CursorTool.RemoveBlockFilter
               || cursorTool == CursorTool.Move
               || cursorTool == CursorTool.RemoveResource) {
                return PreviewType.HighlightActionBlock;
            }
            return PreviewType.Terrain;
        }
        return PreviewType.None;
    }

    /// <summary>
    /// Counts the new pipe blocks in the drag. The primary cost check multiplies the unit cost by
    /// it when it is above 1.
    /// </summary>
    public int structurePreviewCount;
    bool canStackRails;
    /// <summary>
    /// Checks a tool against the current highlight. Select, RemoveResource and Move need an
    /// assigned highlight. Camera look and Cancel always give None. Removal and terrain tools
    /// refuse behavior targets. Any case not returned above ends as Invalid.
    /// </summary>
    SelectionResult CalcToolResult(CursorAction action)
    {
        CursorTool tool = action.cursorTool;
        if(CursorTool.None == tool) {
            return SelectionResult.None;
        }
        if(tool == CursorTool.Select) {
            if(highlightedTarget.isAssigned) {
                return SelectionResult.Valid;
            }
            return SelectionResult.None;
        }
        if(tool == CursorTool.CameraLook) {
            return SelectionResult.None;
        }
        if(tool == CursorTool.Cancel) {
            return SelectionResult.None;
        }
        if(tool == CursorTool.RemoveResource) {
            if(null != highlightedTarget.building || null != highlightedTarget.agent) {
                return SelectionResult.None;
            } 
            if (highlightedTarget.isAssigned) {
                return SelectionResult.Valid;
            }
            return SelectionResult.None;
        }

        if(tool == CursorTool.Move) {
            if(!highlightedTarget.isAssigned) {
                return SelectionResult.None;
            }
            if(null != highlightedTarget.conveyor) {
                return SelectionResult.Valid;
            }
            return SelectionResult.Valid;
        }

        if(tool == CursorTool.RemoveBlock || tool == CursorTool.RemoveBlockFilter) {
            if (null != highlightedBehaviorTarget) {
                return SelectionResult.Invalid;
            }
            
            // A block can be removed unless the neighbor of the action block at index 8 holds any
            // game entity.
            if (highlightedTarget.isAssigned) {
                Block actionBlock = action.GetActionBlock();
                if (null != actionBlock) {
                    Block overlayBlock = actionBlock.NeighborBlock(8);
                    if(null != overlayBlock && overlayBlock.HasAnyGameEntity()) {
                        return SelectionResult.Invalid;
                    }
                }
                return SelectionResult.Valid;
            }
            return SelectionResult.None;
        }
        if (tool == CursorTool.BlockDown || tool == CursorTool.BlockUp || tool == CursorTool.FlattenDown || tool == CursorTool.FlattenUp) {
            if(null != highlightedBehaviorTarget) {
                return SelectionResult.Invalid;
            }
            // A terrain tool whose position is missing or not modifiable falls through to the
            // final Invalid.
            if(action.hasActionPos && IsTerrainModificationAllowed(action.actionPos, true)) {
                return SelectionResult.Valid;
            }
        } else if(CursorTool.Water == tool) {
            if(null != highlightedBehaviorTarget) {
                return SelectionResult.Invalid;
            }
            return SelectionResult.Valid;
        }
        Debug.LogWarning("No logic specified for calc tool result " + tool);
        return SelectionResult.Invalid;
    }
    
    /// <summary>
    /// Checks the primary action and sets invalidReason for the message. A blocking modal menu
    /// gives None, and tools go to CalcToolResult. Build previews check cost, occupancy, footprint,
    /// house capacity and access points, then BuildCursorResult. Agent commands check drag and
    /// agent limits.
    /// </summary>
    SelectionResult CalcPrimarySelectionResult()
    {
        if(Menu.Instance.activeModalMenu != null && !Menu.Instance.activeModalMenu.AllowsObjectSelection()) {
            return SelectionResult.None;
        }
        if(CursorTool.None != primaryAction.cursorTool) {
            return CalcToolResult(primaryAction);
        }
        switch (previewType) {
            case PreviewType.None: {
                if(!highlightedTarget.isAssigned) {
                    return SelectionResult.None;
                }
                if(highlightedTarget.IsTargetingPrimaryHighlightObject()) {
                    return SelectionResult.Valid;
                }
                return SelectionResult.None;
            }
            case PreviewType.Move: {
                NavData data = NavManager.Instance.GetData(highlightedActionPos);
                if(null == data) {
                    primaryAction.invalidReason = InvalidReason.CanNotNavigate;
                    return SelectionResult.Invalid;
                }
                if(null != selectedAgent && !data.IsPotentiallyWalkable(selectedAgent)) {
                    primaryAction.invalidReason = InvalidReason.CanNotNavigate;
                    return SelectionResult.Invalid;
                }
                primaryAction.invalidReason = InvalidReason.None;
                return SelectionResult.Valid;
            }
            
            case PreviewType.PreviewTriggerTarget: {
                return SelectionResult.Valid;
            }
            case PreviewType.SelectTriggerTarget: {
                if(!highlightedTarget.isAssigned || highlightedTarget.overlayStructure == selectedTarget.overlayStructure) {
                    primaryAction.invalidReason = InvalidReason.None;
                    return SelectionResult.None;
                }
                if(null != highlightedTarget.GetLogicStructure()) {
                    primaryAction.invalidReason = InvalidReason.None;
                    return SelectionResult.Valid;
                }
                primaryAction.invalidReason = InvalidReason.RequiresTriggerTarget;
                return SelectionResult.Invalid;
            }

            case PreviewType.Block:
        case PreviewType.BuildPath:
        case PreviewType.Building:
        case PreviewType.Structure:
        case PreviewType.Pipe:
        case PreviewType.Terrain:
        case PreviewType.CreateStockpile: {
                ItemList cost;
                // A pipe run costs the unit cost times the number of new blocks. If one block
                // costs 2 stone and the run adds 3 new blocks, the check needs 6 stone.
                if(structurePreviewCount > 1) {
                    cost = Crafting.GetCost(primaryAction.Value).MultipliedList(structurePreviewCount);
                } else {
                    cost = Crafting.GetCost(primaryAction.Value);
                }
                if(GameManager.displayAffordability && StructureType.None != cursorStructureType && !GameManager.CanPlayerAfford(cost)) {
                    primaryAction.invalidReason = InvalidReason.CanNotAfford;
                    return SelectionResult.Invalid;
                }
                // Building on an occupied node is checked against the agent there. A path must be
                // navigable by that agent's type, and a default structure is allowed only when its
                // path type is None or TerrainGrass.
                if (StructureType.None != cursorStructureType) {
                    NavData n = NavManager.Instance.GetData(highlightedActionPos);
                    if(null != n && n.isOccupied ) {
                        NavPathType pathType = Structure.PathTypeForStructure(cursorStructureType);
                        if (Structure.IsPath(cursorStructureType)) {
                            if (!NavData.IsNavigationCompatible(n.occupyingAgent.type, pathType)) {
                                primaryAction.invalidReason = InvalidReason.Occupied;
                                return SelectionResult.Invalid;
                            }
                        } else if(Structure.IsDefaultStructure(cursorStructureType)) {
                            if(NavPathType.None != pathType && NavPathType.TerrainGrass != pathType){
                                primaryAction.invalidReason = InvalidReason.Occupied;
                                return SelectionResult.Invalid;
                            }
                        }
                        
                    }
                }
                // Only instant buildings are checked for cost here. If the cost includes
                // population that would exceed the maximum, the reason says population instead of
                // resources.
                if(GameManager.displayAffordability && BuildingType.None != cursorBuildingType && Building.CanBuildInstantly(cursorBuildingType) && !GameManager.CanPlayerAfford(cost)) {
                    int pop = cost.Count(ItemType.UtilityPopulationSize);
                    if (pop > 0 && pop + gm.populationCurrent > gm.populationMax) {
                        primaryAction.invalidReason = InvalidReason.NotEnoughPopulation;
                    } else {
                        primaryAction.invalidReason = InvalidReason.CanNotAfford;
                    }
                    return SelectionResult.Invalid;
                }
       
                if(BuildingType.None != cursorBuildingType) {
                    List<GridPos> foundations = Building.FoundationPositions(cursorBuildingType, highlightedActionPos, placeDir);
                    for(int i=0; i < foundations.Count; i++) {
                        GridPos p = foundations[i];
                        // Each foundation cell must be buildable. The second argument is true only
                        // for cells on the same level as the action position.
                        if( !BlockManager.Instance.IsBuildable(p, (p.y == highlightedActionPos.y))) {
                            primaryAction.invalidReason = InvalidReason.BuildingBlocked;
                            return SelectionResult.Invalid;
                        }
                    }
                    // Lodges are refused once the house count reaches a positive house maximum; a
                    // maximum of 0 never blocks.
                    if(cursorBuildingType == BuildingType.Lodge && gm.houseMax > 0 && gm.houseCurrent >= gm.houseMax) {
                        primaryAction.invalidReason = InvalidReason.NotEnoughHouseCapacity;
                        return SelectionResult.Invalid;
                    }

                    // Unless agents may exchange anywhere on a building, every output access point
                    // must land on an accessible block for the chosen placement direction.
                    if(!GameManager.agentsCanExchangeAnywhereOnBuilding) {
                        List<AccessPoint> accessPoints = Building.AccessPoints(cursorBuildingType);
                        for (int i = 0; i < accessPoints.Count; i++) {
                            AccessPoint a = accessPoints[i];
                            if (a.accessType != AccessType.Out) {
                                continue;
                            }
                            a.CalcWorldPos(highlightedActionPos, placeDir);
                            if (!BlockManager.Instance.IsAccessible(a.worldPosition)) {
                                primaryAction.invalidReason = InvalidReason.AccessPointBlocked;
                                return SelectionResult.Invalid;
                            }
                        }
                    }
                }
                primaryAction.invalidReason = BuildCursorResult(highlightedActionPos);

                if(InvalidReason.None == primaryAction.invalidReason) {
                    return SelectionResult.Valid;
                }
                return SelectionResult.Invalid;
            }

            case PreviewType.CreateItem: {
                 ItemList cost = Crafting.CostForBuildItem(cursorItemType);
                if(GameManager.displayAffordability && !GameManager.CanPlayerAfford(cost)) {
                    primaryAction.invalidReason = InvalidReason.CanNotAfford;
                    return SelectionResult.Invalid;
                }
                primaryAction.invalidReason = BuildCursorResult(highlightedActionPos);
                if(InvalidReason.None == primaryAction.invalidReason) {
                    return SelectionResult.Valid;
                }
                return SelectionResult.Invalid;
            }
            default: {
                // When dragging to a target, an output-only inventory cannot receive items, and a
                // chute accepts only items that match the rollable filter.
                if(IsDraggingToTarget()) {
                    if(null != highlightedBehaviorTarget && highlightedBehaviorTarget.inventory.isOutputOnly) {
                        primaryAction.invalidReason = InvalidReason.CanNotTargetResource;
                        return SelectionResult.Invalid;
                    }
                    if(ItemType.None != actualStartTarget.specifiedItem && !Item.MatchesFilter(actualStartTarget.specifiedItem, ItemType.FilterRollable)) {
                        Structure s = highlightedTarget.GetActionStructure();
                        if(null != s && s.type == StructureType.Chute) {
                            primaryAction.invalidReason = InvalidReason.NotRollableItem;
                            return SelectionResult.Invalid;
                        }
                    }
                }
                if(PreviewType.Plant == previewType) {
                    if (null != selectedAgent ) {
                        if(!selectedAgent.canPlant) {
                            primaryAction.invalidReason = InvalidReason.AgentCanNotPlant;
                            return SelectionResult.Invalid;
                        }
                    }
                }
                if (PreviewType.Harvest == previewType) {
                    if (null != selectedAgent && !selectedAgent.CanHarvest(actualStartTarget.specifiedItem)) {
                        primaryAction.invalidReason = InvalidReason.AgentCanNotHarvest;
                        return SelectionResult.Invalid;
                    } else {
                        NavData d = highlightedTarget.TargetNode();
                        if(null != d && NavModifier.WaterBlocked == d.navModifier) {
                            primaryAction.invalidReason = InvalidReason.TargetBlockedByWater;
                            return SelectionResult.Invalid;
                        }
                    }
                }
                primaryAction.invalidReason = InvalidReason.None;
                return SelectionResult.Valid;
            }
        }
    }

    /// <summary>
    /// Tests whether the current build item fits at testPos and returns the first reason it does
    /// not, or None. With no structure, building or item set, it returns None.
    /// </summary>
    public InvalidReason BuildCursorResult(GridPos testPos)
    {
        Block blockAtPos = blockManager.GetBlock(testPos); 
        if (StructureType.None != cursorStructureType) {
            if (null != blockAtPos) {
                // A structure is refused if it conflicts with the block's layers, if it is a rail
                // switch on a block without rail, or if the terrain there is full. Its support
                // must also pass.
                if (blockAtPos.LayerResultForPotentialStructure(cursorStructureType) == StructureLayerResult.Block) {
                    return InvalidReason.Occupied;
                }

                if (Structure.IsOverlay(cursorStructureType)) {
                    //don't allow to build rail switches unless we are using a rail
                    if(cursorStructureType == StructureType.RailSwitch && blockAtPos.AttachedPathStructureType() != StructureType.Rail){
                        return InvalidReason.NeedsRail;
                    }
                }

                GroundFillData groundFillData = BlockManager.Instance.TerrainFillStateForPos(testPos);
                if (groundFillData.fillState == GroundFillState.Full) {
                    return InvalidReason.Occupied;
                }
            }

            InvalidReason stackResult = blockManager.SupportStateForStructure(cursorStructureType, testPos, placeDir);
            if(InvalidReason.None != stackResult) {
                return stackResult;
            }

            // A fixed path direction must give a valid path at this spot. Conveyor belts in facing
            // mode are checked along placeDir % 2.
            if(-1 != pathDir) {
                PathEvaluation specifiedEval = MultiPath.GetPathEvaluation(cursorStructureType, testPos, pathDir);
                if(!specifiedEval.isValid) {
                    return InvalidReason.SteepTerrain;
                }
            } else if (Structure.IsConveyorBelt(cursorStructureType)) {
                int conveyorDir = placeDir % 2;
                PathEvaluation facingPath = MultiPath.GetPathEvaluation(cursorStructureType, testPos, conveyorDir);
                if(!facingPath.isValid) {
                    return InvalidReason.SteepTerrain;
                }
            }
        }
        if (BuildingType.None != cursorBuildingType) {
            if ( !BlockManager.Instance.IsBuildable(testPos, true)) {
                return InvalidReason.BuildingBlocked;
            }
        }
        // Items need a free nav node. Conveyors and agents also need the node to be walkable for
        // their type and no item source on the block; other items need a block with no game entity
        // at all.
        if(ItemType.None != cursorItemType) {
            NavData n = NavManager.Instance.GetData(testPos);
            if(null == n) {
                return InvalidReason.InvalidPath;
            }
            if(n.isOccupied) {
                return InvalidReason.Occupied;
            }
            if (Item.IsConveyor(cursorItemType)) {
                if( !n.IsPotentiallyWalkable(cursorItemType)) {
                    return InvalidReason.InvalidPath;
                }
                if (null != blockAtPos && null != blockAtPos.itemSource) {
                    return InvalidReason.Occupied;
                }
            } else if (Item.IsItemAgent(cursorItemType)) {
                if(!n.IsPotentiallyWalkable(cursorItemType)) {
                    return InvalidReason.InvalidPath;
                }
                if (null != blockAtPos && null != blockAtPos.itemSource) {
                    return InvalidReason.Occupied;
                }
            } else {
                if (null != blockAtPos && blockAtPos.HasAnyGameEntity()) {
                    return InvalidReason.Occupied;
                }
            }
        }
        return InvalidReason.None;
    }
    SelectionResult DigCursorResult()
    {
        return SelectionResult.None;
    }
    /// <summary>
    /// True only when the terrain directly below pos is completely full.
    /// </summary>
    bool CalcSupportState(GroundType groundType, GridPos pos)
    {
        GroundFillState fillState = blockManager.TerrainFillStateForPos(pos.Down).fillState;
        return (fillState == GroundFillState.Full);
    }


    /// <summary>
    /// Once an axis is set, moving off the first block's x (lockX) or z (lockZ) breaks the lock.
    /// With no axis set, nothing breaks it.
    /// </summary>
    bool BreaksAxisLock(GridPos testPos)
    {
        if (hasEstablishedAxis) {
            if (lockX) {
                if (testPos.x != firstBlockPosition.x) {
                    return true;
                }
            }
            if (lockZ) {
                if (testPos.z != firstBlockPosition.z) {
                    return true;
                }
            }
        }
        return false;
    }

    bool allowHoldDestroy;
    void BeginSelection()
    {
        allowHoldDestroy = false;
        firstClickPosition = Input.mousePosition;
    }
    /// <summary>
    /// The mouse delta is rotated about the screen's z axis by the camera's rotation, so screen
    /// directions line up with the grid. A larger horizontal part locks X; ties lock Z.
    /// </summary>
    void SnapToMouseAxis()
    {
        Debug.Log("---------");
        Vector3 mouseDiff = Input.mousePosition - firstClickPosition;
        Debug.Log("Orig diff " + mouseDiff);
        // rotate according to current cam - cursor direction
        mouseDiff = Quaternion.Euler(0, 0, CameraManager.Instance.rotation) * mouseDiff;
        Debug.Log("Diff " + mouseDiff);
        if (Mathf.Abs(mouseDiff.x) > Mathf.Abs(mouseDiff.y)) {
            Debug.Log("Lock to X");
            hasEstablishedAxis = true;
            lockX = true;
        } else {
            Debug.Log("Lock to Z");
            hasEstablishedAxis = true;
            lockZ = true;
        }
    }
    /// <summary>
    /// Holding starts to repeat once the pointer is more than 5 pixels from the press, as a squared
    /// distance over 25. A 3 by 4 move (25) is not enough, but 4 by 4 (32) is. Once allowed it
    /// stays allowed until BeginSelection, and holding shift at that moment locks an axis.
    /// </summary>
    bool TestHoldAction()
    {
        if (!allowHoldDestroy) {
            float dragDistance = Vector3.SqrMagnitude(firstClickPosition - Input.mousePosition);
            if (dragDistance > 25) {
                allowHoldDestroy = true;

                if (Input.GetKey(KeyCode.LeftShift)) {
                    SnapToMouseAxis();
                }
            }
        }
        return allowHoldDestroy;
    }

    /// <summary>
    /// Hides the active modal panel, makes Select the primary tool and clears the player message.
    /// </summary>
    public void RevertToSelect()
    {
        Menu.Instance.HideActiveModalPanel();
        primaryAction.Assign(CursorTool.Select);
        Menu.Instance.playerMessagePanel.ShowMessage(null);
    }

    /// <summary>
    /// Spawns a test mover on the highlighted path structure. A chute gets one stone moving in the
    /// chute's default direction, and a conveyor belt gets packed mana along the node's one-way
    /// direction. A rail gets an empty cart with no direction, and a mana pipe gets mana that runs
    /// on its own.
    /// </summary>
    void AdminCreateChuteObject()
    {
        if (null != highlightedTarget.pathStructure) {
            Block b = BlockManager.Instance.GetBlock(highlightedActionPos);
            if (null != b && null != b.pathStructure) {
                if (b.pathStructure.type == StructureType.Chute) {
                    ItemConveyor newConveyor = AgentManager.Instance.CreateConveyor(ItemType.PhysicalItemMover, highlightedActionPos);
                    newConveyor.inventory.AddItem(ItemType.Stone, 1, SlotFilter.None);
                    newConveyor.ConfigureForInventory();

                    newConveyor.moveDir = ((Chute)b.pathStructure).DefaultMoveDir();
                    newConveyor.moveState = MoveState.PendingPath;
                } else if (b.pathStructure.type == StructureType.ConveyorBelt) {
                    ItemConveyor newConveyor = AgentManager.Instance.CreateConveyor(ItemType.PhysicalItemMover, highlightedActionPos);
                    newConveyor.inventory.AddItem(Item.PackedItem(ItemType.PurifiedMana), 1, SlotFilter.None);
                    newConveyor.ConfigureForInventory();
                    newConveyor.moveDir = NavManager.Instance.GetData(highlightedActionPos).derivedOneWayDirection;
                    newConveyor.moveState = MoveState.PendingPath;
                } else if (b.pathStructure.type == StructureType.Rail) {
                    ItemConveyor newConveyor = AgentManager.Instance.CreateConveyor(ItemType.RailCart, highlightedActionPos);
                    newConveyor.ConfigureForInventory();
                    newConveyor.moveDir = -1;
                } else if (b.pathStructure.type == StructureType.ManaPipe) {
                    ItemConveyor newConveyor = AgentManager.Instance.CreateConveyor(ItemType.ManaPipeItem, highlightedActionPos);
                    newConveyor.inventory.AddItem(ItemType.PurifiedMana, 1, SlotFilter.None);
                    newConveyor.ConfigureForInventory();
                    newConveyor.moveState = MoveState.PendingPath;
                    ((ManaPipeItem)newConveyor).RunAutomatically();
                }
            }
        }
    }

    /// <summary>
    /// Handles the press of a tool action. It first records the press position in grid and screen
    /// space, because held repeats and the ignore logic measure from them.
    /// </summary>
    public void OnCursorToolDown(CursorAction action)
    {
        CursorTool tool = action.cursorTool;

        firstBlockPosition = highlightedActionPos;
        firstClickPosition = Input.mousePosition;

        // Raising fills up to the create height; lowering cuts the block that was hit down to the
        // remove height. Flattening clamps to the terrain's highest or lowest point at the action
        // position. Only the up tools set the ignore target.
        if (tool == CursorTool.BlockUp) {
            if (action.selectionResult == SelectionResult.Valid) {
                holdHeightRestriction = targetCreateTerrainHeight;
                blockManager.ClampOrFillTerrainToWorldHeight(highlightedActionPos, holdHeightRestriction, GridData.dirUp);
                SetCursorEntityAsIgnore();
            }
        } else if (tool == CursorTool.BlockDown) {
            if (highlightedTarget.isAssigned && action.selectionResult == SelectionResult.Valid) {
                holdHeightRestriction = targetRemoveTerrainHeight;
                blockManager.ClampOrFillTerrainToWorldHeight(highlightedTarget.hitPos, holdHeightRestriction, GridData.dirDown);
            }
        } else if (tool == CursorTool.FlattenUp) {
            if (action.selectionResult == SelectionResult.Valid) {
                holdHeightRestriction = blockManager.GetTerrain(highlightedActionPos).globalMax;
                blockManager.ClampOrFillTerrainToWorldHeight(highlightedActionPos, holdHeightRestriction, GridData.dirNone);
                SetCursorEntityAsIgnore();
            }
        } else if (tool == CursorTool.FlattenDown) {
            if (highlightedTarget.isAssigned && action.selectionResult == SelectionResult.Valid) {
                holdHeightRestriction = blockManager.GetTerrain(highlightedActionPos).globalMin;
                blockManager.ClampOrFillTerrainToWorldHeight(highlightedTarget.hitPos, holdHeightRestriction, GridData.dirNone);
            }
        } else if (tool == CursorTool.Water) {
            // Water is added only on a valid press and returns early, skipping the sound and
            // refresh at the end.
            if (action.selectionResult == SelectionResult.Valid) {
                WaterManager.Instance.AddWater(highlightedActionPos);
                return;
            }
        } else if (tool == CursorTool.RemoveResource) {
            // The resource comes from the highlight or, failing that, from the action block. This
            // tool runs without checking the selection result.
            ItemSource source = highlightedTarget.itemSource;
            if(null == source) {
                Block b = highlightedTarget.GetActionBlock();
                if(null != b) {
                    source = b.itemSource;
                }
            } 
            blockManager.CursorRemoveItemSource(source);
            forceTargetRefresh = true;
            SetCursorEntityAsIgnore();
        } else if (tool == CursorTool.RemoveBlock) {
            if (action.selectionResult == SelectionResult.Valid) {
                RemoveAllBlockContents(action.GetActionBlock());
                forceTargetRefresh = true;
                SetCursorEntityAsIgnore();
            }
        } else if (tool == CursorTool.RemoveBlockFilter) {
            // The press records what kind of structure was clicked, checking the overlay, then the
            // path, then the base structure. Later holds remove only structures compatible with
            // that type.
            Block ab = action.GetActionBlock();
            if (null != ab) {
                removedStructureType = StructureType.None;
                if (null != ab.overlayStructure) {
                    removedStructureType = ab.overlayStructure.type;
                } else if (null != ab.pathStructure) {
                    removedStructureType = ab.pathStructure.type;
                } else if (null != ab.structure) {
                    removedStructureType = ab.structure.type;
                }
            }
            if (action.selectionResult == SelectionResult.Valid) {
                TryRemoveFlaggedTargetedStructure(ab);
                forceTargetRefresh = true;
                SetCursorEntityAsIgnore();
            }
        } else if (tool == CursorTool.Move) {
            // Picking up clears the conveyor's command, selects it and idles it. A second press
            // drops it, and a press with nothing carried removes a mover instead.
            if (null == pickedUpAgent && null != highlightedTarget.conveyor) {
                if (null != highlightedTarget.agent) {
                    highlightedTarget.agent.ClearCommandBehavior();
                }
                SetSelectionFromHighlight();
                pickedUpAgent = highlightedTarget.conveyor;
                pickedUpAgent.SetAsIdle();
            } else if (null != pickedUpAgent) {
                DropPickedUpAgent();
            } else {
                TryRemoveHighlightedMover();
            }
        } else if (tool == CursorTool.Cancel) {
            RevertToSelect();
        } else if (tool == CursorTool.CameraLook) {
            userInput.isInCameraLookMode = true;
        } else {
            Debug.LogError("Undefined block action");
            return;
        }
    }

    /// <summary>
    /// Handles a press of the primary or secondary action. An open dismissable modal closes on any
    /// click outside the menus, and nothing else happens. Otherwise the cursor mode decides what
    /// the press does. Finally the queued sound plays and a refresh is forced.
    /// </summary>
    public void OnActionDown(CursorAction action)
    {
        mouseDownTarget = null;
        if (!isOverMenus && Menu.Instance.ModalMenuState() == MenuClassification.ModalDismissable) {
            RevertToSelect();
            return;
        }
        if (action.cursorMode == CustomCursorMode.Select) {
            // With an agent selected, a press only starts a drag, and only if there is a preview;
            // the command itself is issued on release.
            if (null != selectedAgent) {
                if(previewType != PreviewType.None) {
                    BeginTargetAtHighlightedBehavior();
                }
            }
            else if (previewType == PreviewType.SelectTriggerTarget) {
                // A valid press links or unlinks the two logic structures, then drops the
                // selection.
                if(action.selectionResult == SelectionResult.Valid) {
                    LogicStructure src = selectedTarget.GetLogicStructure();
                    LogicStructure dest = highlightedTarget.GetLogicStructure();
                    src.ToggleLink(dest);
                    ClearSelection();
                }
            } else if (previewType == PreviewType.SelectSensorOffset) {
                if (action.selectionResult == SelectionResult.Valid) {
                    LogicStructure ls = selectedTarget.GetLogicStructure();
                    if (null != ls && ls is SensorStructure) {
                        ((SensorStructure)ls).SetOffsetFromWorld(highlightedTarget.actionPosition);
                    }
                    ClearSelection();
                }
            } else if (PreviewType.RevealTerrain == previewType) {

            } else if (action.selectionResult == SelectionResult.Valid) {
                // Control-clicking an overlay structure activates it instead of selecting it.
                if(userInput.isControlButtonDown && null != highlightedTarget.overlayStructure) {
                    highlightedTarget.overlayStructure.Activate();
                    return;
                }
                SetSelectionFromHighlight();
                // Now relevant because previously we deselect the entity
                mouseDownTarget = selectedAgent; 
            } else {
                ClearSelection();
            }
        } else if (action.cursorMode == CustomCursorMode.Build) {
            if (action.selectionResult == SelectionResult.Valid) {
                BuildCurrent(action);
                firstBlockPosition = highlightedActionPos;
                tempHideCursor = true;
                SetCursorEntityAsIgnore();
            } else {
                // If the player cannot afford it, the message lists each item that cannot be paid
                // for, separated by commas, for example "Not enough Stone, Wood", and the status
                // bar bounces.
                if(InvalidReason.CanNotAfford == action.invalidReason) {
                    StringBuilder sb = new StringBuilder("Not enough ");
                    ItemList cost = Crafting.GetCost(primaryAction.Value);
                    bool first = true;
                    foreach (ItemCount ic in cost.ItemCountList()) {
                        if (!GameManager.CanPlayerAfford(ic)) {
                            if (!first) {
                                sb.Append(", ");
                            }
                            sb.Append(TextDisplay.LabelForItem(ic.itemType));
                            first = false;
                        }
                    }
                    Menu.ShowTimedMessage(sb.ToString());
                }
                else {
                    Menu.ShowTimedMessage(TextDisplay.LabelForInvalidReason(action.invalidReason));
                }
                
                if(InvalidReason.CanNotAfford == action.invalidReason) {
                    Menu.Instance.buildActionPanel.statusBarBounceEffect.Bounce();
                }
            }
        } else if (action.cursorMode == CustomCursorMode.Pipe) {
            // A valid pipe press only starts the drag at Origin; pipes are created on release.
            if (action.selectionResult == SelectionResult.Valid) {
                firstBlockPosition = highlightedActionPos;
                pipeDragDirection = PipeDragDirection.Origin;
                cursorPreview.previewPath.Clear();
            }
        } else if (action.cursorMode == CustomCursorMode.BlockStructure) {
            if (action.selectionResult == SelectionResult.Valid && StructureType.None != action.structureType) {
                // The drag depth is fixed at the pressed block's y level before the first block is
                // placed.
                holdHeightRestriction = highlightedTarget.actionPosition.y;
                BuildCurrent(action);
                restrictSelectionDepth = true;
                firstBlockPosition = highlightedActionPos;
                firstClickPosition = Input.mousePosition;
                tempHideCursor = true;
                SetCursorEntityAsIgnore();
            }
        } else if(CursorTool.None != action.cursorTool) {
            OnCursorToolDown(action);
        }

        SoundManager.PlayQueuedSound();
        forceTargetRefresh = true;     
    }
    
    /// <summary>
    /// Handles the release. A pipe drag creates pipes from the first block to the hovered block
    /// when valid and the pointer has left the origin, then always ends. Releasing camera look
    /// leaves look mode. Any other release may issue the agent command and then clears the drag
    /// limits and the ignore target.
    /// </summary>
    public void OnActionRelease(CursorAction action)
    {
        if(action.cursorMode == CustomCursorMode.Pipe && PipeDragDirection.None != pipeDragDirection) {
            if (SelectionResult.Valid == action.selectionResult && PipeDragDirection.Origin != pipeDragDirection) {
                blockManager.CreatePipesFromCursor(action.structureType, firstBlockPosition, highlightedActionPos);
            }
            pipeDragDirection = PipeDragDirection.None;
            cursorPreview.previewPath.Clear();
            
        } else if (CursorTool.CameraLook == action.cursorTool) {
            userInput.isInCameraLookMode = false;
        } else {
            if(null != selectedAgent && action.cursorMode == CustomCursorMode.Select && previewType != PreviewType.None) {
                // The release of the click that selected this agent does not issue a command,
                // because mouseDownTarget holds that agent.
                if(selectedAgent != mouseDownTarget) {
                    EndTargetAtCurrent();
                }
            }
            forceTargetRefresh = true;
            tempHideCursor = false;
            restrictSelectionAxis = false;
            restrictSelectionDepth = false;
            ignoreTarget.Clear();
        }
        mouseDownTarget = null;
    }

    /// <summary>
    /// The agent stays wherever it was last moved to while it was carried.
    /// </summary>
    void DropPickedUpAgent()
    {
        ClearSelection();
        pickedUpAgent = null;
    }

    /// <summary>
    /// Repeats a build or tool action while the button is held, but only while the result is valid.
    /// Because the ignore target resets results on the spot just acted on, each repeat needs the
    /// pointer to reach a new target. Conveyors and agents are never placed by holding.
    /// </summary>
    public void OnActionHold(CursorAction action)
    {
        if (action.cursorMode == CustomCursorMode.Build) {
            if (Item.IsConveyor(action.itemType)|| Item.IsItemAgent(action.itemType)) {
                return;
            } else if (action.selectionResult == SelectionResult.Valid) {
                BuildCurrent(action);
                tempHideCursor = true;
                SetCursorEntityAsIgnore();
            }
        } else if (action.cursorMode == CustomCursorMode.BlockStructure) {
            if (action.selectionResult == SelectionResult.Valid && StructureType.None != cursorStructureType) {
                BuildCurrent(action);
                restrictSelectionDepth = true;
                firstClickPosition = Input.mousePosition;
                tempHideCursor = true;
                SetCursorEntityAsIgnore();
            }
        } else if (action.cursorMode == CustomCursorMode.Tool) {
            // Terrain repeats clamp to the height recorded on the press, so dragging makes a level
            // surface.
            bool toggleLockX = Input.GetKey(KeyCode.LeftShift);

            if (action.selectionResult == SelectionResult.Valid) {
                if (action.cursorTool == CursorTool.BlockUp) {
                    blockManager.ClampOrFillTerrainToWorldHeight(highlightedActionPos, holdHeightRestriction, GridData.dirUp);
                } else if (action.cursorTool == CursorTool.BlockDown) {
                    blockManager.ClampOrFillTerrainToWorldHeight(highlightedTarget.hitPos, holdHeightRestriction, GridData.dirDown);
                } else if (action.cursorTool == CursorTool.FlattenUp) {
                    blockManager.ClampOrFillTerrainToWorldHeight(highlightedActionPos, holdHeightRestriction, GridData.dirNone);
                } else if (action.cursorTool == CursorTool.FlattenDown) {
                    blockManager.ClampOrFillTerrainToWorldHeight(highlightedTarget.hitPos, holdHeightRestriction, GridData.dirNone);
                } else if (action.cursorTool == CursorTool.Water) {
                    WaterManager.Instance.AddWater(highlightedActionPos);
                    return;
                } else if (action.cursorTool == CursorTool.RemoveResource) {
                    ItemSource source = highlightedTarget.itemSource;
                    if (null == source) {
                        Block b = highlightedTarget.GetActionBlock();
                        if (null != b) {
                            source = b.itemSource;
                        }
                    }
                    blockManager.CursorRemoveItemSource(source);
                    forceTargetRefresh = true;
                    SetCursorEntityAsIgnore();
                } else if (action.cursorTool == CursorTool.RemoveBlock) {
                    RemoveAllBlockContents(action.GetActionBlock());
                    forceTargetRefresh = true;
                    SetCursorEntityAsIgnore();
                } else if (action.cursorTool == CursorTool.RemoveBlockFilter) {
                    if (action.selectionResult == SelectionResult.Valid) {
                        TryRemoveFlaggedTargetedStructure(action.GetActionBlock());
                        forceTargetRefresh = true;
                        SetCursorEntityAsIgnore();
                    }
                } else if (action.cursorTool == CursorTool.Move) {
                    if (null == pickedUpAgent) {
                        TryRemoveHighlightedMover();
                    }
                } else {
                    Debug.LogError("Undefined block action");
                    return;
                }
                firstClickPosition = Input.mousePosition;
                tempHideCursor = true;
                SetCursorEntityAsIgnore();
            }
        }
        SoundManager.PlayQueuedSound();
    }

    /// <summary>
    /// Removes and refunds a mover under the cursor, but only one of type PhysicalItemMover. It
    /// looks first on the highlighted path structure's node, otherwise on the nav node at the
    /// action position.
    /// </summary>
    void TryRemoveHighlightedMover()
    {
        if (null != highlightedTarget.pathStructure) {
            ItemConveyor conv = highlightedTarget.pathStructure.ThisNode.occupyingAgent;
            if (null != conv && conv.type == ItemType.PhysicalItemMover) {
                conv.RemoveAndRefund();
            }
        } else {

            GridPos FGP = highlightedTarget.actionPosition;
            NavData navData = NavManager.Instance.GetData(FGP);
            if (null != navData && navData.isOccupied) {
                ItemConveyor occupier = navData.occupyingAgent;
                if (occupier.type == ItemType.PhysicalItemMover) {
                    navData.occupyingAgent.RemoveAndRefund();
                }
            }
        }
    }

    /// <summary>
    /// Removes every layer of the block: the overlay, then the path, then the base structure.
    /// </summary>
    void RemoveAllBlockContents(Block b)
    {
        if (null != b) {
            if (null != b.overlayStructure) {
                RemoveStructureFromCursor(b.overlayStructure);
            }
            if (null != b.pathStructure) {
                RemoveStructureFromCursor(b.pathStructure);
            }
            if (null != b.structure) {
                RemoveStructureFromCursor(b.structure);
            }
        }
    }
    /// <summary>
    /// Does nothing until a press has recorded a structure type. After that, it removes only the
    /// block's layers compatible with that type.
    /// </summary>
    public void TryRemoveFlaggedTargetedStructure(Block b) 
    {
        if (StructureType.None == removedStructureType) {
            return;
        }
        if (null != b) {
            if (null != b.overlayStructure && Structure.IsBlockRemoveFilterCompatible(removedStructureType, b.overlayStructure.type)) {
                RemoveStructureFromCursor(b.overlayStructure);
            }
            if (null != b.pathStructure && Structure.IsBlockRemoveFilterCompatible(removedStructureType, b.pathStructure.type)) {
                RemoveStructureFromCursor(b.pathStructure);
            }
            if (null != b.structure && Structure.IsBlockRemoveFilterCompatible(removedStructureType, b.structure.type)) {
                RemoveStructureFromCursor(b.structure);
            }
        }
    }
    /// <summary>
    /// A multi-path loses only the current pathDir and stays while it still holds other paths.
    /// Other structures first remove neighbouring paths that face them. Removing a rail also
    /// removes a rail stop on it, before the structure itself is refunded.
    /// </summary>
    public void RemoveStructureFromCursor(Structure s)
    {
        if (s is MultiPath) {
            MultiPath mp = ((MultiPath)(s));
            mp.RemovePathDir(pathDir);
            if (mp.includedPaths > 0) {
                return;
            }
        }
        else {
            s.RemoveNeighborPathsFacingThis();
        }
        if (s.type == StructureType.Rail && null != s.block.overlayStructure && s.block.overlayStructure.type == StructureType.RailStop) {
            s.block.overlayStructure.RemoveAndRefund(true);
        }
        s.RemoveAndRefund(true);
    }
    /// <summary>
    /// Removes the current build type's layer from the highlighted block, but only when the
    /// secondary action is valid. In facing mode, removing rail also removes a rail stop on that
    /// block.
    /// </summary>
    public void TryRemoveTargetedStructure()
    {
        if (SelectionResult.Valid == secondarySelectionResult) {
            Block b = highlightedTarget.GetActionBlock();
            if (null != b) {
                if (Structure.IsPath(cursorStructureType)) {
                    TryRemoveStructureFromCursor(b.pathStructure);
                } else if (Structure.IsOverlay(cursorStructureType)) {
                    TryRemoveStructureFromCursor(b.overlayStructure);
                } else {
                    TryRemoveStructureFromCursor(b.structure);
                }
                if (StructureType.Rail == cursorStructureType && Instance.pathDir == -1 && null != b.overlayStructure && b.overlayStructure.type == StructureType.RailStop) {
                    b.overlayStructure.RemoveFromGame(true);
                }
            }
        }
    }
    /// <summary>
    /// Only removes structures that are delete-compatible with the current build type. The drag
    /// origin is moved to this block and the ignore target is set, so held removal continues from
    /// here.
    /// </summary>
    public void TryRemoveStructureFromCursor(Structure s) 
    {
        if (null != s && Structure.IsDeleteCompatible(cursorStructureType, s.type)) {
            firstClickPosition = Input.mousePosition;
            firstBlockPosition = highlightedTarget.hitPos;
            tempHideCursor = true;
            if (s is MultiPath) {
                MultiPath mp = ((MultiPath)(s));
                mp.RemovePathDir(pathDir);
                if (mp.includedPaths > 0) {
                    return;
                }
            } else {
                s.RemoveNeighborPathsFacingThis();
            }
            Debug.Log("!Remove: " + s.block.Position);
            s.RemoveAndRefund(true);
            SetCursorEntityAsIgnore();
        }
    }

    /// <summary>
    /// Deletes the selection in Select mode. Building and conveyor references are saved before
    /// ClearSelection, because clearing empties selectedTarget. Their inventory is moved to the
    /// player, their cost is refunded outside creative mode, and then they are removed.
    /// </summary>
    public void OnDeletePressed()
    {
        if (primaryCursorMode == CustomCursorMode.Select && IsSelectionDeletable()) {
            if (null != selectedTarget.itemSource) {
                ItemSource source = selectedTarget.itemSource;
                ClearSelection();
                ClearHighlight();
                source.RemoveFromGame(true);
            }
            // The base building is never deleted and shows a message instead.
            if(null != selectedTarget.building && selectedTarget.building.type == BuildingType.Base) {
                Menu.ShowTimedMessage("Can't Delete Base!");
                return;
            }
            if(null != selectedTarget.building || null != selectedTarget.conveyor ) {
                BehaviorTarget oldBehaviorTarget = selectedTarget.behaviorTarget;
                Building oldBuilding = selectedTarget.building;
                ItemConveyor oldConveyor = selectedTarget.conveyor;
                ClearSelection();
                ClearHighlight();
                oldBehaviorTarget.inventory.TransferAllPossible(GameManager.PlayerInventory, null);
                if (null != oldBuilding) {
                    SoundManager.PlayInterfaceSoundEffect(SoundEffectType.DestroyBuilding);
                }                
                if(null != oldBuilding && ! GameManager.Instance.creativeMode) {
                    GameManager.Instance.AddToShared(Crafting.CostForBuilding(oldBuilding.type));
                    Menu.Instance.inventoryPanel.isStale = true;
                }
                if(null != oldConveyor && ! GameManager.Instance.creativeMode) {
                    GameManager.Instance.AddToShared(Crafting.CostForBuildItem(oldConveyor.type));
                    Menu.Instance.inventoryPanel.isStale = true;
                }
                
                oldBehaviorTarget.RemoveFromGame(true);
            } else if (null != selectedTarget.structure ) {
                selectedTarget.structure.RemoveAndRefund(true);
            }
            else if(null != selectedTarget.overlayStructure) {
                selectedTarget.overlayStructure.RemoveAndRefund(true);
            } 
        }
    }

    /// <summary>
    /// Escape cancels one thing at a time, in order: a pipe drag, an open modal, a carried agent, a
    /// selection or a non-Select tool, and the overlay. Only a global escape with none of these
    /// open shows the game menu.
    /// </summary>
    public void Escape(bool isGlobalEscape)
    {
        Menu.Instance.itemTooltipPanel.Hide();
        Menu.Instance.itemFilterPanel.Hide();
        if(PipeDragDirection.None != pipeDragDirection) {
            pipeDragDirection = PipeDragDirection.None;
            cursorPreview.previewPath.Clear();
            return;
        } if(MenuClassification.None != Menu.Instance.ModalMenuState()) {
            Menu.Instance.basicMenu.ExecuteFunction(MenuFunction.ReturnToGame);        
        } else if(null != pickedUpAgent) {
            DropPickedUpAgent();
        } else if(selectedTarget.isAssigned || CustomCursorMode.Select != instance.primaryCursorMode) {
            Menu.Instance.buildActionPanel.OnSelectPressed();
        } else if(StructureOverlayLayer.None != Menu.Instance.targetOverlayState) {
            Menu.Instance.targetOverlayState = StructureOverlayLayer.None;
        } else if(isGlobalEscape) {
            Menu.Instance.ShowGameMenu();
        }
    }

    /// <summary>
    /// The base is never deletable. Agents, structures, overlays and conveyors always are, and item
    /// sources only when resource deletion is allowed for debugging.
    /// </summary>
    public bool IsSelectionDeletable()
    {
        if(!selectedTarget.isAssigned) {
            return false;
        }
        if(null != selectedTarget.building) {
            return BuildingType.Base != selectedTarget.building.type;
        }
        if(null != selectedTarget.agent || null != selectedTarget.structure || null != selectedTarget.overlayStructure || null != selectedTarget.conveyor) {
            return true;
        }
        return null != selectedTarget.itemSource && DebugCommands.allowResourceDeletion;
    }

    /// <summary>
    /// Buildings and conveyors can rotate, agents cannot, and an overlay can rotate only if its
    /// direction matters.
    /// </summary>
    public bool IsSelectionRotateable()
    {
        if(!selectedTarget.isAssigned) {
            return false;
        }
        if(null != selectedTarget.building) {
            return true;
        }
        if(null != selectedTarget.agent) {
            return false;
        }
        if(null != selectedTarget.conveyor) {
            return true;
        }
        return null != selectedTarget.overlayStructure && !Structure.IsDirectionAgnostic(selectedTarget.overlayStructure.type);
    }

    /// <summary>
    /// Rotates the first rotatable part of the selection, checking the building, then the conveyor,
    /// then the overlay.
    /// </summary>
    public void TryRotateSelected(bool reverse)
    {
        Debug.Log("!try rotate selected");

        if (!selectedTarget.isAssigned) {
            return;
        }
        Debug.Log("!rotateable? " + IsSelectionRotateable() + " sel conv: " + selectedTarget.conveyor);
        if(!IsSelectionRotateable()) {
            return;
        }
        if (null != selectedTarget.building) {
            Instance.selectedTarget.building.Rotate(reverse);
            SoundManager.PlayInterfaceSoundEffect(SoundEffectType.RotateCursor);
        }
        else if(null != selectedTarget.conveyor) {
            Instance.selectedTarget.conveyor.Rotate(reverse);
            SoundManager.PlayInterfaceSoundEffect(SoundEffectType.RotateCursor);
        } else if(null != selectedTarget.overlayStructure) {
            Instance.selectedTarget.overlayStructure.Rotate(reverse);
            SoundManager.PlayInterfaceSoundEffect(SoundEffectType.RotateCursor);
        }
    }

    public bool AllowCameraDrag()
    {
        return true;
    }

    /// <summary>
    /// Leaves build mode after placing, unless the build-multiple preference is on or the
    /// multi-build button is held.
    /// </summary>
    public void TestBuildCursorCancel()
    {
        if(!Preferences.GetBoolValue("PrefInterfaceKeyBuildMultiple") && !userInput.isMultiBuildButtonDown) {
            Menu.Instance.buildActionPanel.OnSelectPressed();
        }
    }

    /// <summary>
    /// Copies the highlighted object into the cursor, checking its parts in order: overlay, path,
    /// structure, building, item source, agent, conveyor. Hovering nothing reverts to Select.
    /// </summary>
    public void CopyCurrentHighlight()
    {
        if( null != highlightedTarget.overlayStructure) {
            TrySetCursor(highlightedTarget.overlayStructure.type);
        } else if (null != highlightedTarget.pathStructure) {
            TrySetCursor(highlightedTarget.pathStructure.type);
        } else if (null != highlightedTarget.structure) {
            TrySetCursor(highlightedTarget.structure.type);
        } else if (null != highlightedTarget.building) {
            TrySetCursor(highlightedTarget.building.type);
        } else if (null != highlightedTarget.itemSource) {
            TrySetCursor(highlightedTarget.itemSource.item);
        } else if (null != highlightedTarget.agent) {
            TrySetCursor(highlightedTarget.agent.type);
        } else if (null != highlightedTarget.conveyor) {
            TrySetCursor(highlightedTarget.conveyor.type);
        } else {
            TrySetCursor(null);
        }
    }
    /// <summary>
    /// Locked items show a message and revert to Select instead of being set.
    /// </summary>
    public void TrySetCursor(object obj) {
        if(null != obj) {
            if(Research.IsUnlocked(obj)) {
                primaryAction.Set(obj);
            } else {
                Menu.ShowTimedMessage("Not Unlocked Yet");
                RevertToSelect();
            }
        } else {

            RevertToSelect();
        }
    }

    public void StoreBuildType()
    {
        toggleBuildType = primaryAction.obj;
    }

    public void ToggleBackToBuildType()
    {
        primaryAction.Set(toggleBuildType);
    }
    public void TryActivateCurrent()
    {
        if (null != highlightedTarget.overlayStructure) {
            highlightedTarget.overlayStructure.Activate();
        }
    }

    public static bool IsCreatingStructure;
    public const bool ClearSelectionAfterCommand=true;

    /// <summary>
    /// Set in CalculateHighlightActions when the secondary action's position is the highlighted
    /// action position.
    /// </summary>
    public bool isBuildOverlappingSelection;

    public bool debugHighlight;

    /// <summary>
    /// Set on a press that selects an agent and cleared on every release, so that release does not
    /// issue a command to the agent it just selected.
    /// </summary>
    BehaviorTarget mouseDownTarget;
}
