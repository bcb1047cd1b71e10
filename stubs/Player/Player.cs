// The Unity player stand-in: runs the scenes in frames, turns typed commands into the touches, button
// clicks, bound values and back key that Unity and NGUI would deliver, and prints the screen.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Player
{
	public const float FrameTime = 1f / 60;
	static bool realTime;

	static void Main()
	{
		realTime = true;
		var lines = new BlockingCollection<string>();
		new Thread(() =>
		{
			for (string line; (line = Console.ReadLine()) != null;) lines.Add(line);
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();

		Boot(0);
		string shown = null;
		while (!Engine.quit)
		{
			bool command = lines.TryTake(out string line);
			try
			{
				if (command) Console.Write(Run(line));
				else if (lines.IsCompleted) Application.Quit();
				Step();
			}
			catch (Exception e)
			{
				Console.WriteLine("error: " + e.Message);
			}
			if (Engine.quit || (!command && ScreenName() == shown)) continue;
			shown = ScreenName();
			Console.WriteLine(Show());
		}
	}

	/// <summary>
	/// A fresh start at that scene: empty world, PlayerPrefs read anew, the scene loader registered.
	/// </summary>
	public static void Boot(int scene)
	{
		Engine.Reset();
		Engine.sceneLoader = Load;
		Load(scene);
	}

	static void Load(int scene)
	{
		if (scene == 0) Scenes.Splash();
		else Scenes.Game();
	}

	public static void Step(int frames = 1)
	{
		for (int i = 0; i < frames && !Engine.quit; ++i)
		{
			Engine.Frame(FrameTime);
			if (realTime) Thread.Sleep(16);
		}
	}

	/// <summary>
	/// Applies one command line; returns what it prints (a value read, or an error), else an empty string.
	/// </summary>
	public static string Run(string line)
	{
		string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return "";
		switch (a[0])
		{
		case "tap":
		{
			GameObject target = Find(a[1]);
			target.SendMessage("OnPress", true);
			Step();
			target.SendMessage("OnPress", false);
			target.SendMessage("OnClick", null);
			break;
		}
		case "hold":
		{
			GameObject target = Find(a[1]);
			target.SendMessage("OnPress", true);
			Step((int) Math.Ceiling(GameData.inst.holdDuration / FrameTime) + 1);
			target.SendMessage("OnPress", false);
			break;
		}
		case "drag":
		{
			GameObject target = Find(a[1]);
			target.SendMessage("OnPress", true);
			target.SendMessage("OnDrag", new Vector2(Number(a[2]), Number(a[3])));
			target.SendMessage("OnPress", false);
			break;
		}
		case "pinch":
			Pinch(Find(a[1]), Number(a[2]), Number(a[3]));
			break;
		case "back":
			Input.keyDown = KeyCode.Escape;
			Step();
			Input.keyDown = KeyCode.None;
			break;
		case "call":
		{
			(Component target, MemberInfo member) = Member(a[1]);
			var method = (MethodInfo) member;
			object[] args = method.GetParameters().Select((p, i) => Value(a[i + 2], p.ParameterType)).ToArray();
			object result = method.Invoke(target, args);
			return method.ReturnType == typeof(void) ? "" : Text(result);
		}
		case "set":
		{
			(Component target, MemberInfo member) = Member(a[1]);
			if (member is PropertyInfo p) p.SetValue(target, Value(a[2], p.PropertyType));
			else ((FieldInfo) member).SetValue(target, Value(a[2], ((FieldInfo) member).FieldType));
			break;
		}
		case "get":
		{
			(Component target, MemberInfo member) = Member(a[1]);
			return Text(member is PropertyInfo p ? p.GetValue(target) : ((FieldInfo) member).GetValue(target));
		}
		case "dialog":
			DialogManager.Instance.Answer(a[1] == "yes");
			break;
		case "screen":
			Screen.width = int.Parse(a[1]);
			Screen.height = int.Parse(a[2]);
			break;
		case "wait":
			Step((int) Math.Round(Number(a[1]) / FrameTime));
			break;
		case "quit":
			Application.Quit();
			break;
		default:
			return "unknown command: " + a[0] + "\n";
		}
		return "";
	}

	/// <summary>
	/// Two fingers press on the object, move from "from" to "to" pixels apart over five frames, and lift.
	/// </summary>
	static void Pinch(GameObject go, float from, float to)
	{
		go.SendMessage("OnPress", true);
		go.SendMessage("OnPress", true);
		const int frames = 5;
		for (int i = 0; i <= frames; ++i)
		{
			float half = (from + (to - from) * i / frames) / 2;
			if (i > 0)
			{
				float step = (to - from) / frames / 2;
				go.SendMessage("OnDrag", new Vector2(-step, 0));
				go.SendMessage("OnDrag", new Vector2(step, 0));
			}
			Input.touches = new[]
			{
				new Touch { position = new Vector2(Screen.width / 2 - half, Screen.height / 2) },
				new Touch { position = new Vector2(Screen.width / 2 + half, Screen.height / 2) },
			};
			Step();
		}
		Input.touches = new Touch[0];
		go.SendMessage("OnPress", false);
		go.SendMessage("OnPress", false);
	}

	static GameObject Find(string name)
	{
		return Engine.Find(name) ?? throw new ArgumentException("no object named " + name);
	}

	/// <summary>
	/// The first component of the object, or of its children, with a public member of that name.
	/// </summary>
	static (Component, MemberInfo) Member(string path)
	{
		int dot = path.LastIndexOf('.');
		foreach (Component c in Find(path.Substring(0, dot)).GetComponentsInChildren<Component>(true))
		{
			MemberInfo member = c.GetType().GetMember(path.Substring(dot + 1)).FirstOrDefault();
			if (member != null) return (c, member);
		}
		throw new ArgumentException("no member " + path);
	}

	static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	static object Value(string text, Type type)
	{
		return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}

	static string Text(object value)
	{
		return Convert.ToString(value, CultureInfo.InvariantCulture) + "\n";
	}

	static string ScreenName()
	{
		return GameController.inst ? GameController.inst.screens.FirstOrDefault(s => s.gameObject.activeSelf)?.gameObject.name : null;
	}

	/// <summary>
	/// The active screen's name; on the Play screen the HUD and the board, a row a line: # closed, F flag,
	/// * mine, . empty, 1-8 number.
	/// </summary>
	public static string Show()
	{
		GameController game = GameController.inst;
		var s = new StringBuilder("[" + (ScreenName() ?? "Splash") + "]");
		if (ScreenName() != "Play") return s.ToString();
		s.Append("  time " + game.timeText + "  mines " + game.minesText + "  mode " + game.modeText);
		s.Append("  background " + game.backgrounds.FirstOrDefault(b => b.gameObject.activeSelf)?.gameObject.name);
		s.Append("  scale " + Engine.Find("Tiles").transform.localScale.x + "  camera " + Engine.Find("Camera").transform.position);
		if (game.finished) s.Append("\n" + game.resultText + " in " + game.playTimeText + " s");
		if (game.isLoading) return s.Append("\nloading " + (int) (game.loadingProgress * 100) + "%").ToString();
		Tile[,] tiles = game.board.tiles;
		for (int i = 0; i < tiles.GetLength(0); ++i)
		{
			s.Append('\n');
			for (int j = 0; j < tiles.GetLength(1); ++j) s.Append(Cell(tiles[i, j]));
		}
		return s.ToString();
	}

	static char Cell(Tile tile)
	{
		if (!tile) return ' ';
		switch (tile.state)
		{
		case Tile.State.Default: return '#';
		case Tile.State.Flag: return 'F';
		case Tile.State.Mine: return '*';
		default: return tile.number == 0 ? '.' : (char) ('0' + tile.number);
		}
	}
}
