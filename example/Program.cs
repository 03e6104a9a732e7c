// The start: does what the Unity player and the scene would do. It builds the scene that Play's
// public fields expect, runs the frame loop, and reads one command a line until quit.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Plays the Unity player's part: builds the scene Play expects and drives the clock, mouse,
/// keyboard and NGUI buttons through the static Engine and Input.
/// </summary>
public static class Host
{
	/// <summary>
	/// Parents first, then sets localPosition, so (x, y) is relative to the parent; the parent
	/// setter keeps world position, so the other order would shift the object by the parent's
	/// position.
	/// </summary>
	private static GameObject Make(string name, Transform parent, float x, float y)
	{
		GameObject obj = new GameObject(name);
		obj.transform.parent = parent;
		obj.transform.localPosition = new Vector3(x, y, 0);
		return obj;
	}

	private static T Add<T>(string name, Transform parent = null) where T : Component, new()
	{
		return Make(name, parent, 0, 0).AddComponent<T>();
	}

	/// <summary>
	/// Half a second, disabled and standing at from, so it moves only once something enables it; an
	/// inactive object also keeps it out of the frame loop.
	/// </summary>
	private static TweenPosition Tween(string name, float x, float y, float toX, float toY, bool active)
	{
		TweenPosition tween = Add<TweenPosition>(name);
		tween.from = new Vector3(x, y, 0);
		tween.to = new Vector3(toX, toY, 0);
		tween.duration = 0.5f;
		tween.enabled = false;
		tween.transform.localPosition = tween.from;
		tween.gameObject.SetActive(active);
		return tween;
	}

	// The scene of the game, on a fresh engine. Screen points map onto world points one to one.
	public static Play Build(int seed)
	{
		// Reset marks every earlier object destroyed and clears coroutines and input; the seed
		// makes the board repeat for the same seed, as the tests use with seed 1.
		Engine.Reset();
		UnityEngine.Random.InitState(seed);
		Play play = Add<Play>("Play");
		play.camera_0 = Make("Camera", null, 0, 0).AddComponent<Camera>();
		play.camera_0.transform.localPosition = new Vector3(0, 0, -100);
		play.BG = Make("BG", null, 0, 0).transform;
		// Covers the whole board but is disabled, so Physics.Raycast skips it until it is enabled.
		BoxCollider wide = play.BG.gameObject.AddComponent<BoxCollider>();
		wide.size = new Vector3(4000, 4000, 1);
		wide.enabled = false;
		play.move_items = Make("move_items", play.BG, 0, 0).transform;
		play.position_num = new Transform[36];
		// Anchor row * 6 + col, as Screen reads it; its block-sized box lets a mouse ray hit it.
		for (int i = 0; i < 36; i++)
		{
			GameObject anchor = Make(i.ToString(), play.BG, 0, 0);
			anchor.tag = "Player";
			anchor.AddComponent<BoxCollider>().size = new Vector3(Play.block_WIDTH, Play.block_WIDTH, 1);
			play.position_num[i] = anchor.transform;
		}
		play.standPosition_A = Make("standPosition_A", play.BG, 0, 0).transform;
		play.standPosition_B = Make("standPosition_B", play.BG, 0, 0).transform;
		play.min = Make("min", play.BG, 0, 0).transform;
		play.max = Make("max", play.BG, 0, 0).transform;

		// Prefabs sit under an inactive holder, so they get no Update.
		Transform prefabs = Make("Prefabs", null, 0, 0).transform;
		prefabs.gameObject.SetActive(false);
		// Instantiate puts clones at the root and copies the prefab's own activeSelf, which is
		// true, so clones run although the prefabs never do.
		play.block_prefab = Add<UISprite>("block", prefabs).gameObject;
		Add<UISprite>("zombie", play.block_prefab.transform);
		play.run = Add<UISprite>("run", prefabs).gameObject;
		play.run.AddComponent<UISpriteAnimation>();
		play.run.AddComponent<TweenPosition>().enabled = false;
		play.broke = Add<UISprite>("broke", prefabs).gameObject;
		play.bomb = Add<UISprite>("bomb", prefabs).gameObject;
		play.effect_width = Add<UISprite>("effect_width", prefabs).gameObject;
		play.effect_height = Add<UISprite>("effect_height", prefabs).gameObject;
		// 0-3 below the board, 4-6 to its left, 7-9 to its right.
		play.random_runPosition = Enumerable.Range(0, 10).Select(i => Make("runPosition" + i, play.BG,
			i < 4 ? i * 200 : i < 7 ? -500 : 1100, i < 4 ? -500 : (i - 4) % 3 * 250).transform).ToArray();

		GameObject audio = Make("Audio", null, 0, 0);
		play.audio_set = new AudioSource[] { audio.AddComponent<AudioSource>(), audio.AddComponent<AudioSource>(), audio.AddComponent<AudioSource>() };
		play.audio_run = audio.AddComponent<AudioSource>();
		play.BGM = new AudioClip { name = "bgm" };
		play.broke_run = new AudioClip { name = "broke_run" };
		play.run_clip = new AudioClip { name = "run" };
		play.opendoor = new AudioClip { name = "opendoor" };

		play.label_score = Add<UILabel>("label_score");
		play.bgmVol_sprite = Add<UISprite>("bgmVol_sprite");
		play.effectVol_sprite = Add<UISprite>("effectVol_sprite");
		play.timer = Make("timer", null, -20, 0).transform;
		play.doctor = Add<UISprite>("doctor").gameObject.AddComponent<UISpriteAnimation>();
		play.doctor.namePrefix = "doctor_idle";
		play.result = Make("result", null, 0, 0);
		play.result.SetActive(false);
		play.result_score = Add<UILabel>("result_score", play.result.transform);
		play.QuitPopup = Make("QuitPopup", null, 0, 0);
		play.QuitPopup.SetActive(false);
		play.title_left = Tween("title_left", -200, 600, -1200, 600, true);
		play.title_right = Tween("title_right", 200, 600, 1200, 600, true);
		play.playbutton = Tween("playbutton", 0, -300, 0, -1300, true);
		play.google_tw = Tween("google_panel", 0, -1500, 0, 0, false);
		play.option_tw = Tween("option_panel", 0, -1500, 0, 0, false);
		return play;
	}

	/// <summary>
	/// Runs round(seconds / deltaTime) frames: at 1/60 s, 1.05 s gives 63 frames; zero or less
	/// gives none.
	/// </summary>
	public static void Run(float seconds)
	{
		for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++)
			Engine.Frame();
	}

	// Runs frames until no coroutine is left, for at most 30 s of game time.
	public static void Settle()
	{
		// 30 * 60 frames is 30 s at 60 frames a second; tweens run in Update, not as coroutines,
		// so this may return while a tween is still moving.
		for (int i = 0; i < 30 * 60 && Engine.isBusy; i++)
			Engine.Frame();
	}

	// An NGUI button: calls that public method of Play.
	public static void Click(Play play, string method)
	{
		// DeclaredOnly leaves out inherited MonoBehaviour members; DoNotWrapExceptions lets an
		// exception from Play surface as itself, not as a TargetInvocationException.
		MethodInfo button = typeof(Play).GetMethod(method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
		if (button == null || button.GetParameters().Length > 0)
			Console.WriteLine("no button calls " + method);
		else
			button.Invoke(play, BindingFlags.DoNotWrapExceptions, null, null, null);
	}

	// Presses on the block at (row, col), moves a few pixels along the drag while Play fixes the
	// axis (frame 7), then the rest of the way, and releases.
	public static void Drag(int row, int col, float dcols, float drows)
	{
		Vector3 move = new Vector3(dcols, drows, 0) * Play.block_WIDTH;
		// With the camera at x = y = 0 and the one-to-one mapping, the press lands at world (col,
		// row) × block_WIDTH.
		Input.mousePosition = new Vector3(col, row, 0) * Play.block_WIDTH;
		Input.mouseHeld = true;
		Engine.Frame();
		for (int i = 0; i < 17; i++)
		{
			// Seven steps of 1% and ten of 10% move 1.07 of the drag, so a drag of -1 rows ends
			// 1.07 cells lower.
			Input.mousePosition += move * (i < 7 ? 0.01f : 0.1f);
			Engine.Frame();
		}
		Input.mouseHeld = false;
		Engine.Frame();
	}

	public static void Key(KeyCode key)
	{
		// Frame clears keysDown at its end, so GetKeyDown sees the key for this one frame only.
		Input.PressKey(key);
		Engine.Frame();
	}

	private static string Number(float value)
	{
		// At most one decimal, with a point in any culture: 117.5 prints as 117.5 and -20 as -20.
		return value.ToString("0.#", CultureInfo.InvariantCulture);
	}

	private static string Place(Component part)
	{
		Vector3 at = part.transform.localPosition;
		return part.name + " " + (part.gameObject.activeSelf ? "on" : "off") + " at (" + Number(at.x) + ", " + Number(at.y) + ")";
	}

	// The screen as text: each cell shows its block's name, row 5 on top.
	public static string Screen(Play play)
	{
		StringBuilder text = new StringBuilder();
		text.AppendLine("score label: " + play.label_score.text);
		for (int row = 5; row >= 0; row--)
		{
			text.Append("  " + row + " |");
			for (int col = 0; col < 6; col++)
			{
				Transform anchor = play.position_num[row * 6 + col];
				// First child's name, or a dot for an empty cell, right-aligned to four
				// characters; row 1, column 2 is anchor 8.
				text.Append((anchor.childCount > 0 ? anchor.GetChild(0).name : ".").PadLeft(4));
			}
			text.AppendLine();
		}
		text.AppendLine("       0   1   2   3   4   5");
		text.AppendLine("timer x: " + Number(play.timer.localPosition.x) + "   doctor: " + play.doctor.GetComponent<UISprite>().spriteName);
		text.AppendLine("music: " + play.bgmVol_sprite.spriteName + "   sound: " + play.effectVol_sprite.spriteName);
		text.AppendLine("title: " + Place(play.title_left) + ", " + Place(play.title_right) + ", " + Place(play.playbutton));
		text.AppendLine("panels: " + Place(play.google_tw) + ", " + Place(play.option_tw));
		text.AppendLine("result: " + (play.result.activeSelf ? "on, score " + play.result_score.text : "off") + "   quit popup: " + (play.QuitPopup.activeSelf ? "on" : "off"));
		return text.ToString();
	}
}

public static class Program
{
	private const string usage = "commands: click METHOD | drag ROW COL DCOLS DROWS | key escape | wait SECONDS | quit";

	public static void Main(string[] args)
	{
		// A non-integer first argument throws here, before the loop; with none, the seed follows
		// the clock.
		Play play = Host.Build(args.Length > 0 ? int.Parse(args[0]) : Environment.TickCount);
		Engine.Frame();
		Console.Write(Host.Screen(play));
		string line;
		// Ends on Application.Quit, at end of input, or on a line that trims to quit.
		while (!Application.isQuitting && (line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			try
			{
				// An empty line or a missing argument throws IndexOutOfRangeException; an unknown
				// command, a key other than escape or a malformed number gives FormatException;
				// both print the usage.
				if (words[0] == "click")
					Host.Click(play, words[1]);
				else if (words[0] == "drag")
					Host.Drag(int.Parse(words[1]), int.Parse(words[2]), float.Parse(words[3], CultureInfo.InvariantCulture), float.Parse(words[4], CultureInfo.InvariantCulture));
				else if (words[0] == "key" && words[1] == "escape")
					Host.Key(KeyCode.Escape);
				else if (words[0] == "wait")
					Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
				else
					throw new FormatException();
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
			{
				// Skips Settle and the redraw, so a bad line changes nothing on screen.
				Console.WriteLine(usage);
				continue;
			}
			// Runs until no coroutine is left, so the screen shows the board after breaks and
			// refills, up to 30 s of game time.
			Host.Settle();
			Console.Write(Host.Screen(play));
		}
	}
}
