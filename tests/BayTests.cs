using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BayTests {

	const string ShopFrame = "HUD/BayPanel/Shop Modal/Frame";
	const string Shotguns = ShopFrame + "/Items Container/Shotguns/Body/Inside/ItemGrid/Items/Item(Clone)";

	static void OpenBay() {
		TestGame.NewData();
		PlayerPrefs.SetInt("tutorial_completed", 100);
		TestGame.Start();
		TestGame.Type("wait 2.5", "click Menu/Play", "wait 4");
	}

	static int Money {
		get { return Player.Instance.PlayerData.Money; }
	}

	[Fact]
	public void TheShopSellsEquipsAndUpgradesWhatMoneyAllows() {
		OpenBay();
		PlayerData tPlayer = Player.Instance.PlayerData;
		TestGame.Type("click HUD/BayPanel/Buttons/Shop", "wait 1", "click " + Shotguns + "#2", "wait 0.5");
		Item tSpread = Shop.Instance.GetItems(ItemType.Shotgun)[1];
		Assert.Equal("$" + tSpread.Data.Cost, TestGame.Find<Text>(ShopFrame + "/Info/Cost").text);
		TestGame.Type("click " + ShopFrame + "/Info/ButtonBG/Button", "wait 1");
		Assert.Equal(500 - tSpread.Data.Cost, Money);
		Assert.Same(tSpread, tPlayer.CurrentItems[ItemType.Shotgun]);
		Assert.Contains("BOUGHT", TestGame.Find<Text>("HUD/Modal/Window/Text").text);

		TestGame.Type("click HUD/Modal", "wait 0.5", "click " + Shotguns + "#3", "wait 0.5", "click " + ShopFrame + "/Info/ButtonBG/Button", "wait 1");
		Assert.Equal(500 - tSpread.Data.Cost, Money);
		Assert.False(tPlayer.OwnsItem(Shop.Instance.GetItems(ItemType.Shotgun)[2]));

		TestGame.Type("click " + Shotguns + "#1", "wait 0.5", "click " + ShopFrame + "/Info/ButtonBG/Button", "wait 0.5");
		Assert.Equal(0, tPlayer.CurrentItems[ItemType.Shotgun].Data.Level);
		tPlayer.Money = 1000;
		TestGame.Type("click " + ShopFrame + "/Info/NameBG_Brown/NameBG/Upgrades/Upgrade 1/Icon", "wait 0.5",
			"click " + ShopFrame + "/Upgrade Modal/WindowBG/Window/BuyBG/Buy", "wait 0.5");
		Item tRegular = tPlayer.CurrentItems[ItemType.Shotgun];
		Assert.Single(tRegular.UpgradesUnlocked);
		Assert.Equal(1000 - tRegular.UpgradesUnlocked[0].Cost, Money);
		Assert.Contains("[" + tRegular.Data.ItemID + ",[1,", System.IO.File.ReadAllText(System.IO.Path.Combine(Application.persistentDataPath, "SettingsData.dat")));
	}

	[Fact]
	public void ALevelIsWonAndPaidOut() {
		OpenBay();
		TestGame.Type("click HUD/BayPanel/Buttons/Cargo", "wait 1", "click HUD/BayPanel/Cargo Modal/Frame/Launch", "wait 5");
		Assert.Equal(State.InGame, GameManager.Instance.State);
		Assert.True(LevelManager.Instance.CurrentLevel.LevelStarted);
		TestGame.Type("touch 2 0", "wait 60");
		Assert.NotNull(EngineHost.Find("EndLevelChest(Clone)"));
		TestGame.Type("tapobj EndLevelChest(Clone)", "wait 8");
		Assert.Equal(State.Bay, GameManager.Instance.State);
		Assert.Equal("Mission Success", TestGame.Find<Text>("HUD/BayPanel/Stats Modal/HeaderContainer/HeaderBG/HeaderBevel/Header/Text").text);
		int tPayout = int.Parse(TestGame.Find<Text>("HUD/BayPanel/Stats Modal/TotalPayoutShadow/Payout/Cargo Delivered/Value").text);
		Assert.True(tPayout >= 200);
		Assert.Equal(500 + tPayout, Money);
		Assert.True(LevelManager.Instance.Environments[0].Levels[0].BestStarRating > 0);
		TestGame.Type("click HUD/BayPanel/Stats Modal/Continue_BG_Shadow/Continue_BG/Continue", "wait 2");
		Assert.Same(LevelManager.Instance.Environments[0].Levels[1], LevelManager.Instance.CurrentLevel);
	}

	[Fact]
	public void PauseSavesOptionsAndAFailedEscapeReturnsToTheBay() {
		OpenBay();
		const string Pause = "HUD/InGamePanel/PausePanel";
		TestGame.Type("click HUD/BayPanel/Buttons/Cargo", "wait 1", "click HUD/BayPanel/Cargo Modal/Frame/Launch", "wait 5",
			"click HUD/InGamePanel/Pause", "wait 1");
		Assert.Equal(0f, Time.timeScale);
		TestGame.Type("click " + Pause + "/Main/Options", "wait 0.5", "slider " + Pause + "/Options/Sliders/Music 0.3",
			"toggle " + Pause + "/Options/Thumb on", "click " + Pause + "/Options/Back", "wait 0.5");
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("music_volume"));
		Assert.Equal(1, PlayerPrefs.GetInt("player_pos"));
		TestGame.Type("click " + Pause + "/Main/EscapeFail", "wait 6");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(State.Bay, GameManager.Instance.State);
		Assert.Equal("Mission Failure", TestGame.Find<Text>("HUD/BayPanel/Stats Modal/HeaderContainer/HeaderBG/HeaderBevel/Header/Text").text);
		Assert.False(LevelManager.Instance.Environments[0].Levels[0].Completed);
	}

	[Fact]
	public void TheMapRefusesALockedEnvironmentAndOpensAnUnlockedOne() {
		OpenBay();
		TestGame.Type("click HUD/BayPanel/Buttons/Map", "wait 1", "click HUD/BayPanel/Map Modal/Map/Environment 2", "wait 1");
		Assert.Equal("YOU HAVEN'T OPENED THE PORTAL TO THIS GALAXY YET!", TestGame.Find<Text>("HUD/Modal/Window/Text").text);
		Assert.Same(LevelManager.Instance.Environments[0], LevelManager.Instance.CurrentEnvironment);
		LevelManager.Instance.Environments[1].Unlocked = true;
		TestGame.Type("click HUD/Modal", "wait 0.5", "click HUD/BayPanel/Map Modal/Exit", "wait 1", "click HUD/BayPanel/Buttons/Map", "wait 1",
			"click HUD/BayPanel/Map Modal/Map/Environment 2", "wait 1");
		Assert.Same(LevelManager.Instance.Environments[1], LevelManager.Instance.CurrentEnvironment);
	}

	[Theory]
	[InlineData(0)]
	[InlineData(2)]
	[InlineData(3)]
	[InlineData(4)]
	public void EachAttachmentIsUsedFromTheItemButtonAndCoolsDown(int aLevel) {
		OpenBay();
		Player.Instance.PlayerData.Money = 100000;
		Item tAttachment = Shop.Instance.GetItems(ItemType.Attachment).First(i => i.Data.Level == aLevel);
		Shop.Instance.BuyItem(tAttachment);
		Assert.Same(tAttachment, Player.Instance.PlayerData.CurrentItems[ItemType.Attachment]);
		TestGame.Type("click HUD/BayPanel/Buttons/Cargo", "wait 1", "click HUD/BayPanel/Cargo Modal/Frame/Launch", "touch -4 0", "wait 12");
		GameObject tCountdown = EngineHost.Find("HUD/InGamePanel/Button 1/Button/Countdown");
		Assert.False(tCountdown.activeSelf);
		TestGame.Type("click HUD/InGamePanel/Button 1", "wait 0.5");
		Assert.True(tCountdown.activeSelf);
	}

	[Fact]
	public void TheDebugDrawerCompletesAndLoadsAndTheFlightPanelsSpawnAndSetQuality() {
		OpenBay();
		const string Tests = "HUD/BayPanel/Debug/Tests/Dropdown/";
		TestGame.Type("click HUD/BayPanel/Debug/Arrow", "click HUD/BayPanel/Debug/Tests/Header", "wait 1");
		for (int i = 0; i < 4; i++) {
			TestGame.Type("click " + Tests + "CompleteNextCargo");
		}
		Assert.Equal(new[] { "1-1", "1-2", "1-3", "1-4" }, Player.Instance.PlayerData.CompletedLevels.Select(l => l.name));
		TestGame.Type("click " + Tests + "Load", "wait 0.5");
		Assert.Equal(4, Player.Instance.PlayerData.CompletedLevels.Count);

		TestGame.Type("click HUD/BayPanel/Buttons/Cargo", "wait 1", "click HUD/BayPanel/Cargo Modal/Frame/Launch", "wait 5",
			"click HUD/InGamePanel/SpawnContainer/Toggle", "click HUD/InGamePanel/QualityContainer/Toggle", "wait 0.5",
			"click HUD/InGamePanel/SpawnContainer/Spawns/Worm", "click HUD/InGamePanel/QualityContainer/Qualities/Low", "wait 0.1");
		Assert.Single(Object.FindObjectsOfType<Worm>());
		Assert.Equal(0, PlayerPrefs.GetInt("quality"));
	}
}
