using Xunit;

public class GridPosTests {
	[Fact]
	public void Placeholder() {
		Assert.Equal(0, new GridPos(0, 0, 0).x);
	}
}
