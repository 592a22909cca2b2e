using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Xunit;

public class SaveTests {
	[Fact]
	public void LoadReportsMissingAndBrokenFilesBeforeTouchingTheWorld() {
		string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		string oldDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		try {
			Assert.Equal(LoadResult.NoSaveFileFound, GameSaveFile.Load("none"));
			File.WriteAllText(Path.Combine(dir, "broken.xml"), "<GameSaveFile><chunks><CoordData>");
			// No scene exists here, so a load that reached the world would throw instead.
			Assert.Equal(LoadResult.Error, GameSaveFile.Load("broken"));
			Assert.Equal("broken", FileManager.FileNames()[0].name);
		} finally {
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", oldDir);
			Directory.Delete(dir, true);
		}
	}

	[Fact]
	public void SaveFileKeepsWorldAndGameStateThroughXml() {
		GameSaveFile file = new GameSaveFile();
		file.creativeMode = true;
		file.cameraTransform = new TransformData();
		file.cameraTransform.pX = 4f;
		CoordData chunk = new CoordData();
		chunk.z = -1;
		file.chunks = new List<CoordData> { chunk };
		WaterData water = new WaterData();
		water.fill = 0.5f;
		water.sourceFlag = "y";
		water.AddPosition("p", new GridPos(1, 0, 2));
		file.water = new List<WaterData> { water };
		BuildingData building = new BuildingData();
		building.position = PositionData.Write(new GridPos(3, 0, 3));
		building.type = BuildingType.Base;
		file.buildings = new List<BuildingData> { building };
		AgentData agent = new AgentData();
		agent.behaviors = new List<BehaviorData> { new BehaviorData() };
		agent.behaviors[0].subBehavior = new BehaviorData();
		file.agents = new List<AgentData> { agent };
		file.researchInventory = new List<ItemCount> { new ItemCount(ItemType.Gold, 3) };
		file.tutorial = new TutorialManager();
		file.tutorial.hasBuiltBase = true;
		file.tutorial.buildingAlerts.Add(BuildingType.Farm);

		XmlSerializer serializer = new XmlSerializer(typeof(GameSaveFile));
		StringWriter writer = new StringWriter();
		serializer.Serialize(writer, file);
		GameSaveFile loaded = (GameSaveFile)serializer.Deserialize(new StringReader(writer.ToString()));

		Assert.True(loaded.creativeMode);
		Assert.Equal(4f, loaded.cameraTransform.pX);
		Assert.Equal(-1, loaded.chunks[0].z);
		Assert.Equal(new GridPos(1, 0, 2), loaded.water[0].PosForProperty("p"));
		Assert.Equal("y", loaded.water[0].sourceFlag);
		GridPos buildingPos;
		Assert.True(PositionData.ReadPosition(loaded.buildings[0].position, out buildingPos));
		Assert.Equal(new GridPos(3, 0, 3), buildingPos);
		Assert.NotNull(loaded.agents[0].behaviors[0].subBehavior);
		Assert.Equal(3, loaded.researchInventory[0].count);
		Assert.True(loaded.tutorial.hasBuiltBase);
		Assert.Equal(BuildingType.Farm, loaded.tutorial.buildingAlerts[0]);
	}
}
