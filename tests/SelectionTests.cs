using UnityEngine;
using Xunit;
using static GameScene;

// Selecting a building or a logic structure with the mouse and configuring it through the panels.
public class SelectionTests {
	[Fact]
	public void SwitchingAWorkshopsRecipeAndWorkers() {
		NewEmptyGame();
		BlockManager.Instance.CreateBuildingFromCursor(BuildingType.Lodge, new GridPos(-4, 0, 2), 0);
		Building w = BlockManager.Instance.CreateBuildingFromCursor(BuildingType.Workshop, new GridPos(4, 0, 2), 0);
		Run("point 4 1 2", "click", "press Make Cloth");
		Assert.Equal(RecipeType.MakeCloth, w.activeRecipeType);

		// The four workers and the workshop's one leave one of the six places (base and lodge) free.
		Run("press Add Worker");
		Assert.Equal(2, w.workersAssigned);
		Run("press Add Worker");
		Assert.Equal(2, w.workersAssigned);
		Assert.StartsWith("Not enough spare population!", Menu.Instance.playerMessagePanel.messageText.text);
		Run("press Remove Worker", "press Remove Worker");
		Assert.True(w.isInactive);
		Assert.Equal(4, GameManager.Instance.populationCurrent);
	}

	[Fact]
	public void SettingAMathFunctionsOperatorAndValue() {
		NewEmptyGame();
		Run("key BackQuote", "type admin", "key B", "press Logic", "press Logic Function Math", "point 4 0 4", "click", "press Select");
		LogicFunctionMath m = (LogicFunctionMath)BuildingManager.Instance.structures.GetList(StructureType.LogicFunctionMath)[0];
		Run("point 4 0.5 4", "click", "press +", "press *", "press 1", "type 2.5");
		Assert.Equal(MathOperator.Multiply, m.mathOperator);
		Assert.Equal(2.5f, m.storedValue.value);
		Assert.False(Menu.Instance.numberInputPanel.IsVisible());
	}
}
