/*
 * Shows one status bar for the person selected by the cursor. LoadStatus records the person and
 * status type once and sets the bar's colour and icon. Update then redraws the fill every frame as
 * current value divided by maximum. Only stamina, hunger and thirst are refreshed there; other
 * types keep whatever fill they last had.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatusBarItem : GridItem
{
    public Image icon;
    public Image fillSprite;

    Person displayedPerson;
    StatusType statusType;

    public void LoadStatus(StatusType type)
    {
        statusType = type;
        // The person is captured at load time, so changing the selection later does not retarget
        // this bar until LoadStatus runs again; Update's null checks cover an agent without a
        // Person.
        displayedPerson = CustomCursor.Instance.selectedAgent.GetComponent<Person>();
        fillSprite.color = ColorForStatus(type);
        icon.sprite = IconManager.SpriteForStatus(type);
    }

    void SetFill(float progress)
    {
        fillSprite.fillAmount = progress;
    }

    Color ColorForStatus(StatusType type)
    {
        switch (type)
        {
            case StatusType.Health:
                return Color.red;
            case StatusType.Stamina:
                return Color.yellow;
            case StatusType.Hunger:
                return new Color(1, 0.3f, 0, 1);
            case StatusType.Thirst:
                return Color.blue;
        }
        return Color.white;
    }

    void Update()
    {
        if (statusType == StatusType.Stamina)
        {
            // Example: stamina 30 of maxStamina 120 gives a fill of 0.25; Unity clamps fillAmount
            // to the 0 to 1 range.
            if (null != displayedPerson)
                SetFill(displayedPerson.stamina / displayedPerson.maxStamina);
        }
        else if (statusType == StatusType.Hunger)
        {
            if (null != displayedPerson)
                SetFill(displayedPerson.food / displayedPerson.maxFood);
        }
        else if (statusType == StatusType.Thirst)
        {
            if (null != displayedPerson)
                SetFill(displayedPerson.water / displayedPerson.maxWater);
        }
    }
}
