/*
 * Checks GridPos direction offsets, rotation and distance, the z-then-x path a pipe preview is
 * built from, and the PositionData text round trip, all without booting a scene.
 */
using System.Collections.Generic;
using Xunit;

public class GridPosTests {
	[Fact]
	public void DirectionOffsetsRotationsAndDistances() {
		GridPos p = new GridPos(5, 2, -3);
		// North adds one to z, east one to x, and northwest does both at once with x going down.
		Assert.Equal(new GridPos(5, 2, -2), p.Offset(GridData.dirN));
		Assert.Equal(new GridPos(6, 2, -3), p.Offset(GridData.dirE));
		Assert.Equal(new GridPos(4, 2, -2), p.Offset(GridData.dirNW));
		Assert.Equal(p.Up, p.Offset(GridData.dirUp));
		Assert.Equal(p.Down, p.Offset(GridData.dirDown));
		Assert.Equal(p, p.Offset(GridData.dirNone));
		// For every surrounding direction, DirTo undoes Offset and CalcDir undoes
		// OffsetForBlockDir, and the reverse step gives the inverse direction.
		for (int d = 0; d < GridData.surroundMax; d++) {
			Assert.Equal(d, p.DirTo(p.Offset(d)));
			Assert.Equal(d, GridPos.OffsetForBlockDir(d).CalcDir());
			Assert.Equal(GridData.Inverse(d), p.Offset(d).DirTo(p));
		}
		// A cell two steps away is not adjacent, so it gets no direction.
		Assert.Equal(GridData.dirNone, p.DirTo(new GridPos(5, 2, -1)));
		// Offsets turn clockwise in step with GridData.Rotate.
		for (int d = 0; d < 8; d++) {
			Assert.Equal(GridPos.OffsetForBlockDir(GridData.Rotate(d, 1)), GridPos.OffsetForBlockDir(d).Rotated(1));
			Assert.Equal(GridPos.OffsetForBlockDir(GridData.Rotate(d, -1)), GridPos.OffsetForBlockDir(d).Rotated(-1));
		}
		// 26 is the 3×3×3 cube around the position, less the position itself.
		Assert.Equal(26, p.SurroundingCubePositions().Count);
		// The axis differences 1, 2 and 1 add up to the expected 4.
		Assert.Equal(4, p.BlockDistance(new GridPos(6, 0, -2)));
	}

	[Fact]
	public void PipePreviewIsOneContinuousRun() {
		// As CustomCursor.CalcPreviewPath lays an X drag: the z leg, the x leg, then the end.
		GridPos start = new GridPos(0, 1, 0);
		GridPos end = new GridPos(-2, 1, 3);
		List<GridPos> path = new List<GridPos>();
		GridPos.AddDeltaZToList(start, end, path);
		GridPos.AddDeltaXToList(new GridPos(start.x, start.y, end.z), end, path);
		path.Add(end);
		// From (0,0) to (-2,3) in x and z is 3 + 2 = 5 steps, which makes 6 cells counting both
		// ends. The loop checks that each pair of neighbouring cells is adjacent.
		Assert.Equal(6, path.Count);
		Assert.Equal(start, path[0]);
		for (int i = 1; i < path.Count; i++) {
			Assert.NotEqual(GridData.dirNone, path[i - 1].DirTo(path[i]));
		}
	}

	[Fact]
	public void PositionDataRoundTrip() {
		GridPos p = new GridPos(-3, 41, 7);
		GridPos read;
		Assert.True(PositionData.ReadPosition(PositionData.Write(p), out read));
		Assert.Equal(p, read);
		Assert.True(PositionData.ReadPosition(p.ToString(), out read));
		Assert.Equal(p, read);
		Assert.DoesNotContain(";", PositionData.Write(p));
		Assert.DoesNotContain("/", PositionData.Write(p));
		// Two components, non-numeric parts and null are all rejected, with false rather than an
		// exception.
		Assert.False(PositionData.ReadPosition("1,2", out read));
		Assert.False(PositionData.ReadPosition("a,b,c", out read));
		Assert.False(PositionData.ReadPosition(null, out read));
	}
}
