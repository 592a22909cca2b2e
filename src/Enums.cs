/// <summary>
/// Declares plain enumerations with no methods, attributes or flags, so each is only a set of named
/// integer constants. Every enum except ItemType numbers its members implicitly from zero in
/// declaration order. That makes the first member the value of any field left at default, and in
/// most of these enums that first member is None. ItemType alone sets explicit starting values:
/// named items count up from 1, then separate bands begin at 1000, 10000, 20000, 30000 and 40000,
/// with Invalid at int.MaxValue. Inserting a member in the middle of an implicitly numbered enum
/// shifts the value of every member after it.
/// </summary>
public enum AccessType
{
    InOut,
    In,
    Out
}

/// <summary>
/// Origin is the zero member, so a default AgentState reads as Origin; ReadyForDestruction is the
/// highest value at 3.
/// </summary>
public enum AgentState
{
    Origin,
    Carry,
    Spent,
    ReadyForDestruction
}

public enum AgentTriggerType
{
    None,
    OnAgentEntered,
    OnAgentLeft
}

public enum AnchorPattern
{
    None,
    All,
    BaseOnly,
    BaseAndTop,
    BaseAndFront,
    BaseAndBack,
    FrontAndBack,
    LeftAndRight,
    Lateral,
    Ramp
}

public enum AutoPathType
{
    None,
    Straight,
    Corner,
    Ramp,
    SteepRamp
}

public enum BehaviorCategory
{
    None,
    Default,
    Command,
    Interrupt,
    SubBehavior,
    BaseBehavior
}

public enum BehaviorReqType
{
    None,
    PlantableTile
}

public enum BehaviorType
{
    None,
    MoveToPosition,
    MoveToWaterSource,
    DeliverAll,
    PickUpItem,
    DropOffItem,
    HarvestItem,
    SupplyItem,
    EnterBuilding,
    RestoreStamina,
    SeekItem,
    PlantItem,
    DiscardItem,
    FarmItem
}

public enum BiomeType
{
    None,
    Custom,
    PlainsRivers,
    MountainLakes,
    Plateaus,
    VolcanicIslands,
    Archipelago,
    SuperFlat,
    Empty
}

/// <summary>
/// The four cardinal directions come first (N=0, S=1, E=2, W=3), then the diagonals NE=4 to NW=7,
/// then Up=8, Down=9 and Center=10. Values therefore don't follow a clockwise order, and a default
/// BlockDir is N rather than Center.
/// </summary>
public enum BlockDir
{
    N,
    S,
    E,
    W,
    NE,
    SE,
    SW,
    NW,
    Up,
    Down,
    Center
}

public enum BuildCategoryType
{
    None,
    Path,
    Block,
    Decor,
    Building,
    Power,
    Logic,
    Resources,
    Mana,
    Tools,
    Worker
}

/// <summary>
/// Implicit values run from None=0 to Void=44; House2 to House5 are consecutive at 27 to 30.
/// </summary>
public enum BuildingType
{
    None,
    Lodge,
    Farm,
    LumberMill,
    RailDepot,
    Base,
    ZipLine,
    Barn,
    Crate,
    Well,
    GrainMill,
    Bakery,
    Garage,
    Construction,
    Extractor,
    Infuser,
    Diffuser,
    PowerGear,
    Forge,
    Market,
    Stockpile,
    TradingPost,
    Pasture,
    Forester,
    School,
    StoneMason,
    MagicSchool,
    House2,
    House3,
    House4,
    House5,
    Workshop,
    ManaGrower,
    MachineShop,
    EnchantedForge,
    SteamPowerPlant,
    Packager,
    Crusher,
    Recharger,
    Silo,
    Teleporter,
    Mine,
    Enchanter,
    Incinerator,
    Void
}

public enum ColorType
{
    None,
    Red,
    Orange,
    Yellow,
    Green,
    Blue,
    Purple,
    Black
}

public enum ConfigProperty
{
    None,
    AccessType,
    MathFunction,
    CompareValue,
    LogicType,
    AgentTriggerType
}

/// <summary>
/// Valid is the zero member, so an unset CraftResult reads as Valid rather than as a failure; the
/// failure reasons take values 1 to 5.
/// </summary>
public enum CraftResult
{
    Valid,
    AlreadyProduing,
    NotEnoughHouses,
    NotEnoughGold,
    MissingPlayerItems,
    MissingBuildingItems
}

public enum CreateGameProperty
{
    None,
    Scenario,
    Biome,
    MapSize,
    AutoBase,
    FlattenOrigin,
    CreativeMode
}

public enum CursorTool
{
    None,
    Select,
    BlockUp,
    BlockDown,
    FlattenUp,
    FlattenDown,
    Water,
    RemoveResource,
    RemoveBlock,
    RemoveBlockFilter,
    Move,
    Cancel,
    CameraLook
}

public enum CustomCursorMode
{
    None,
    Select,
    Tool,
    Build,
    BlockStructure,
    Pipe
}

public enum EntityAlertType
{
    None,
    UpgradeReady,
    AgentIsIdle,
    AgentHasNoCommand,
    AgentOutputBlocked,
    NoTargetFound,
    ReadyToProduceAgent
}

/// <summary>
/// Save is zero, so a default FilePanelMode is Save.
/// </summary>
public enum FilePanelMode
{
    Save,
    Load
}

public enum GameState
{
    None,
    LaunchMenus,
    MapEditor,
    InGame
}

public enum GroundFillState
{
    None,
    Full,
    PartialRamp,
    PartialUneven,
    SteepRamp,
    SteepUneven,
    CliffBase,
    CliffSide,
    Water,
    Clear
}

public enum GroundType
{
    None,
    Dirt,
    Grass,
    Stone,
    Sand
}

public enum GuideCategory
{
    None,
    Items,
    Buildings,
    Structures,
    Units,
    Recipes,
    ProTips
}

/// <summary>
/// VeryNegative=1 up to VeryPositive=5 with Neutral=3 in the middle; None=0 sits below
/// VeryNegative, so a numeric comparison ranks None beneath every other state.
/// </summary>
public enum HappinessState
{
    None,
    VeryNegative,
    Negative,
    Neutral,
    Positive,
    VeryPositive
}

public enum HighlightType
{
    Default,
    Glowing,
    Hydrated,
    Solid,
    Input,
    Output
}

public enum InputContext
{
    Default,
    PlacingObject
}

public enum InvalidBehaviorReason
{
    None,
    IncompatibleItemType,
    Unassigned,
    InvalidTargetNode,
    NoSleepTarget,
    MissingTarget,
    ItemTransferFailed,
    ShouldNotBeCurrent,
    WaitForInventoryChange,
    ProductionBlocked,
    PermanentInventoryError,
    InventoryFullAndWontChange,
    PermanentFailure,
    RanOutOfHarvestTarget
}

public enum InvalidReason
{
    None,
    AgentCanNotHarvest,
    AgentCanNotPlant,
    Occupied,
    CanNotAfford,
    NotEnoughPopulation,
    NotEnoughHouseCapacity,
    NeedsSupportBlock,
    InvalidPath,
    CanNotNavigate,
    CanNotTargetResource,
    NeedsRail,
    NotRollableItem,
    AccessPointBlocked,
    UnevenTerrain,
    SteepTerrain,
    RequiresTriggerTarget,
    InvalidTriggerTarget,
    InvalidBuildingAttach,
    BuildingBlocked,
    TargetBlockedByWater
}

/// <summary>
/// None=0 is kept apart from Success=1, so a default value doesn't read as a completed transfer;
/// Partial is 2 and the remaining results take 3 to 6.
/// </summary>
public enum ItemTransferResult
{
    None,
    Success,
    Partial,
    InsufficientSourceItem,
    NotEnoughSpace,
    NoItemSpecified,
    IncompatibleType
}

public enum ItemType
{
    /// <summary>
    /// Named items count up from here, Grain=1 through GemPink=66, leaving values 67 to 999 (933 of
    /// them) before Worker.
    /// </summary>
    None = 0,
    Grain,
    Wood,
    Stone,
    Water,
    Plank,
    Mana,
    Flour,
    Bread,
    Gold,
    IronOre,
    IronWheel,
    IronPlate,
    GrainSeeds,
    GrainSeedsFertilized,
    GrainSeedsEnchanted,
    Fertilizer,
    Wool,
    Cloth,
    Outfit,
    TreeSeeds,
    ManaSeeds,
    EnchantedIronPlate,
    PurifiedMana,
    Book,
    EnchantedBook,
    WoodWheel,
    StoneSlab,
    AnimalFeed,
    Leather,
    Paper,
    Gear,
    Coal,
    Herb,
    Poultice,
    Remedy,
    HealthPotion,
    Elixer,
    Ward,
    ConveyorBelt,
    ConveyorBeltCloth,
    ConveyorBeltMagic,
    RailTile,
    SteamPipe,
    ManaPipe,
    FireShard,
    WaterShard,
    EarthShard,
    AirShard,
    PurifiedFire,
    PurifiedWater,
    PurifiedEarth,
    PurifiedAir,
    DepletedMana,
    DepletedFire,
    DepletedWater,
    DepletedEarth,
    DepletedAir,
    Omnistone,
    GemRed,
    GemOrange,
    GemYellow,
    GemGreen,
    GemAqua,
    GemBlue,
    GemPurple,
    GemPink,

    /// <summary>
    /// An explicit start pins this band regardless of additions above it: Worker=1000, Wagon=1001,
    /// up to Harvester=1005.
    /// </summary>
    Worker = 1000,
    Wagon,
    RailCart,
    PhysicalItemMover,
    ManaPipeItem,
    Harvester,

    /// <summary>
    /// Filter members run from 10000 to FilterSchoolKnowledge=10026; for example, 10003 is
    /// FilterFarmSeeds.
    /// </summary>
    FilterAnything = 10000,
    FilterWorkerFood,
    FilterPlantable,
    FilterFarmSeeds,
    FilterTreeSeeds,
    FilterManaSeeds,
    FilterRollable,
    FilterSellable,
    FilterFuel,
    FilterPackable,
    FilterPackage,
    FilterCrushable,
    FilterCrushResult,
    FilterPurifiedElement,
    FilterDepletedElement,
    FilterChargedElement,
    FilterManaForgeInput,
    FilterHouseFood,
    FilterHouseShelter,
    FilterHouseClothing,
    FilterHouseMedicine,
    FilterHouseLuxury,
    FilterMineOutput,
    FilterHarvestableWorker,
    FilterHarvestableDrill,
    FilterNaturalResource,
    FilterSchoolKnowledge,

    /// <summary>
    /// BaseUpgrade=20000 through MarketUpgrade=20004.
    /// </summary>
    BaseUpgrade = 20000,
    HouseUpgrade,
    PastureUpgrade,
    MineUpgrade,
    MarketUpgrade,

    /// <summary>
    /// UtilityPopulationSize=30000 through UtilityProductionTime=30007.
    /// </summary>
    UtilityPopulationSize = 30000,
    UtilityTeleport,
    UtilityHouseGoods,
    UtilityManaPipeItem,
    UtilitySellToHouses,
    UtilityBuyHouseGoods,
    UtilityDisappearedItem,
    UtilityProductionTime,

    /// <summary>
    /// KnowledgeCommon=40000 through KnowledgeSpellGrowTree=40032.
    /// </summary>
    KnowledgeCommon = 40000,
    KnowledgeFarming,
    KnowledgePasture,
    KnowledgeForestry,
    KnowledgeStonework,
    KnowledgeMetalwork,
    KnowledgeWoodwork,
    KnowledgeMarket,
    KnowledgeMana,
    KnowledgeElementalism,
    KnowledgeFirePurification,
    KnowledgeWaterPurification,
    KnowledgeEarthPurification,
    KnowledgeAirPurification,
    KnowledgeFireMastery,
    KnowledgeWaterMastery,
    KnowledgeEarthMastery,
    KnowledgeAirMastery,
    KnowledgeElementalismAdvanced,
    KnowledgeGrainProcessing,
    KnowledgeBakery,
    KnowledgeMedicine,
    KnowledgeLogicBasic,
    KnowledgeLogicIntermediate,
    KnowledgeLogic,
    KnowledgeWaterPower,
    KnowledgeSteamPower,
    KnowledgeMagicTransmission,
    KnowledgeRailway,
    KnowledgeMachinery,
    KnowledgeTerrain,
    KnowledgeSpellDestroy,
    KnowledgeSpellGrowTree,

    /// <summary>
    /// int.MaxValue lies above every band, so members appended after KnowledgeSpellGrowTree reach
    /// Invalid's value only if the knowledge band grows to the top of the int range.
    /// </summary>
    Invalid = int.MaxValue
}

public enum Job
{
    None,
    Farmer,
    Lumberjack,
    Miner
}

/// <summary>
/// OK is the zero member, so a default LoadResult reads as OK.
/// </summary>
public enum LoadResult
{
    OK,
    NoSaveFileFound,
    Error
}

public enum LogicGateType
{
    None,
    And,
    Or,
    Not,
    Nand,
    Nor,
    Xor,
    Xnor
}

/// <summary>
/// ExtremeSmall=1 through ExtremeLarge=5 in declaration order, with None=0 as the default.
/// </summary>
public enum MapSizeType
{
    None,
    ExtremeSmall,
    Small,
    Medium,
    Large,
    ExtremeLarge
}

/// <summary>
/// Arithmetic operators take 1 to 4 and comparisons take Equals=5 to LesserEqualThan=10. Modulo
/// follows at 11, so a numeric range test such as value &gt;= Equals also matches Modulo.
/// </summary>
public enum MathOperator
{
    None,
    Add,
    Subtract,
    Multiply,
    Divide,
    Equals,
    NotEquals,
    GreaterThan,
    GreaterEqualThan,
    LesserThan,
    LesserEqualThan,
    Modulo
}

public enum MenuClassification
{
    None,
    OverlayPanel,
    ModalDismissable,
    ModalPermanent
}

public enum MenuFunction
{
    None,
    Welcome,
    NewGame,
    ReturnToGame,
    ResumeLastGame,
    Save,
    Load,
    Options,
    QuitToMain,
    Exit,
    GameMenu,
    Help,
    Audio,
    Video,
    Interface,
    Controls,
    Root,
    SavePrompt,
    QuitWithoutSaving,
    ExitWithoutSaving,
    ShowOutputLogLocation
}

/// <summary>
/// Idle is zero, so a default MoveState is Idle; the three Pending states are last, at 8 to 10.
/// </summary>
public enum MoveState
{
    Idle,
    Moving,
    ReachedTarget,
    WaitingForOccupiedNodeToClear,
    TargetBlocked,
    AvoidingObstruction,
    Invalid,
    RecalculatingBehavior,
    PendingAssess,
    PendingFinalize,
    PendingPath
}

public enum MusicPlayerState
{
    None,
    Initialized,
    Playing,
    CountingDown,
    Paused
}

public enum NavModifier
{
    None,
    Unwalkable,
    Difficult,
    GateBlocked,
    WaterBlocked,
    OverheadBlocked
}

public enum NavPathType
{
    None,
    TerrainGrass,
    FootPath,
    Road,
    Rail,
    Chute,
    WaterDuct,
    ConveyorBelt,
    ManaPipe,
    WaterPower,
    SteamPower,
    Unwalkable
}

/// <summary>
/// Origin is zero, so a default NodeType is Origin.
/// </summary>
public enum NodeType
{
    Origin,
    Color,
    SignalProduce,
    SignalConsume
}

public enum OffsetType
{
    None,
    BlockHalf,
    BlockMax,
    TerrainAverage
}

public enum PathErrorType
{
    None,
    NullStartNode,
    ZeroPathLength,
    SafetyCountExceeded
}

public enum PathfindState
{
    None,
    Valid,
    Error
}

public enum PipeDragDirection
{
    None,
    Origin,
    X,
    Z
}

/// <summary>
/// Standalone is zero, so a default PlatformType is Standalone.
/// </summary>
public enum PlatformType
{
    Standalone,
    Steam
}

/// <summary>
/// Select is zero, so a default PlayerActionMode is Select; Remove is the highest at 4.
/// </summary>
public enum PlayerActionMode
{
    Select,
    Build,
    Research,
    Menu,
    Remove
}

public enum PreviewType
{
    None,
    Block,
    BuildPath,
    Building,
    Structure,
    Pipe,
    CreateItem,
    Terrain,
    HighlightActionBlock,
    RevealTerrain,
    SelectTriggerTarget,
    PreviewTriggerTarget,
    SelectSensorOffset,
    Move,
    ItemDropoff,
    ItemPickup,
    Harvest,
    CreateStockpile,
    Supply,
    Drink,
    GoToBuilding,
    Plant,
    ChuteDropoff,
    MoveCamera
}

public enum ProductionBlockReason
{
    None,
    NoRecipe,
    NoInventorySpaceForOutput,
    NoValidOutputNode
}

/// <summary>
/// Producing is 1, and the three non-producing states follow at 2 to 4.
/// </summary>
public enum ProductionState
{
    None,
    Producing,
    InputStarved,
    OutputFull,
    OuputTempBlocked
}

/// <summary>
/// DefaultItem is zero, so an unset RecipeCategory reads as DefaultItem; Utility is the highest at
/// 5.
/// </summary>
public enum RecipeCategory
{
    DefaultItem,
    Research,
    Upgrade,
    Agent,
    Gold,
    Utility
}
