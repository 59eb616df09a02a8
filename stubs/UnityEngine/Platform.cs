// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.EventSystems): input,
// immediate-mode GUI, application, saved preferences and web requests.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum KeyCode { Escape }
	public enum TouchPhase { Began }
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { ChineseSimplified, ChineseTraditional, English, Unknown }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>The host presses one screen point (bottom-left origin) or one key for a frame.</summary>
	public static class Input
	{
		static bool pressed;
		static KeyCode? key;
		public static Vector3 mousePosition { get; private set; }

		public static void Press(Vector2 screenPoint) { pressed = true; mousePosition = screenPoint; }
		public static void PressKey(KeyCode code) { key = code; }
		internal static void Release() { pressed = false; key = null; }

		public static bool GetMouseButtonDown(int button) { return pressed && button == 0; }
		public static bool GetKeyDown(KeyCode code) { return key == code; }
		public static Touch[] touches
		{
			get { return pressed ? new[] { new Touch { position = new Vector2(mousePosition.x, mousePosition.y), phase = TouchPhase.Began } } : new Touch[0]; }
		}
		public static Touch GetTouch(int index) { return touches[index]; }
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public int fontSize;
		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			normal = new GUIStyleState { background = other.normal.background, textColor = other.normal.textColor };
			fontSize = other.fontSize;
		}
	}

	public class GUISkin : Object
	{
		public GUIStyle button = new GUIStyle();
	}

	/// <summary>Records every control drawn; a button is pressed in the frame a press falls inside it.</summary>
	public static class GUI
	{
		static GUISkin current;
		static readonly GUISkin builtin = new GUISkin();
		public static GUISkin skin
		{
			get { return current ?? builtin; }
			set { current = value; }
		}

		static void Record(string kind, Rect rect, string text, GUIStyle style)
		{
			Texture2D bg = style.normal.background;
			Engine.Controls.Add(kind + " " + rect + " \"" + text + "\"" + (bg == null ? "" : " " + bg.name));
		}

		public static void Label(Rect position, string text, GUIStyle style) { Record("Label", position, text, style); }

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Record("Button", position, text, style);
			Vector3 m = Input.mousePosition;
			return Input.GetMouseButtonDown(0) && position.Contains(new Vector2(m.x, Screen.height - m.y));
		}
	}

	public static class Screen
	{
		public static int width { get { return Engine.ScreenWidth; } }
		public static int height { get { return Engine.ScreenHeight; } }
	}

	public static class Application
	{
		public static SystemLanguage systemLanguage
		{
			get
			{
				CultureInfo c = CultureInfo.CurrentUICulture;
				if (c.Name.StartsWith("zh"))
					return c.Name.Contains("Hant") || c.Name.EndsWith("TW") || c.Name.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
				SystemLanguage language;
				string english = c.IsNeutralCulture || c.Parent == null ? c.EnglishName : c.Parent.EnglishName;
				return Enum.TryParse(english, out language) ? language : SystemLanguage.Unknown;
			}
		}

		public static NetworkReachability internetReachability
		{
			get { return Engine.Offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		/// <summary>No browser here: the url is printed.</summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }

		/// <summary>The level loads at the end of the frame.</summary>
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }
	}

	/// <summary>Integers by key, kept in Engine.PrefsFile as "key=value" lines.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> values = new Dictionary<string, int>();

		internal static void Load()
		{
			values.Clear();
			if (Engine.PrefsFile == null || !File.Exists(Engine.PrefsFile)) return;
			foreach (string line in File.ReadAllLines(Engine.PrefsFile))
			{
				int eq = line.LastIndexOf('=');
				if (eq > 0) values[line.Substring(0, eq)] = int.Parse(line.Substring(eq + 1));
			}
		}

		public static int GetInt(string key)
		{
			int v;
			return values.TryGetValue(key, out v) ? v : 0;
		}

		public static void SetInt(string key, int value)
		{
			values[key] = value;
			if (Engine.PrefsFile != null)
				File.WriteAllLines(Engine.PrefsFile, values.Select(kv => kv.Key + "=" + kv.Value));
		}
	}

	/// <summary>An HTTP GET run in the background; a coroutine that yields it waits until it is done.</summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly string url;
		readonly Task<byte[]> request;

		public WWW(string url)
		{
			this.url = url;
			request = client.GetByteArrayAsync(url);
		}

		public bool isDone { get { return request.IsCompleted; } }

		/// <summary>Frames run faster than real time; while a request is pending a frame lasts its real time.</summary>
		internal void Wait(float seconds) { ((IAsyncResult)request).AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(seconds)); }
		public byte[] bytes { get { return request.Status == TaskStatus.RanToCompletion ? request.Result : new byte[0]; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

		/// <summary>Width and height from the PNG header.</summary>
		public Texture2D texture
		{
			get
			{
				byte[] b = bytes;
				Func<int, int> be = i => b.Length < i + 4 ? 8 : b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
				return new Texture2D(be(16), be(20)) { name = url.Substring(url.LastIndexOf('/') + 1) };
			}
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
	}
}

namespace UnityEngine.EventSystems
{
	/// <summary>Named by a script's using directive only.</summary>
	public class EventSystem : MonoBehaviour { }
}
