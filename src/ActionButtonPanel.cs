using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The actions of the selected entity: a building's recipes as craft buttons (switch the recipe, or
/// craft or upgrade by hand) and its workers, a toggle sensor's switch, a worker's status bars.
/// </summary>
public class ActionButtonPanel : MenuPanel {
	public GridLayoutGroup buttonGrid;
	public GameObject workerSection;
	public Text workerText;
	public GridLayoutGroup workerGrid;
	public Button addWorkerButton;
	public Button removeWorkerButton;

	CursorTarget target = new CursorTarget();
	List<CraftButton> craftButtons = new List<CraftButton>();

	public void Show(CursorTarget selectedTarget) {
		target.Copy(selectedTarget);
		if (!target.isAssigned) {
			Hide();
			return;
		}
		Show();
		Redraw();
	}

	// Rebuilds the buttons, as after a craft: an upgrade changes the next level's cost, and the last
	// level removes the upgrade.
	public void Redraw() {
		Menu.ClearGrid(buttonGrid);
		craftButtons.Clear();
		Building b = target.building;
		if (null != b) {
			foreach (RecipeType recipeType in b.AvailableRecipeTypes()) {
				CraftButton craftButton = Menu.Instance.AddCraftButton(buttonGrid);
				craftButton.LoadBuildingItem(b, recipeType);
				craftButtons.Add(craftButton);
			}
		}
		if (null != target.overlayStructure && target.overlayStructure.type == StructureType.PlayerToggleSensor) {
			Menu.Instance.AddSwitchControlsButton(buttonGrid, (LogicStructure)target.overlayStructure);
		}
		if (null != target.agent && null != target.agent.GetComponent<Person>()) {
			foreach (StatusType statusType in new StatusType[] { StatusType.Stamina, StatusType.Hunger, StatusType.Thirst }) {
				((StatusBarItem)Menu.InstantiatedGridItem(Menu.Instance.statusBarItemPrefab, buttonGrid)).LoadStatus(statusType);
			}
		}
		Refresh();
	}

	// Updates the worker places and which recipe is active, without rebuilding.
	public void Refresh() {
		Building b = target.building;
		int workerCap = (null != b) ? Building.WorkerCapMax(b.type) : 0;
		workerSection.SetActive(workerCap > 0);
		if (workerCap > 0) {
			workerText.text = TextDisplay.Text("Workers") + " " + b.workersAssigned + "/" + workerCap;
			Menu.ClearGrid(workerGrid);
			for (int i = 0; i < workerCap; i++) {
				Menu.Instance.AddInhabitantGridItem(workerGrid).LoadWorker(i < b.workersAssigned);
			}
			addWorkerButton.interactable = b.workersAssigned < workerCap;
			removeWorkerButton.interactable = b.workersAssigned > 0;
		}
		foreach (CraftButton craftButton in craftButtons) {
			craftButton.UpdateSelectionState();
		}
	}

	public void OnAddWorkerPressed() {
		ModifyWorkers(1);
	}

	public void OnRemoveWorkerPressed() {
		ModifyWorkers(-1);
	}

	// The selected building's panels (this one included) show the new count and state.
	void ModifyWorkers(int difference) {
		Building b = target.building;
		b.ModifyAssignedWorkers(difference);
		Menu.Instance.TestForStateDisplayChange(b);
	}
}
