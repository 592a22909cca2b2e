/*
 * Boots the game from one scene object. Awake logs the version and system details, then
 * instantiates the manager prefabs in a fixed order whose dependencies are noted at each step. It
 * then picks a Steam or standalone platform prefab depending on whether a steam_appid.txt file
 * sits in the working directory. Start runs after those managers exist, applies the stored
 * preferences, may start music, and then loads a game, generates a map, or shows the welcome menu
 * depending on debug flags. VersionNotes returns the player-facing change log as one string.
 */
using UnityEngine;
using System;
using System.IO;

public class StartupManager : MonoBehaviour
{
    /// <summary>
    /// Numeric form of the version; it is only logged here, and nothing in this class ties it to
    /// VersionString or to the newest header in VersionNotes, so all three are updated by hand.
    /// </summary>
    public static float GameVersionFloat = 0.043f;
    /// <summary>
    /// Display form of the version, with a letter suffix that GameVersionFloat cannot hold.
    /// </summary>
    public static string VersionString = "0.043b";

    public GameObject menuPrefab;
    public GameObject timeManagerPrefab;
    public GameObject prefabManagerPrefab;
    public GameObject iconManagerPrefab;
    public GameObject materialManagerPrefab;
    public GameObject terrainManagerPrefab;
    public GameObject soundManagerPrefab;
    public GameObject tileHighlightManagerPrefab;

    public GameObject platformSteamPrefab;
    public GameObject platformStandalonePrefab;
    public GameObject musicPlayerPrefab;

    // Use this for initialization
    void Awake()
    {
        Debug.Log("Startup Manager Awake v" + VersionString);
        // PlayerPrefs.GetFloat returns 0 when the key has never been written, so a first launch
        // logs 0.
        Debug.Log("Last version launched: " + PlayerPrefs.GetFloat("LastLaunchedVersion"));

        Debug.Log("-- System Info:");
        Debug.Log("operatingSystem: " + SystemInfo.operatingSystem);
        Debug.Log("graphicsDeviceName: " + SystemInfo.graphicsDeviceName);
        Debug.Log("graphicsDeviceVendor: " + SystemInfo.graphicsDeviceVendor);
        Debug.Log("graphicsDeviceVersion: " + SystemInfo.graphicsDeviceVersion);
        Debug.Log("processorCount: " + SystemInfo.processorCount);
        Debug.Log("processorFrequency: " + SystemInfo.processorFrequency);
        Debug.Log("systemMemorySize:" + SystemInfo.systemMemorySize);
        // These values only go to the log, where they help tie reports to hardware; nothing reads
        // them back.
        Debug.Log("-- End System Info:");

        // immediately get the material ready so it can begin loading asset bundle in parallel with prefab manager
        Instantiate(materialManagerPrefab);

        // get the icons started
        Instantiate(iconManagerPrefab);

        // get the prefab lists ready to go
        Instantiate(prefabManagerPrefab);

        // menu gets instantiated first, since it also includes Firstperson camera required by time manager
        Instantiate(menuPrefab);

        // tile highlight initializes the 3d model for the highlighted tile cursor, referenced by Menu
        Instantiate(tileHighlightManagerPrefab);

        // Sound and music manager
        Instantiate(soundManagerPrefab);
        // Unity runs Awake on an active instantiated object during Instantiate, so each manager's
        // Awake has run before the next line, which is why this order matters.
        Instantiate(musicPlayerPrefab);

        // The time manager comes after the menu, because the camera it needs is part of the menu
        // prefab.
        Instantiate(timeManagerPrefab);
        Instantiate(terrainManagerPrefab);

        // see if user intends to launch from Steam
        string folderPath = Path.GetFullPath(".");

        // see if we're actually testing, not shipping
        string testPath = Path.Combine(folderPath, "steam_appid.txt");
        // The file's presence alone selects Steam; its contents are not read.
        if (File.Exists(testPath))
        {
            Instantiate(platformSteamPrefab);
        }
        else
        {
            // With no steam_appid.txt, the standalone platform prefab is used.
            Instantiate(platformStandalonePrefab);
        }

        Debug.Log("Startup Manager Awake Complete");

        // Runs after the log line above, so any debug warnings follow the completion message.
        ShowDebugAlerts();
    }

    void ShowDebugAlerts()
    {
        // Warns in the log when a debug flag is on, so such builds stand out in the log.
        if (DebugCommands.agentCreationEnabled)
        {
            Debug.LogWarning(" ---Agent creation enabled");
        }
    }

    /// <summary>
    /// Start runs after Awake on every object, so the managers instantiated there already exist
    /// when their Instance properties are read below.
    /// </summary>
    void Start()
    {
        Preferences.ApplyAll();
        // some settings are designed to play music, so preload selected track
        if (Preferences.masterVolume > 0 && Preferences.musicVolume > 0)
        {
            // Both volumes must be above zero; with master 1 and music 0, no track is preloaded.
            MusicPlayer.Instance.BeginForGameLaunch();
        }

        // The debug flags are checked in order, so loadImmediately wins over
        // immediatelyGenerateMap, and the welcome menu shows only when neither is set.
        if (DebugCommands.loadImmediately)
        {
            GameManager.Instance.LoadDefault();
        }
        else if (DebugCommands.immediatelyGenerateMap)
        {
            GameManager.Instance.FinalizeMapAndBeginGame();
        }
        else
        {
            Menu.Instance.ShowWelcome();
        }
    }

    /// <summary>
    /// Tell player what changes have been made to the game this version
    /// </summary>
    public static string VersionNotes ()
    {
        // Builds the notes newest first: each version opens with a "---Version" header line, each
        // change is a line starting with "- ", and a blank line ends the block.
        System.Text.StringBuilder builder = new System.Text.StringBuilder();

        // New entries go above this block so the newest version stays at the top of the returned
        // text.
        builder.Append("---Version 0.043\n");
        builder.Append("- Number of Houses is now limited by Base upgrade level\n");
        builder.Append("- Can upgrade base to increase house max and inventory space (4 slots and 100 capacity per level)\n");
        builder.Append("- Base no longer autoresizes infinitely\n");
        builder.Append("- Houses get +1 happiness if they have any supply fill for a goods category.\n");
        builder.Append("- Otherwise, houses get 0 happiness (they never get negative happiness).\n");
        builder.Append("- More menus are dismissable by clicking outside them.\n");
        builder.Append("- Lowered stone brick sell value from 12 to 8.\n");
        builder.Append("- Lowered sell value for Stone from 2 to 1.\n");
        builder.Append("- Lenghtened consumption time for most items.\n");
        builder.Append("- Houses will now attempt to purchase another good as soon as they are done consuming\n");
        builder.Append("- Houses only increase consumption speed by 10% per level, not 20%\n");
        builder.Append("- Wagons can traverse the same uneven terrain that workers can\n");
        builder.Append("- Fixed selection issues when clicking on empty terrain\n");
        // This empty line is what separates one version's block from the next in the displayed
        // text.
        builder.Append("\n");


        // Each older block keeps the same header, bullet and blank-line layout.
        builder.Append("---Version 0.042\n");
        builder.Append("- Fixed overlay grids (pipes, etc) not expanding to fit new terrain chunks\n");
        builder.Append("- Fixed 'add water' tool that was broken in previous update\n");
        builder.Append("- Fixed odd white outline on terrain previews\n");
        builder.Append("- Fixed camera jumping perspective when navigating back to game launch menu\n");
        builder.Append("- Made text input more reliably jump into Admin console when activated\n");
        builder.Append("\n");


        builder.Append("---Version 0.041\n");
        builder.Append("- Added new 'Secondary Action' control (RMB by default) to perform context-sensitive actions like delete path/block, cancel, lower terrain, etc\n");
        builder.Append("- Added new remappable control: 'Camera Look Mode' (default: Shift)\n");
        builder.Append("- Added new remappable control: 'Camera Pan Mode' (default: MMB)\n");
        builder.Append("- Added new remappable control: 'Cancel' (default: Z). ESC is hardcoded as alternate cancel\n");
        builder.Append("- Now that canceling is easier, the default is now to build multiple buildings / agents\n");
        builder.Append("- Fixed some display issues on Context Controls menu\n");
        builder.Append("- Hotbar will deselect highlighted item when cursor changed\n");
        builder.Append("- Building non-hollow block structures will erase underlying foot paths and roads\n");
        builder.Append("\n");


        builder.Append("---Version 0.040\n");
        builder.Append("- Added ability to purchase new chunks of terrain\n");
        builder.Append("- Added many new icons\n");
        builder.Append("- Added official theme background music and a few placeholder background music tracks\n");
        builder.Append("- Loading a game will set it as 'most recent game' that will be targeted with Resume action, even if not saved\n");
        builder.Append("- Fixed alert icons appearing onscreen if their source is located behind the camera\n");
        builder.Append("- Access to map generation tools via 'edit map' on Create Game screen\n");
        builder.Append("- Fixed big memory leak with recipes\n");
        builder.Append("- Admin Mode is now saved with the game file\n");
        builder.Append("- Agent Trigger now has Offset property\n");
        builder.Append("- Reworked many menu interfaces\n");
        builder.Append("- Reworked New Game screen, has new options, and can go back to Main Menu\n");
        builder.Append("- On New Games screen, changes to settings are applied immediately to map, no need to regenerate\n");
        builder.Append("- Sped up map generation\n");
        builder.Append("\n");


        builder.Append("---Version 0.039\n");
        builder.Append("- Fixed Move tool being unable to pick up Rail Carts\n");
        builder.Append("- Fixed bug where picked up minecarts couldn't be rotated\n");
        builder.Append("- Added recipes to Help menu\n");
        builder.Append("- Added better error logging when save error occurs\n");
        builder.Append("- Fixed 'copy selection' not working on rail carts\n");
        builder.Append("\n");


        builder.Append("---Version 0.038\n");
        builder.Append("- Big changes to controls!! Biggest one is left-click is now select worker AND issue command.\n");
        builder.Append("- Added some sound effects\n");
        builder.Append("- Added Hotbar: Default H to toggle. Press 1-8 to activate hotbar item. Shift+(1-8) to store into hotbar.\n");
        builder.Append("- Press F1-F4 to change between custom Hotbar presets\n");
        builder.Append("- Added 'Copy' tool - press C to switch the current cursor build object to whatever cursor is currently over\n");
        builder.Append("- Fixed cursor timing issue that was sometimes resulting in skipping blocks during drag-create or drag-destroy actions\n");
        builder.Append("- Added input control remapping (Options / Controls)\n");
        builder.Append("- X to activate 'Remove Block' mode can now be toggled to easily remove blocks misplaced when building\n");
        builder.Append("- RMB can no longer be used to remove blocks, instead is a universal camera control tool\n");
        builder.Append("- Removed Z and C commands to change camera vertical angle\n");
        builder.Append("- Moving agents, and collecting resources from chutes/belts, is now done with the Move tool (default:M)\n");
        builder.Append("- Fixed Houses collecting nearby water\n");
        builder.Append("- Fixed Mana Transmitter often getting 'Output Blocked' and not recovering\n");
        builder.Append("- Can now 'Activate' (e.g. Toggle) a logic block by control-clicking on it, becaure RMB was repurposed\n");
        builder.Append("- Added new 'Activate Block' remappable hotkey to activate a selected block (default: Enter)\n");
        builder.Append("- Reduced Recharger cost from 5 gold to 2 gold\n");
        builder.Append("- Increased default autosave time to 5 minutes\n");
        builder.Append("- Lowered Gold cost of Farm tile from 10 to 5\n");
        builder.Append("- Raise/Lower block and Flatten Up/Down are now dedicated tools, replacing right-click function\n");
        builder.Append("- Delete Block / Remove Block Layer now dedicated tools, replacing right-click function\n");
        builder.Append("- Added audio settings panel (even though some sliders currently have no effect)\n");
        builder.Append("- Fixed some incorrect settings display when re-opening video or interface preferences\n");
        builder.Append("- Improved display of many menus\n");
        builder.Append("- Chute now requires Lumber Mill instead of Workshop\n");
        builder.Append("- Widened Tutorial panel\n");
        builder.Append("- Most scaffold blocks unlocked by Lumber Mill\n");
        builder.Append("- Fixed unlock notifications still playing after exiting to main menu\n");
        builder.Append("- Hitting the Rotate or Rotate Back key while in auto-path mode will switch to specified-path mode\n");
        // A single bullet may list several values on one line; only "\n" breaks lines in the
        // output.
        builder.Append("- Changed item sell values: Bread 20>10, Stone Brick 8>12, Outfit 25>35, Remedy 8>6, Health Potion 12>14, Elixir 30>35, Enchanted Book 50>45, Ward 25>30, Omnistone 50>100\n");
        builder.Append("\n");


        builder.Append("---Version 0.037\n");
        builder.Append("- Rebalanced Markets and Houses. Instead of purchasing an item ASAP, Houses will only buy an item if their satisfaction bar drops low enough\n");
        builder.Append("- Markets will sell more aggressively if they have a surplus of a particular item type, which rewards faster goods supply\n");
        builder.Append("- Market can also be upgraded to allow more aggressive selling to nearby Houses\n");
        builder.Append("- Pasture and Mine upgrades now cost increasing amount of resources\n");
        builder.Append("- Goods deliveries directly to houses will still be purchased ASAP (as soon as house is done consuming other item)\n");
        builder.Append("- Higher quality goods will take longer to consume at Houses\n");
        builder.Append("- While a Good is being consumed by a house, its Satisfaction meter for that good will staty at 100%\n");
        builder.Append("- Market display now includes bars representing supply of each goods type, followed by a grid of each owned item type\n");
        builder.Append("- Markets now have reserved capacity for each potential item type, so excess supply of a lower-tier good will not block deposits of higher-tier goods\n");
        builder.Append("- When placing a chute, rail, or conveyor belt, the tiles outside a building will be highlighted with directional arrows to indicate input or output effects\n");
        builder.Append("- Fixed some load issues that might result in Houses refusing to buy even with a full market nearby\n");
        builder.Append("- Increased Gold value for bread from 15 to 20\n");
        builder.Append("- Decreased Iron Plate value for bread from 20 to 12\n");
        builder.Append("- Costs above 1000 are represented with K\n");
        builder.Append("- Lowered Gold cost of most buildings\n");
        builder.Append("- Fixed bug with final house upgrade\n");
        builder.Append("- Fixed Forester not displaying production speed bonus of extra allocated workers\n");
        builder.Append("\n");


        builder.Append("---Version 0.036\n");
        builder.Append("- Capped max unhappiness penalty at -50%\n");
        builder.Append("- Overall town happiness indicator smiley face now based on ratio of provided happiness / max happiness\n");
        builder.Append("- Kitchen now requires Metallurgy research, instead of a Forge\n");
        builder.Append("- Updated tutorial to reflect new House / Market system\n");
        builder.Append("- House Goods tooltips now reflect their sell price\n");
        builder.Append("- Can now pause and unpause in any modal menu that doesn't force a pause state\n");
        builder.Append("- Build menu will update affordability color if inventory changes while menu is open\n");
        builder.Append("- Stone can now be delivered to Level 2+ houses to satisfy Shelter need (earns 2 gold)\n");
        builder.Append("- Herbs can now be delivered to Level 2+ houses to satisfy Medicine need (earns 2 gold)\n");
        builder.Append("- Increased sell value of cloth, outfit, iron plate\n");
        builder.Append("- A specific error message is shown when trying to build without enough Population capacity\n");
        builder.Append("- Can now switch recipes instantly without waiting for current recipe to complete, avoids issue of getting permanently output blocked\n");
        builder.Append("- Fixed a migration issue from pre-.035 preventing proper Recipe loading on buildings that were previously Output Blocked\n");
        builder.Append("- Removed limitation that Schools would not produce without the rquired gold. Players can instead remove workers from school\n");
        builder.Append("- Fixed Steam Pipe layout tool not creating connections to underlying building at the start point of dragged line\n");
        builder.Append("- Reduced Fertilizer cost of Tree planter from 5 to 2\n");
        builder.Append("- Reduced duration of well's water production from 5 seconds to 2\n");
        builder.Append("- Fixed mana transmitter and receiver nodes casting shadows\n");
        builder.Append("\n");


        builder.Append("---Version 0.035\n");
        builder.Append("- Houses now consume goods at a fixed maximum rate, allowing for more predictable Happiness & Gold income\n");
        builder.Append("- Happiness is now calculated based on every house good satisfaction level, and each point of happiness adds a +1% production speed or penalty\n");
        builder.Append("- Production from Farms, Foresters, Mines, and Schools now cost gold\n");
        builder.Append("- Added Void building that erases any item sent to it\n");
        builder.Append("- Mana Rechargers gold cost increased from 1 to 5\n");
        builder.Append("- Got rid of 'output blocked' indicator\n");
        builder.Append("- Schools can now be assigned extra workers, or no workers to shut them off\n");
        builder.Append("- Added new 'Basic Logic' research, which unlocks Steam Power and Cloth Belts\n");
        builder.Append("- Added new 'Intermediate Logic' research, which unlocks Pusher, Grabber, and Sorter\n");
        builder.Append("- Logic no longer depends on Mana research being complete\n");
        builder.Append("- Baseline Mine output timing increased from 2 seconds to 4 seconds\n");
        builder.Append("- Screenshot button is now F11, and hides menu during screenshot, and opens screenshot folder automatically\n");
        builder.Append("- Right-click + drag can now control camera\n");
        builder.Append("- Shift-R will rotate counterclockwise\n");
        builder.Append("- Can now place natural resources in Admin mode\n");
        builder.Append("- Fixed minecarts only picking up partial loads from Base\n");
        builder.Append("- Fixed Steam Power plants sometimes not consuming resources\n");
        builder.Append("- Fixed highlight size around 1x1 buildings\n");
        builder.Append("- Research panel no longer auto-pauses game\n");
        builder.Append("- Can now build on scaffolds even if underlying block has uneven terrain\n");
        builder.Append("- Cursor automatically resets after placing Building or Unit, but can hold Left Shift to build multiple, or turn on new interface preference 'Default Build Multiple'\n");
        builder.Append("\n");

        // The oldest block ends with a blank line just like the others, so the returned text ends
        // in a blank line.
        builder.Append("---Version 0.034\n");
        builder.Append("- Added 'Remove Block' (Bulldozer) tool - hit X, or Shovel icon in bottom toolbar to activate\n");
        builder.Append("- Remove Block tool right-click behavior is to sample the highlighted structure, and then only destroy that structure while you drag\n");
        builder.Append("- Renamed 'Terrain' build category to 'Tools' and added 'Remove Block' tool\n");
        builder.Append("- Fixed incorrect Context Tooltip when Remove Resource tool was active\n");
        builder.Append("- Added 'Empty' map preset\n");
        builder.Append("- Minecart is now unlocked with Railroad research, Harvester is unlocked with Machinery research\n");
        builder.Append("- Fixed bug where you could no longer replace Conveyor Belts with similar belts facing a different direction\n");
        builder.Append("- Updated game icon\n");
        builder.Append("- Can now delete trees planted on top of Scaffolding\n");
        builder.Append("- Camera resets when backing out of file into main menu\n");
        builder.Append("- ESC key will close Item Filter Selection panel\n");
        builder.Append("- Made many UI elements larger\n");
        builder.Append("- Timer block now has configurable timer duration, and outputs the received value (instead of 0) when timer expires\n");
        builder.Append("- Renamed 'Gate Function Block' to 'Signal Gate', renamed 'Logic Gate' block to 'Bool Function'\n");
        builder.Append("- Signal Gate now updates color & icon to reflect gate openness state\n");
        builder.Append("- Pushers have border color that changes to reflect active state\n");
        builder.Append("- Fixed Tooltip window so it doesn't stay up when selecting item from Build menu\n");
        builder.Append("- Fixed bugs that may occur related to common inventory when player is missing a base\n");
        builder.Append("- Fixed bug where Remove Resource tool would frequently ignore objects\n");
        builder.Append("- Fixed ability to put a conveyor belt perpendicular to a block's slope\n");
        builder.Append("- Removed RMB to cancel structure\n");
        builder.Append("\n");

        // The result is rebuilt from literal text on each call; nothing is cached or read from
        // files.
        return builder.ToString();
    }


}
