/*
 * Lists the rebindable input actions as rows, shows each one's current key, and lets the player
 * rebind an action by selecting its row. Show clears the rows and rebuilds them from the cursor's
 * action set. Selecting a row starts listening for a new binding and raises an overlay.
 * OnBindingChanged hides the overlay and relabels every row. Each row keeps its action in
 * loadedObject, and ConfigureListbutton reads it back to set both labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlsMenu : MenuListPanel {

    /// <summary>
    /// Shown while an action listens for a new key; it is hidden on each Show and again when a
    /// binding change is reported.
    /// </summary>
    public GameObject listenInterruptOverlay;

    public Text listenHeader;
    public Text listenTargetActionLabel;

    /// <summary>
    /// Read through the cursor singleton on every access, so it always follows the set held by the
    /// cursor's current user input.
    /// </summary>
    GameActionSet actionSet { get { return CustomCursor.Instance.userInput.gameActionSet; } }

    public override void Show() {
        
        // Clearing first stops rows from piling up when the menu is shown again; on the first show
        // listItems may still be null, so the clear is skipped.
        if(null != listItems) {
            Menu.ClearGrid(listItemGrid);
            listItems.Clear();
        }

        listenInterruptOverlay.SetActive(false);

        // The order of these calls is the on-screen order; an action left out of this list cannot
        // be rebound from this menu.
        AddControl(actionSet.PrimaryAction);
        AddControl(actionSet.SecondaryAction);
        AddControl(actionSet.TogglePause);
        AddControl(actionSet.ObjectRotate);

        AddControl(actionSet.AltCursor);
        AddControl(actionSet.Cancel);
        AddControl(actionSet.Delete);
        AddControl(actionSet.CameraLookMode);
        AddControl(actionSet.CameraPanMode);
        AddControl(actionSet.ToggleMoveCursor);
        AddControl(actionSet.ToggleRemoveCursor);
        AddControl(actionSet.CopyCursorHighlight);

        AddControl(actionSet.ActivateBlock);
        AddControl(actionSet.CameraMoveForward);
		AddControl(actionSet.CameraMoveBack);
		AddControl(actionSet.CameraMoveLeft);
		AddControl(actionSet.CameraMoveRight);
        AddControl(actionSet.CameraRotateClockwise);
        AddControl(actionSet.CameraRotateCounterClockwise);
        AddControl(actionSet.CameraZoomIn);
        AddControl(actionSet.CameraZoomOut);

        AddControl(actionSet.Help);
        AddControl(actionSet.BuildMenu);
        AddControl(actionSet.ResearchMenu);
        AddControl(actionSet.DataOverlay);
        AddControl(actionSet.SteamPipeOverlay);
        AddControl(actionSet.ManaPipeOverlay);
        AddControl(actionSet.OpenGameMenu);
        AddControl(actionSet.QuickSave);
        AddControl(actionSet.Screenshot);
        AddControl(actionSet.AdminConsole);

        AddControl(actionSet.ToggleHotbar);
        AddControl(actionSet.ActivateHotbarItem1);
        AddControl(actionSet.ActivateHotbarItem2);
        AddControl(actionSet.ActivateHotbarItem3);
        AddControl(actionSet.ActivateHotbarItem4);
        AddControl(actionSet.ActivateHotbarItem5);
        AddControl(actionSet.ActivateHotbarItem6);
        AddControl(actionSet.ActivateHotbarItem7);
        AddControl(actionSet.ActivateHotbarItem8);
        AddControl(actionSet.ActivateHotbarGroup1);
        AddControl(actionSet.ActivateHotbarGroup2);
        AddControl(actionSet.ActivateHotbarGroup3);
        AddControl(actionSet.ActivateHotbarGroup4);

        base.Show();
    }

    /// <summary>
    /// Relabels the existing rows in place without rebuilding them, so the row order stays the
    /// same.
    /// </summary>
    void Refresh() {
        if (null != listItems) {
            foreach (ListButton b in listItems) {
                ConfigureListbutton((ControlsListItem)b);
            }
        }
    }

    void AddControl(InControl.PlayerAction action) {
        ControlsListItem b = (ControlsListItem)GetListItem();
        b.loadedObject = action;
        ConfigureListbutton(b);
    }

    void ConfigureListbutton(ControlsListItem button) {
        InControl.PlayerAction action = (InControl.PlayerAction)button.loadedObject;

        button.buttonText.text = TextDisplay.Text(action.Name);

        // While the action listens, the key label shows a prompt instead of a binding name.
        if(action.IsListeningForBinding) {
            button.keyLabel.text = "PRESS KEY";
        }else{
            // Each binding overwrites the label, so an action with several bindings shows the last
            // one's name, and an action with none keeps whatever text the row already had.
            foreach (InControl.BindingSource source in action.Bindings) {
                button.keyLabel.text = source.Name;
            }
        }
    }

    public void OnBackButtonPressed() {
        Menu.Instance.basicMenu.ShowMenu(MenuFunction.Options);
    }

    public override void OnSelectedItem(ListButton selectedItem) {
        base.OnSelectedItem(selectedItem);

        InControl.PlayerAction action = (InControl.PlayerAction)selectedItem.loadedObject;

        // Listening starts before the row is relabelled, so ConfigureListbutton sees
        // IsListeningForBinding and shows the prompt.
        action.ListenForBinding();
        listenInterruptOverlay.SetActive(true);
        listenTargetActionLabel.text = TextDisplay.Text(action.Name);

        ConfigureListbutton((ControlsListItem)selectedItem);
    }

    public void OnResetButtonPressed() {
        // The bindings are saved after the reset, so the stored bindings become the defaults; the
        // rows are then relabelled to match.
        actionSet.Reset();
        actionSet.SaveBindings();
        Refresh();
    }

    /// <summary>
    /// Called when a new binding arrives: it closes the listening overlay and relabels all rows,
    /// which also replaces the prompt on the rebound row.
    /// </summary>
    public void OnBindingChanged() {
        Debug.Log("Binding changed");
        listenInterruptOverlay.SetActive(false);
        Refresh();
    }
}
