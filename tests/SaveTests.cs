using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests {

	[Fact]
	public void SplitCutsOnlyAtTheOuterLevel() {
		Assert.Equal(new[] { "a", "[b,c]", "d" }, Ferr_JSON._Split("a,[b,c],d", ',', true));
		Assert.Equal(new[] { "a", "[b", "c]", "d" }, Ferr_JSON._Split("a,[b,c],d", ','));
		Assert.Equal(new[] { "\"a\"", "{\"b\":1}" }, Ferr_JSON._Split("\"a\":{\"b\":1}", ':', true));
	}

	[Fact]
	public void DatabaseSavesLoadsAndResets() {
		string tData = TestGame.NewData();
		Ferr_JSONValue tSave = new Ferr_JSONValue();
		tSave["money"] = 1234;
		tSave["items.equipped"] = new Ferr_JSONValue(new object[] { 101, 201, 0, 401 });
		tSave["completed_env"] = new Ferr_JSONValue(new object[] { true, false, false });
		Database.Instance.SaveGame(tSave);

		Ferr_JSONValue tLoaded = Database.Instance.LoadGame();
		Assert.Equal(tSave.ToString(), tLoaded.ToString());
		Assert.Equal(1234, System.Convert.ToInt32(tLoaded["money"].data));
		Assert.Equal(4, tLoaded["items.equipped"].Length);
		Assert.Equal(201, System.Convert.ToInt32(tLoaded["items"]["equipped"][1].data));
		Assert.True((bool)tLoaded["completed_env"][0].data);

		Database.Instance.ResetGame();
		Assert.False(File.Exists(Path.Combine(tData, "SettingsData.dat")));
		Assert.Null(Database.Instance.LoadGame());

		using (BinaryWriter tWriter = new BinaryWriter(File.Create(Path.Combine(tData, "SettingsData.dat")))) {
			tWriter.Write("{\"money\":");
		}
		Assert.Null(Database.Instance.LoadGame());
	}

	class Settings {
		public int level = 3;
		public float volume = 0.5f;
		public string name = "Nate";
		public bool on = true;
		private int hidden = 7;
	}

	[Fact]
	public void ParseReportsBadTextAndMakeShallowWritesPublicFields() {
		Ferr_JSONValue tBad = Ferr_JSON.Parse("{\"a\":[1,2}");
		Assert.True(Ferr_JSON.failed);
		Assert.NotNull(Ferr_JSON.error);
		Assert.NotNull(tBad);

		Ferr_JSONValue tShallow = Ferr_JSON.MakeShallow(new Settings());
		Ferr_JSONValue tRead = Ferr_JSON.Parse(tShallow.ToString());
		Assert.False(Ferr_JSON.failed);
		Assert.Equal(4, tRead.Length);
		Assert.Equal(3, System.Convert.ToInt32(tRead["level"].data));
		Assert.Equal(0.5f, System.Convert.ToSingle(tRead["volume"].data));
		Assert.Equal("Nate", (string)tRead["name"].data);
		Assert.True((bool)tRead["on"].data);
	}
}
