// The host: does the Unity engine's part for the game's scripts. It builds each scene's objects,
// runs the frames on the engine stand-in and feeds the taps, clicks and keys typed on standard
// input.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each input method (Tap, Click, Key) queues one press and then runs exactly one frame of 1/fps
/// seconds, and Engine.Step calls Input.Release at the end of that frame, so every press is
/// released one frame after it is made.
/// </summary>
public class Host
{
	/// <summary>
	/// Sets the length of every frame, 1/fps seconds; the default 30 gives frames of about 0.033 s.
	/// </summary>
	readonly float fps = 30;
	readonly string promo = "http://127.0.0.1:8000";

	/// <summary>Options: --scene, --prefs, --promo, --offline, --seed, --size WxH, --fps.</summary>
	public Host(params string[] args)
	{
		string scene = "Start";
		// These Engine settings are static and outlive a Host, so they are cleared here. The
		// options are all read before Engine.Reset, so its PlayerPrefs.Load sees the chosen
		// PrefsFile.
		Engine.PrefsFile = null;
		Engine.Offline = false;
		for (int i = 0; i < args.Length; i++)
		{
			switch (args[i])
			{
			case "--scene": scene = args[++i]; break;
			case "--prefs": Engine.PrefsFile = args[++i]; break;
			case "--promo": promo = args[++i]; break;
			case "--offline": Engine.Offline = true; break;
			// Engine.Reset below leaves Random alone, so the seed still holds when the scene is
			// built.
			case "--seed": UnityEngine.Random.InitState(int.Parse(args[++i])); break;
			case "--fps": fps = float.Parse(args[++i], CultureInfo.InvariantCulture); break;
			case "--size":
				string[] wh = args[++i].Split('x');
				Engine.ScreenWidth = int.Parse(wh[0]);
				Engine.ScreenHeight = int.Parse(wh[1]);
				break;
			default: throw new ArgumentException("unknown option " + args[i]);
			}
		}
		// Reset also empties the scene table, so scenes must be registered after it and before
		// LoadScene.
		Engine.Reset();
		Engine.RegisterScene("Start", () => new GameObject("StartScript").AddComponent<StartScript>());
		Engine.RegisterScene("Menu", BuildMenu);
		Engine.RegisterScene("MainGame", BuildMainGame);
		Engine.RegisterScene("LevelChallenge", BuildLevelChallenge);
		Engine.LoadScene(scene);
	}

	/// <summary>
	/// Offsets are added to the parent's world position, so Obj("title_en1", dialog, -1, 3.3f, 0)
	/// with the dialog at (0, 0, 2) lands at (-1, 3.3, 2). The material takes the object's name so
	/// Look can print it. A box collider of boxW by boxH by boxH is added only when boxW is above
	/// zero.
	/// </summary>
	static GameObject Obj(string name, GameObject parent, float x, float y, float z, float boxW = 0, float boxH = 0)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<Renderer>().material.name = name;
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.position = (parent == null ? Vector3.zero : parent.transform.position) + new Vector3(x, y, z);
		if (boxW > 0) go.AddComponent<BoxCollider>().size = new Vector3(boxW, boxH, boxH);
		return go;
	}

	static Camera MainCamera(float x, float y, float z, float eulerX, float size)
	{
		GameObject go = new GameObject("Main Camera");
		go.transform.position = new Vector3(x, y, z);
		go.transform.eulerAngles = new Vector3(eulerX, 0, 0);
		Camera cam = go.AddComponent<Camera>();
		cam.orthographicSize = size;
		return cam;
	}

	void BuildMenu()
	{
		Camera cam = MainCamera(0, 0, -10, 0, 5);
		Obj("help", null, 0, 0, 1);
		GameObject dialog = Obj("Menu_Dialog_en", null, 0, 0, 2);
		Obj("title_zh1", dialog, -1, 4, 0); Obj("title_zh2", dialog, 1, 4, 0);
		Obj("title_en1", dialog, -1, 3.3f, 0); Obj("title_en2", dialog, 1, 3.3f, 0);
		string[] buttons = { "a", "b", "c", "d", "p", "x" };
		for (int i = 0; i < buttons.Length; i++)
		{
			// Button i sits at y = 2 - 1.1i, from 2 for "a" down to -3.5 for "x". The "0" object
			// of each pair carries the 2.4 by 0.8 collider and lies 0.1 nearer the camera than its
			// "1" twin.
			Obj("pb_fun_" + buttons[i] + "0", dialog, 0, 2 - i * 1.1f, -0.1f, 2.4f, 0.8f);
			Obj("pb_fun_" + buttons[i] + "1", dialog, 0, 2 - i * 1.1f, 0);
		}
		MenuScript menu = new GameObject("MenuScript").AddComponent<MenuScript>();
		menu._camPlayer = cam;
		menu.PromoServer = promo;
	}

	void BuildMainGame()
	{
		Camera cam = MainCamera(0, 5.8f, 0, 90, 4);
		GameObject scripts = new GameObject("Scripts");
		// Kept inactive so that AddComponent wakes nothing; no Awake runs until SetActive(true)
		// below, by which time the skin, textures, camera and fire effect are all set.
		scripts.SetActive(false);
		PlayScript play = scripts.AddComponent<PlayScript>();
		play.skin = new GUISkin { name = "skin" };
		foreach (FieldInfo f in typeof(PlayScript).GetFields().Where(f => f.FieldType == typeof(Texture2D)))
			f.SetValue(play, new Texture2D(64, 64) { name = f.Name });
		play._camPlayer = cam;
		scripts.AddComponent<MakeCube>();
		scripts.AddComponent<DrawLineProc>();
		scripts.AddComponent<FinalProc>();
		GameObject fire = Engine.RegisterPrefab("fireEffect", Obj("fireEffect", null, 0, 0, 0));
		fire.AddComponent<ParticleSystem>().startLifetime = 1.5f;
		scripts.AddComponent<SpecialEffectsScript>().fireEffect = fire.GetComponent<ParticleSystem>();
		scripts.SetActive(true);
		new GameObject("BackFrameMast");
		new GameObject("MjMastObject");
		GameObject final = Obj("DialogFinal", null, 0, 1, 0.3f);
		Obj("RecordText2", final, 0, 0, 0.6f).AddComponent<TextMesh>();
		Obj("pb_again", final, -0.8f, 0, -0.8f, 1.2f, 0.5f);
		Obj("pb_next", final, 0.8f, 0, -0.8f, 1.2f, 0.5f);
		// This is a second pb_again, under DialogGameOver. Find walks roots in creation order, so
		// when both dialogs are active, "tap pb_again" hits DialogFinal's, and
		// "DialogGameOver/pb_again" is needed for this one.
		Obj("pb_again", Obj("DialogGameOver", null, 0, 1, 0.7f), 0, 0, -1, 1.2f, 0.5f);
		for (int i = 0; i < 4; i++) new GameObject("DrawLine" + i).AddComponent<LineRenderer>();
		GameObject mess = Obj("LevelMess", null, 3, 0, 0.5f);
		Obj("Message1", mess, 0, 0, 0).AddComponent<TextMesh>();
		Obj("Message2", mess, 0, 0, -0.3f).AddComponent<TextMesh>();
		mess.AddComponent<PlayHintLevelMess>();
		GameObject debug = new GameObject("DebugMess");
		debug.AddComponent<Text>();
		debug.AddComponent<DebugMessScript>();
	}

	void BuildLevelChallenge()
	{
		MainCamera(0, 0.4f, -10, 0, 6.5f);
		// The template leaves the scene before its children and LevelMessScript are added. Because
		// of that, none of them is active and no Awake runs on the template; only copies made by
		// Instantiate come alive.
		GameObject frame = Engine.RegisterPrefab("Level/LevelOne", Obj("LevelOne", null, 0, 0, 0));
		GameObject canvas = Obj("Canvas", frame, 0, 0, 0);
		foreach (string text in new[] { "TextNo", "TextScore", "TextWins" })
			Obj(text, canvas, 0, 0, 0).AddComponent<Text>();
		Obj("level_lock", frame, 0, 0, -0.1f);
		frame.AddComponent<LevelMessScript>();
		new GameObject("LevelChallenge").AddComponent<LevelChallengeScript>();
	}

	public void Wait(float seconds)
	{
		// Runs round(seconds × fps) frames. 1.5 s at 30 fps gives 45 frames, while anything under
		// half a frame, such as 0.01 s, runs none.
		for (int n = (int)Math.Round(seconds * fps); n > 0; n--) Engine.Step(1f / fps);
	}

	/// <summary>Presses the screen point where the main camera sees the object; false if none is active.</summary>
	public bool Tap(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null) return false;
		Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
		Input.Press(new Vector2(p.x, p.y));
		Engine.Step(1f / fps);
		return true;
	}

	public void Click(float x, float y)
	{
		// The typed y counts down from the top and screen y counts up from the bottom. With a
		// screen 1280 high, "click 100 200" presses (100, 1080).
		Input.Press(new Vector2(x, Screen.height - y));
		Engine.Step(1f / fps);
	}

	public void Key(KeyCode key)
	{
		Input.PressKey(key);
		Engine.Step(1f / fps);
	}

	/// <summary>The scene, its active objects whose name starts with prefix, and the GUI controls of the last frame.</summary>
	public string Look(string prefix = "")
	{
		StringBuilder sb = new StringBuilder("scene " + Engine.SceneName + "\n");
		foreach (GameObject go in Engine.AllObjects().Where(g => g.activeInHierarchy && g.name.StartsWith(prefix)))
		{
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.gameObject.name + "/" + path;
			sb.Append("  " + path + " " + go.transform.position);
			Renderer r = go.GetComponent<Renderer>();
			if (r != null) sb.Append(" material=" + r.material.name);
			TextMesh tm = go.GetComponent<TextMesh>();
			Text tx = go.GetComponent<Text>();
			if (tm != null || tx != null) sb.Append(" text=\"" + (tm != null ? tm.text : tx.text) + "\"");
			sb.Append("\n");
		}
		// Controls is refilled during each frame's OnGUI, so these are the controls of the last
		// frame run.
		foreach (string c in Engine.Controls) sb.Append("  GUI " + c + "\n");
		return sb.ToString();
	}

	/// <summary>Runs one typed command; false on quit.</summary>
	public bool Run(string line)
	{
		// Splits the line into at most two words, the command and the rest, so "click 10 20" keeps
		// "10 20" whole as its argument.
		string[] w = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		string arg = w.Length > 1 ? w[1] : "";
		switch (w[0])
		{
		case "quit": return false;
		case "wait": Wait(float.Parse(arg, CultureInfo.InvariantCulture)); break;
		case "tap": if (!Tap(arg)) Console.WriteLine("no active object " + arg); break;
		case "click":
			string[] xy = arg.Split(' ');
			Click(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
			break;
		// Enum.Parse is case-sensitive here. An unknown key name, like a bad number for wait or
		// click, throws out of Run; nothing catches it, so the host stops.
		case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), arg)); break;
		case "look": Console.Write(Look(arg)); break;
		default: Console.WriteLine("commands: wait S, tap NAME, click X Y, key NAME, look [PREFIX], quit"); break;
		}
		return true;
	}

	public static void Main(string[] args)
	{
		Host host = new Host(args);
		string line;
		while ((line = Console.ReadLine()) != null && host.Run(line)) { }
	}
}
