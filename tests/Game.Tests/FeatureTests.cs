/*
 * Drives the game through the Player harness as a user would. Each test starts from scene 1,
 * booted by GameTest with an empty prefs file. It sends text commands through Run (tap, hold,
 * drag, wait, call, get, set and others) and checks the scene objects, the Board and GameData
 * instances, PlayerPrefs and the captured console output. Preferences needed at start are set,
 * written with PlayerPrefs.Save and then read by a fresh Boot, so that order matters. Boards come
 * from Start or Resume in GameTest, and tiles are addressed by their Tile_RR_CC object names.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test for each feature of the game, played through the scene as a user would.
/// </summary>
public class FeatureTests : GameTest
{
	/// <summary>
	/// Nine rows of nine with ten mines, all in the last two rows, so SaveBoard stores it as Level
	/// 1 and tile (0,0) lies far from every mine.
	/// </summary>
	static readonly string[] beginner =
	{
		".........",
		".........",
		".........",
		".........",
		".........",
		".........",
		".........",
		"*********",
		"........*",
	};

	/// <summary>
	/// Names of the screens whose own GameObject is active, in the order of Game.screens.
	/// </summary>
	static string[] ActiveScreens()
	{
		return Game.screens.Where(s => s.gameObject.activeSelf).Select(s => s.gameObject.name).ToArray();
	}

	[Fact]
	public void LaunchLoadsTheMenuAfterTheSplashThenAppliesTheSavedSound()
	{
		// Saved before Boot(0), so the splash scene starts with sound switched off in the prefs
		// file.
		PlayerPrefs.SetInt("Sound", 0);
		PlayerPrefs.Save();
		Boot(0);
		// The prefs file starts empty, so a default of 7 tells a key the boot wrote as 0 apart
		// from one never written.
		foreach (string key in new[] { "addisplay", "AdShow", "showAd" }) Assert.Equal(0, PlayerPrefs.GetInt(key, 7));
		Assert.Null(Engine.Find("Menu"));

		// Past the first second the menu has replaced the splash, yet the Splash object is still
		// found.
		Run("wait 1.1");
		Assert.Equal(new[] { "Menu" }, ActiveScreens());
		Assert.True(Engine.Find("Splash"));
		// Straight after the menu loads, the saved Sound 0 is not applied yet. One second later it
		// has muted the AudioSource and set NGUI's volume to 0.
		Assert.False(Game.GetComponent<AudioSource>().mute);

		Run("wait 1");
		Assert.True(Game.GetComponent<AudioSource>().mute);
		Assert.Equal(0f, NGUITools.soundVolume);
	}

	[Fact]
	public void NewGameBuildsTheChosenLevelOverFrames()
	{
		// Intermediate gives a 16 by 16 board with 40 mines, built over several frames, so
		// isLoading stays true until Loaded steps it through.
		Run("set GameData.isIntermediate true");
		Run("call GameController.New");
		Assert.True(Game.isLoading);
		Loaded();
		Run("call GameController.ShowPlayScreen");

		Tile[,] tiles = Board.inst.tiles;
		Assert.Equal(16, tiles.GetLength(0));
		Assert.Equal(16, tiles.GetLength(1));
		Assert.Equal(40, tiles.Cast<Tile>().Count(t => t.mine));
		foreach (Tile tile in tiles)
		{
			// Names use two digits, so row 3, column 12 is Tile_03_12.
			Assert.Equal($"Tile_{tile.row:00}_{tile.col:00}", tile.gameObject.name);
			Assert.Equal("ModernLabel", tile.numberLabel.gameObject.name);
			// MinesAround counts the 3 by 3 block including the tile itself. That matches a safe
			// tile's number only because the tile is no mine; mines carry -1.
			int around = MinesAround((r, c) => tiles[r, c].mine, 16, 16, tile.row, tile.col);
			Assert.Equal(tile.mine ? -1 : around, tile.number);
		}
		Assert.True(Engine.Find("ModernBackground").activeSelf);
		Assert.Equal("0", Run("get GameController.timeText"));
		Assert.Equal(0, Board.inst.flags);
	}

	[Fact]
	public void TapOpensHoldFlagsDragCancelsAndChordOpensTheRest()
	{
		// A 2 by 3 Custom board with one mine at (0,0). (1,0) touches it and shows 1, so the first
		// tap opens only that tile.
		Resume("*..", "...");
		Run("tap Tile_01_00");
		Assert.Equal(Tile.State.Number, TileAt(1, 0).state);
		// The drag must not open (1,1). The next tap on (1,0) is a chord with no flag against its
		// 1, so (1,1) stays closed.
		Run("drag Tile_01_01 3 3");
		Run("tap Tile_01_00");
		Assert.Equal(Tile.State.Default, TileAt(1, 1).state);
		Run("hold Tile_00_00");
		Assert.True(TileAt(0, 0).flagged);
		// With the mine flagged the chord's count matches. It opens the closed neighbours of
		// (1,0), (0,1) and (1,1), but not (1,2), two columns away.
		Run("tap Tile_01_00");
		Assert.True(TileAt(1, 1).opened && TileAt(0, 1).opened);
		Assert.False(TileAt(1, 2).opened);

		// In Quick Flagging a tap flags the closed tile instead of opening it.
		Run("call GameController.NormalButton");
		Assert.Equal("Quick Flagging", Run("get GameController.modeText"));
		Run("tap Tile_01_02");
		Assert.True(TileAt(1, 2).flagged);
		Run("tap Tile_01_02");
		Run("call GameController.FlagButton");
		Assert.Equal("Normal", Run("get GameController.modeText"));
		// (1,2) has no mine around it, so opening it also opens (0,2), the last closed safe tile,
		// and the game is won.
		Run("tap Tile_01_02");
		Assert.True(TileAt(0, 2).opened);
		Assert.True(Game.isWin);
	}

	[Fact]
	public void HudCountsTimeOnlyWhileAGameRunsAndMinesLessFlags()
	{
		Run("call GameController.New");
		// Three frames into building the board, the progress is strictly between start and end and
		// the timer has not started.
		Player.Step(3);
		float progress = float.Parse(Run("get GameController.loadingProgress"));
		Assert.InRange(progress, 0.01f, 0.99f);
		Assert.Equal(progress, Board.inst.GetLoadingProgress());
		Assert.Equal(0, Board.inst.timeSec);
		Loaded();

		// 1.5 seconds of play show as 1 on the HUD.
		Run("wait 1.5");
		Assert.Equal("1", Run("get GameController.timeText"));
		Run("hold Tile_00_00");
		// minesText is mines less flags, so one flag takes it from 10 to 9.
		Assert.Equal("9", Run("get GameController.minesText"));
		// Leaving for the menu stops the clock, so a further second adds nothing to timeSec.
		Run("call GameController.ShowMenuScreen");
		float paused = Board.inst.timeSec;
		Run("wait 1");
		Assert.Equal(paused, Board.inst.timeSec);
	}

	[Fact]
	public void WinAndLossShowTheResultAndUpdateTheStatistics()
	{
		Resume(beginner);
		Run("tap Tile_00_00");
		// Opening every safe tile wins. All mines are then shown in the Mine state and the
		// Container is activated.
		OpenAllSafe();
		Assert.True(Game.isWin);
		Assert.Equal("LEVEL WIN", Run("get GameController.resultText"));
		Assert.All(Board.inst.tiles.Cast<Tile>().Where(t => t.mine), t => Assert.Equal(Tile.State.Mine, t.state));
		Assert.True(Engine.Find("Container").activeSelf);
		Assert.Contains("[sound] GameWin", output.ToString());
		// The clock stops at the win, so the time text is unchanged a second later.
		string time = Run("get GameController.timeText");
		Run("wait 1");
		Assert.Equal(time, Run("get GameController.timeText"));
		// Index 0 holds this Level 1 board's scores. The first rank equals the play time to two
		// decimals and is dated today as dd/MM/yy; with a single win, the average is that same
		// time.
		GameData.LevelScore score = GameData.inst.levelScores[0];
		Assert.Equal(float.Parse(Run("get GameController.playTimeText")), score.ranks[0], 2);
		Assert.Equal(DateTime.Today.ToString("dd/MM/yy"), score.rankTimes[0]);
		Assert.Equal(score.ranks[0], score.averTime);

		Run("call GameController.New");
		Loaded();
		// Flags the first five tiles in row-major order, so the tap below must pick a mine that is
		// not flagged.
		foreach (Tile tile in Board.inst.tiles.Cast<Tile>().Take(5)) Run("hold " + tile.gameObject.name);
		Run("tap " + First(t => t.mine && !t.flagged).gameObject.name);
		Assert.True(Game.isLose);
		Assert.Equal("LEVEL FAILED", Run("get GameController.resultText"));
		Assert.Contains("[sound] MineClip", output.ToString());
		Assert.Contains("[vibrate]", output.ToString());
		// score was read before this game, so these figures show the loss updating that same
		// LevelScore. One win in two games gives 50% won and 50% exploded, the current win streak
		// resets to 0, the losing streak is 1 and the longest win streak stays 1.
		Assert.Equal((1, 2, 50f, 50f), (score.gameWon, score.gamePlayed, score.winPercent, score.exploPercent));
		Assert.Equal((0, 1, 1), (score.curWinningStreak, score.curLosingStreak, score.longestWinningStreak));
	}

	[Fact]
	public void StatisticsShowEachLevelsFiguresAsText()
	{
		// Stats for Level0 and a streak for Level3 are saved and read at Boot, matching the
		// beginner and custom texts checked below.
		PlayerPrefs.SetFloat("Level0_Rank0", 42.5f);
		PlayerPrefs.SetString("Level0_RankTime0", "01/12/26");
		PlayerPrefs.SetFloat("Level0_AverageTime", 65);
		PlayerPrefs.SetFloat("Level0_WinPercent", 50);
		PlayerPrefs.SetInt("Level0_GameWon", 1);
		PlayerPrefs.SetInt("Level0_GamePlayed", 2);
		PlayerPrefs.SetInt("Level3_CurrentWinningStreak", 3);
		PlayerPrefs.Save();
		Boot(1);
		Run("call GameController.ShowStatsScreen");

		Assert.Equal(new[] { "Stats" }, ActiveScreens());
		// Ranks show two decimals, and an unset rank shows N/A. The average of 65 seconds shows as
		// 1:05, and the win percentage has two decimals and a % sign.
		Assert.Equal("42.50", Run("get GameData.rank1_beginner"));
		Assert.Equal("01/12/26", Run("get GameData.rankTime1_beginner"));
		Assert.Equal("N/A", Run("get GameData.rank2_beginner"));
		Assert.Equal("1:05", Run("get GameData.averTime_beginner"));
		Assert.Equal("50.00%", Run("get GameData.winPercent_beginner"));
		Assert.Equal("3", Run("get GameData.curStreak_custom"));
		// With games saved only for Level0, the All figures equal its 1 won and 2 played.
		Assert.Equal("1", Run("get GameData.gameWonAll"));
		Assert.Equal("2", Run("get GameData.gamePlayedAll"));
	}

	[Fact]
	public void OptionsSetLevelCustomBoardHoldTimeSoundAndSwitches()
	{
		// A saved custom width of 10 is read at Boot and shows as the 10 in 10x9.
		PlayerPrefs.SetInt("CustomWidth", 10);
		PlayerPrefs.Save();
		Boot(1);
		Run("set GameData.customBoardMines 1");
		Assert.Equal("10x9, 12 Mines", Run("get GameData.customBoardSettingText"));
		Run("set GameData.customBoardWidth 0");
		// Opening Options copies GameData's custom values into the sliders, as the width check
		// below also shows.
		Run("call GameController.ShowOptionScreen");
		Assert.Equal("0", Run("get MinesSlider.value"));

		Run("set GameData.customBoardWidth 0.5");
		Run("set GameData.customBoardMines 1");
		Run("call GameController.ShowOptionScreen");
		Assert.Equal(Run("get GameData.customBoardWidth"), Run("get WidthSlider.value"));
		Assert.Equal("12x9, 16 Mines", Run("get GameData.customBoardSettingText"));
		// Choosing Custom clears Beginner and makes the level Custom.
		Run("set GameData.isCustom true");
		Assert.Equal("False", Run("get GameData.isBeginner"));
		Assert.Equal(GameData.Level.Custom, GameData.inst.level);
		// Half the hold slider gives a hold of 1.1 seconds.
		Run("set GameData.holdDurationPercent 0.5");
		Assert.Equal(1.1f, GameData.inst.holdDuration, 4);

		// From a fresh prefs file, each call turns its switch off. It stores 0 for Sound and
		// Vibration, and the Sound call mutes the AudioSource.
		Run("call GameController.SetSFXSound");
		Run("call GameController.SetVibration");
		Assert.Equal((0, 0), (PlayerPrefs.GetInt("Sound"), PlayerPrefs.GetInt("Vibration")));
		Assert.True(Game.GetComponent<AudioSource>().mute);

		// The Sound switch's knob tween rests at its to position while sound is off. Each tap
		// flips the label and the knob, and 0.5 seconds lets the tween finish.
		TweenPosition knob = Engine.Find("Sound").GetComponentInChildren<TweenPosition>();
		Player.Step();
		Assert.Equal(knob.to, knob.value);
		Run("tap Sound");
		Run("wait 0.5");
		Assert.Equal("On", Engine.Find("Sound").GetComponentInChildren<UILabel>().text);
		Assert.Equal(knob.from, knob.value);
		Run("tap Sound");
		Run("wait 0.5");
		Assert.Equal("Off", Engine.Find("Sound").GetComponentInChildren<UILabel>().text);
		Assert.Equal(knob.to, knob.value);
	}

	[Fact]
	public void ThemeIsReportedAndUsedByTheNextBoard()
	{
		// ThemeSelector and GameData each keep their own theme index, so both are set before the
		// board is built.
		Run("call GameController.ShowOptionScreen");
		Run("set ThemeSelector.themeIdx 2");
		Assert.Equal("2", Run("get ThemeSelector.themeIdx"));
		Run("set GameData.themeIdx 2");
		// The new board takes the theme by index: Glassy labels on the tiles and only the Glassy
		// background active.
		Start("Beginner");
		Assert.Equal("GlassyLabel", TileAt(0, 0).numberLabel.gameObject.name);
		Assert.Equal(new[] { "GlassyBackground" }, Game.backgrounds.Where(b => b.gameObject.activeSelf).Select(b => b.gameObject.name));
	}

	[Fact]
	public void SavedGameResumesAtTheNextStartAndCanBeWon()
	{
		// Opens one numbered safe tile, which opens only itself, and flags one mine, then quits
		// with the game unfinished.
		Start("Beginner");
		Tile number = First(t => !t.mine && t.number > 0);
		Tile mine = First(t => t.mine);
		Run("tap " + number.gameObject.name);
		Run("hold " + mine.gameObject.name);
		// time is read before quitting. The resumed board must bring back this value along with
		// one flag.
		float time = Board.inst.timeSec;
		Run("quit");

		// A fresh Boot reads the save back, so canResume is true and Play rebuilds the same board.
		Boot(1);
		Assert.Equal("True", Run("get GameController.canResume"));
		Run("call GameController.Play");
		Run("call GameController.ShowPlayScreen");
		Loaded();
		Assert.True(TileAt(number.row, number.col).opened);
		Assert.True(TileAt(mine.row, mine.col).flagged);
		Assert.Equal((1, time), (Board.inst.flags, Board.inst.timeSec));
		OpenAllSafe();
		Assert.True(Game.isWin);
	}

	[Fact]
	public void BackOnTheMenuAsksToQuitAndElsewhereReloadsTheMenu()
	{
		Run("call GameController.ShowOptionScreen");
		// Back away from the menu reloads the scene. One frame later Game is another
		// GameController, showing only the Menu.
		GameController before = Game;
		Run("back");
		Player.Step();
		Assert.NotSame(before, Game);
		Assert.Equal(new[] { "Menu" }, ActiveScreens());

		// On the menu, Back opens a quit dialog. No leaves the engine running; Yes quits, and the
		// prefs file then holds GamePlayed, so quitting writes the prefs.
		Run("back");
		Assert.Contains("[dialog] Application Quit", output.ToString());
		Run("dialog no");
		Assert.False(Engine.quit);
		Run("back");
		Run("dialog yes");
		Assert.True(Engine.quit);
		Assert.Contains("GamePlayed", System.IO.File.ReadAllText(prefsFile));
	}

	[Fact]
	public void OneFingerPansAndTwoFingersZoomBetweenFitAndOne()
	{
		Start("Advanced");
		Transform tiles = Engine.Find("Tiles").transform;
		// Dragging by 30 and 40 moves the camera the opposite way, to (-30,-40).
		Run("drag Tile_05_05 30 40");
		Assert.Equal(new Vector3(-30, -40), Engine.Find("Camera").transform.position);
		// Pinching from 200 to 100 scales the tiles to 0.625. Widening from 100 to 400 stops at
		// exactly 1, and neither gesture opens the tile under it.
		Run("pinch Tile_05_05 200 100");
		Assert.Equal(0.625f, tiles.localScale.x, 4);
		Run("pinch Tile_05_05 100 400");
		Assert.Equal(1f, tiles.localScale.x);
		Assert.False(TileAt(5, 5).opened);

		// With pinch zoom off, the same pinch leaves the scale at 1. With scroll bounce off, the
		// next board's camera uses the Momentum drag effect.
		Run("set GameData.pinchZoomOn false");
		Run("pinch Tile_05_05 200 100");
		Assert.Equal(1f, tiles.localScale.x);
		Run("set GameData.scrollBounceOn false");
		Start("Advanced");
		Assert.Equal(UIDragObject.DragEffect.Momentum, Engine.Find("Camera").GetComponent<UIDraggableCamera>().dragEffect);
	}

	[Fact]
	public void ScreenFitFollowsTheScreenEveryFrame()
	{
		// UIRoot's manual height follows the screen each frame, so one Step after a size change
		// gives the new value.
		Run("screen 1080 2400");
		Player.Step();
		Assert.Equal("3413", Run("get UIRoot.manualHeight"));
		Run("screen 2000 2000");
		Player.Step();
		Assert.Equal("2458", Run("get UIRoot.manualHeight"));
	}

	[Fact]
	public void ExpandingPanelCollapsesAndExpandsWithItsTween()
	{
		Run("call GameController.ShowOptionScreen");
		// The panel starts expanded, so this Toggle collapses it. The flag and arrow change at
		// once, and the panel stays active until its tween has scaled it flat within 0.5 seconds.
		// The second Toggle reverses all of this.
		Run("call Levels.Toggle");
		Player.Step();
		Assert.Equal("False", Run("get Levels.expaned"));
		Assert.True(Engine.Find("Levels").activeSelf && !Engine.Find("LevelsArrow").activeSelf);
		Run("wait 0.5");
		Assert.Equal(new Vector3(1, 0, 1), Engine.Find("Levels").transform.localScale);
		Assert.True(!Engine.Find("Levels").activeSelf && Engine.Find("LevelsArrow").activeSelf);
		Run("call Levels.Toggle");
		Run("wait 0.5");
		Assert.Equal("True", Run("get Levels.expaned"));
		Assert.True(Engine.Find("Levels").activeSelf && Engine.Find("LevelsArrow").activeSelf);
		Assert.Equal(new Vector3(1, 1, 1), Engine.Find("Levels").transform.localScale);
	}

	[Fact]
	public void WrapperShowsAndHidesItsObject()
	{
		// isActive mirrors the Container object's own active flag, both when read and when set.
		Assert.Equal("False", Run("get Container.isActive"));
		Run("set Container.isActive true");
		Assert.True(Engine.Find("Container").activeSelf);
		Run("set Container.isActive false");
		Assert.False(Engine.Find("Container").activeSelf);
	}

	[Fact]
	public void RateUsAndMoreGamesOpenTheStoreLinks()
	{
		// Each link opened is written to the console after an [open url] prefix.
		Run("call GameController.AskForReview");
		Run("call GameController.MoreGames");
		Assert.Contains("[open url] " + GameConstants.RATE_US_URL, output.ToString());
		Assert.Contains("[open url] " + GameConstants.MORE_GAMES_URL, output.ToString());
	}

	[Fact]
	public void HelpIsTheOnlyScreenShown()
	{
		// Every other screen is hidden.
		Run("call GameController.ShowHelpScreen");
		Assert.Equal(new[] { "Help" }, ActiveScreens());
	}
}
