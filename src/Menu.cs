/*
 * Runs the scene-wide UI hub, which Awake stores in a static instance that panels and the static
 * helpers reach. Panels open and close through ShowMenu and HideMenu, which track the one
 * non-overlay panel in activeModalMenu and set a flag. Update turns that flag into a single
 * AssessMenuPauseState call per frame, and it also eases three 0..1 overlay values toward the
 * chosen overlay layer. The other methods build grid items from prefabs, turn world positions into
 * canvas coordinates, keep the entity, inventory-target and terrain-purchase panels in step with
 * the cursor, and switch the HUD between the launch menus and play.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class Menu : MonoBehaviour {

   /// <summary>
   /// Set in Awake. The static message helpers and GetAlert read it, so they fail if they are
   /// called before Awake has run.
   /// </summary>
   static Menu instance;
   static public Menu Instance { get { return instance; } }

   public Canvas canvas;
   public AudioSource audioSource;

	 // Top level UI elements to access.
   public SelectionPanel selectionPanel;
   public ActionButtonPanel actionButtonPanel;
   public BuildActionPanel buildActionPanel;
   public BuildMenu buildMenu;
   public InventoryPanel inventoryPanel;
   public BaseLevelPanel baseLevelPanel;
   public ResearchPanel researchPanel;
   public CursorDisplay cursorDisplay;
   public NotificationPanel notificationPanel;
   public FilterConfigPanel filterConfigPanel;
   public NumberInputPanel numberInputPanel;
   public PowerNetworkInspectorPanel powerNetworkInspectorPanel;
   public GameObject inspectorPanelParent;
   public GameObject agentAlertParent;
   public GameObject lineRendererParent;

   // Message panel.
   public PlayerMessagePanel playerMessagePanel;

   // Independent modal menus.
   public GuideMenu guideMenu;
   public FileMenu fileMenu;
   public PausePanel pausePanel;
   public ItemFilterPanel itemFilterPanel;
   public DebugPanel debugPanel;
   public BasicMenu basicMenu;
   public HomePanel homePanel;
   public ModalMessagePanel modalMessagePanel;
   public ControlsMenu controlsMenu;
   public TutorialPanel tutorialPanel;
   public VictoryPanel victoryPanel;
   public TerrainGenMenu terrainGenMenu;
   public ItemPickerPanel itemPickerPanel;
   public CreateGameMenu createGameMenu;
   public VideoPreferencesMenu videoPreferencesMenu;
   public ContextTipMenu contextTipMenu;
   public ItemTooltipPanel itemTooltipPanel;
   public HotbarPanel hotbarPanel;
   public AudioControlsPanel audioControlsPanel;
   public Text disclaimerLabel;

   // General index for modal menus.
   public MenuPanel activeModalMenu;

   /// <summary>
   /// Written every frame in Update from the event system's pointer-over-UI test.
   /// </summary>
   public static bool isCursorOverMenu;
   public bool isAltMenuVisible;

   // Prefabs
   public GameObject playerInventoryHeaderItemPrefab;
   public GameObject playerInventoryItemPrefab;

   public GameObject inhabitantGridItemPrefab;

   public GameObject craftButtonPrefab;

   public GameObject railControlsButtonPrefab;
   public GameObject switchControlsButtonPrefab;
   public GameObject triggerControlsButtonPrefab;

   public GameObject costIconPrefab;

   public GameObject craftArrowPrefab;
   public GameObject cursorIconPrefab;

   public GameObject entitySelectionPanelPrefab;

   public GameObject buttonAlertPrefab;
   public GameObject statusBarItemPrefab;
   public GameObject entityAlertPrefab;
   public GameObject temporaryAlertPrefab;

   public GameObject targetInventoryPanelPrefab;
   public GameObject terrainPurchasePanelPrefab;
   public GameObject targetItemIconPrefab;
   public GameObject targetPanelRowPrefab;
   public GameObject happinessAlertPrefab;

   public EntityHighlightPanel entityHighlightPanel;
   public EntityHighlightPanel entitySelectionPanel;
   public EntityHighlightPanel entityTargetingPanel;
   public TargetInventoryPanel buildingInventoryTargetPanel;
   public TerrainPurchasePanel terrainPurchasePanel;
   public List<EntityHighlightPanel> debugPanels;

   LineRenderer agentTargetLine;

   CustomCursor cursor { get { return CustomCursor.Instance; } }

   /// <summary>
   /// Set by ShowMenu and HideMenu. Update consumes it, so the pause state is recomputed only once
   /// per frame, however many panels changed.
   /// </summary>
   bool didMenuStateChange;

   public Image selectionCursor;

   public InventoryGridItem draggedInventoryItem;
   public GameObject currentDropTarget;
   public InputField debugInput;
   /// <summary>
   /// Static flag that OnEnteredDebugCommand clears before it runs the typed command.
   /// </summary>
   public static bool IsInTextInputField;

   public StructureOverlayLayer targetOverlayState;
   /// <summary>
   /// These three values stay in 0..1 because UpdateAnimation clamps them. logicPlaneAnimation
   /// follows the Mana layer, steamPlaneAnimation follows the Steam layer, and overlayTransition
   /// follows any layer other than None.
   /// </summary>
   public  float overlayTransition = 0;
   public  float logicPlaneAnimation = 0;
   public  float steamPlaneAnimation = 0;
   public  Transform entityAlertRoot;

   void Awake () {
      // The instance must be set first, because the Hide calls in ResetToDefaultDisplayState pass
      // through MenuPanel.Hide into Menu.Instance.HideMenu.
      instance = this;
      debugInput.gameObject.SetActive(false);
      debugPanels = new List<EntityHighlightPanel>();
      playerMessagePanel.ShowMessage(null);
      selectionCursor.enabled = false;
      // The three highlight panels are created before anything reads them in CalcEntityPanels, and
      // each one starts inactive.
      entityHighlightPanel = AddHighlightPanel("Highlighted Entity");
      entitySelectionPanel = AddHighlightPanel("Selected Entity");
      entityTargetingPanel = AddHighlightPanel("Targeted Entity");
      // Hides the in-game panels so the UI starts from a known state. ShowWelcome reuses the same
      // reset.
      ResetToDefaultDisplayState();
      if (DebugCommands.startWithDebug) {
         debugPanel.Show();
      }
      else {
         debugPanel.Hide();
      }
      disclaimerLabel.text = "Factory Town (EXTREMELY ALPHA VERSION " + StartupManager.VersionString + ") www.cyrinex.example";
   }

   void ResetToDefaultDisplayState() {
      hotbarPanel.Hide();
      researchPanel.Hide();
      buildMenu.Hide();
      guideMenu.Hide();
      notificationPanel.Reset();
      fileMenu.Hide();
      itemFilterPanel.Hide();
      pausePanel.Hide();
      filterConfigPanel.Hide();
      powerNetworkInspectorPanel.Hide();
      buildActionPanel.actionStatusBar.gameObject.SetActive(false);
      modalMessagePanel.Hide();
   }

   public MenuClassification ModalMenuState() {
      if (null == activeModalMenu) {
         return MenuClassification.None;
      }
      return activeModalMenu.IsModal();
   }

   public void HideActiveModalPanel() {
      // This goes through MenuPanel.Hide to HideMenu, which is what nulls activeModalMenu again.
      if (ModalMenuState() != 0) {
         // Every way of leaving the save prompt, or the save it asked for, without answering
         // passes here: what it was for is dropped.
         basicMenu.queuedMenuFunction = MenuFunction.None;
         activeModalMenu.Hide();
      }
   }

   /// <summary>
   /// Creates an inactive panel from the shared prefab under the Menu object. It is put first among
   /// the siblings, so the other Menu children draw on top of it.
   /// </summary>
   EntityHighlightPanel AddHighlightPanel(string name) {
      EntityHighlightPanel p = Instantiate(entitySelectionPanelPrefab).GetComponent<EntityHighlightPanel>();
      p.gameObject.name = name;
      p.transform.SetParent(this.transform);
      p.transform.SetAsFirstSibling();
      p.gameObject.SetActive(false);
      return p;
   }

   /// <summary>
   /// Moves the value 3 units per second of menu time toward 1 or 0, so a full transition takes a
   /// third of a second. For example, 0.5 with deltaMenuTime 0.1 and dir true gives 0.8.
   /// </summary>
   void UpdateAnimation(ref float value, bool dir) {
      float dr = dir ? 3 : -3;
       value = Mathf.Clamp01(value + TimeManager.deltaMenuTime  * dr );
   }

   void Update() {
      Menu.isCursorOverMenu = EventSystem.current.IsPointerOverGameObject();
      float ll = logicPlaneAnimation;
      float sl = steamPlaneAnimation;
      // Keeps the previous overlayTransition so that work is done only when the value actually
      // moved this frame.
      float ol = overlayTransition;
      UpdateAnimation(ref logicPlaneAnimation, targetOverlayState == StructureOverlayLayer.Mana);
      UpdateAnimation(ref steamPlaneAnimation, targetOverlayState == StructureOverlayLayer.Steam);
      UpdateAnimation(ref overlayTransition, targetOverlayState != StructureOverlayLayer.None);
      if (overlayTransition != ol) {
         bool wasVisible = ol > 0;
         MaterialManager.Instance.SetLogicMaterialAnimation(overlayTransition);
         bool nowVisible = overlayTransition > 0;
         // The terrain logic plane is switched only when the value crosses zero. For example,
         // going from 0 to 0.05 turns the plane on, and going from 0.05 back to 0 turns it off.
         if (wasVisible != nowVisible) {
            TerrainManager.SetLogicPlaneState(nowVisible);
         }
      }
      if (didMenuStateChange) {
         AssessMenuPauseState();
         didMenuStateChange = false;
      }
   }

   public void ToggleLogicPlane(StructureOverlayLayer layer) {
      CustomCursor.Instance.ClearSelection();
      // Picking the layer that is already the target turns the overlay off, so the same call
      // toggles it.
      if (layer == targetOverlayState) {
         targetOverlayState = StructureOverlayLayer.None;
      } else {
         targetOverlayState = layer;
      }
   }

   // Generic function to show modal menus. They must be shown
   // previously hidden.
   public void ShowMenu(MenuPanel m) {
      if (null != m) {
          // A non-overlay panel replaces the current modal one. That panel is hidden first, which
          // also drops any queued menu function, and the cursor selection and highlight are
          // cleared. Overlay panels just become active. Showing the modal that is already active
          // hides it and then reactivates it.
          if (m.IsModal() != MenuClassification.OverlayPanel) {
             HideActiveModalPanel();
             CustomCursor.Instance.ClearSelection();
             CustomCursor.Instance.ClearHighlight();
             activeModalMenu = m;
         }
      }
      if (null != m) {
         m.gameObject.SetActive(true);
      }
      // This is set even when m is null, so a pause reassessment still runs next frame.
      didMenuStateChange = true;
   }
   public void ShowDataOverlay() {
     // The flag is set before the loop, so each building's CalcOverlayState runs after the change.
     isAltMenuVisible = true;
     foreach (Building bu in BuildingManager.Instance.buildings.GetAllItems()) {
         bu.CalcOverlayState();
     }
   }
   public void HideDataOverlay() {
     isAltMenuVisible = false;
     foreach (Building bu in BuildingManager.Instance.buildings.GetAllItems()) {
         bu.CalcOverlayState();
     }
   }

   public  void HideMenu(MenuPanel m) {
      if (null == m) {
          Debug.LogWarning("Can't hide null menu!");
         return;
      }
      // Returns early for an already hidden panel, so no pause reassessment or cursor refresh is
      // requested.
      if (m.IsVisible() == false) {
         return;
      }
      if (m.IsModal() != MenuClassification.OverlayPanel) {
         activeModalMenu = null;
      }
      m.gameObject.SetActive(false);
      if (null != cursor) {
         // The cursor is marked to refresh its target once the panel has gone.
         cursor.forceTargetRefresh = true;
      }
      didMenuStateChange = true;
   }

   public  void UpdateMenusForSelection(CursorTarget selectedTarget) {
      filterConfigPanel.Hide();
      selectionPanel.Show(selectedTarget);
      TestSelectionMessage(selectedTarget.behaviorTarget);
   }

   public  void TestSelectionMessage(BehaviorTarget t)
   {
      // A message is shown only when t is still the cursor's selected behavior target. A null t,
      // or a stale one, shows nothing.
      if (null != t && t == CustomCursor.Instance.selectedTarget.behaviorTarget) {
         string msg = t.SelectionMessage();
         playerMessagePanel.ShowMessage(msg);
      }
   }

   public static void ShowImmediateMessage(string message) {
      instance.playerMessagePanel.ShowImmediateMessage(message);
   }
   public static void ShowTimedMessage(string message) {
      instance.playerMessagePanel.ShowTimedMessage(message);
   }
   public static void ShowPlayerMessage(string message) {
      instance.playerMessagePanel.ShowMessage(message);
   }

   // Menu creation utilities.
   public static void ClearGrid(LayoutGroup grid) {
      ClearGridExcept(grid, null);
   }
   public static void ClearGridExcept(LayoutGroup grid, GameObject excludeObject) {
      // Children are gathered into a list first and then destroyed, leaving excludeObject in
      // place. When excludeObject is null, every child is collected.
      List<GameObject> ads = new List<GameObject>();

      foreach (Transform child in grid.transform) {
         if (child.gameObject != excludeObject) {
            ads.Add(child.gameObject);
         }
      }
      ads.ForEach(child => {
         Destroy(child);
      });
   }

   public static GridItem InstantiatedGridItem(GameObject prefab, LayoutGroup parentGrid) {
      GameObject newItem = GameObject.Instantiate<GameObject>(prefab);
      newItem.transform.SetParent(parentGrid.transform);
      GridItem i = newItem.GetComponent<GridItem>();
      // A LayoutElement with a 24-pixel minimum height is added only when the prefab lacks one, so
      // a layout the prefab already sets is left alone. The returned GridItem is null if the
      // prefab has none.
      if (null == newItem.GetComponent<LayoutElement>()) {
         LayoutElement l = newItem.AddComponent<LayoutElement>();
         l.minHeight = 24;
      }
      return i;
   }

   public PlayerInventoryHeaderItem AddPlayerInventoryHeaderItem(LayoutGroup parentGrid) {
      GameObject newItem =
         GameObject.Instantiate<GameObject>(playerInventoryHeaderItemPrefab);
      newItem.transform.SetParent(parentGrid.transform);
      return newItem.GetComponent<PlayerInventoryHeaderItem>();
   }
   static public PlayerInventoryItem AddPlayerInventoryGridItem(LayoutGroup parentGrid) {
      GameObject newItem =
         GameObject.Instantiate<GameObject>(instance.playerInventoryItemPrefab);
      newItem.transform.SetParent(parentGrid.transform);
      return newItem.GetComponent<PlayerInventoryItem>();
   }

   public SwitchControlsButton AddSwitchControlsButton(GridLayoutGroup parentGrid, LogicStructure switchable) {
      GameObject newItem =
         GameObject.Instantiate<GameObject>(switchControlsButtonPrefab);
      newItem.transform.SetParent(parentGrid.transform);
      SwitchControlsButton i = newItem.GetComponent<SwitchControlsButton>();
      i.LoadSwitch(switchable);
      return i;
   }

   public RailControlsButton AddRailControlsButton(GridLayoutGroup parentGrid, RailCart cart) {
      GameObject newItem =
         GameObject.Instantiate<GameObject>(railControlsButtonPrefab);
      newItem.transform.SetParent(parentGrid.transform);
      RailControlsButton i = newItem.GetComponent<RailControlsButton>();
      i.cart = cart;
      return i;
   }

   public CraftButton AddCraftButton(GridLayoutGroup parentGrid) {
      GameObject newItem =
         GameObject.Instantiate<GameObject>(craftButtonPrefab);
      newItem.transform.SetParent(parentGrid.transform);
      return newItem.GetComponent<CraftButton>();
   }

   public void ClearChildren (GridLayoutGroup grid) {
      // Destroying while iterating the transform works because Unity's Destroy takes effect only
      // after the current update.
      foreach (Transform child in grid.transform) {
         GameObject.Destroy(child.gameObject);
      }
   }

   public CostIcon AddCostIcon (Transform parentGrid, ItemCount costToDisplay) {
      GameObject newIcon = GameObject.Instantiate<GameObject>(costIconPrefab);
      newIcon.transform.SetParent(parentGrid);
      CostIcon costIcon = newIcon.GetComponent<CostIcon>();
      costIcon.LoadCost(costToDisplay);
      return costIcon;
   }
   public InhabitantGridItem AddInhabitantGridItem(GridLayoutGroup parentGrid) {
      GameObject newItem =
          GameObject.Instantiate<GameObject>(inhabitantGridItemPrefab);
      newItem.transform.SetParent(parentGrid.transform);
      return newItem.GetComponent<InhabitantGridItem>();
   }

   public static Vector3 GetScreenPosition(Vector3 worldPos) {
      Vector3 anchoredPos;
      // Despite the names, centerX and centerY are the full canvas width and height.
      float centerX = instance.canvas.GetComponent<RectTransform>().sizeDelta.x;
      float centerY = instance.canvas.GetComponent<RectTransform>().sizeDelta.y;
      Vector3 normPos = Camera.main.WorldToScreenPoint(worldPos);
      float normX = normPos.x / Screen.width;
      float normY = normPos.y / Screen.height;
      // Maps the screen fraction to coordinates centred on the canvas middle. For example, on a
      // 1920-wide canvas a point three quarters across the screen gives 1920 * (0.75 - 0.5) = 480.
      // The z value keeps the camera depth from WorldToScreenPoint.
      anchoredPos = new Vector3( centerX * (normX - 0.5f), centerY * (normY - 0.5f), normPos.z);
      return anchoredPos;
   }

   public static float GetScreenSize(Vector3 origin, float worldWidth){
      float sizeRef = instance.canvas.GetComponent<RectTransform>().sizeDelta.x;
      // Offsets the origin by worldWidth along the camera's right axis and measures the projected
      // span as a fraction of the screen width. For example, a 192-pixel span on a 1920-pixel
      // screen is 0.1, which on a 1600-wide canvas gives 160.
      Vector3 aside = origin + Camera.main.transform.right * worldWidth;
      float screenWidth = (Camera.main.WorldToScreenPoint(aside) -
         Camera.main.WorldToScreenPoint(origin)).magnitude / Screen.width;
      return sizeRef * screenWidth;
   }

   public void TestSelectionPanel() {
       CustomCursor instance = CustomCursor.Instance;
       // The selection panel is shown only for a primary highlight object, but the action buttons
       // always receive the selected target.
       if (instance.selectedTarget.IsTargetingPrimaryHighlightObject()) {
         selectionPanel.Show(instance.selectedTarget);
       }
       else {
         selectionPanel.Hide();
       }
       actionButtonPanel.Show(instance.selectedTarget);
       CalcEntityPanels();
   }

   public  void TryShowTriggers(EntityHighlightPanel panel) {
   }

   public  void CalcEntityPanels() {
       CustomCursor instance = CustomCursor.Instance;;
       BehaviorTarget selectedBehaviorTarget = entitySelectionPanel.behaviorTarget;
       BehaviorTarget highlightedBehaviorTarget = entityHighlightPanel.behaviorTarget;
       BehaviorTarget targetedBehaviorTarget = entityTargetingPanel.behaviorTarget;
       // The selection and targeting panels are re-shown only when the cursor's target differs
       // from the one they already display.
       if (false == entitySelectionPanel.IsShowingTarget(instance.selectedTarget)) {
           entitySelectionPanel.Show(instance.selectedTarget);
       }
       if (false == entityTargetingPanel.IsShowingTarget(instance.behaviorStartTarget)) {
           entityTargetingPanel.Show(instance.behaviorStartTarget);
       }
       // The highlight panel is hidden whenever it would duplicate another panel. That happens
       // when it shows the selected or behavior-start target, or when the cursor's highlighted
       // target already sits in the selection or targeting panel.
       if (entityHighlightPanel.IsShowingTarget(instance.selectedTarget) ||
            entitySelectionPanel.IsShowingTarget(instance.highlightedTarget) ||
             entityHighlightPanel.IsShowingTarget(instance.behaviorStartTarget) ||
             entityTargetingPanel.IsShowingTarget(instance.highlightedTarget)) {
           entityHighlightPanel.Hide();
       }
       else if (false == entityHighlightPanel.IsShowingTarget(instance.highlightedTarget)) {
           bool shouldShow = true;
           if (false == instance.highlightedTarget.IsTargetingPrimaryHighlightObject()) {
               shouldShow = false;
           }
           if (shouldShow) {
               entityHighlightPanel.Show(instance.highlightedTarget);
           }
           else {
                entityHighlightPanel.Hide();
           }
       }
      // The inventory-target panel is created once, on first use, under the Menu object. Later
      // calls reuse it.
      if (null == buildingInventoryTargetPanel) {
         GameObject c = Instantiate(targetInventoryPanelPrefab, transform);
         buildingInventoryTargetPanel = c.GetComponent<TargetInventoryPanel>();

      }
      // The building's inventory panel appears only while an agent is selected, a building is
      // hovered and nothing is being dragged. Otherwise it hides and the cursor's menu-object hit
      // is cleared.
      if (null != cursor.selectedAgent && null != cursor.highlightedTarget.building && false == cursor.IsDraggingToTarget()) {
         buildingInventoryTargetPanel.LoadTarget(cursor.highlightedTarget.building);
      }
      else {
         buildingInventoryTargetPanel.Hide();
         CustomCursor.Instance.cursorHitMenuObject = null;
      }

      // Created the same way, on first use. Before then it is null, which is why
      // OnMainInventoryChanged checks it.
      if (null == terrainPurchasePanel) {
         GameObject c = Instantiate(terrainPurchasePanelPrefab, transform);
         terrainPurchasePanel = c.GetComponent<TerrainPurchasePanel>();
      }
      if (null != cursor.highlightedTarget.revealTrigger) {
         terrainPurchasePanel.gameObject.SetActive(true);
         terrainPurchasePanel.InitializeTrigger(cursor.highlightedTarget.revealTrigger);
      }
      else {
         terrainPurchasePanel.gameObject.SetActive(false);
      }
   }

   public void CreateDebugPanel(ItemAgent agent) {
       // Each call adds another panel to debugPanels, flagged as debug and showing a fresh target
       // built for the agent.
       EntityHighlightPanel p = AddHighlightPanel("Highlighted Entity");
       debugPanels.Add(p);
       CursorTarget t = new CursorTarget();
       t.SetTarget (agent);
       p.debug = true;
       p.Show(t);
   }

   public void  ShowTooltip(string msg) {
      // A null message hides the tooltip instead of showing empty text.
      if (null == msg) {
         HideTooltip();
         return;
      }
      cursorDisplay.tooltipAnchor.gameObject.SetActive(true);
      cursorDisplay.tooltipText.text = msg;
   }

   public  void HideTooltip() {
      cursorDisplay.tooltipAnchor.gameObject.SetActive(false);
   }

   public void UpdateDropTarget (GameObject currentDropTarget) {
      this.currentDropTarget = currentDropTarget;
   }

   public  void OnSlotHover(InventoryGridItem gridItem, bool isHovered) {
      if (null != draggedInventoryItem) {
         return;
      }
   }

   public void OnResearchAdded() {
       // The research panel is refreshed only while it is active. A hidden panel skips the work.
       if (researchPanel.gameObject.activeInHierarchy) {
         researchPanel.Refresh();
      }
   }

   public void OnMainInventoryChanged() {
       // The action bar's cost grid is always recomputed. The build menu and terrain panel are
       // updated only when visible, and the terrain panel may not exist yet.
       buildActionPanel.actionStatusBar.costGrid.UpdatePlayerAffordability();
      if (buildMenu.IsVisible()) {
        buildMenu.UpdateBuildAffordability();
      }
      if (null != terrainPurchasePanel && terrainPurchasePanel.gameObject.activeInHierarchy) {
         terrainPurchasePanel.UpdateAffordability();
      }
   }

   public void OnEnteredDebugCommand() {
      // The text-input flag is cleared before the command runs, then the field is emptied and
      // hidden so the next command starts blank.
      IsInTextInputField = false;
      DebugCommands.ExecuteCommand(debugInput.text);
      debugInput.text = string.Empty;
      debugInput.gameObject.SetActive(false);
   }

   public void TestForStateDisplayChange(BehaviorTarget target) {
        if (instance.entityHighlightPanel.IsShowingTarget(target)) {
           instance.entityHighlightPanel.Refresh();
      }
      // A target shown in the selection panel refreshes the entity selection panel and the action
      // buttons along with it.
      if (Menu.Instance.selectionPanel.IsShowing(target)) {
         Menu.Instance.entitySelectionPanel.Refresh();
         Menu.Instance.selectionPanel.Refresh();
         Menu.Instance.actionButtonPanel.Refresh();
      }
   }

   public static void DisplayPause(bool show) {
      if (show) {
         Menu.Instance.pausePanel.Show();
      }
      else {
         Menu.Instance.pausePanel.Hide();
      }
   }

   public void ShowCurrentDebug() {
       Debug.Log ("Show " + cursor.selectedAgent);
       debugPanel.Toggle();
   }

   public void ShowWelcome() {
     // The old state is read before it is overwritten, so the camera jump and reset happen only
     // when arriving from outside the launch menus.
     GameState prevState = GameManager.Instance.gameState;
      GameManager.Instance.gameState = GameState.LaunchMenus;
      ResetToDefaultDisplayState();

      if (prevState != GameState.LaunchMenus) {
         CameraManager.Instance.welcomeAnimation.JumpToState(true);
         CameraManager.Instance.ResetView();
      }
      basicMenu.ShowMenu(MenuFunction.Welcome);
      // Creates a placeholder map when none is displayed, so the welcome screen has a map to show.
      if (!GameManager.Instance.isMapDisplayed) {
         GameManager.Instance.CreateDummyMap();
      }
   }

   public void ShowGameMenu() {
      SoundManager.PlayInterfaceSoundEffect(SoundEffectType.OpenMenu);
      basicMenu.ShowMenu(MenuFunction.GameMenu);
   }

   public static void BackToRoot () {
      // Any pending menu function is dropped before returning to the root menu for the current
      // game state.
      instance.basicMenu.queuedMenuFunction = MenuFunction.None;
      if (GameManager.Instance.gameState == GameState.InGame) {
         Menu.Instance.basicMenu.ShowMenu(MenuFunction.GameMenu);
      }
      else {
         Menu.Instance.ShowWelcome();
      }
   }

   /// <summary>
   /// The shared modal panels are always hidden first. Then the HUD is shown for InGame and hidden
   /// for any other state. The hotbar is hidden only in the non-game branch.
   /// </summary>
   public void SetInGameState(GameState nextState) {
      basicMenu.Hide();
      modalMessagePanel.Hide();
      pausePanel.Hide();
      tutorialPanel.Hide();
      if (nextState == GameState.InGame) {
         homePanel.Hide();
         inventoryPanel.Show();
         buildActionPanel.Show();
         playerMessagePanel.gameObject.SetActive(true);
      }
      else {
         hotbarPanel.Hide();
         inventoryPanel.Hide();
         buildActionPanel.Hide();
         playerMessagePanel.gameObject.SetActive(false);
      }
   }

   public  void Clear() {
      // Removes every alert instantiated through GetAlert, since they all sit under
      // entityAlertRoot.
      foreach (Transform child in entityAlertRoot) {
         Destroy(child.gameObject);
      }
   }

   public static T GetAlert<T>(GameObject prefab) {
      GameObject newAlert = Instantiate(prefab, Menu.Instance.entityAlertRoot);
      return newAlert.GetComponent<T>();
   }

   public  void AssessMenuPauseState() {
      // The game counts as menu-paused while any of these panels is visible or a save is in
      // progress, and this is forced false outside InGame.
      bool isMenuPaused = victoryPanel.IsVisible() || basicMenu.IsVisible() ||
                fileMenu.IsVisible() || videoPreferencesMenu.IsVisible() || guideMenu.IsVisible()
                || controlsMenu.IsVisible() || GameSaveFile.isSaving;
      if (GameManager.Instance.gameState != GameState.InGame) {
         isMenuPaused = false;
      }
      // TimeManager is written only on a change, and the pause panel then follows
      // TimeManager.isPaused rather than this value directly.
      if (isMenuPaused != TimeManager.isMenuPaused) {
         TimeManager.isMenuPaused = isMenuPaused;
         Menu.DisplayPause(TimeManager.isPaused);
      }
   }
}
