/*
 * Holds inspector references for a status group's header and layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatusGroup : MonoBehaviour
{
    public Text headerText;
    public GameObject headerSection;
    public LayoutGroup layoutGroup;
}
