using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the game through the host as a player would, with the output and prefs of one test.</summary>
public abstract class Game : IDisposable
{
	protected Host host;
	protected readonly StringWriter output = new StringWriter();
	protected readonly string prefs = Path.GetTempFileName();
	readonly TextWriter console = Console.Out;
	readonly CultureInfo culture = CultureInfo.CurrentUICulture;

	protected Game()
	{
		Console.SetOut(output);
		CultureInfo.CurrentUICulture = new CultureInfo("en-US");
		StartScript.InterstitialShowFlag = StartScript.InterstitialReloadFlag = StartScript.BannerViewReloadFlag = false;
		StartScript.Langauge = null;
		MenuScript.SelThemes = 0;
	}

	public void Dispose()
	{
		Console.SetOut(console);
		CultureInfo.CurrentUICulture = culture;
		File.Delete(prefs);
	}

	/// <summary>Starts the host on this test's prefs, first saving the given keys.</summary>
	protected void Start(string scene, string saved = "", params string[] args)
	{
		File.WriteAllText(prefs, saved.Replace(' ', '\n'));
		host = new Host(new[] { "--scene", scene, "--prefs", prefs, "--seed", "7" }.Concat(args).ToArray());
	}

	/// <summary>From the menu, starts theme button a, b, c or d and waits until the clock runs.</summary>
	protected void StartTheme(string button, string saved = "")
	{
		Start("Menu", saved, "--offline");
		host.Wait(0.5f);
		Assert.True(host.Tap("Menu_Dialog_en/pb_fun_" + button + "0"));
		host.Wait(6);
	}

	protected static int Pref(string key) { return PlayerPrefs.GetInt(key); }

	protected static GameObject[] Active(string prefix)
	{
		return Engine.AllObjects().Where(g => g.activeInHierarchy && g.name.StartsWith(prefix)).ToArray();
	}

	protected static object Field(object o, string name)
	{
		return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
	}

	protected static MakeCube Cubes { get { return GameObject.Find("Scripts").GetComponent<MakeCube>(); } }

	protected static GameObject Tile(int x, int y)
	{
		return Active("MJ:").Single(g => g.name.EndsWith(":" + x + ":" + y));
	}

	/// <summary>GUI labels and buttons of the last frame that show this text or texture.</summary>
	protected static string[] Gui(string part)
	{
		return Engine.Controls.Where(c => c.Contains(part)).ToArray();
	}

	protected string Label(int index)
	{
		return Engine.Controls.Where(c => c.Contains("\"") && !c.Contains("\"\"")).Select(c => c.Split('"')[1]).ElementAtOrDefault(index);
	}

	/// <summary>Taps the pair that the board's own pair count found matchable.</summary>
	protected void MatchPair()
	{
		MakeCube cubes = Cubes;
		int x1 = (int)Field(cubes, "enPairHitX1"), y1 = (int)Field(cubes, "enPairHitY1");
		int x2 = (int)Field(cubes, "enPairHitX2"), y2 = (int)Field(cubes, "enPairHitY2");
		Assert.True(x1 >= 0, "no matchable pair");
		host.Tap(Tile(x1, y1).name);
		host.Wait(0.2f);
		host.Tap(Tile(x2, y2).name);
		host.Wait(0.3f);
	}

	protected void ClearLevel()
	{
		for (int i = 0; i < 200 && PlayScript.CardAmount > 0; i++)
		{
			if ((int)Field(Cubes, "enPairHitX1") < 0) host.Wait(2);
			else MatchPair();
		}
		Assert.Equal(0, PlayScript.CardAmount);
	}
}
