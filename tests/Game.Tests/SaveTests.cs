using System.IO;
using Xunit;

public class SaveTests {
	[Fact]
	public void ProgressIsSavedScrambledAndLoadsBack() {
		string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		var data = new GameData();
		data._stageMedals[3] = Medal.Gold;
		data._stageTimes[3] = 12.5f;

		SaveHelper.Save(path, data, encrypt: true);
		string text = File.ReadAllText(path);
		GameData loaded = SaveHelper.Load<GameData>(path, encrypt: true);
		File.Delete(path);

		Assert.DoesNotContain("_stageMedals", text);
		Assert.Equal(Medal.Gold, loaded._stageMedals[3]);
		Assert.Equal(12.5f, loaded._stageTimes[3]);
	}

	[Fact]
	public void FileThatDoesNotParseGivesNoData() {
		string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		File.WriteAllText(path, "not json {");

		GameData loaded = SaveHelper.Load<GameData>(path, encrypt: true);
		File.Delete(path);

		Assert.Null(loaded);
	}
}
