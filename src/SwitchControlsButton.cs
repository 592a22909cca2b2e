/*
 * Mirrors a LogicStructure's on/off value on a button. LoadSwitch binds the switch and draws it
 * once. Update redraws whenever the switch's value differs from the drawn state. Pressing the
 * button flips the value and flags it for sending, so the redraw happens on the following frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchControlsButton : MonoBehaviour
{
    public LogicStructure switchable;
    public Button button;
    public Image buttonImage;
    public Text buttonText;
    public Sprite onSprite;
    public Sprite offSprite;

    public bool displayedState;

    public void Update()
    {
        if (null != switchable && switchable.currentBoolValue != displayedState)
        {
            UpdateForState(switchable.GetBoolState());
        }
    }

    public void LoadSwitch(LogicStructure nextSwitch)
    {
        switchable = nextSwitch;
        // nextSwitch is dereferenced here without a check, so LoadSwitch needs a non-null switch.
        UpdateForState(nextSwitch.GetBoolState());
    }

    public void OnButtonPressed()
    {
        // Flips and queues the value for sending, as a ctrl-click does; the next Update picks up
        // the difference and redraws.
        switchable.currentBoolValue = !switchable.currentBoolValue;
        switchable.isQueuedForSend = true;
    }

    public void UpdateForState(bool state)
    {
        Debug.Log("update for " + state);
        // Recording the drawn state is what stops Update from redrawing every frame once the two
        // match.
        displayedState = state;
        if (displayedState)
        {
            buttonImage.sprite = onSprite;
            buttonText.text = TextDisplay.Text("SwitchStateOn");
        }
        else
        {
            buttonImage.sprite = offSprite;
            buttonText.text = TextDisplay.Text("SwitchStateOff");
        }
    }
}
