/*
 * Drives the LevelChallenge scene through the host as a player would. Each test first saves prefs
 * with the run's progress and records, then reads each level frame's texts and lock through
 * GameObject.Find paths of the form "LevelOne:n/...". Taps on frames and on the scene's buttons
 * check which scene is loaded afterwards. The last test skips the taps and feeds a frame through
 * SendMessage.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The level-challenge screen and its frames.</summary>
public class ChallengeTests : Game
{
	/// <summary>
	/// Reads the UI Text named field under the frame's Canvas, so it only works once the frame has
	/// been built, hence the waits before every call.
	/// </summary>
	static string Text(string frame, string field)
	{
		return GameObject.Find(frame + "/Canvas/" + field).GetComponent<Text>().text;
	}

	[Fact]
	public void FramesShowRecordsAndLocksAndAnOpenLevelPlaysThatLevel()
	{
		// Start writes each space-separated key as a prefs line, so this run has reached level 2
		// and has records for two levels. Frame 2 is still expected to show an empty score
		// although RecordScoreC1 is saved.
		Start("LevelChallenge", "RunMaxLevelC=2 RecordScoreC0=120 RecordCountC0=3 RecordScoreC1=4 CurrentScore=500", "--offline");
		host.Wait(1);
		Assert.Equal(new[] { "1", "120", "(3)" }, new[] { Text("LevelOne:1", "TextNo"), Text("LevelOne:1", "TextScore"), Text("LevelOne:1", "TextWins") });
		Assert.Equal(new[] { "2", "" }, new[] { Text("LevelOne:2", "TextNo"), Text("LevelOne:2", "TextScore") });
		Assert.Equal("20", Text("LevelOne:20", "TextNo"));
		Assert.Null(GameObject.Find("LevelOne:3/level_lock"));
		Assert.NotNull(GameObject.Find("LevelOne:4/level_lock"));

		// Frame 4 is locked, so neither this tap nor level_left loads a level; the scene and frame
		// 1's number stay as they were.
		host.Tap("LevelOne:4");
		host.Tap("level_left(Clone)");
		host.Wait(0.5f);
		Assert.Equal("LevelChallenge", Engine.SceneName);
		Assert.Equal("1", Text("LevelOne:1", "TextNo"));
		host.Tap("LevelOne:3");
		host.Wait(6);
		// Label(0) is the first quoted GUI text of the frame, here theme 1, level 3. The saved
		// CurrentScore of 500 is expected to be reset to 0 once the level starts.
		Assert.Equal("1-3", Label(0));
		Assert.Equal(0, PlayScript.CurrentScore);
	}

	[Fact]
	public void LevelsPastTheThemesEightAreIgnoredAndHomeOrEscapeReturnToTheMenu()
	{
		// RunMaxLevelC=12 would open frame 10, but the tap still leaves the scene unchanged.
		Start("LevelChallenge", "RunMaxLevelC=12", "--offline");
		host.Wait(1);
		host.Tap("LevelOne:10");
		host.Wait(0.5f);
		Assert.Equal("LevelChallenge", Engine.SceneName);
		host.Tap("level_home1(Clone)");
		host.Wait(0.1f);
		Assert.Equal("Menu", Engine.SceneName);

		Engine.LoadScene("LevelChallenge");
		host.Wait(1);
		host.Key(KeyCode.Escape);
		host.Wait(0.1f);
		Assert.Equal("Menu", Engine.SceneName);
	}

	[Fact]
	public void FrameTakesItsRecordAndLockByMessage()
	{
		// With no saved prefs, frame 5 shows no number and no lock until a message arrives.
		Start("LevelChallenge", "", "--offline");
		host.Wait(0.2f);
		GameObject frame = GameObject.Find("LevelOne:5");
		Assert.Equal("", Text("LevelOne:5", "TextNo"));
		Assert.Null(GameObject.Find("LevelOne:5/level_lock"));
		// The message carries number, score and wins separated by spaces, and a fourth value that
		// leaves the lock shown.
		frame.SendMessage("SetRecordVal", "7 55 2 1", SendMessageOptions.RequireReceiver);
		Assert.Equal(new[] { "7", "55", "2" }, new[] { Text("LevelOne:5", "TextNo"), Text("LevelOne:5", "TextScore"), Text("LevelOne:5", "TextWins") });
		Assert.NotNull(GameObject.Find("LevelOne:5/level_lock"));
		frame.SendMessage("SetRecordLock", "", SendMessageOptions.RequireReceiver);
		Assert.Null(GameObject.Find("LevelOne:5/level_lock"));
	}
}
