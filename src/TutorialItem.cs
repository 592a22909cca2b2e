/*
 * Maps a tutorial step to the build or item alert the tutorial manager should show.
 */
using UnityEngine;

public class TutorialItem  {
    public TutorialState state;
    public string title;
    public string instructions;

    public TutorialItem() { }

    /// <summary>
    /// Only four states add an alert; any other state adds nothing.
    /// </summary>
    public void ActivateAlerts() {
        switch (state) {
            case TutorialState.BuildHouse:
                GameManager.Instance.tutorialManager.AddAlert(BuildingType.Lodge);
            break;
            case TutorialState.BuildPath:
                GameManager.Instance.tutorialManager.AddAlert(StructureType.FootPath);
            break;
            case TutorialState.BuildLumberMill:
                GameManager.Instance.tutorialManager.AddAlert(BuildingType.LumberMill);
                break;
            case TutorialState.CreateWorker:
                GameManager.Instance.tutorialManager.AddAlert(ItemType.Worker);
            break;
        }
    }

}
