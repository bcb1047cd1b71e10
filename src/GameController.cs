/*
 * Runs a single-scene mine-clearing game through one singleton MonoBehaviour that switches UI
 * screens, starts, resumes and ends rounds, and keeps per-level statistics in GameData. Awake
 * publishes the instance, and Start shows the menu and applies the saved sound setting after a
 * delay. While a round is unpaused, unfinished and not loading, Update advances the board's clock.
 * EndGame freezes that clock, records the round in the level's score entry and plays a result
 * sound. Most public properties have empty setters and derive their text or flags from board,
 * GameData and the private state fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameController : MonoBehaviour {
	public Board board;
	public GameObject MainMenu_HUD;
	public AudioSource ResultSound;
	public AudioClip TileClick;
	public AudioClip MineClip;
	public AudioClip GameWin;
	public UISlider widthSlider;
	public UISlider heightSlider;
	public UISlider minesSlider;
	public GameObject Container;
	
	public List<UIWidget> screens = new List<UIWidget>();
	public List<UIWidget> backgrounds = new List<UIWidget>();
	public bool normalMode = true;
	public bool interMode = true;
	public bool customMode = true;
	public int lastThemeIdx = -1;
	
	/// <summary>
	/// Both flags start true so the clock stays still until NewGame clears them.
	/// </summary>
	private bool _paused = true;
	private bool _finished = true;
	private bool _win;
	private float _playTime;
	private bool _isLoading;
	private int AdsAtWin;
	private int AdsAtLoose;
	private int MaxAdsAtWin = 1;
	private int MaxAdsAtLoose = 2;

	private bool isFirstTime = false;

	public enum GameScreen { Menu, Play, Option, Help, Stats };
	
	public static GameController inst = null;

	void Awake() {
		// Awake runs before any Start in the scene, so other components can read inst from their
		// own Start.
		inst = this;
	}
	
	void Start() {
		ShowMenuScreen ();
		StartCoroutine (CheckSound (1.0f));

	}
	void Update() {
		if (!_paused && !_finished && !isLoading) {
			board.timeSec += Time.deltaTime;
		}
		
		// Escape opens the quit prompt while the main menu HUD is active, and otherwise reloads
		// scene index 1.
		if(Input.GetKeyDown(KeyCode.Escape)) {
			if(MainMenu_HUD.activeSelf) {
				ShowExitScreen(true);

			}
			else
			{
				Application.LoadLevel(1);

			}
			
		}
	}
	
	public bool paused {
		get { return _paused; }
		set {
			// The early return means lastThemeIdx is captured only on a change into the paused
			// state, not on repeated sets.
			if(_paused == value) return;
			
			_paused = value;
			if(_paused) {
				lastThemeIdx = GameData.inst.themeIdx;
			}
		}
	}
	public bool isShowPlay {
		get { return !_paused; }
		set { }
	}
	
	public bool finished {
		get { return _finished; }
		set { _finished = value; }
	}
	
	public bool canResume {
		get { return board.CanResume(); }
		set { }
	}
	
	public string timeText {
		get { return ((int)(board.timeSec)).ToString(); }
		set { }
	}
	
	public string minesText {
		// Shows mines minus placed flags, e.g. 10 mines with 3 flags gives "7". It goes negative
		// when there are more flags than mines.
		get { return (GameData.inst.boardSetting.mines - board.flags).ToString(); }
		set { }
	}
	
	public bool isWin {
		get { if (_win) { return true;} return false; }
		set { }
	}
	public bool isLose {
		// A loss needs the round to be finished and not won, while isWin reads only _win, which
		// NewGame resets.
		get { if (_win) { return false;} else if (finished) { return true;} return false;}
		set { }
	}
	
	public string resultText {
		get { return _win ? "LEVEL WIN" : "LEVEL FAILED"; }
		set { }
	}
	
	public string playTimeText {
		// Formats to two decimals, e.g. 12.3456 becomes "12.35".
		get { return _playTime.ToString("f2"); }
		set { }
	}
	
	public bool isLoading
	{
		get { return _isLoading; }
		set { 
			_isLoading = value; 
		}
	}

	IEnumerator CheckSound(float waitTime)
	{
		// The delay lets GameData load before the saved sound flag is applied to this object's
		// AudioSource and to NGUI's volume.
		yield return new WaitForSeconds (waitTime);

		if (GameData.inst.soundOn)
		{
			gameObject.GetComponent<AudioSource>().mute =false;
			NGUITools.soundVolume = 1f;
		}
		else
		{
			gameObject.GetComponent<AudioSource>().mute =true;
			NGUITools.soundVolume = 0f;
		}


	}

	public void SetVibration()
	{
		GameData.inst.vibrationOn = !GameData.inst.vibrationOn;
		GameData.inst.SaveProfiles ();
	}

	public void SetSFXSound()
	{
		// The setting is toggled and saved first, and then the same mute and volume as CheckSound
		// are applied.
		GameData.inst.soundOn = !GameData.inst.soundOn;
		GameData.inst.SaveProfiles ();

		if (GameData.inst.soundOn) {
			gameObject.GetComponent<AudioSource> ().mute = false;
			NGUITools.soundVolume = 1f;
		} else {
			gameObject.GetComponent<AudioSource> ().mute = true;
			NGUITools.soundVolume = 0f;
		}
		Debug.Log("Sound status : "+GameData.inst.soundOn);

	}

	
	public float loadingProgress {
		get { 
			if(!isLoading) return 0.0f;
			
			return board.loadingProgress;
		}
		set { }
	}
	
	public string modeText {
		get {
			return normalMode? "Normal" : "Quick Flagging";
		}
		set {}
	}
	
	public void New() {
		Container.SetActive (false);
		NewGame(false);
		SendFlurryLogs();
	}
	
	public void Play() {
		Container.SetActive (false);
		NewGame(true);
	}
	
	private void SendFlurryLogs() {
		switch(GameData.inst.level) {
		case GameData.Level.Custom: break;
		case GameData.Level.Advanced:
		case GameData.Level.Intermidiate:
		case GameData.Level.Beginner:
			break;
		}
		
		switch(GameData.inst._theme) {
		case GameData.Theme.Classic: break;
		case GameData.Theme.Glassy:
		case GameData.Theme.Modern:
			break;
		}
		
		if(GameData.inst.scrollBounceOn) {
		}else{
		}
	}
	
	/// <summary>
	/// Unpausing first starts the clock. A resume request with a resumable, already retrieved board
	/// returns here and keeps the board untouched. A non-resume request releases temp data before
	/// both the board and GameData are reinitialised.
	/// </summary>
	private void NewGame(bool resume) {
		paused = false;
		if(resume && board.CanResume()) {
			if(board.retrieved) return;
		}else{
			board.ReleaseTempDatas();
		}
		
		board.Init();
		GameData.inst.Init();
		
		finished = false;
		_win = false;

		normalMode = true;
	}
	
	public void EndGame(bool success) {
		// Setting finished stops Update's clock, so _playTime holds the final board time.
		board.OpenAllMines();
		
		finished = true;
		_win = success;
		_playTime = board.timeSec;
		
		Debug.Log((int)(GameData.inst.level - 1));

		if(success) {
			
			///win scene
			GameData.LevelScore levelScore = GameData.inst.levelScores[(int)(GameData.inst.level - 1)];
			// Running average computed before gameWon is incremented, e.g. average 20 over 2 wins
			// plus a 14 s win gives (40+14)/3 = 18.
			levelScore.averTime = (levelScore.averTime * levelScore.gameWon + _playTime) / (levelScore.gameWon + 1);
			levelScore.gameWon ++;
			Debug.Log ("gameWon : " + levelScore.gameWon);
			levelScore.gamePlayed ++;
			// E.g. 3 wins in 4 games gives 75.
			levelScore.winPercent = 100f * levelScore.gameWon / levelScore.gamePlayed;
			// Flags placed as a percentage of the board's mine count.
			levelScore.exploPercent = 100f * board.flags / GameData.inst.boardSetting.mines;
			levelScore.curLosingStreak = 0;
			levelScore.curWinningStreak ++;
			if(levelScore.curWinningStreak > levelScore.longestWinningStreak) {
				levelScore.longestWinningStreak = levelScore.curWinningStreak;
			}
			
			///check highest scores
			Container.SetActive (true);
			// Ranks hold times in ascending order. The first slot slower than this round takes the
			// new time and today's date, after the inner loop shifts entries from index 1 down to
			// i one place right. E.g. [10,20,30] with 15 gives [10,15,20]. Index 2 is the last
			// slot the shift writes.
			for(int i = 0; i < levelScore.ranks.Length; ++i) {
        	if(_playTime < levelScore.ranks[i]) {
        		for(int j = 1; j >= i; --j) {
        			levelScore.ranks[j+1] = levelScore.ranks[j];
        			levelScore.rankTimes[j+1] = levelScore.rankTimes[j];
        		}
        			levelScore.ranks[i] = _playTime;
        			levelScore.rankTimes[i] = System.DateTime.Today.ToString("dd/MM/yy");
        			break;
        		}
        	}
			if (GameData.inst.soundOn) {
				ResultSound.PlayOneShot(GameWin);
			}
			else
			{
				// With sound off the clip is cleared instead of played.
				ResultSound.clip = null ;
			}
			
			CheckAchievements(levelScore.curWinningStreak);
			SubmitScore(_playTime);
			
		}else{
			
			/// LOOSE
			
			GameData.LevelScore levelScore = GameData.inst.levelScores[(int)(GameData.inst.level - 1)];
			levelScore.gamePlayed ++;
			levelScore.winPercent = 100f * levelScore.gameWon / levelScore.gamePlayed;
			levelScore.exploPercent = 100f * board.flags / GameData.inst.boardSetting.mines;
			levelScore.curWinningStreak = 0;
			levelScore.curLosingStreak ++;
			if(levelScore.curLosingStreak > levelScore.longestLosingStreak) {
				levelScore.longestLosingStreak = levelScore.curLosingStreak;
			}
			if (GameData.inst.soundOn) {
				ResultSound.PlayOneShot(MineClip);
			}
			else
			{
				ResultSound.clip = null;
			}
			// The phone vibrates only on a loss, and only when the vibration setting is on.
			if(GameData.inst.vibrationOn)Handheld.Vibrate();
		}
	}
	
	private void CheckAchievements(int WinStreak) {
	}
	
	private void SubmitScore(float GamePlatTime) {
		if (Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork) {
			if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
				
			}
		}

	}
	
	public void ShowLeaderboard() {
		if (Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork) {
			if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
			}
		}
	}
	
	public void AskForReview() {
		Application.OpenURL(GameConstants.RATE_US_URL);
	}
	
	public void MoreGames() {
		Application.OpenURL(GameConstants.MORE_GAMES_URL);
	}
	
	private void ShowScreen(GameScreen screen) {
		for(int i = 0; i < screens.Count; ++i) {
			
			// The screens list must follow GameScreen's order (Menu 0 … Stats 4), and exactly the
			// matching entry is left active.
			screens[i].gameObject.SetActive(i == (int)screen);
		}
	}


	
	
	public void ShowMenuScreen() {
		ShowScreen(GameScreen.Menu);
		// Pausing stops the clock and records the current theme in lastThemeIdx.
		paused = true;

		if (!isFirstTime) {
			isFirstTime = true;
		}
		else
		{
			
		}
	}
	
	public void ShowPlayScreen() {

		for(int i = 0; i < backgrounds.Count; ++i) {
			
			// Backgrounds are indexed by theme, so only the background for GameData's themeIdx
			// stays active.
			backgrounds[i].gameObject.SetActive(i == GameData.inst.themeIdx);
		}
		ShowScreen(GameScreen.Play);
	}
	
	public void ShowOptionScreen() {
		// The sliders are filled from the stored custom board values before the options screen
		// appears.
		widthSlider.value = GameData.inst.customBoardWidth;
		heightSlider.value = GameData.inst.customBoardHeight;
		minesSlider.value = GameData.inst.customBoardMines;
		ShowScreen (GameScreen.Option);
	}
	
	public void ShowHelpScreen() {
		ShowScreen(GameScreen.Help);
	}
	
	public void ShowStatsScreen() {
		ShowScreen(GameScreen.Stats);
	}
	
	public void ShowExitScreen(bool show) {
		if(show) {
			
			DialogManager.Instance.SetLabel ("Yes","No","No");
			NGUIDebug.Log(new object[]{"showAd"});
			
			if(Application.internetReachability != NetworkReachability.NotReachable)
			{
				
				// With a network, the first Escape while the "showAd" pref is 0 only sets it to 1
				// and shows no dialog, and later presses show the quit confirmation. Without a
				// network the confirmation always shows.
				if(PlayerPrefs.GetInt("showAd")==0)
				{
					NGUIDebug.Log(new object[]{"showAd"+PlayerPrefs.GetInt("showAd")});
					PlayerPrefs.SetInt("showAd",1);
					
					
				}
				else
				{
					NGUIDebug.Log(new object[]{"quit"+PlayerPrefs.GetInt("showAd")});
					
					DialogManager.Instance.ShowSelectDialog ("Application Quit", "Do you really want to quit?",(result)=>{
						
						// The callback quits only when the first ("Yes") choice returns true.
						if (result) Application.Quit();
						
					});
					
					
				}
				
			}
			else
			{
				DialogManager.Instance.ShowSelectDialog ("Application Quit", "Do you really want to quit?",(result)=>{
					
					if (result) Application.Quit();
					
				});
				
				
			}
			
		}
	}
	
	
	
	public void FlagButton()
	{

		// FlagButton sets normalMode to true, so modeText reads "Normal". NormalButton sets it to
		// false, so modeText reads "Quick Flagging".
		inst.normalMode = true;
	}
	
	public void NormalButton()
	{
	
		inst.normalMode = false;
	}

}
