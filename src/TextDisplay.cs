using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextDisplay {
	public static string CompressedNumber(int count) { return default; }
	public static string DescriptionForRecipe(RecipeType type) { return default; }
	public static string FormatTimeShort(int count) { return default; }
	public static string GetLabel(object obj) { return default; }
	public static string LabelForAccessType(AccessType accessType) { return default; }
	public static string LabelForActiveState(bool flag) { return default; }
	public static string LabelForBuilding(BuildingType type) { return default; }
	public static string LabelForCraftError(CraftResult r) { return default; }
	public static string LabelForInvalidReason(InvalidReason invalidReason) { return default; }
	public static string LabelForItem(ItemType currentItem) { return default; }
	public static string LabelForLoadResult(LoadResult result) { return default; }
	public static string LabelForLogicType(LogicGateType logicGateType) { return default; }
	public static string LabelForMathOperator(MathOperator mathOperator) { return default; }
	public static string LabelForNaturalResource(ItemType item) { return default; }
	public static string LabelForRecipeType(RecipeType type) { return default; }
	public static string LabelForStructureType(StructureType type) { return default; }
	public static string LabelForTriggerType(AgentTriggerType agentTriggerType) { return default; }
	public static string Percent(float value) { return default; }
	public static string RawText(string text) { return default; }
	public static string ResearchCompletionMessage(RecipeType recType) { return default; }
	public static string ShortLabelForTool(CursorTool cursorTool) { return default; }
	public static string Text(string text) { return default; }
}
