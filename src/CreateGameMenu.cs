/*
 * Holds the new-game choices (scenario, biome, creative mode, automatic base placement and origin
 * flattening) and previews them on a generated map. The left list shows one row per category with
 * its current value, and picking a category fills the right list with that category's options.
 * Picking an option updates the matching field and then regenerates or rebuilds the preview
 * through BlockManager. ShowInitial must run before Show, because the category labels read the
 * current scenario. Create passes creative mode to GameManager and starts the game.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A category row that also shows the category's current value next to its label.
/// </summary>
public class CreateGameCategoryItem : ListButton {
    public Text valueLabel;
}

public class CreateGameMenu : MenuCategoryListPanel {

	/// <summary>
	/// Current choices for the new game; ApplyParameters and OnCreatePressed pass them on to the
	/// map builder and the game manager.
	/// </summary>
	private BiomeType currentBiome;
	private MapSizeType currentMapSize;
    private CreateGameProperty currentDisplayedCategory;

    private bool autoPositionBase;
    private bool flattenOrigin;
    private bool creativeMode;

    /// <summary>
    /// Filled by ShowInitial; the Scenario category's options and its label depend on it.
    /// </summary>
    List<Scenario> scenarios;
    Scenario currentScenario;

	public override void Show() {

        // Categories are built once; later shows relabel them with the current choices and reset them.
        if (null == categoryItems) {
			LoadCategories();
		}else{
			ReloadAllCategories();
			ResetCategoryItems();
		}
        
        // The option list starts empty until a category is chosen.
        ClearListItems();

		base.Show();
	}

	public override void Hide() {
        ClearListItems();
		base.Hide();
	}

    /// <summary>
    /// Two built-in presets: Default uses plains with rivers and creative mode off, and Creative
    /// uses an empty biome with creative mode on.
    /// </summary>
    void LoadScenarios() {
        scenarios = new List<Scenario>();

        Scenario s = new Scenario();
        s.name = "Default";
        s.biomeType = BiomeType.PlainsRivers;
        s.creativeMode = false;

        scenarios.Add(s);

        Scenario s2 = new Scenario();
        s2.name = "Creative";
        s2.biomeType = BiomeType.Empty;
        s2.creativeMode = true;

        scenarios.Add(s2);
    }

	/// <summary>
	/// Entry point for this screen. It applies the first preset, sets the terrain and map size and
	/// the remembered auto-base choice, generates a map, and only then shows the menu.
	/// </summary>
	public void ShowInitial() {
        LoadScenarios();
        ApplyScenario(scenarios[0]);

        TerrainManager.terrainSize = Data.DefaultChunkSize;

        currentMapSize = MapSizeType.Medium;

        // Stored as 1 or 0; with no saved value the default of 1 turns auto base on.
        autoPositionBase = PlayerPrefs.GetInt("autoPositionBase", 1) == 1;

		OnRegeneratePressed();

        Show();
	}

    /// <summary>
    /// A scenario sets the biome and creative mode; the flatten and auto-base choices keep their
    /// current values.
    /// </summary>
    void ApplyScenario(Scenario s) {
        this.currentScenario = s;
        this.currentBiome = s.biomeType;
        this.creativeMode = s.creativeMode;
    }

	void LoadCategories() {
		AddCategory(CreateGameProperty.Scenario);
        AddCategory(CreateGameProperty.Biome);
        AddCategory(CreateGameProperty.CreativeMode);
		AddCategory(CreateGameProperty.AutoBase);
        AddCategory(CreateGameProperty.FlattenOrigin);

		// None marks that no category's options are listed yet.
		currentDisplayedCategory = CreateGameProperty.None;
	}

	void AddCategory(CreateGameProperty category) {
		CreateGameCategoryItem b = (CreateGameCategoryItem)GetCategoryItem();
		b.loadedObject = category;
        ConfigureCategoryItem(b);
	}

    public void ConfigureCategoryItem(CreateGameCategoryItem categoryItem) {
        CreateGameProperty category = (CreateGameProperty)categoryItem.loadedObject;

        categoryItem.buttonText.text = TextDisplay.GetLabel(category);

        // On/Off categories show localized text, Biome and MapSize show their labels, and Scenario
        // shows its name.
        if (category == CreateGameProperty.AutoBase) {
			categoryItem.valueLabel.text = autoPositionBase ? TextDisplay.Text("On") : TextDisplay.Text("Off");
        } else if (category == CreateGameProperty.CreativeMode) {
			categoryItem.valueLabel.text = creativeMode ? TextDisplay.Text("On") : TextDisplay.Text("Off");
        } else if (category == CreateGameProperty.FlattenOrigin) {
			categoryItem.valueLabel.text = flattenOrigin ? TextDisplay.Text("On") : TextDisplay.Text("Off");
		} else if (category == CreateGameProperty.Biome) {
			categoryItem.valueLabel.text = TextDisplay.GetLabel(currentBiome); 
		} else if (category == CreateGameProperty.MapSize) {
			categoryItem.valueLabel.text = TextDisplay.GetLabel(currentMapSize);
        } else if (category == CreateGameProperty.Scenario) {
            categoryItem.valueLabel.text = currentScenario.name;
        }
    }

	public void ShowCategory(CreateGameProperty type) {
        if ( null == listItems ) {
            listItems = new List<ListButton>();
        } else {
		    ClearListItems();
        }

		currentDisplayedCategory = type;

		if (type == CreateGameProperty.MapSize) {
			SelectItemWithObject(currentMapSize);	
		} else if (type == CreateGameProperty.Biome) {
            AddItem(BiomeType.PlainsRivers);
            AddItem(BiomeType.MountainLakes);
            AddItem(BiomeType.Plateaus);
			AddItem(BiomeType.VolcanicIslands);
            AddItem(BiomeType.Archipelago);
            AddItem(BiomeType.SuperFlat);
            AddItem(BiomeType.Empty);
            SelectItemWithObject(currentBiome);
        } else if (type == CreateGameProperty.AutoBase) {
            // Boolean options are listed as the strings On and Off, and OnSelectedItem compares
            // against On with Equals to recover the flag.
            AddItem("On"); AddItem("Off");
            SelectItemWithObject( autoPositionBase ? "On" : "Off" );
        } else if (type == CreateGameProperty.FlattenOrigin) {
            AddItem("On"); AddItem("Off");
            SelectItemWithObject(flattenOrigin ? "On" : "Off");
        } else if (type == CreateGameProperty.CreativeMode) {
            AddItem("On"); AddItem("Off");
            SelectItemWithObject(creativeMode ? "On" : "Off");
        } else if (type == CreateGameProperty.Scenario) {
            foreach( Scenario s in scenarios ) {
                AddScenario(s);
                SelectItemWithObject(currentScenario);
            }
        }

        ResetBounds();
    }

    void AddScenario(Scenario scenario) {
        ListButton b = GetListItem();
        b.loadedObject = scenario;
        b.buttonText.text = scenario.name;
    }

    void AddItem(object itemObject) {
		ListButton b = GetListItem();
		b.loadedObject = itemObject;
        b.buttonText.text = TextDisplay.GetLabel(itemObject); ;
	}

	public override void OnSelectedCategory(ListButton selectedItem) {
		base.OnSelectedCategory(selectedItem);

		CreateGameProperty type = (CreateGameProperty)selectedItem.loadedObject;

		ShowCategory(type);
	}

	public override void OnSelectedItem(ListButton selectedItem) {
		base.OnSelectedItem(selectedItem);

		// Biome and Scenario changes generate a fresh random map. Auto base and flatten origin
		// only rebuild the current map with new parameters. Creative mode and map size change no
		// map here.
		if (currentDisplayedCategory == CreateGameProperty.Biome) {
			currentBiome = (BiomeType)selectedItem.loadedObject;
            OnRegeneratePressed();
		} else if (currentDisplayedCategory == CreateGameProperty.MapSize) {
			currentMapSize = (MapSizeType)selectedItem.loadedObject;
        } else if (currentDisplayedCategory == CreateGameProperty.AutoBase) {
            autoPositionBase = selectedItem.loadedObject.Equals("On");
            // Only auto base is written to PlayerPrefs, so it carries over to the next
            // ShowInitial; flatten origin does not.
            PlayerPrefs.SetInt("autoPositionBase",  autoPositionBase ? 1 : 0);
			RedisplayExistingMap();
  		} else if (currentDisplayedCategory == CreateGameProperty.FlattenOrigin) {
            flattenOrigin = selectedItem.loadedObject.Equals("On");
            RedisplayExistingMap();
        } else if (currentDisplayedCategory == CreateGameProperty.CreativeMode) {
            creativeMode = selectedItem.loadedObject.Equals("On");
        } else if (currentDisplayedCategory == CreateGameProperty.Scenario) {
            Scenario s = (Scenario)selectedItem.loadedObject;
            Debug.Log("Apply " + s.name);
            ApplyScenario(s);
            OnRegeneratePressed();
        }

        // A scenario changes several values at once, so every category label is redrawn; any other
        // choice redraws only its own row.
        if(currentDisplayedCategory == CreateGameProperty.Scenario) {
            ReloadAllCategories();
        } else {
            CreateGameCategoryItem button = (CreateGameCategoryItem)CategoryButtonWithObject(currentDisplayedCategory);
            if (null != button) {
                ConfigureCategoryItem(button);
                button.highlightAnimator.highlightProgress = 1f;
            }
        }
	}

    public void ReloadAllCategories() {
        foreach (ListButton b in categoryItems) {
            CreateGameCategoryItem button = (CreateGameCategoryItem)b;
            ConfigureCategoryItem(button);
            button.highlightAnimator.highlightProgress = 1f;
        }
    }

	public void OnBackPressed() {
		Hide();
		
		Menu.BackToRoot();
		// Return to root menu
	}

    public void OnMapEditPressed() {
        Hide();

        Menu.Instance.terrainGenMenu.ShowRoot();
    }

    /// <summary>
    /// Both map paths push the flatten and auto-base settings to BlockManager first, so the builder
    /// uses the current choices.
    /// </summary>
    public void RedisplayExistingMap() {
        ApplyParameters();
        BlockManager.Instance.BuildMapWithCurrentParameters();
    }

	public void OnRegeneratePressed() {
        ApplyParameters();
		BlockManager.Instance.GenerateRandomMap(currentBiome, currentMapSize);
	}

    void ApplyParameters() {
        BlockManager.Instance.flattenOrigin = flattenOrigin;
        BlockManager.Instance.generateMapWithBaseRegion = autoPositionBase;
    }

	public void OnCreatePressed() {
		Hide();

        // Creative mode reaches GameManager only here, right before the map is finalized and the
        // game begins.
        GameManager.Instance.creativeMode = creativeMode;

        GameManager.Instance.FinalizeMapAndBeginGame();
	}

    public override MenuClassification IsModal() {
        return MenuClassification.ModalPermanent;
    }
}
