/*
 * Starts single parts of the game in isolation, either by setting their static flags and strings
 * in MainGame or by calling them directly. It checks the level message's text and its slide, the
 * debug message, tile visibility against the main camera, and the purchase handler.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Parts that a caller starts: level message, debug message, visibility, purchases.</summary>
public class PartsTests : Game
{
	[Fact]
	public void LevelMessageShowsItsTextAndSlidesInThenOut()
	{
		Start("MainGame", "", "--offline");
		host.Wait(0.1f);
		// The message text must be set before StartFlag, which starts the message on the following
		// frame and shows the text in both TextMesh copies.
		PlayHintLevelMess.MessageString = "Level 2";
		PlayHintLevelMess.StartFlag = true;
		host.Wait(0.1f);
		Assert.Equal("Level 2", GameObject.Find("LevelMess/Message1").GetComponent<TextMesh>().text);
		Assert.Equal("Level 2", GameObject.Find("LevelMess/Message2").GetComponent<TextMesh>().text);
		host.Wait(1.9f);
		// After about 2 s the message sits at x 0; after 1.5 s more it has moved to x -3.5.
		Assert.Equal(0f, GameObject.Find("LevelMess").transform.position.x);
		host.Wait(1.5f);
		Assert.Equal(-3.5f, GameObject.Find("LevelMess").transform.position.x);
	}

	[Fact]
	public void DebugMessageShowsTheStringOnceFlagged()
	{
		Start("MainGame", "", "--offline");
		host.Wait(0.1f);
		Text text = GameObject.Find("DebugMess").GetComponent<Text>();
		DebugMessScript.MessageString = "Warning";
		host.Wait(0.1f);
		// Setting only MessageString changes nothing. The text appears once MessageFlag is set,
		// and the flag is then cleared again.
		Assert.Null(text.text);
		DebugMessScript.MessageFlag = true;
		host.Wait(0.1f);
		Assert.Equal("Warning", text.text);
		Assert.False(DebugMessScript.MessageFlag);
	}

	[Fact]
	public void TileIsVisibleFromTheCameraUntilMovedOutOfItsView()
	{
		Start("MainGame", "", "--offline");
		host.Wait(3);
		GameObject tile = Active("MJ:")[0];
		Assert.True(tile.GetComponent<Renderer>().IsVisibleFrom(Camera.main));
		// Moving the tile to either of these positions takes it outside the camera's view box, so
		// the visibility check fails.
		tile.transform.position = new Vector3(3, 0, 0);
		Assert.False(tile.GetComponent<Renderer>().IsVisibleFrom(Camera.main));
		tile.transform.position = new Vector3(0, 7, 0);
		Assert.False(tile.GetComponent<Renderer>().IsVisibleFrom(Camera.main));
	}

	/// <summary>
	/// A fake result that records whether the handler called FinishPurchase.
	/// </summary>
	class Result : IInAppPurchaseResult
	{
		public bool finished;
		public void FinishPurchase() { finished = true; }
		public string ProductId { get { return "android.test.purchased"; } }
	}

	[Fact]
	public void PurchaseHandlerAcceptsOnlyTheTestSkuAndFinishesResults()
	{
		GoogleMobileAdsDemoHandler handler = new GoogleMobileAdsDemoHandler();
		// Only the android.test.purchased product ID is accepted; the canceled test ID is
		// rejected.
		Assert.True(handler.IsValidPurchase("android.test.purchased"));
		Assert.False(handler.IsValidPurchase("android.test.canceled"));
		Result result = new Result();
		handler.OnInAppPurchaseFinished(result);
		Assert.True(result.finished);
	}
}
