// Stand-in for Unity's menu prefab: the canvas with every panel Menu refers to, the row prefabs of its lists
// and the buttons the editor wired. A panel is a child named after it, inactive until shown; a button is named
// after its label, and the Player's `press NAME` finds a list row by its label.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene {
	static GameObject MenuPrefab() {
		GameObject root = Player.Prefab("Menu");
		root.AddComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
		Menu m = root.AddComponent<Menu>();
		m.canvas = root.AddComponent<Canvas>();
		m.audioSource = root.AddComponent<AudioSource>();

		m.entityAlertRoot = Child(root, "Entity Alerts").transform;
		m.disclaimerLabel = Label(root, "Disclaimer", "");
		m.cursorDisplay = Child(root, "Cursor Display", typeof(CursorDisplay)).GetComponent<CursorDisplay>();
		m.cursorDisplay.iconPrefab = Prefab("Cursor Icon", typeof(CursorIcon));
		m.entitySelectionPanelPrefab = Prefab("Entity Panel", typeof(EntityHighlightPanel));

		GameObject console = Child(root, "Admin Console", typeof(InputField));
		m.debugInput = console.GetComponent<InputField>();
		m.debugInput.textComponent = Label(console, "Text", "");
		Wire(m.debugInput.onEndEdit, m, "OnEnteredDebugCommand");

		GameObject message = Child(root, "Player Message", typeof(PlayerMessagePanel));
		m.playerMessagePanel = message.GetComponent<PlayerMessagePanel>();
		m.playerMessagePanel.messageText = Label(message, "Text", "");

		m.basicMenu = ListPanel<BasicMenu>(root, "Basic Menu", RowPrefab<ListButton>("Menu Entry"));
		m.basicMenu.titleText = Label(m.basicMenu.gameObject, "Title", "");
		m.homePanel = Panel<HomePanel>(root, "Home Panel");
		m.pausePanel = Panel<PausePanel>(root, "Pause Panel");
		Label(m.pausePanel.gameObject, "Text", "Paused");
		m.modalMessagePanel = Panel<ModalMessagePanel>(root, "Modal Message");
		m.modalMessagePanel.messageText = Label(m.modalMessagePanel.gameObject, "Text", "");
		Button(m.modalMessagePanel.gameObject, "OK", m.modalMessagePanel, "OnOKPressed");
		m.guideMenu = Panel<GuideMenu>(root, "Guide Menu");
		Label(m.guideMenu.gameObject, "Title", "Help");
		Button(m.guideMenu.gameObject, "Close", m.guideMenu, "OnClosePressed");

		GameObject controlsRow = RowPrefab<ControlsListItem>("Control");
		controlsRow.GetComponent<ControlsListItem>().keyLabel = Label(controlsRow, "Key", "");
		m.controlsMenu = ListPanel<ControlsMenu>(root, "Controls Menu", controlsRow);
		Label(m.controlsMenu.gameObject, "Title", "Controls");
		m.controlsMenu.listenInterruptOverlay = Child(m.controlsMenu.gameObject, "Listening");
		m.controlsMenu.listenHeader = Label(m.controlsMenu.listenInterruptOverlay, "Header", "Press a key for");
		m.controlsMenu.listenTargetActionLabel = Label(m.controlsMenu.listenInterruptOverlay, "Action", "");
		Button(m.controlsMenu.gameObject, "Reset", m.controlsMenu, "OnResetButtonPressed");
		Button(m.controlsMenu.gameObject, "Back", m.controlsMenu, "OnBackButtonPressed");

		GameObject categoryRow = RowPrefab<CreateGameCategoryItem>("Create Game Category");
		categoryRow.GetComponent<CreateGameCategoryItem>().valueLabel = Label(categoryRow, "Value", "");
		m.createGameMenu = ListPanel<CreateGameMenu>(root, "Create Game Menu", RowPrefab<ListButton>("Create Game Option"));
		CategoryList(m.createGameMenu, categoryRow);
		Button(m.createGameMenu.gameObject, "Create", m.createGameMenu, "OnCreatePressed");
		Button(m.createGameMenu.gameObject, "Edit Map", m.createGameMenu, "OnMapEditPressed");
		Button(m.createGameMenu.gameObject, "Back", m.createGameMenu, "OnBackPressed");

		m.terrainGenMenu = ListPanel<TerrainGenMenu>(root, "Terrain Gen Menu", TerrainGenParameterRow());
		CategoryList(m.terrainGenMenu, RowPrefab<TerrainGenUIFunction>("Terrain Gen Function"));
		m.terrainGenMenu.backButton = Button(m.terrainGenMenu.gameObject, "Back", m.terrainGenMenu, "OnBackPressed");

		m.selectionPanel = Panel<SelectionPanel>(root, "Selection Panel");
		m.actionButtonPanel = Panel<ActionButtonPanel>(root, "Action Button Panel");
		m.buildActionPanel = Panel<BuildActionPanel>(root, "Build Action Panel");
		m.buildMenu = Panel<BuildMenu>(root, "Build Menu");
		BuildPanels(m);
		m.inventoryPanel = Panel<InventoryPanel>(root, "Inventory Panel");
		m.baseLevelPanel = Panel<BaseLevelPanel>(root, "Base Level Panel");
		m.researchPanel = Panel<ResearchPanel>(root, "Research Panel");
		m.notificationPanel = Panel<NotificationPanel>(root, "Notification Panel");
		EconomyPanels(m);
		m.filterConfigPanel = Panel<FilterConfigPanel>(root, "Filter Config Panel");
		m.numberInputPanel = Panel<NumberInputPanel>(root, "Number Input Panel");
		m.powerNetworkInspectorPanel = Panel<PowerNetworkInspectorPanel>(root, "Power Network Inspector Panel");
		m.fileMenu = Panel<FileMenu>(root, "File Menu");
		Label(m.fileMenu.gameObject, "Title", "Save and Load");
		FileMenuContents(m.fileMenu);
		m.itemFilterPanel = Panel<ItemFilterPanel>(root, "Item Filter Panel");
		m.debugPanel = Panel<DebugPanel>(root, "Debug Panel");
		m.tutorialPanel = Panel<TutorialPanel>(root, "Tutorial Panel");
		m.victoryPanel = Panel<VictoryPanel>(root, "Victory Panel");
		AdminPanels(m);
		m.itemPickerPanel = Panel<ItemPickerPanel>(root, "Item Picker Panel");
		m.videoPreferencesMenu = Panel<VideoPreferencesMenu>(root, "Video Preferences Menu");
		Label(m.videoPreferencesMenu.gameObject, "Title", "Video and Interface");
		m.contextTipMenu = Panel<ContextTipMenu>(root, "Context Tip Menu");
		m.itemTooltipPanel = Panel<ItemTooltipPanel>(root, "Item Tooltip Panel");
		m.hotbarPanel = Panel<HotbarPanel>(root, "Hotbar Panel");
		m.audioControlsPanel = Panel<AudioControlsPanel>(root, "Audio Controls Panel");
		Label(m.audioControlsPanel.gameObject, "Title", "Audio");

		m.targetInventoryPanelPrefab = Prefab("Target Inventory Panel", typeof(TargetInventoryPanel));
		TargetPanelPrefabs(m);
		m.terrainPurchasePanelPrefab = RowPrefab<TerrainPurchasePanel>("Purchase Terrain");
		PreferencePanels(m);
		PowerPanels(m);
		TerrainPurchasePanelParts(m);

		SelectionPrefabs(m);
		Placeholders.FillAll(root);
		return root;
	}

	// A panel: a child of the menu named after it, hidden until shown.
	static T Panel<T>(GameObject root, string name) where T : Component {
		GameObject go = Child(root, name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	static T ListPanel<T>(GameObject root, string name, GameObject rowPrefab) where T : MenuListPanel {
		T panel = Panel<T>(root, name);
		List(panel, rowPrefab);
		return panel;
	}

	// A list panel's grid, the child "List", and the row prefab it fills it with.
	static void List(MenuListPanel panel, GameObject rowPrefab) {
		panel.listItemGrid = Child(panel.gameObject, "List", typeof(RectTransform), typeof(VerticalLayoutGroup)).GetComponent<VerticalLayoutGroup>();
		panel.listItemPrefab = rowPrefab;
	}

	static void CategoryList(MenuCategoryListPanel panel, GameObject rowPrefab) {
		panel.categoryItemGrid = Child(panel.gameObject, "Categories", typeof(VerticalLayoutGroup)).GetComponent<VerticalLayoutGroup>();
		panel.categoryItemPrefab = rowPrefab;
	}

	// A list row prefab: a Button wired to the row's OnClick, and its label.
	static GameObject RowPrefab<T>(string name) where T : ListButton {
		GameObject go = Player.Prefab(name);
		Button b = go.AddComponent<Button>();
		T row = go.AddComponent<T>();
		row.buttonText = Label(go, "Label", "");
		Wire(b.onClick, row, "OnClick");
		Placeholders.Fill(row);
		return go;
	}
}
