/*
 * Holds the game's settings and per-level statistics as a scene singleton, loading them from
 * PlayerPrefs in Awake and writing them back on quit. The custom board is edited through 0..1
 * slider properties that map onto width, height and mine count, with the mine ceiling curMaxMines
 * recomputed from the board area. Many string properties each format one LevelScore field for
 * display, where levelScores entries 0 to 3 hold Beginner, Intermidiate, Advanced and Custom.
 * Loading and saving also reach GameController.inst and Board.inst, so those must already be
 * assigned when Awake runs.
 */
using UnityEngine;
using System;

public class GameData : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake; Tile, PinchZoom and other classes read settings through it.
	/// </summary>
	public static GameData inst = null;

	/// <summary>
	/// Upper bound for the custom mine slider; it starts at maxMines, and is recomputed when custom
	/// width or height changes or profiles load.
	/// </summary>
	private int curMaxMines = maxMines;

	public Level level = Level.Beginner;
	public Theme _theme = Theme.Modern;
	public bool soundOn;
	public bool vibrationOn;
	public bool pinchZoomOn = true;
	public bool scrollBounceOn = true;
	public float holdDuration = 1.0f;
	public GameObject Container;

	/// <summary>
	/// Returned by boardSetting only while level is Custom, and persisted as CustomWidth,
	/// CustomHeight and CustomMines.
	/// </summary>
	private BoardSetting _boardSetting = new BoardSetting();
	/// <summary>
	/// Indexed by level minus one: Beginner 9x9 with 10 mines, Intermidiate 16x16 with 40, Advanced
	/// 16x30 with 99.
	/// </summary>
	private BoardSetting[] defaultBoardSettings = new BoardSetting[] { new BoardSetting(9, 9, 10), new BoardSetting(16, 16, 40), new BoardSetting(16, 30, 99) };
	/// <summary>
	/// Four entries in Level order from Beginner; LoadProfiles and SaveProfiles key each by its
	/// array index.
	/// </summary>
	public LevelScore[] levelScores = new LevelScore[] { new LevelScore(), new LevelScore(), new LevelScore(), new LevelScore() };

	/// <summary>
	/// Reference resolution; SizeControl derives the UIRoot height from this width to height ratio.
	/// </summary>
	public static int normalWidth = 1536;
	public static int normalHeight = 2458;
	/// <summary>
	/// Custom board limits; the slider getters divide by max minus min, so each pair must differ.
	/// </summary>
	public static int minWidth = 9; 
	public static int maxWidth = 16; 
	public static int minHeight = 9; 
	public static int maxHeight = 30;
	public static int minMines = 10;
	public static int maxMines = 99;

	/// <summary>
	/// Colors for tile numbers 1 to 8, read by Tile.numberColor at index number minus one.
	/// </summary>
	public Color[] numberColors = new Color[8];

	/// <summary>
	/// Hides Container, then loads profiles; LoadProfiles reads GameController.inst and calls
	/// Board.inst, so both must already be assigned.
	/// </summary>
	void Awake () 
	{
		inst = this;
		Container.SetActive(false);
		LoadProfiles();
	}

	/// <summary>
	/// Persists settings, scores and board state when the application quits.
	/// </summary>
	void OnApplicationQuit()
	{
		SaveProfiles();
	}

	/// <summary>
	/// Example: Advanced has value 3, so the getter returns defaultBoardSettings[2], the 16x30
	/// board with 99 mines; None returns a fresh 9x9 board with 10 mines. Assigning a setting
	/// switches level to Custom and keeps that object as _boardSetting.
	/// </summary>
	public BoardSetting boardSetting
	{
		get
		{
			switch(level)
			{
			case Level.None:
				return new BoardSetting();

			case Level.Custom:
				return _boardSetting;

			default:
				return defaultBoardSettings[(int) level - 1];
			}
		}
		set
		{
			level = Level.Custom;
			_boardSetting = value;
		}
	}

	/// <summary>
	/// Exposes the Theme enum as its integer, so Classic is 0, Modern 1 and Glassy 2; the assigned
	/// value is cast without a range check.
	/// </summary>
	public int themeIdx
	{
		set
		{
			_theme = (Theme) value;
		}
		get
		{
			return (int) _theme;
		}
	}

	/// <summary>
	/// Assigning false leaves level unchanged and only true selects Beginner; the other three level
	/// flags below follow the same rule.
	/// </summary>
	public bool isBeginner
	{ 
		get 
		{
			return level == Level.Beginner;
		}
		set
		{
			if(value) level = Level.Beginner;
		}
	}

	public bool isIntermediate
	{ 
		get
		{
			return level == Level.Intermidiate;
		}
		set
		{
			if(value) level = Level.Intermidiate;
		}
	}

	public bool isAdvanced
	{ 
		get
		{
			return level == Level.Advanced;
		}
		set
		{
			if(value) level = Level.Advanced;
		}
	}

	public bool isCustom
	{ 
		get
		{
			return level == Level.Custom;
		}
		set
		{
			if(value) level = Level.Custom;
		}
	}

	/// <summary>
	/// Maps width 9..16 onto 0..1; setting 0.5 gives (int)(3.5)+9 = 12, since the cast truncates.
	/// The setter also rebuilds curMaxMines by scaling area linearly from 81 cells with 10 mines to
	/// 480 cells with 99: a 12x9 board gives (108-81)/399*89 = 6.02, so 6+10 = 16.
	/// </summary>
	public float customBoardWidth
	{
		get
		{
			return (float) (_boardSetting.width - minWidth) / (float) (maxWidth - minWidth);
		}
		set
		{
			_boardSetting.width = (int)(value * (maxWidth - minWidth)) + minWidth;
			curMaxMines = (int) ((float) (_boardSetting.width * _boardSetting.height - minWidth * minHeight) / (float) (maxWidth * maxHeight - minWidth * minHeight) * (maxMines - minMines)) + minMines;
		}
	}

	/// <summary>
	/// Same mapping over heights 9..30, so 0.5 gives (int)(10.5)+9 = 19, followed by the same
	/// curMaxMines update with the current width.
	/// </summary>
	public float customBoardHeight
	{
		get
		{
			return (float) (_boardSetting.height - minHeight) / (float) (maxHeight - minHeight);
		}
		set
		{
			_boardSetting.height = (int)(value * (maxHeight - minHeight)) + minHeight;
			curMaxMines = (int) ((float) (_boardSetting.width * _boardSetting.height - minWidth * minHeight) / (float) (maxWidth * maxHeight - minWidth * minHeight) * (maxMines - minMines)) + minMines;
		}
	}

	/// <summary>
	/// Slider 0..1 maps to 10..curMaxMines mines, so the range depends on the current width and
	/// height.
	/// </summary>
	public float customBoardMines
	{
		// Returns 0 on a 9x9 board, where curMaxMines equals minMines and the range would be zero.
		// On 16x16, curMaxMines is (256-81)/399*89+10 = 49, so 40 mines reads 30/39, about 0.77.
		get
		{
			return curMaxMines == minMines ? 0f : (float) (_boardSetting.mines - minMines) / (float) (curMaxMines - minMines);
		}
		set
		{
			// Truncates: on 16x16 with curMaxMines 49, setting 1 gives 49 mines and 0.5 gives
			// (int)19.5+10 = 29.
			_boardSetting.mines = (int) (value * (curMaxMines - minMines)) + minMines;
		}
	}

	/// <summary>
	/// Formats the custom board as width x height and mine count, for example 16x30, 99 Mines; the
	/// setter ignores its value.
	/// </summary>
	public string customBoardSettingText
	{
		get
		{
			return _boardSetting.width.ToString() + "x" + _boardSetting.height.ToString() + ", " + 
		    	   _boardSetting.mines.ToString() + " Mines";
		}
		
		set
		{

		}
	}

	/// <summary>
	/// Maps hold time 0.2..2.0 seconds onto 0..1: the default 1.0 reads (1.0-0.2)/1.8, about 0.44,
	/// and setting 1 gives 2.0. Tile uses holdDuration as its long-press delay.
	/// </summary>
	public float holdDurationPercent
	{
		get
		{
			return (holdDuration - 0.2f) / 1.8f;
		}
		set
		{
			holdDuration = (value * 1.8f) + 0.2f;
		}
	}

	// HIGH SCORES

	public string rank1_beginner
	{
		// PositiveInfinity marks an empty slot and shows N/A; a stored time shows with two
		// decimals, so 42.5 reads 42.50. The rank2 and rank3 properties read slots 1 and 2 the
		// same way.
		get
		{
			float value = levelScores[0].ranks[0];
			return value == float.PositiveInfinity ? "N/A" : value.ToString("f2");
		}
		set
		{

		}
	}

	/// <summary>
	/// Returns the string stored with rank slot 0, empty until one is saved.
	/// </summary>
	public string rankTime1_beginner
	{
		get
		{
			return levelScores[0].rankTimes[0];
		}
		set
		{
			
		}
	}

	public string rank2_beginner
	{
		get
		{
			float value = levelScores[0].ranks[1];
			return value == float.PositiveInfinity ? "N/A" : value.ToString("f2");
		}
		set
		{
			
		}
	}

	public string rankTime2_beginner
	{
		get
		{
			return levelScores[0].rankTimes[1];
		}
		set
		{
			
		}
	}

	public string rank3_beginner
	{
		get
		{
			float value = levelScores[0].ranks[2];
			return value == float.PositiveInfinity ? "N/A" : value.ToString("f2");
		}
		set
		{
			
		}
	}

	public string rankTime3_beginner
	{
		get
		{
			return levelScores[0].rankTimes[2];
		}
		set
		{
			
		}
	}

	public string averTime_beginner
	{
		get
		{
			// Shown as minutes:seconds with two-digit seconds, so 65 s reads 1:05.
			int sec = (int) levelScores[0].averTime;
			return (sec / 60).ToString() + ":" + (sec % 60).ToString("00");
		}
		set
		{
			
		}
	}

	public string winPercent_beginner
	{
		// Shows the stored percentage with two decimals and a percent sign, so 50 reads 50.00%; it
		// is not recomputed from games won and played.
		get
		{
			return levelScores[0].winPercent.ToString("f2") + '%';
		}
		set
		{
			
		}
	}
	
	public string exploPercent_beginner
	{
		get
		{
			return levelScores[0].exploPercent.ToString("f2") + '%';
		}
		set
		{
			
		}
	}

	public string gameWon_beginner
	{
		get
		{
			return levelScores[0].gameWon.ToString();
		}
		set
		{
			
		}
	}
	
	public string gamePlayed_beginner
	{
		get
		{
			return levelScores[0].gamePlayed.ToString();
		}
		set
		{
			
		}
	}

	public string longestWinningStreak_beginner
	{
		get
		{
			return levelScores[0].longestWinningStreak.ToString();
		}
		set
		{
			
		}
	}

	public string longestLosingStreak_beginner
	{
		get
		{
			return levelScores[0].longestLosingStreak.ToString();
		}
		set
		{
			
		}
	}

	public string curStreak_beginner
	{
		// Only the current winning streak is shown; curLosingStreak is loaded and saved but no
		// property here displays it.
		get
		{
			return levelScores[0].curWinningStreak.ToString();
		}
		set
		{
			
		}
	}

	// INTERMIDIATE

	public string rank1_inter
	{
		// Same formatting as the Beginner block, reading levelScores[1]; the Advanced and Custom
		// blocks read indices 2 and 3.
		get
		{
			float value = levelScores[1].ranks[0];
			return value == float.PositiveInfinity ? "N/A" : value.ToString("f2");
		}
		set
		{
			
		}
	}
	
	public string rankTime1_inter
	{
		get
		{
			return levelScores[1].rankTimes[0];
		}
		set
		{
			
		}
	}
	
	public string rank2_inter
	{
		get
		{
			float value = levelScores[1].ranks[1];
			return value == float.PositiveInfinity ? "N/A" : value.ToString("f2");
		}
		set
		{
			
		}
	}
	
	public string rankTime2_inter
	{
		get
		{
			return levelScores[1].rankTimes[1];
		}
		set
		{
			
		}
	}
	
	public string rank3_inter
	{
		get
		{
			float value = levelScores[1].ranks[2];
			return value == float.PositiveInfinity ? "N/A" : value.ToString("f2");
		}
		set
		{
			
		}
	}
	
	public string rankTime3_inter
	{
		get
		{
			return levelScores[1].rankTimes[2];
		}
		set
		{
			
		}
	}
	
	public string averTime_inter
	{
		get
		{
			int sec = (int) levelScores[1].averTime;
			return (sec / 60).ToString() + ":" + (sec % 60).ToString("00");
		}
		set
		{
			
		}
	}
	
	public string winPercent_inter
	{
		get
		{
			return levelScores[1].winPercent.ToString("f2") + '%';
		}
		set
		{
			
		}
	}
	
	public string exploPercent_inter
	{
		get
		{
			return levelScores[1].exploPercent.ToString("f2") + '%';
		}
		set
		{
			
		}
	}

	public string gameWon_inter
	{
		get
		{
			return levelScores[1].gameWon.ToString();
		}
		set
		{
			
		}
	}
	
	public string gamePlayed_inter
	{
		get
		{
			return levelScores[1].gamePlayed.ToString();
		}
		set
		{
			
		}
	}

	public string longestWinningStreak_inter
	{
		get
		{
			return levelScores[1].longestWinningStreak.ToString();
		}
		set
		{
			
		}
	}
	
	public string longestLosingStreak_inter
	{
		get
		{
			return levelScores[1].longestLosingStreak.ToString();
		}
		set
		{
			
		}
	}
	
	public string curStreak_inter
	{
		get
		{
			return levelScores[1].curWinningStreak.ToString();
		}
		set
		{
			
		}
	}

	// ADVANCED

	public string rank1_advanced
	{
		get
		{
			float value = levelScores[2].ranks[0];
			return value == float.PositiveInfinity ? "N/A" : value.ToString("f2");
		}
		set
		{
			
		}
	}
	
	public string rankTime1_advanced
	{
		get
		{
			return levelScores[2].rankTimes[0];
		}
		set
		{
			
		}
	}
	
	public string rank2_advanced
	{
		get
		{
			float value = levelScores[2].ranks[1];
			return value == float.PositiveInfinity ? "N/A" : value.ToString("f2");
		}
		set
		{
			
		}
	}
	
	public string rankTime2_advanced
	{
		get
		{
			return levelScores[2].rankTimes[1];
		}
		set
		{
			
		}
	}
	
	public string rank3_advanced
	{
		get
		{
			float value = levelScores[2].ranks[2];
			return value == float.PositiveInfinity ? "N/A" : value.ToString("f2");
		}
		set
		{
			
		}
	}
	
	public string rankTime3_advanced
	{
		get
		{
			return levelScores[2].rankTimes[2];
		}
		set
		{
			
		}
	}
	
	public string averTime_advanced
	{
		get
		{
			int sec = (int) levelScores[2].averTime;
			return (sec / 60).ToString() + ":" + (sec % 60).ToString("00");
		}
		set
		{
			
		}
	}
	
	public string winPercent_advanced
	{
		get
		{
			return levelScores[2].winPercent.ToString("f2") + '%';
		}
		set
		{
			
		}
	}
	
	public string exploPercent_advanced
	{
		get
		{
			return levelScores[2].exploPercent.ToString("f2") + '%';
		}
		set
		{
			
		}
	}

	public string gameWon_advanced
	{
		get
		{
			return levelScores[2].gameWon.ToString();
		}
		set
		{
			
		}
	}
	
	public string gamePlayed_advanced
	{
		get
		{
			return levelScores[2].gamePlayed.ToString();
		}
		set
		{
			
		}
	}

	public string longestWinningStreak_advanced
	{
		get
		{
			return levelScores[2].longestWinningStreak.ToString();
		}
		set
		{
			
		}
	}

	public string longestLosingStreak_advanced
	{
		get
		{
			return levelScores[2].longestLosingStreak.ToString();
		}
		set
		{
			
		}
	}

	public string curStreak_advanced
	{
		get
		{
			return levelScores[2].curWinningStreak.ToString();
		}
		set
		{
			
		}
	}

	// CUSTOM

	public string rank1_custom
	{
		get
		{
			// Every custom size shares levelScores[3], since the entry is not keyed by width,
			// height or mines.
			float value = levelScores[3].ranks[0];
			return value == float.PositiveInfinity ? "N/A" : value.ToString("f2");
		}
		set
		{
			
		}
	}
	
	public string rankTime1_custom
	{
		get
		{
			return levelScores[3].rankTimes[0];
		}
		set
		{
			
		}
	}
	
	public string rank2_custom
	{
		get
		{
			float value = levelScores[3].ranks[1];
			return value == float.PositiveInfinity ? "N/A" : value.ToString("f2");
		}
		set
		{
			
		}
	}
	
	public string rankTime2_custom
	{
		get
		{
			return levelScores[3].rankTimes[1];
		}
		set
		{
			
		}
	}
	
	public string rank3_custom
	{
		get
		{
			float value = levelScores[3].ranks[2];
			return value == float.PositiveInfinity ? "N/A" : value.ToString("f2");
		}
		set
		{
			
		}
	}
	
	public string rankTime3_custom
	{
		get
		{
			return levelScores[3].rankTimes[2];
		}
		set
		{
			
		}
	}
	
	public string averTime_custom
	{
		get
		{
			int sec = (int) levelScores[3].averTime;
			return (sec / 60).ToString() + ":" + (sec % 60).ToString("00");
		}
		set
		{
			
		}
	}
	
	public string winPercent_custom
	{
		get
		{
			return levelScores[3].winPercent.ToString("f2") + '%';
		}
		set
		{
			
		}
	}
	
	public string exploPercent_custom
	{
		get
		{
			return levelScores[3].exploPercent.ToString("f2") + '%';
		}
		set
		{
		}
	}

	public string gameWon_custom
	{
		get
		{
			return levelScores[3].gameWon.ToString();
		}
		set
		{
			
		}
	}
	
	public string gamePlayed_custom
	{
		get
		{
			return levelScores[3].gamePlayed.ToString();
		}
		set
		{
			
		}
	}

	public string longestWinningStreak_custom
	{
		get
		{
			return levelScores[3].longestWinningStreak.ToString();
		}
		set
		{
			
		}
	}

	public string longestLosingStreak_custom
	{
		get
		{
			return levelScores[3].longestLosingStreak.ToString();
		}
		set
		{
			
		}
	}

	public string curStreak_custom
	{
		get
		{
			return levelScores[3].curWinningStreak.ToString();
		}
		set
		{
			
		}
	}

	public string gameWonAll
	{
		// Picks the entry for the current level; None falls through to the Custom entry after
		// logging a message.
		get
		{
			if(level == Level.Beginner)
				return levelScores[0].gameWon.ToString();
			else if(level == Level.Intermidiate)
				return levelScores[1].gameWon.ToString();
			else if(level == Level.Advanced)
				return levelScores[2].gameWon.ToString();
			else if(level == Level.Custom)
				return levelScores[3].gameWon.ToString();
			
			Debug.Log("!!! Default level content");
			return levelScores[3].gameWon.ToString();
		}
		set
		{
			
		}
	}
	
	public string gamePlayedAll
	{
		// Same selection as gameWonAll, over games played.
		get
		{
			if(level == Level.Beginner)
				return levelScores[0].gamePlayed.ToString();
			else if(level == Level.Intermidiate)
				return levelScores[1].gamePlayed.ToString();
			else if(level == Level.Advanced)
				return levelScores[2].gamePlayed.ToString();
			else if(level == Level.Custom)
				return levelScores[3].gamePlayed.ToString();

			Debug.Log("!!! Default level content");
			return levelScores[3].gamePlayed.ToString();
		}
		set
		{
			
		}
	}

	public void Init()
	{

	}

	/// <summary>
	/// Defaults equal the smallest custom board, 9x9 with 10 mines, which is also what level None
	/// reports.
	/// </summary>
	[Serializable]
	public class BoardSetting
	{
		public int width = 9;
		public int height = 9;
		public int mines = 10;

		public BoardSetting()
		{
		}

		public BoardSetting(int w, int h, int m)
		{
			width = w;
			height = h;
			mines = m;
		}
	}

	/// <summary>
	/// None is 0 so Beginner starts at 1, which boardSetting relies on when subtracting one; the
	/// value is persisted as an int, so reordering changes what saved data means.
	/// </summary>
	public enum Level 
	{
		None = 0,
		Beginner,
		Intermidiate,
		Advanced,
		Custom,
	}

	/// <summary>
	/// Persisted and exposed by themeIdx as its integer, so member order fixes the saved and
	/// selected index.
	/// </summary>
	public enum Theme
	{
        Classic,
        Modern,
		Glassy,
	}
	
	/// <summary>
	/// Statistics for one level; ranks hold three times with PositiveInfinity as an empty slot,
	/// paired by index with rankTimes.
	/// </summary>
	public class LevelScore
	{
		public float averTime;
		public float winPercent;
		public float exploPercent;
		public int gameWon;
		public int gamePlayed;
		public int longestWinningStreak;
		public int longestLosingStreak;
		public int curWinningStreak;
		public int curLosingStreak;
		public float[] ranks = new float[] { float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity };
		public string[] rankTimes = new string[] { string.Empty, string.Empty, string.Empty };
	}

	/// <summary>
	/// Only 1 reads as true; any other stored integer reads as false.
	/// </summary>
	bool ToBool(int value){ return value == 1; }
	int ToInt(bool value){ return value ? 1 : 0; }

	/// <summary>
	/// Reads every setting with a default for missing keys, then each LevelScore under its
	/// Level{i}_ prefix, and finally has Board load its own state.
	/// </summary>
	public void LoadProfiles()
	{
		// A missing key reads as finished.
		GameController.inst.finished = ToBool(PlayerPrefs.GetInt("Finished", ToInt(true)));
		// Missing keys default to Beginner and Modern.
		level = (Level) PlayerPrefs.GetInt("Level", (int) Level.Beginner);
		_theme = (Theme) PlayerPrefs.GetInt("Theme", (int) Theme.Modern);
		soundOn = ToBool(PlayerPrefs.GetInt("Sound", ToInt(true)));
		vibrationOn = ToBool(PlayerPrefs.GetInt("Vibration", ToInt(true)));
		pinchZoomOn = ToBool(PlayerPrefs.GetInt("PinchZoom", ToInt(true)));
		scrollBounceOn = ToBool(PlayerPrefs.GetInt("ScrollBounce", ToInt(true)));
		holdDuration = PlayerPrefs.GetFloat("HoldDuration", 1f);
		_boardSetting.width = PlayerPrefs.GetInt("CustomWidth", minWidth);
		_boardSetting.height = PlayerPrefs.GetInt("CustomHeight", minHeight);
		_boardSetting.mines = PlayerPrefs.GetInt("CustomMines", minMines);
		// curMaxMines is not persisted, so it is rebuilt from the loaded custom size with the
		// slider formula; 16x30 gives 99 and 9x9 gives 10.
		curMaxMines = (int) ((float) (_boardSetting.width * _boardSetting.height - minWidth * minHeight) / (float) (maxWidth * maxHeight - minWidth * minHeight) * (maxMines - minMines)) + minMines;

		for(int i = 0; i < levelScores.Length; ++i)
		{
			LevelScore score = levelScores[i];

			// Keys look like Level0_Rank1. i follows the order of levelScores.
			string lvPrefix = "Level" + i + "_";

			for(int n = 0; n < score.ranks.Length; ++n)
			{
				score.ranks[n] = PlayerPrefs.GetFloat(lvPrefix + "Rank" + n, float.PositiveInfinity);
				// A stored 0 also counts as an empty slot and becomes PositiveInfinity again.
				if(score.ranks[n] == 0)
					score.ranks [n] = float.PositiveInfinity;
				score.rankTimes[n] = PlayerPrefs.GetString(lvPrefix + "RankTime" + n, string.Empty);
			}

			score.averTime = PlayerPrefs.GetFloat(lvPrefix + "AverageTime", 0);
			score.winPercent = PlayerPrefs.GetFloat(lvPrefix + "WinPercent", 0);
			score.exploPercent = PlayerPrefs.GetFloat(lvPrefix + "ExplorationPercent", 0);

			score.gameWon = PlayerPrefs.GetInt(lvPrefix + "GameWon", 0);
			score.gamePlayed = PlayerPrefs.GetInt(lvPrefix + "GamePlayed", 0);

			score.longestWinningStreak = PlayerPrefs.GetInt(lvPrefix + "LongestWinningStreak", 0);
			// The longest losing streak lives under the key LongestLosingWinStreak; SaveProfiles
			// writes the same name, so both must change together.
			score.longestLosingStreak = PlayerPrefs.GetInt(lvPrefix + "LongestLosingWinStreak", 0);
			score.curWinningStreak = PlayerPrefs.GetInt(lvPrefix + "CurrentWinningStreak", 0);
			score.curLosingStreak = PlayerPrefs.GetInt(lvPrefix + "CurrentLosingStreak", 0);
		}

		// Called last, after every value above is loaded.
		Board.inst.LoadBoardStates();
	}

	/// <summary>
	/// Writes the same keys LoadProfiles reads, in the same Level{i}_ scheme, then has Board save
	/// its state.
	/// </summary>
	public void SaveProfiles()
	{
		PlayerPrefs.SetInt("Finished", ToInt(GameController.inst.finished));
		PlayerPrefs.SetInt("Level", (int) level);
		PlayerPrefs.SetInt("Theme", (int) _theme);
		PlayerPrefs.SetInt("Sound", ToInt(soundOn));
		PlayerPrefs.SetInt("Vibration", ToInt(vibrationOn));
		PlayerPrefs.SetInt("PinchZoom", ToInt(pinchZoomOn));
		PlayerPrefs.SetInt("ScrollBounce", ToInt(scrollBounceOn));
		PlayerPrefs.SetFloat("HoldDuration", holdDuration);
		PlayerPrefs.SetInt("CustomWidth", _boardSetting.width);
		PlayerPrefs.SetInt("CustomHeight", _boardSetting.height);
		PlayerPrefs.SetInt("CustomMines", _boardSetting.mines);

		for(int i = 0; i < levelScores.Length; ++i)
		{
			LevelScore score = levelScores[i]; 

			string lvPrefix = "Level" + i + "_";

			for(int n = 0; n < score.ranks.Length; ++n)
			{
				PlayerPrefs.SetFloat(lvPrefix + "Rank" + n, score.ranks[n]);
				PlayerPrefs.SetString(lvPrefix + "RankTime" + n, score.rankTimes[n]);
			}

			PlayerPrefs.SetFloat(lvPrefix + "AverageTime", score.averTime);
			PlayerPrefs.SetFloat(lvPrefix + "WinPercent", score.winPercent);
			PlayerPrefs.SetFloat(lvPrefix + "ExplorationPercent", score.exploPercent);
			
			PlayerPrefs.SetInt(lvPrefix + "GameWon", score.gameWon);
			PlayerPrefs.SetInt(lvPrefix + "GamePlayed", score.gamePlayed);
	
			PlayerPrefs.SetInt(lvPrefix + "LongestWinningStreak", score.longestWinningStreak);
			PlayerPrefs.SetInt(lvPrefix + "LongestLosingWinStreak", score.longestLosingStreak);
			PlayerPrefs.SetInt(lvPrefix + "CurrentWinningStreak", score.curWinningStreak);
			PlayerPrefs.SetInt(lvPrefix + "CurrentLosingStreak", score.curLosingStreak);
		}

		Board.inst.SaveBoardStates();
	}
}
