/*
 * Drives the menu scenes by taps and elapsed time, then checks the drawn buttons, the loaded
 * scene, the played sounds, the saved choices and the reported scores. Each test starts from
 * Host.Start, so the prefs file is empty unless keepPrefs is passed. Waits such as Engine.Run(1)
 * let the slide-in finish before buttons can be tapped. A scene change happens only after its
 * delay has run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Only elements of the Button kind count, so a label with the same text does not.
	/// </summary>
	static bool Button(string text) { return Engine.drawn.Any(d => d.kind == "Button" && d.text == text); }

	/// <summary>
	/// Moves the player to the target's x and z but keeps its own height, then runs 0.2 s so the
	/// game can react to the new position.
	/// </summary>
	static void Teleport(GameObject player, GameObject target)
	{
		player.transform.position = new Vector3(target.transform.position.x, player.transform.position.y, target.transform.position.z);
		Engine.Run(0.2f);
	}

	[Fact]
	public void MainMenuSlidesInAndItsEntriesLeadOn()
	{
		Host.Start("MainMenu");
		Engine.Frame();
		Assert.Contains(Engine.drawn, d => d.kind == "Label" && d.text == "New Escape");
		// Straight after loading, the entry is drawn as a label and not yet as a button; the
		// buttons appear after one second of slide-in.
		Assert.False(Button("New Escape"));
		Engine.Run(1);
		Assert.All(new[] { "New Escape", "Options", "Tutorial", "Credits", "Exit" }, l => Assert.True(Button(l)));
		Assert.False(Host.Shows("Records"));
		Host.Click("New Escape");
		Assert.Equal("SoundEffects(Clone): click", Engine.played.Last());
		Engine.Run(1);
		// One second after the tap the old scene is still loaded, and after a further 1.5 s
		// OptionMenu is.
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Engine.Run(1.5f);
		Assert.Equal("OptionMenu", Application.loadedLevelName);
		Host.Start("MainMenu");
		Engine.Run(1);
		Host.Click("Exit");
		Assert.True(Engine.quitRequested);
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void OptionsAreSwitchedKeptAndLeftByMenu()
	{
		Host.Start("MainMenu");
		Engine.Run(1);
		Host.Click("Options");
		Engine.Run(1.2f);
		// The audio button cycles through ON, MUTE, MUSIC OFF and back to ON. The listener volume
		// is 0 only in MUTE. The loop taps the first three labels and expects the next label each
		// time.
		string[] cycle = { "Audio:ON", "Audio:MUTE", "Audio:MUSIC OFF", "Audio:ON" };
		float[] listener = { 1, 0, 1, 1 };
		for (int i = 0; i < 3; i++) {
			Host.Click(cycle[i]);
			Engine.Frame();
			Assert.True(Button(cycle[i + 1]));
			Assert.Equal(listener[i + 1], AudioListener.volume);
		}
		// This extra tap leaves the audio on MUTE, which the restart below expects to find
		// restored.
		Host.Click("Audio:ON");
		Host.Click("Input:Free Stick");
		Host.Click("Violence:No");
		Engine.Frame();
		Assert.True(Button("Input:D-Pad"));
		Assert.True(Button("Violence:Yes"));

		// Because keepPrefs is set, the prefs file survives, so the three choices saved above must
		// come back.
		Host.Start("MainMenu", keepPrefs: true);
		Engine.Run(1);
		Host.Click("Options");
		Engine.Run(1.2f);
		Assert.All(new[] { "Audio:MUTE", "Input:D-Pad", "Violence:Yes" }, l => Assert.True(Button(l)));
		Assert.Equal(0, AudioListener.volume);
		Host.Click("Menu");
		Engine.Run(1.2f);
		Assert.True(Button("New Escape"));
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void EscapeSetupChoicesAreTakenAndTheLiteBuildLocksTheKey()
	{
		Host.Start("OptionMenu");
		Engine.Run(1);
		Assert.Equal(4, Engine.drawn.Count(d => d.kind == "Toolbar"));
		Host.Click("Yes");
		Host.Click("no");
		Host.Click("large");
		// "normal" appears on two toolbars; the second one sets the difficulty. The expected
		// values are in the order quizMode, mazeTime, size, difficulty.
		Host.Click("normal", 2);
		Assert.Equal(new[] { 1, 0, 2, 1 }, new[] { GlobalVariable.quizMode, GlobalVariable.mazeTime, GlobalVariable.mazeSizeIndex, GlobalVariable.mazeDifficultyIndex });
		Assert.Equal(4, Engine.played.Count(p => p.EndsWith(": click")));

		// In the lite build, choosing "Yes" for the key leaves quizMode at 0 and plays the tile
		// sound instead of a click.
		GlobalVariable.isLiteVersion = true;
		Host.Click("No");
		Host.Click("Yes");
		Assert.Equal(0, GlobalVariable.quizMode);
		Assert.EndsWith(": tile", Engine.played.Last());
		Host.Click("Menu");
		Engine.Run(2.5f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Empty(Host.Errors());
	}

	// Achievements and leaderboards: a map piece reports progress, a win reports its score, the
	// records panel shows both, and the reset clears them.
	[Fact]
	public void PlayedEscapeIsReportedAndShownInTheRecordsPanel()
	{
		Host.Start("MainMenu");
		Engine.Run(1);
		Host.Click("New Escape");
		Engine.Run(2.5f);
		Host.Click("escape!");
		Engine.Run(2.5f);
		Assert.Equal("Game", Application.loadedLevelName);
		LevelCreateScript level = (LevelCreateScript)GameObject.FindGameObjectWithTag("LevelGenerator").GetComponent("LevelCreateScript");
		foreach (GameObject g in level.mazeGroups) g.SetActiveRecursively(true);
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		Teleport(player, GameObject.FindGameObjectWithTag("map"));
		// Picking up a single map piece reports progress 10 for map10.
		Assert.Equal(10, Engine.achievements["map10"]);
		Teleport(player, GameObject.FindGameObjectWithTag("FinishArea"));
		Engine.Run(5);
		Assert.Equal("WinScene", Application.loadedLevelName);
		Assert.True(Engine.scores.ContainsKey("lead0_0"));

		Host.Click("Menu");
		Engine.Run(2.5f);
		((Gui_MainMenu)GameObject.Find("Gui_MainMenu").GetComponent("Gui_MainMenu")).setNextMenu(Gui_MainMenu.MenuKind.RecordMenu);
		Engine.Run(1.2f);
		Host.Click("Achievements");
		Assert.Contains("map10 10%", Engine.log.Last());
		Host.Click("Leaderboards");
		Assert.Contains("lead0_0 ", Engine.log.Last());
		// The reset clears the achievements and also removes the "0_0" pref.
		GameCenter.ResetAchievements();
		Assert.Empty(Engine.achievements);
		Assert.False(PlayerPrefs.HasKey("0_0"));
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void LoseScreenRetriesOrGoesBackToTheMenu()
	{
		Host.Start("LoseScene");
		Engine.Run(1);
		Host.Click("Retry");
		Engine.Run(2.5f);
		Assert.Equal("Game", Application.loadedLevelName);
		Host.Start("LoseScene");
		Engine.Run(1);
		Host.Click("Menu");
		Engine.Run(2.5f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Empty(Host.Errors());
	}

	// The slides wait, advance by a tap or by time, and the last one leads to the menu.
	[Fact]
	public void TutorialShowsItsSlidesThenReturns()
	{
		Host.Start("Tutorial");
		GUITexture slide = GameObject.Find("StoryTeller").guiTexture;
		Engine.Run(2.5f);
		Assert.Equal("story1", slide.texture.name);
		// The tap moves to story2 before story1's time is up; the later slides advance after 8.5 s
		// each without a tap.
		Engine.TapAt(240, 160);
		Engine.Run(2.5f);
		Assert.Equal("story2", slide.texture.name);
		Engine.Run(8.5f);
		Assert.Equal("story3", slide.texture.name);
		Engine.Run(8.5f);
		Assert.Equal("MainMenu", Application.loadedLevelName);

		Host.Start("Tutorial");
		Engine.Run(0.5f);
		Host.Click("Menu");
		Engine.Run(2.5f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void CreditsEndByWaitingOrByATap()
	{
		Host.Start("Credits");
		// Without a tap the credits are still showing after 5 s and have given way to the menu
		// after 7.5 s. The second run ends them with taps.
		Engine.Run(5);
		Assert.Equal("Credits", Application.loadedLevelName);
		Engine.Run(2.5f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Host.Start("Credits");
		Engine.Run(0.5f);
		Engine.TapAt(100, 100);
		Engine.Run(1);
		Engine.TapAt(100, 100);
		Engine.Run(1.1f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Empty(Host.Errors());
	}
}
