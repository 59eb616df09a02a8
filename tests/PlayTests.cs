/*
 * Tests of the play screen that drive the running game through host taps, clicks and waits, then
 * read static state on PlayScript and MenuScript, saved prefs, GUI entries and the active tile
 * objects. Tiles are found by the "MJ:" name prefix, and a tile's type is its material name, so
 * grouping by material checks pairs. Parts 2 and 3 of a tile name, split on ':', are the slot
 * coordinates that Tile looks up. Most tests start a theme, act, wait long enough for timed
 * effects, then assert.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The play screen, MainGame, started from the menu.</summary>
public class PlayTests : Game
{
	[Fact]
	public void DealLaysEveryTypeEvenlyAndStartsTheClockAfterTheFlip()
	{
		Start("Menu", "", "--offline");
		host.Wait(0.5f);
		host.Tap("Menu_Dialog_en/pb_fun_a0");
		host.Wait(1.5f);
		// At 2 seconds in, the clock still reads zero, and by 6.5 seconds it has advanced, so the
		// clock starts only after the opening flip.
		Assert.Equal(0f, PlayScript.CurrentRunTime);
		host.Wait(4.5f);
		Assert.True(PlayScript.CurrentRunTime > 0);
		GameObject[] tiles = Active("MJ:");
		Assert.Equal(16, tiles.Length);
		// An even count in every material group means every tile type can be paired off
		// completely.
		Assert.All(tiles.GroupBy(t => t.GetComponent<Renderer>().material.name), g => Assert.Equal(0, g.Count() % 2));
		Assert.All(tiles, t => Assert.Equal(270f, t.transform.eulerAngles.x));
		// Joining x and z into one string and finding 16 distinct values proves that no two tiles
		// share a cell.
		Assert.Equal(16, tiles.Select(t => t.transform.position.x + "," + t.transform.position.z).Distinct().Count());
		Assert.True(PlayScript.enPairAmounmt > 0);
	}

	[Fact]
	public void EveryLevelOfEveryThemeIsDealtAndCleared()
	{
		// Themes 0 to 2 get 8 levels and theme 3 gets 10, which makes 34 runs in all.
		for (int theme = 0; theme < 4; theme++)
			for (int level = 0; level < (theme < 3 ? 8 : 10); level++)
			{
				MenuScript.SelThemes = theme;
				Start("MainGame", "CurrentLevel=" + level, "--offline");
				host.Wait(6);
				// Label 0 shows the 1-based theme and level, so theme 2, level 4 reads "3-5".
				Assert.Equal((theme + 1) + "-" + (level + 1), Label(0));
				Assert.All(Active("MJ:").GroupBy(t => t.GetComponent<Renderer>().material.name), g => Assert.Equal(0, g.Count() % 2));
				ClearLevel();
			}
	}

	[Fact]
	public void MatchScoresAndRemovesThePairAndAWrongPairCostsFiveSeconds()
	{
		StartTheme("a");
		GameObject[] tiles = Active("MJ:");
		string type = tiles[0].GetComponent<Renderer>().material.name;
		host.Tap(tiles[0].name);
		host.Wait(0.2f);
		// The second tap is on a different type, so it is a wrong pair: it adds 5 penalty seconds
		// and leaves the score at 0.
		host.Tap(tiles.First(t => t.GetComponent<Renderer>().material.name != type).name);
		host.Wait(0.2f);
		Assert.Equal(5f, PlayScript.DecProgressTime);
		Assert.Equal(0, PlayScript.CurrentScore);

		// One match adds 10 points and takes 2 of the 16 tiles, so both the objects and CardAmount
		// fall to 14.
		MatchPair();
		Assert.Equal(10, PlayScript.CurrentScore);
		Assert.Equal("10", Label(1));
		Assert.Equal(14, Active("MJ:").Length);
		Assert.Equal(14, PlayScript.CardAmount);
	}

	/// <summary>CaleMatch on a 7x6 board: a free path with at most two turns joins a pair.</summary>
	[Fact]
	public void PairsJoinThroughEmptyCellsWithAtMostTwoTurns()
	{
		StartTheme("a");
		MakeCube cubes = Cubes;
		// This private grid is cleared and then filled by hand. In these cases 0 and -1 let a path
		// through, while 1 and 5000 block it.
		int[,] idx = (int[,])Field(cubes, "childCubeObjIdx");
		MakeCube.DefMaxX = 7;
		MakeCube.DefMaxY = 6;
		// The lambda takes (x, y) pairs, but CaleMatch receives them reversed as y2, x2, y1, x1.
		System.Func<int, int, int, int, int> match = (x1, y1, x2, y2) =>
			(int)typeof(MakeCube).GetMethod("CaleMatch", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
				.Invoke(cubes, new object[] { y2, x2, y1, x1 });
		System.Array.Clear(idx);
		// Tiles fill rows 1-4 of columns 1-5; the outer ring stays empty. Opposite corners need
		// three turns.
		for (int x = 1; x <= 5; x++)
			for (int y = 1; y <= 4; y++) idx[x, y] = 1;
		// Side-by-side tiles return 2, a joining path over empty cells returns 1, and no path
		// returns 0.
		Assert.Equal(2, match(2, 2, 3, 2));
		Assert.Equal(1, match(1, 1, 5, 1));
		Assert.Equal(1, match(1, 2, 1, 4));
		Assert.Equal(1, match(1, 1, 1, 4));
		// A route between opposite corners through the empty ring needs three turns, so it fails.
		Assert.Equal(0, match(1, 1, 5, 4));
		// Both tiles are boxed in. Freeing (3,2) and (3,3) opens the route
		// (2,2)→(3,2)→(3,3)→(4,3), which has two turns and so succeeds.
		Assert.Equal(0, match(2, 2, 4, 3));
		idx[3, 2] = -1;
		idx[3, 3] = -1;
		Assert.Equal(1, match(3, 1, 3, 4));
		Assert.Equal(1, match(2, 2, 4, 3));
		// Column 1 joins (1,1) to (1,4) only through the x=0 ring cells, so blocking both ends of
		// that route gives 0.
		idx[0, 1] = idx[0, 4] = 5000;
		Assert.Equal(0, match(1, 1, 1, 4));
	}

	[Fact]
	public void LinkLineIsDrawnAndClearedWhenItsTimeEnds()
	{
		StartTheme("a");
		MatchPair();
		// Right after a match, the line has width and two distinct ends. Within 0.2 seconds the
		// width and points are reset to zero, and DrawLine2 is reset too.
		LineRenderer line = GameObject.Find("DrawLine0").GetComponent<LineRenderer>();
		Assert.True(line.startWidth > 0);
		Assert.NotEqual(line.positions[0], line.positions[1]);
		host.Wait(0.2f);
		Assert.Equal(0f, line.startWidth);
		Assert.Equal(Vector3.zero, line.positions[0]);
		Assert.Equal(Vector3.zero, GameObject.Find("DrawLine2").GetComponent<LineRenderer>().positions[1]);
	}

	[Fact]
	public void HintShowsAMatchablePairCostsTenSecondsAndRunsOut()
	{
		StartTheme("a");
		Rect hint = Rect("myGUI_Hint");
		// Each of the five hints shows two glitter marks, adds 10 penalty seconds, and the marks
		// are gone within 1.5 seconds. After the fifth hint, the button is gone.
		for (int count = 5; count > 0; count--)
		{
			Assert.Equal(count, MenuScript.HintCount);
			float penalty = PlayScript.DecProgressTime;
			host.Click(hint.x + 5, hint.y + 5);
			host.Wait(0.2f);
			GameObject[] shown = Active("glitter_small21_hint");
			Assert.Equal(2, shown.Length);
			Assert.Equal(penalty + 10, PlayScript.DecProgressTime);
			host.Wait(1.5f);
			Assert.Empty(Active("glitter_small21_hint"));
		}
		Assert.Empty(Gui("myGUI_Hint"));
	}

	[Fact]
	public void ReshuffleMovesTheTilesAndCostsTenSeconds()
	{
		StartTheme("a");
		// Sorting the name-plus-material strings makes the before and after layouts comparable
		// whatever order the objects come in.
		string before = string.Join(" ", Active("MJ:").Select(t => t.name + t.GetComponent<Renderer>().material.name).OrderBy(n => n));
		string[] selected = Active("MJ:")[0].name.Split(':');
		host.Tap(Active("MJ:")[0].name);
		Rect reshuffle = Rect("myGUI_Reshuffle");
		host.Click(reshuffle.x + 5, reshuffle.y + 5);
		host.Wait(2.5f);
		// One reshuffle takes the counter to 4 and adds 10 penalty seconds.
		Assert.Equal(4, MenuScript.ReshuffleCount);
		Assert.Equal(10f, PlayScript.DecProgressTime);
		GameObject[] tiles = Active("MJ:");
		// The selection is dropped: a tap on another type than the tile now under it is a new first pick.
		string under = Tile(int.Parse(selected[2]), int.Parse(selected[3])).GetComponent<Renderer>().material.name;
		host.Tap(tiles.First(t => t.GetComponent<Renderer>().material.name != under).name);
		Assert.Equal(10f, PlayScript.DecProgressTime);
		Assert.NotEqual(before, string.Join(" ", tiles.Select(t => t.name + t.GetComponent<Renderer>().material.name).OrderBy(n => n)));
		// Every tile sits exactly where the slot named by its own coordinates is.
		Assert.All(tiles, t => Assert.Equal(t.transform.position, Tile(int.Parse(t.name.Split(':')[2]), int.Parse(t.name.Split(':')[3])).transform.position));
		Assert.True(PlayScript.enPairAmounmt > 0);
	}

	[Fact]
	public void EmptyTimeBarEndsTheRunAndAgainRestarts()
	{
		StartTheme("a");
		MatchPair();
		host.Tap(Active("MJ:")[0].name);
		// 360 seconds drains the bar. The score of 10 is then saved as the best, and the level is
		// reset to 0.
		host.Wait(360);
		Assert.NotNull(GameObject.Find("DialogGameOver/pb_again"));
		Assert.Equal(10, Pref("RecordMaxScore0"));
		Assert.Equal(0, Pref("CurrentLevel"));
		Assert.Equal(0f, Rect("UiProgressBarObject").width);
		host.Tap("DialogGameOver/pb_again");
		host.Wait(1);
		Assert.Equal("1-1", Label(0));
		Assert.Equal(0, PlayScript.CurrentScore);
		// The tile selected when time ran out is no selection in the new run.
		host.Wait(5);
		host.Tap(Active("MJ:")[0].name);
		Assert.Equal(0f, PlayScript.DecProgressTime);
	}

	[Fact]
	public void ClearedLevelPaysBonusTicksAndLoadsTheNextLevel()
	{
		StartTheme("a");
		ClearLevel();
		int cleared = PlayScript.CurrentScore;
		float penalty = PlayScript.DecProgressTime;
		host.Wait(3);
		Assert.True(PlayScript.CurrentScore > cleared);
		// The bonus comes in steps of 50, and each step costs 10 seconds: a 150-point bonus adds
		// 30 to DecProgressTime.
		Assert.Equal(0, (PlayScript.CurrentScore - cleared) % 50);
		Assert.Equal((PlayScript.CurrentScore - cleared) / 5, PlayScript.DecProgressTime - penalty);
		host.Wait(5);
		Assert.Equal(1, Pref("CurrentLevel"));
		Assert.Equal("1-2", Label(0));
	}

	[Fact]
	public void ClearingTheThemesLastLevelShowsTheFinalDialogAndCountsTheCompletion()
	{
		StartTheme("p", "CurrentLevel=2 CurrentThemes=0 RecordMaxCount0=4");
		Assert.Equal("1-3", Label(0));
		ClearLevel();
		host.Wait(6);
		Assert.NotNull(GameObject.Find("DialogFinal/pb_again"));
		Assert.Equal(PlayScript.CurrentScore.ToString(), GameObject.Find("DialogFinal/RecordText2").GetComponent<TextMesh>().text);
		// The completion count goes from 4 to 5, and the run's score becomes the best.
		Assert.Equal(5, Pref("RecordMaxCount0"));
		Assert.Equal(PlayScript.CurrentScore, Pref("RecordMaxScore0"));
		Assert.Equal(0, Pref("CurrentLevel"));
		host.Tap("DialogFinal/pb_next");
		host.Wait(1);
		Assert.Equal("1-1", Label(0));
	}

	[Fact]
	public void HomeReturnsToTheMenuAndSavesTheBest()
	{
		StartTheme("a");
		MatchPair();
		Rect home = Rect("myGUI_Home");
		host.Click(home.x + 5, home.y + 5);
		host.Wait(0.5f);
		Assert.Equal("Menu", Engine.SceneName);
		Assert.Equal(10, Pref("RecordMaxScore0"));

		// When the saved best is 120, a run scoring 10 leaves it at 120.
		StartTheme("a", "RecordMaxScore0=120");
		MatchPair();
		host.Click(home.x + 5, home.y + 5);
		host.Wait(0.5f);
		Assert.Equal(120, Pref("RecordMaxScore0"));
	}

	[Fact]
	public void HudShowsLevelScoreBestAndComboStars()
	{
		StartTheme("c", "RecordMaxScore2=120 RecordMaxCount2=3");
		// The best label shows the score followed by the completion count in parentheses.
		Assert.Equal(new[] { "3-1", "0", "120(3)" }, new[] { Label(0), Label(1), Label(2) });
		// Four matches in a row light one star out of ten frames.
		for (int i = 0; i < 4; i++) MatchPair();
		Assert.Equal(1, PlayScript.ShowStarCount);
		Assert.Single(Gui("myGUI_StarObj"));
		Assert.Equal(10, Gui("myGUI_StarFrame").Length);
	}

	[Fact]
	public void FinalProcDropsTheGameOverTextAndFiresAnExplosionThatExpires()
	{
		StartTheme("a");
		GameObject scripts = GameObject.Find("Scripts");
		// RequireReceiver makes Unity report an error if nothing on Scripts handles the message.
		scripts.SendMessage("CreateGameOver", "", SendMessageOptions.RequireReceiver);
		GameObject text = GameObject.Find("text_gameover(Clone)");
		// The game-over text starts at height 7 and has landed at 0 within a second. The explosion
		// is gone 1.6 seconds after it is created.
		Assert.Equal(7f, text.transform.position.y);
		host.Wait(1);
		Assert.Equal(0f, text.transform.position.y);
		scripts.SendMessage("CreateFinalTime", "", SendMessageOptions.RequireReceiver);
		Assert.NotNull(GameObject.Find("fireEffect(Clone)"));
		host.Wait(1.6f);
		Assert.Null(GameObject.Find("fireEffect(Clone)"));
	}

	/// <summary>
	/// The method takes the single GUI entry for the texture (Single throws on zero or several
	/// entries) and splits the text inside the parentheses on space, comma and 'x'. For example,
	/// "(10,20 64x32)" gives x 10, y 20, width 64 and height 32.
	/// </summary>
	static Rect Rect(string texture)
	{
		string c = Gui(texture).Single();
		string[] r = c.Substring(c.IndexOf('(') + 1, c.IndexOf(')') - c.IndexOf('(') - 1).Split(' ', ',', 'x');
		return new Rect(float.Parse(r[0]), float.Parse(r[1]), float.Parse(r[2]), float.Parse(r[3]));
	}
}
