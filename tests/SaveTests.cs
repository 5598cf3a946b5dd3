/*
 * Checks the splitting and parsing of Ferr_JSON, how it writes a null field, and that
 * Database.LoadGame gives null for a cut-off save file.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests {

	[Fact]
	public void SplitCutsOnlyAtTheOuterLevel() {
		// When the third argument is true, commas inside brackets do not cut; without it, every
		// comma cuts.
		Assert.Equal(new[] { "a", "[b,c]", "d" }, Ferr_JSON._Split("a,[b,c],d", ',', true));
		Assert.Equal(new[] { "a", "[b", "c]", "d" }, Ferr_JSON._Split("a,[b,c],d", ','));
		Assert.Equal(new[] { "\"a\"", "{\"b\":1}" }, Ferr_JSON._Split("\"a\":{\"b\":1}", ':', true));
		// A bracket inside a quoted string must not upset nesting, so "money" still parses to 803.
		Assert.Equal(803, Ferr_JSON.Parse("{\"note\":\"[slot 2\",\"money\":803}")["money"].data);
	}

	[Fact]
	public void MakeShallowWritesANullFieldAsNull() {
		Assert.Equal("{\"name\":\"a\",\"val\":null}", Ferr_JSON.MakeShallow(new Ferr_JSONObject("a", null)).ToString());
	}

	[Fact]
	public void DatabaseLoadsACutFileAsNull() {
		TestGame.NewData();
		// BinaryWriter stores a length-prefixed string, here a JSON fragment cut off after
		// "money":.
		using (BinaryWriter tWriter = new BinaryWriter(File.Create(Path.Combine(Application.persistentDataPath, "SettingsData.dat")))) {
			tWriter.Write("{\"money\":");
		}
		Assert.Null(Database.Instance.LoadGame());
	}
}
