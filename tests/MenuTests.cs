/*
 * Drives the menu end to end by typing host input lines such as click, slider, toggle and wait,
 * then reads scenes, UI components, PlayerPrefs and files. Each test calls TestGame.NewData first
 * for an empty data folder. StartToMenu only restarts the host, so calling it again inside a test
 * acts as a second launch on the same saved data. The tests cover the splash-to-menu path, loading
 * the game, settings that persist, credits, confirmed resets and quitting.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests {

	/// <summary>
	/// No NewData here, so a second call keeps the PlayerPrefs and files written by the first run.
	/// </summary>
	static void StartToMenu() {
		TestGame.Start();
		TestGame.Type("wait 3");
	}

	[Fact]
	public void SplashLeadsToTheMenuWithVersionAndDefaults() {
		TestGame.NewData();
		TestGame.Start();
		Assert.Equal("Splash", SceneManager.GetActiveScene().name);
		TestGame.Type("wait 3");
		Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
		Assert.Equal("V " + Application.version, TestGame.Find<Text>("Menu/Version").text);
		Assert.Equal(1f, TestGame.Find<Slider>("Menu/SettingsPanel/Music").value);
		Assert.Equal(1f, TestGame.Find<Slider>("Menu/SettingsPanel/SFX").value);
		Assert.Equal(1f, TestGame.Find<Slider>("Menu/SettingsPanel/Parallax").value);
		// On fresh data the quality slider starts at 2, and a save-data reset restores it to 2
		// (see ResetsAskFirstAndNoChangesNothing).
		Assert.Equal(2f, TestGame.Find<Slider>("Menu/SettingsPanel/Quality").value);
		Assert.False(TestGame.Find<Toggle>("Menu/SettingsPanel/Thumb").isOn);
		Assert.True(TestGame.Find<Toggle>("Menu/SettingsPanel/Health").isOn);
		// The default of -1 shows that first start writes the key as 0 rather than leaving it
		// missing.
		Assert.Equal(0, PlayerPrefs.GetInt("tutorial_completed", -1));
	}

	[Fact]
	public void PlayLoadsTheGameThroughTheLoadingScene() {
		TestGame.NewData();
		StartToMenu();
		// About 1.1 seconds after the Play click, the Loading scene is active.
		TestGame.Type("click Menu/Play", "wait 1.1");
		Assert.Equal("Loading", SceneManager.GetActiveScene().name);
		Image tFill = TestGame.Find<Image>("Canvas/Fill");
		TestGame.Type("wait 1.1");
		// The fill image must have advanced while loading runs, before the switch to the game
		// scene.
		Assert.True(tFill.fillAmount > 0f);
		TestGame.Type("wait 1");
		// The scene is checked by build index against Scenes.Game rather than by name.
		Assert.Equal((int)Scenes.Game, SceneManager.GetActiveScene().buildIndex);
	}

	[Fact]
	public void SettingsAreSavedAndShownAfterARestart() {
		TestGame.NewData();
		StartToMenu();
		TestGame.Type("click Menu/Settings", "wait 0.5");
		Assert.Equal(1f, TestGame.Find<CanvasGroup>("Menu/SettingsPanel").alpha);
		// Moving Quality to 0.6 stores 1 in "quality" and the slider reads 1 after restart, Thumb
		// on stores 1 in "player_pos", and Health off stores 0 in "health_warning".
		TestGame.Type("slider Menu/SettingsPanel/Music 0.25", "slider Menu/SettingsPanel/SFX 0.5", "slider Menu/SettingsPanel/Parallax 0.75",
			"slider Menu/SettingsPanel/Quality 0.6", "toggle Menu/SettingsPanel/Thumb on", "toggle Menu/SettingsPanel/Health off");
		Assert.Equal(0.25f, PlayerPrefs.GetFloat("music_volume"));
		// The music volume is applied at once to the AudioSource named Music, not only saved.
		Assert.Equal(0.25f, TestGame.Find<AudioSource>("Music").volume);
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("sfx_volume"));
		Assert.Equal(0.75f, PlayerPrefs.GetFloat("parallax"));
		Assert.Equal(1, PlayerPrefs.GetInt("quality"));
		Assert.Equal(1, PlayerPrefs.GetInt("player_pos"));
		Assert.Equal(0, PlayerPrefs.GetInt("health_warning"));
		TestGame.Type("click Menu/SettingsPanel/Close", "wait 0.5");
		// After closing and a 0.5-second wait, the panel is deactivated, not just faded out.
		Assert.False(EngineHost.Find("Menu/SettingsPanel").activeSelf);

		// The restart keeps the same data folder, so the sliders and toggles must show the saved
		// values.
		StartToMenu();
		Assert.Equal(0.25f, TestGame.Find<Slider>("Menu/SettingsPanel/Music").value);
		Assert.Equal(0.5f, TestGame.Find<Slider>("Menu/SettingsPanel/SFX").value);
		Assert.Equal(0.75f, TestGame.Find<Slider>("Menu/SettingsPanel/Parallax").value);
		Assert.Equal(1f, TestGame.Find<Slider>("Menu/SettingsPanel/Quality").value);
		Assert.True(TestGame.Find<Toggle>("Menu/SettingsPanel/Thumb").isOn);
		Assert.False(TestGame.Find<Toggle>("Menu/SettingsPanel/Health").isOn);
	}

	[Fact]
	public void CreditsOpenAndClose() {
		TestGame.NewData();
		StartToMenu();
		TestGame.Type("click Menu/Credits", "wait 0.5");
		Assert.True(EngineHost.Find("Menu/CreditsPanel").activeSelf);
		Assert.Equal(1f, TestGame.Find<CanvasGroup>("Menu/CreditsPanel").alpha);
		TestGame.Type("click Menu/CreditsPanel/Close", "wait 0.5");
		Assert.False(EngineHost.Find("Menu/CreditsPanel").activeSelf);
	}

	[Fact]
	public void ResetsAskFirstAndNoChangesNothing() {
		// The data folder path is kept so the test can create and then check the save file.
		string tData = TestGame.NewData();
		StartToMenu();
		PlayerPrefs.SetInt("tutorial_completed", 100);
		PlayerPrefs.SetFloat("music_volume", 0.3f);
		// This file exists only so the test can prove that resetting save data deletes it.
		File.WriteAllText(Path.Combine(tData, "SettingsData.dat"), "x");

		// ResetTutorials only opens a confirmation warning; nothing changes until Yes is clicked.
		TestGame.Type("click Menu/Settings", "click Menu/SettingsPanel/ResetTutorials", "wait 0.5");
		Assert.Equal("Are you sure you want to reset all tutorials?", TestGame.Find<Text>("Menu/Warning/Text").text);
		// Clicking No must close the warning and leave the value of 100 untouched.
		TestGame.Type("click Menu/Warning/No", "wait 0.5");
		Assert.False(EngineHost.Find("Menu/Warning").activeSelf);
		Assert.Equal(100, PlayerPrefs.GetInt("tutorial_completed"));

		TestGame.Type("click Menu/SettingsPanel/ResetTutorials", "wait 0.5", "click Menu/Warning/Yes", "wait 0.5");
		Assert.Equal(0, PlayerPrefs.GetInt("tutorial_completed"));
		Assert.False(EngineHost.Find("Menu/Warning").activeSelf);

		// Resetting save data deletes the file, removes "tutorial_completed" entirely, and returns
		// music to 1 in both prefs and slider and quality to 2.
		TestGame.Type("click Menu/SettingsPanel/ResetSaveData", "wait 0.5");
		Assert.StartsWith("Do you really want to delete your save data?", TestGame.Find<Text>("Menu/Warning/Text").text);
		TestGame.Type("click Menu/Warning/Yes", "wait 0.5");
		Assert.False(File.Exists(Path.Combine(tData, "SettingsData.dat")));
		Assert.False(PlayerPrefs.HasKey("tutorial_completed"));
		Assert.Equal(1f, PlayerPrefs.GetFloat("music_volume"));
		Assert.Equal(1f, TestGame.Find<Slider>("Menu/SettingsPanel/Music").value);
		Assert.Equal(2, PlayerPrefs.GetInt("quality"));
	}

	[Fact]
	public void QuitEndsTheHost() {
		TestGame.NewData();
		StartToMenu();
		// The Quit click makes Execute return false and sets EngineHost.QuitRequested.
		Assert.False(HostInput.Execute("click Menu/Quit"));
		Assert.True(EngineHost.QuitRequested);
	}
}
