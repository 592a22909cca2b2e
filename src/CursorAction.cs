/*
 * Holds what the cursor is set to place or apply: a building, structure, item, ground type or
 * tool. The value is boxed in obj, the matching typed field is set, and a CustomCursorMode is
 * derived from it. Every Assign clears all fields first, so after any Assign only the assigned
 * field can be non-None, and then it fires onChangedDelegate. Copy holds back the intermediate
 * notification so listeners see one change. The label methods read these fields to build UI text,
 * and the action-position methods record the grid position the last pick applies to.
 */
using System;

[Serializable]
public class CursorAction {		//	This is a manipulation layer on top of the CustomCursor
	public object obj;
	public BuildingType buildingType;
	public StructureType structureType;
	public ItemType itemType;
	public CursorTool cursorTool;
	public GroundType groundType;
	public CustomCursorMode cursorMode = CustomCursorMode.None;
	public OnChanged onChangedDelegate;
	public bool isSpecifiedPathMode;

	public SelectionResult selectionResult = SelectionResult.None;
	public InvalidReason invalidReason = InvalidReason.None;

	public bool hasActionPos = false;
	public GridPos actionPos;

	/// <summary>
	/// Set only by Copy, to suppress notifications while Set and the path-mode copy run.
	/// </summary>
	private bool deferNotify = false;

	private CustomCursor c {
		get {
			return CustomCursor.Instance;
		}
	}

	public object Value {
		get {
			return obj;
		}
	}

	public void Set(object value) {
		// Null clears and notifies. A value of any type not listed below is ignored, leaving state
		// unchanged and listeners un-notified.
		if (value == null) {
			Clear();
			return;
		}
		if (value.GetType() == typeof(BuildingType)) {
			Assign((BuildingType)value);
		} else if (value.GetType() == typeof(StructureType)) {
			Assign((StructureType)value);
		} else if (value.GetType() == typeof(ItemType)) {
			Assign((ItemType)value);
		} else if (value.GetType() == typeof(GroundType)) {
			Assign((GroundType)value);
		} else if (value.GetType() == typeof(CursorTool)) {
			Assign((CursorTool)value);
		}
	}

	public bool isAssigned {
		get {
			// Every Assign sets a mode other than None, so even Assign(BuildingType.None) counts
			// as assigned.
			return cursorMode != CustomCursorMode.None;
		}
	}

	public void Clear() {
		InternalClear();
		NotifyChange();
	}

	/// <summary>
	/// Leaves invalidReason, hasActionPos and actionPos untouched and does not notify; each caller
	/// notifies once after storing the new value.
	/// </summary>
	private void InternalClear() {
		obj = null;
		buildingType = BuildingType.None;
		structureType = StructureType.None;
		itemType = ItemType.None;
		groundType = GroundType.None;
		cursorTool = CursorTool.None;
		cursorMode = CustomCursorMode.None;
		isSpecifiedPathMode = false;
		selectionResult = SelectionResult.None;
	}

	public void Assign(BuildingType type) {
		InternalClear();
		obj = type;
		buildingType = type;
		cursorMode = CustomCursorMode.Build;
		NotifyChange();
	}

	public void Assign(StructureType type) {
		InternalClear();
		obj = type;
		structureType = type;
		// The block cursor is tested before the pipe cursor, so a type that passes both gets
		// BlockStructure; a type that passes neither gets Build.
		if (Structure.UsesBlockCursor(type)) {
			cursorMode = CustomCursorMode.BlockStructure;
		} else if (Structure.UsesPipeCursor(type)) {
			cursorMode = CustomCursorMode.Pipe;
		} else {
			cursorMode = CustomCursorMode.Build;
		}
		NotifyChange();
	}

	public void Assign(ItemType type) {
		InternalClear();
		obj = type;
		itemType = type;
		cursorMode = CustomCursorMode.Build;
		NotifyChange();
	}

	public void Assign(GroundType type) {
		InternalClear();
		obj = type;
		groundType = type;
		cursorMode = CustomCursorMode.Tool;
		NotifyChange();
	}

	public void Assign(CursorTool type) {
		InternalClear();
		obj = type;
		cursorTool = type;
		// Select is the only tool with its own mode; every other tool shares Tool mode with ground
		// types.
		if (type == CursorTool.Select) {
			cursorMode = CustomCursorMode.Select;
		} else {
			cursorMode = CustomCursorMode.Tool;
		}
		NotifyChange();
	}

	public void NotifyChange() {
		if (deferNotify) { return; }
		if (onChangedDelegate != null) {
			onChangedDelegate();
		}
	}

	public void Copy(CursorAction otherAction) {
		// Set would otherwise notify from inside Assign, before isSpecifiedPathMode is copied;
		// deferring gives listeners a single notification with both values in place.
		deferNotify = true;
		Set(otherAction.Value);
		isSpecifiedPathMode = otherAction.isSpecifiedPathMode;
		deferNotify = false;
		NotifyChange();
	}

	public string GetHeader() {
		string whatItDoes = TextDisplay.GetLabel(obj);
		// Auto-path structures get the path-mode text in parentheses after the label, chosen by
		// isSpecifiedPathMode.
		if (Structure.UsesAutoPathCursor(structureType)) {
			if (isSpecifiedPathMode) {
				return string.Format("{0} ({1})", whatItDoes, TextDisplay.Text("PathModeSpecified"));
			} else {
				return string.Format("{0} ({1})", whatItDoes, TextDisplay.Text("PathModeAuto"));
			}
		} else {
			return whatItDoes;
		}
	}

	public string AltLabel () {
		// A tool takes priority over a structure's path mode, and anything else falls back to the
		// object's label.
		if (cursorTool != CursorTool.None) {
			return TextDisplay.ShortLabelForTool(cursorTool);
		} else if (structureType != StructureType.None && Structure.UsesAutoPathCursor(structureType)) {
			if (isSpecifiedPathMode) {
				return TextDisplay.Text("PathModeSpecified");
			} else {
				return TextDisplay.Text("PathModeAuto");
			}
		}
		return TextDisplay.GetLabel(obj);
	}

	public string Label () {
		// Any building, item or structure shows the generic Build text and tools show their short
		// label. Ground types and an empty action fall through to GetLabel(obj), where obj may be
		// null.
		if (buildingType != BuildingType.None || itemType != ItemType.None || structureType != StructureType.None) {
			return TextDisplay.Text("Build");
		} else if (cursorTool != CursorTool.None) {
			return TextDisplay.ShortLabelForTool(cursorTool);
		}
		return TextDisplay.GetLabel(obj);
	}

	public void CalcPrimaryActionPos (CursorTarget highlighted) {
		// Reset first, so an unassigned pick leaves no stale position from an earlier call.
		hasActionPos = false;

		//	"Highlighted" is the result of the last pick operation (it is only recalculated on update)
		if (highlighted.isAssigned) {
			hasActionPos = true;
			actionPos = highlighted.actionPosition;
		}
	}

	public void CalcSecondaryActionPos (CursorTarget highlighted) {
		hasActionPos = false;

		//	"Highlighted" is the result of the last pick operation (it is only recalculated on update)
		if (highlighted.isAssigned) {
			//	If this targets a block, return that
			Block block = highlighted.GetActionBlock();
			if (null != block) {
				hasActionPos = true;
				actionPos = highlighted.actionPosition;
			} else {
				//	The hit position is always on the ground and a good place for blueprints
				hasActionPos = true;
				actionPos = highlighted.hitPos;
			}
		}
	}

	/// <summary>
	/// Returns null when no position was recorded; otherwise returns whatever BlockManager holds at
	/// actionPos.
	/// </summary>
	public Block GetActionBlock () {
		if (!hasActionPos) { return null; }
		return BlockManager.Instance.GetBlock(actionPos);
	}

	/// <summary>
	/// Signature of onChangedDelegate: no arguments, invoked after each state change unless
	/// deferred.
	/// </summary>
	public delegate void OnChanged();
}
