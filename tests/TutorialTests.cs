/*
 * Plays the tutorial from a fresh start by typing scripted clicks, touches and waits, then checks
 * the stage saved in "tutorial_completed" after each part. The first part must end at 50 with the
 * game in the bay. A bay tour through the map, cargo and a level launch must raise it to 75 and
 * complete the first level. The item tour must then finish at 100.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TutorialTests {

	/// <summary>
	/// Clicking the dialog container moves the tutorial dialog on by one step.
	/// </summary>
	const string Dialog = "click HUD/DialogContainer";

	[Fact]
	public void TheTutorialPlaysThroughToTheBayAndItsItemTour() {
		TestGame.NewData();
		TestGame.Start();
		TestGame.Type("wait 3", "click Menu/Play", "wait 5", Dialog, "wait 3", Dialog, "wait 5", "touch -4 0", "wait 8");
		Assert.True(Tutorial.Instance.InTutorial);
		// Game time is paused while the tutorial waits for the in-game button press.
		Assert.Equal(0f, Time.timeScale);
		TestGame.Type("click HUD/InGamePanel/Button 1", "wait 7", Dialog, "wait 3", Dialog, "wait 3", Dialog, "wait 12");
		Assert.Equal(50, PlayerPrefs.GetInt("tutorial_completed"));
		Assert.Equal(State.Bay, GameManager.Instance.State);
		Assert.False(Tutorial.Instance.InTutorial);

		// The bay tour opens the map and cargo, launches a level, holds a touch at 2,0 for 60
		// seconds, then taps the end chest and continues past the stats.
		TestGame.Type(Dialog, "wait 3", Dialog, "wait 2", "click HUD/BayPanel/MapHighlight/Tap", "wait 2",
			"click HUD/BayPanel/Map Modal/Continue", "wait 3", Dialog, "wait 3", Dialog, "wait 2",
			"click HUD/BayPanel/CargoHighlight/Tap", "wait 3", Dialog, "wait 1", "click HUD/BayPanel/Cargo Modal/Frame/Launch",
			"wait 7", Dialog, "wait 3", Dialog, "touch 2 0", "wait 60", "tapobj EndLevelChest(Clone)", "wait 8",
			"click HUD/BayPanel/Stats Modal/Continue_BG_Shadow/Continue_BG/Continue", "wait 3");
		Assert.Equal(75, PlayerPrefs.GetInt("tutorial_completed"));
		// The level played in the bay tour is the first level of the first environment.
		Assert.True(LevelManager.Instance.Environments[0].Levels[0].Completed);

		TestGame.Type(Dialog, "wait 3", Dialog, "wait 1", "click HUD/BayPanel/ItemHighlight/Tap", "wait 3",
			Dialog, "wait 3", Dialog, "wait 3", Dialog, "wait 1");
		Assert.Equal(100, PlayerPrefs.GetInt("tutorial_completed"));
		// After the item tour the Game scene is still the active one.
		Assert.Equal("Game", SceneManager.GetActiveScene().name);
	}
}
