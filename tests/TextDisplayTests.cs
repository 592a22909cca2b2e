/*
 * Checks that TextDisplay turns keys and enum names into spaced labels, splits unknown keys the
 * same way and gives an empty string for null. It also checks number, percent and time formatting.
 */
using Xunit;

public class TextDisplayTests {
	[Fact]
	public void LabelsComeFromKeysAndNames() {
		Assert.Equal("Camera Move Left", TextDisplay.Text("PlayerActionCameraMoveLeft"));
		Assert.Equal("Every 2nd Blank", TextDisplay.Text("PrefVideoOptionVsyncEvery2ndBlank"));
		Assert.Equal("Some Unknown Key", TextDisplay.Text("SomeUnknownKey"));
		Assert.Equal("", TextDisplay.Text(null));
		Assert.Equal("Lumber Mill", TextDisplay.GetLabel(BuildingType.LumberMill));
		Assert.Equal("Any Crushable", TextDisplay.LabelForItem(ItemType.FilterCrushable));
		Assert.Equal("Farming", TextDisplay.LabelForRecipeType(RecipeType.ResearchFarming));
		Assert.Equal("Can not afford", TextDisplay.LabelForInvalidReason(InvalidReason.CanNotAfford));
		Assert.Equal("OK", TextDisplay.LabelForLoadResult(LoadResult.OK));
		// 1500 shortens to "1.5k", and 90 seconds becomes "1m 30s".
		Assert.Equal("1.5k", TextDisplay.CompressedNumber(1500));
		Assert.Equal("25%", TextDisplay.Percent(0.25f));
		Assert.Equal("1m 30s", TextDisplay.FormatTimeShort(90));
	}
}
