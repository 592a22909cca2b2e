using Xunit;

public class CircuitTests {
	// Drags a size-1 pipe over the grid cells given as x, z pairs (the scene's grid is centred on the origin).
	static void Draw(params int[] cells) {
		Player.Execute("key 1");
		for (int i = 0; i < cells.Length; i += 2) {
			Player.Execute("point " + (cells[i] - 12.5f) + " 0 " + (cells[i + 1] - 7.5f));
			if (i == 0) Player.Execute("down");
		}
		Player.Execute("up");
	}

	// With the scene's seeded layout the origin sits at (17, 11), the green producer at (21, 6) and the
	// green consumer at (15, 6). Agents carry the signal from producer to consumer and earn on return.
	[Fact]
	public void ConnectionThroughProducerAndConsumerEarnsMoney() {
		Player.Boot("circuit");
		Player.RunFrames(1);
		CircuitGridManager gm = CircuitGridManager.Instance;
		CircuitNode consumer = gm.targets[2];
		Assert.Equal(new Coord(15, 6), consumer.parentBlock.coord);
		Draw(17, 11, 17, 10, 17, 9, 17, 8, 18, 8, 19, 8, 20, 8, 21, 8, 21, 7, 21, 6, 20, 6, 19, 6, 18, 6, 17, 6, 16, 6,
			15, 6, 14, 6, 14, 7, 14, 8, 14, 9, 14, 10, 14, 11, 15, 11, 16, 11, 17, 11);
		Assert.Equal(24, gm.pipes.Count);
		Assert.Equal(100f - 24 * 10, gm.money);
		Player.Execute("wait 10");
		Assert.Null(Player.LastException);
		Assert.True(gm.money > -140f + 20);
		Assert.True(consumer.agentReceiveCountdown > 0);
	}

	// A loop from the origin straight back to it: the origin is no filter gate, so building it ends.
	[Fact]
	public void LoopBackToOriginEarnsMoney() {
		Player.Boot("circuit");
		Player.RunFrames(1);
		Draw(17, 11, 17, 12, 16, 12, 16, 11, 17, 11);
		Player.Execute("wait 3");
		Assert.Null(Player.LastException);
		Assert.True(CircuitGridManager.Instance.money > 100f - 4 * 10);
	}
}
