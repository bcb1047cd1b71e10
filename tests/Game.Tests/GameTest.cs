/*
 * Base of every game test. Its constructor points the PlayerPrefs stub at a fresh temporary file,
 * clears the network setting, captures the console and boots scene 1; Dispose deletes the file.
 * The helpers wrap the Player harness: Run sends one command and returns its text, and Loaded
 * steps frames until the board is built. SaveBoard writes a board drawn as text into the prefs and
 * reboots, so Resume can play it. Tests share static state (the Player, PlayerPrefs, environment
 * variables and Console), so parallel runs are switched off.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from scene 1 as the player builds it, with an empty PlayerPrefs file of its own and
/// no network, and sends input as the player does.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string prefsFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
	protected readonly StringWriter output = new StringWriter();

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile);
		Environment.SetEnvironmentVariable("NETWORK_REACHABILITY", null);
		// Sounds, vibration, dialogs and opened links appear as lines in this writer, which the
		// tests search.
		Console.SetOut(output);
		Boot(1);
	}

	public void Dispose()
	{
		File.Delete(prefsFile);
	}

	protected static GameController Game
	{
		get { return GameController.inst; }
	}

	protected static void Boot(int scene)
	{
		Player.Boot(scene);
		// Boots the scene and runs its first frame before the test reads anything.
		Player.Step();
	}

	protected static string Run(string line)
	{
		return Player.Run(line).TrimEnd('\n');
	}

	protected static Tile TileAt(int row, int col)
	{
		return Board.inst.tiles[row, col];
	}

	protected static Tile First(Func<Tile, bool> match)
	{
		return Board.inst.tiles.Cast<Tile>().First(match);
	}

	protected static void Start(string level)
	{
		Run("set GameData.is" + level + " true");
		Run("call GameController.New");
		Run("call GameController.ShowPlayScreen");
		Loaded();
	}

	protected static void Loaded()
	{
		while (Game.isLoading) Player.Step();
	}

	/// <summary>
	/// Saves a board drawn as rows ('*' a mine, '.' a closed safe tile) as an unfinished game and starts
	/// again: Beginner for 9x9 with 10 mines, else Custom.
	/// </summary>
	protected static void SaveBoard(params string[] rows)
	{
		// The status holds two digits per tile in row-major order: 50 for a mine, else the mines
		// around plus one. For example, ".*..." gives 0250020101.
		int height = rows.Length, width = rows[0].Length, mines = string.Concat(rows).Count(c => c == '*');
		var status = new StringBuilder();
		for (int i = 0; i < height; ++i)
		{
			for (int j = 0; j < width; ++j)
			{
				int around = MinesAround((r, c) => rows[r][c] == '*', height, width, i, j);
				status.Append(rows[i][j] == '*' ? "50" : (around + 1).ToString("d2"));
			}
		}
		PlayerPrefs.SetInt("Finished", 0);
		// Only 9 by 9 with 10 mines is saved as Level 1. Anything else becomes Level 4, with its
		// size in the Custom keys too.
		PlayerPrefs.SetInt("Level", width == 9 && height == 9 && mines == 10 ? 1 : 4);
		PlayerPrefs.SetInt("CustomWidth", width);
		PlayerPrefs.SetInt("CustomHeight", height);
		PlayerPrefs.SetInt("CustomMines", mines);
		PlayerPrefs.SetInt("BoardWidth", width);
		PlayerPrefs.SetInt("BoardHeight", height);
		PlayerPrefs.SetInt("BoardMines", mines);
		PlayerPrefs.SetString("BoardStatus", status.ToString());
		PlayerPrefs.Save();
		Boot(1);
	}

	protected static int MinesAround(Func<int, int, bool> isMine, int height, int width, int row, int col)
	{
		int around = 0;
		// Clamping keeps edge tiles to their real neighbours. The tile itself is counted too.
		for (int r = Math.Max(row - 1, 0); r <= Math.Min(row + 1, height - 1); ++r)
			for (int c = Math.Max(col - 1, 0); c <= Math.Min(col + 1, width - 1); ++c)
				if (isMine(r, c)) ++around;
		return around;
	}

	protected static void Resume(params string[] rows)
	{
		SaveBoard(rows);
		Run("call GameController.Play");
		Run("call GameController.ShowPlayScreen");
		Loaded();
	}

	protected static void OpenAllSafe()
	{
		// Each tile is checked when reached, so tiles a cascade has already opened are skipped.
		foreach (Tile tile in Board.inst.tiles)
			if (!tile.mine && !tile.opened) Run("tap " + tile.gameObject.name);
	}
}
