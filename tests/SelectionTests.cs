using UnityEngine;
using Xunit;

// Selecting a building or a logic structure with the mouse and configuring it through the panels.
public class SelectionTests {
	static void Run(params string[] lines) {
		foreach (string line in lines) {
			Player.Execute(line);
		}
	}

	// A new game on the flat Empty map, whose base stands at the origin.
	static void NewGame() {
		GameScene.Boot();
		Run("key F10", "press Quit to Main Menu", "press Quit Without Saving", "press New Game", "press Biome", "press Empty", "press Create");
	}

	[Fact]
	public void SwitchingAWorkshopsRecipeAndWorkers() {
		NewGame();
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
		NewGame();
		Run("key BackQuote", "type admin", "key B", "press Logic", "press Logic Function Math", "point 4 0 4", "click", "press Select");
		LogicFunctionMath m = (LogicFunctionMath)BuildingManager.Instance.structures.GetList(StructureType.LogicFunctionMath)[0];
		Run("point 4 0.5 4", "click", "press +", "press *", "press 1", "type 2.5");
		Assert.Equal(MathOperator.Multiply, m.mathOperator);
		Assert.Equal(2.5f, m.storedValue.value);
		Assert.False(Menu.Instance.numberInputPanel.IsVisible());
	}
}
