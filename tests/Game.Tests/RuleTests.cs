/*
 * Checks single rules through the same harness as the feature tests: how a tile's state packs into
 * its status code, board building and resuming, how opening spreads, how results are recorded and
 * what Back does with a network. Most boards are tiny Custom rows saved by SaveBoard and played
 * through Resume, small enough to trace by hand.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the features rest on, grouped by what they guard.
/// </summary>
public class RuleTests : GameTest
{
	// Board building and saving

	[Fact]
	public void StatusCodePacksAndUnpacksEveryState()
	{
		Start("Beginner");
		Tile source = TileAt(0, 0), target = TileAt(0, 1);
		foreach (bool mine in new[] { false, true })
		{
			foreach (Tile.State state in Enum.GetValues<Tile.State>())
			{
				for (int number = -1; number <= 8; ++number)
				{
					source.mine = mine;
					source.number = number;
					source.state = state;
					// Every mix of the mine flag, each state and numbers -1 to 8 is copied through
					// statusCode and must come back whole, with opened and flagged following the
					// state.
					target.statusCode = source.statusCode;
					Assert.Equal((mine, state, number), (target.mine, target.state, target.number));
					Assert.Equal((state == Tile.State.Number, state == Tile.State.Flag), (target.opened, target.flagged));
				}
			}
		}
	}

	[Fact]
	public void MoreMinesThanTilesFillEveryTileOnce()
	{
		PlayerPrefs.SetInt("Level", 4);
		PlayerPrefs.SetInt("CustomWidth", 3);
		PlayerPrefs.SetInt("CustomHeight", 3);
		// 20 mines on a 3 by 3 board leave all 9 tiles mines.
		PlayerPrefs.SetInt("CustomMines", 20);
		PlayerPrefs.Save();
		Boot(1);
		Start("Custom");
		Assert.Equal(9, Board.inst.tiles.Length);
		Assert.All(Board.inst.tiles.Cast<Tile>(), t => Assert.True(t.mine));
	}

	[Fact]
	public void PlayResumesOnlyAnUnfinishedGameOfTheChosenSize()
	{
		SaveBoard("*..");
		Assert.Equal("True", Run("get GameController.canResume"));
		Run("set GameData.isBeginner true");
		// A 1 by 3 save is Custom, so choosing Beginner stops it resuming and Play builds a new
		// 81-tile board. Below, a save marked Finished is not resumed.
		Assert.Equal("False", Run("get GameController.canResume"));
		Run("call GameController.Play");
		Loaded();
		Assert.Equal(81, Board.inst.tiles.Length);

		PlayerPrefs.SetInt("Level", 4);
		PlayerPrefs.SetInt("Finished", 1);
		PlayerPrefs.Save();
		Boot(1);
		Assert.Equal("False", Run("get GameController.canResume"));
	}

	[Fact]
	public void QuitBeforeTheSavedBoardIsAppliedKeepsTheSave()
	{
		SaveBoard(".*...");
		string saved = PlayerPrefs.GetString("BoardStatus");
		// SaveBoard ends with a fresh Boot and nothing plays the board, so quitting must leave
		// BoardStatus as saved.
		Run("quit");
		Assert.Equal(saved, PlayerPrefs.GetString("BoardStatus"));
	}

	// Opening

	[Fact]
	public void CascadeStopsAtNumbers()
	{
		Resume(".*...");
		// Tiles 4 and 3 have no mine around and open onwards. Tile 2 touches the mine and shows 1,
		// so the cascade stops there and tile 0 stays closed.
		Run("tap Tile_00_04");
		Assert.True(TileAt(0, 3).opened && TileAt(0, 2).opened);
		Assert.False(TileAt(0, 0).opened);
		Assert.False(Game.finished);
	}

	[Fact]
	public void ChordWithAWrongFlagOpensTheMineAndLoses()
	{
		Resume("*..");
		// Tile 1 shows 1. Flagging the safe tile 2 makes the chord's count match, so it opens the
		// mine at tile 0.
		Run("tap Tile_00_01");
		Run("hold Tile_00_02");
		Run("tap Tile_00_01");
		Assert.True(Game.isLose);
		Assert.Equal(Tile.State.Mine, TileAt(0, 0).state);
	}

	// Results

	[Fact]
	public void ThreeBestTimesStayInOrderWithTheSlowestDropped()
	{
		// Four wins at 50, 30, 40 and 60 seconds keep the best three: 30, 40 and 50. The average
		// counts all four: 180 / 4 = 45, shown as 0:45.
		foreach (int time in new[] { 50, 30, 40, 60 })
		{
			Resume("*..");
			// Set before the winning tap, which opens tile 2 and, with no mine around it, tile 1.
			Board.inst.timeSec = time;
			Run("tap Tile_00_02");
			Assert.True(Game.isWin);
			Run("quit");
		}
		Boot(1);
		GameData.LevelScore score = GameData.inst.levelScores[3];
		Assert.Equal(new[] { 30, 40, 50 }, score.ranks.Select(r => (int) r));
		Assert.All(score.rankTimes, t => Assert.Equal(DateTime.Today.ToString("dd/MM/yy"), t));
		Assert.Equal("0:45", Run("get GameData.averTime_custom"));
	}

	[Fact]
	public void LossWithSoundAndVibrationOffStaysQuiet()
	{
		// Both switches are stored as off before Resume reboots, so the loss writes no sound or
		// vibration line.
		Run("call GameController.SetSFXSound");
		Run("call GameController.SetVibration");
		Resume("*..");
		Run("tap Tile_00_00");
		Assert.True(Game.isLose);
		Assert.DoesNotContain("[sound]", output.ToString());
		Assert.DoesNotContain("[vibrate]", output.ToString());
	}

	// Back key

	[Fact]
	public void WithANetworkTheFirstBackOnlySetsShowAd()
	{
		// With a network set, the first Back only stores showAd as 1, and the quit dialog waits
		// for the second.
		Environment.SetEnvironmentVariable("NETWORK_REACHABILITY", "ReachableViaLocalAreaNetwork");
		Run("back");
		Assert.Equal(1, PlayerPrefs.GetInt("showAd"));
		Assert.DoesNotContain("[dialog]", output.ToString());
		Run("back");
		Assert.Contains("[dialog] Application Quit", output.ToString());
	}
}
