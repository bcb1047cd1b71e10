// Part of the Unity player stand-in: builds the game's two scenes from code, with the game's own classes
// wired as the editor's scene files would wire them.
using UnityEngine;

/// <summary>
/// Builds each scene by creating GameObjects in code and setting the fields that scripts read. Game
/// keeps the UIRoot inactive while it adds children, so AddComponent wakes nothing and no Awake
/// sees an unassigned field; the final SetActive(true) then wakes the whole tree in child order.
/// Child and Add parent every new object, so everything in Game hangs under that root, and the
/// theme tile prefabs sit under an inactive TilePrefabs object.
/// </summary>
public static class Scenes
{
	public static readonly string[] themes = { "Classic", "Modern", "Glassy" };

	/// <summary>
	/// Scene 0: the splash object, whose own code loads scene 1 after one second.
	/// </summary>
	public static void Splash()
	{
		GameObject splash = new GameObject("Splash");
		splash.AddComponent<AppLovinHandler>();
		splash.AddComponent<AppLovinListener>();
		SplashSetter setter = splash.AddComponent<SplashSetter>();
		setter.Iphone4_Splash = setter.Iphone5_Splash = setter.Ipad_Splash = setter.IpadHD_Splash = new Texture2D();
	}

	/// <summary>
	/// Scene 1: built under one inactive root, then activated, so that Board and GameController awake
	/// before GameData.
	/// </summary>
	public static void Game()
	{
		GameObject root = new GameObject("UIRoot");
		root.SetActive(false);
		root.AddComponent<UIRoot>();
		root.AddComponent<SizeControl>();

		UIDraggableCamera camera = Add<UIDraggableCamera>("Camera", root);
		UIWidget frame = Add<UIWidget>("Frame", root);
		frame.width = 1400;
		frame.height = 1200;
		frame.gameObject.AddComponent<PinchZoom>().draggableCamera = camera;

		Board board = Add<Board>("Board", frame.gameObject);
		board.frameWidget = frame;
		Tile template = Add<Tile>("Tile", Child("Tiles", board.gameObject));
		template.gameObject.AddComponent<BoxCollider>().size = new Vector3(60, 60);
		board.tempTiles.Add(template);
		GameObject prefabs = Child("TilePrefabs", board.gameObject);
		prefabs.SetActive(false);
		foreach (string theme in themes)
		{
			Tile tile = Add<Tile>(theme + "Tile", prefabs);
			tile.gameObject.AddComponent<UIButton>();
			tile.gameObject.AddComponent<BoxCollider>().size = new Vector3(60, 60);
			tile.defaultSprite = Add<UISprite>("Default", tile.gameObject);
			tile.flagSprite = Add<UISprite>("Flag", tile.gameObject);
			tile.mineSprite = Add<UISprite>("Mine", tile.gameObject);
			tile.numberSprite = Add<UISprite>("Number", tile.gameObject);
			tile.numberLabel = Add<UILabel>(theme + "Label", tile.gameObject);
			board.tileObjects.Add(tile.gameObject);
		}

		GameController controller = Add<GameController>("GameController", root);
		controller.ResultSound = controller.gameObject.AddComponent<AudioSource>();
		controller.board = board;
		controller.TileClick = new AudioClip { name = "TileClick" };
		controller.MineClip = new AudioClip { name = "MineClip" };
		controller.GameWin = new AudioClip { name = "GameWin" };
		foreach (string screen in new[] { "Menu", "Play", "Option", "Help", "Stats" })
			controller.screens.Add(Add<UIWidget>(screen, root));
		controller.MainMenu_HUD = controller.screens[0].gameObject;
		foreach (string theme in themes)
			controller.backgrounds.Add(Add<UIWidget>(theme + "Background", controller.screens[1].gameObject));

		GameObject option = controller.screens[2].gameObject;
		controller.widthSlider = Add<UISlider>("WidthSlider", option);
		controller.heightSlider = Add<UISlider>("HeightSlider", option);
		controller.minesSlider = Add<UISlider>("MinesSlider", option);
		foreach (string name in new[] { "Sound", "Vibration", "PinchZoom", "ScrollBounce" })
		{
			GameObject button = Add<OnOffBtn>(name, option).gameObject;
			Add<UILabel>("Label", button);
			TweenPosition knob = Add<TweenPosition>("Knob", button);
			knob.from = new Vector3(-40, 0);
			knob.to = new Vector3(40, 0);
			knob.duration = 0.2f;
			knob.enabled = false;
		}
		ThemeSelector selector = Add<ThemeSelector>("ThemeSelector", option);
		GameObject centre = Add<UICenterOnChild>("Themes", selector.gameObject).gameObject;
		for (int i = 0; i < themes.Length; ++i)
		{
			UIWidget theme = Add<UIWidget>(themes[i], centre);
			theme.transform.localPosition = new Vector3(400 * i, 0);
			selector.themes.Add(theme);
		}
		TweenScale levelsTween = Add<TweenScale>("Levels", option);
		levelsTween.from = new Vector3(1, 1, 1);
		levelsTween.to = new Vector3(1, 0, 1);
		levelsTween.duration = 0.3f;
		levelsTween.enabled = false;
		levelsTween.gameObject.AddComponent<Expand>().exceptObjects.Add(Child("LevelsArrow", option));

		controller.Container = Add<GameObjectWrapper>("Container", root).gameObject;
		GameData data = Add<GameData>("GameData", root);
		data.Container = controller.Container;
		for (int i = 0; i < data.numberColors.Length; ++i) data.numberColors[i] = new Color(i / 8f, 0, 1 - i / 8f);

		root.SetActive(true);
	}

	static GameObject Child(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	static T Add<T>(string name, GameObject parent) where T : Component, new()
	{
		return Child(name, parent).AddComponent<T>();
	}
}
