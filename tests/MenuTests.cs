/*
 * Tests the Start scene, the ads, the Menu scene and the promo banner by reading the lines the
 * game prints to the console and the saved prefs. Waits on the host move simulated time between
 * steps, so scene changes are checked at fixed moments. The promo test runs a local HTTP server on
 * a free loopback port and points the game at it with --promo.
 */
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>The start object, the ads, the menu and its promo banner.</summary>
public class MenuTests : Game
{
	[Fact]
	public void StartSetsTheLanguageRequestsTheBannerAndLoadsTheMenuAfterAMoment()
	{
		// Set before Start so the stub's Application.systemLanguage reports ChineseTraditional.
		// The game is expected to store this as "Chinese" and show the zh title instead of the en
		// one.
		CultureInfo.CurrentUICulture = new CultureInfo("zh-TW");
		Start("Start", "AdsWorkFlag=90", "--offline");
		Assert.Equal("Chinese", StartScript.Langauge);
		// The scene is still Start after 0.2 s but Menu after 0.4 s, which pins the delay before
		// the menu loads to between those two times.
		host.Wait(0.2f);
		Assert.Equal("Start", Engine.SceneName);
		host.Wait(0.2f);
		Assert.Equal("Menu", Engine.SceneName);
		Assert.Equal(90, StartScript.AdsWorkFlag);
		Assert.Contains("HandleAdLoaded event received.", output.ToString());
		Assert.NotNull(GameObject.Find("StartScript"));
		Assert.NotNull(GameObject.Find("Menu_Dialog_en/title_zh1"));
		Assert.Null(GameObject.Find("Menu_Dialog_en/title_en1"));
	}

	[Fact]
	public void MenuReloadsTheInterstitialAndAThemeShowsItAndReloadsTheBanner()
	{
		Start("Start", "", "--offline");
		host.Wait(1);
		Assert.Contains("HLoaded event received.", output.ToString());
		host.Tap("Menu_Dialog_en/pb_fun_b0");
		host.Wait(1);
		string said = output.ToString();
		Assert.Contains("HandleInterstitialOpened event received", said);
		Assert.Contains("HandleInterstitialClosed event received", said);
		// Splitting on the marker gives one more piece than there are occurrences, so 2 means the
		// banner loaded once at start and once more after the theme was chosen.
		Assert.Equal(2, said.Split("HandleAdLoaded").Length - 1);
	}

	[Fact]
	public void AdsWorkFlag99BlocksEveryAdRequestAndShow()
	{
		Start("Start", "AdsWorkFlag=99", "--offline");
		host.Wait(1);
		host.Tap("Menu_Dialog_en/pb_fun_a0");
		host.Wait(1);
		Assert.Equal("MainGame", Engine.SceneName);
		// With AdsWorkFlag 99, the scene still moves on to MainGame but no ad event line or load
		// line is printed at all.
		Assert.DoesNotContain("Handle", output.ToString());
		Assert.DoesNotContain("Loaded", output.ToString());
	}

	[Fact]
	public void ThemeButtonsStartLevelOneAndContinueResumesTheSavedRun()
	{
		// The saved CurrentThemes of 2 picks the title_en2 variant. Starting theme b then writes
		// CurrentThemes 1 and CurrentLevel 0, while the label shows "2-1".
		Start("Menu", "CurrentLevel=3 CurrentThemes=2", "--offline");
		host.Wait(0.5f);
		Assert.NotNull(GameObject.Find("Menu_Dialog_en/title_en2"));
		Assert.Null(GameObject.Find("Menu_Dialog_en/title_zh2"));
		host.Tap("Menu_Dialog_en/pb_fun_b0");
		host.Wait(1);
		Assert.Equal("2-1", Label(0));
		Assert.Equal(1, Pref("CurrentThemes"));
		Assert.Equal(0, Pref("CurrentLevel"));

		// Continue (pb_fun_p0) resumes from the saved CurrentLevel, so a value of 2 gives the
		// label "2-3".
		PlayerPrefs.SetInt("CurrentLevel", 2);
		Engine.LoadScene("Menu");
		host.Wait(0.5f);
		host.Tap("Menu_Dialog_en/pb_fun_p0");
		host.Wait(1);
		Assert.Equal("2-3", Label(0));
	}

	[Fact]
	public void HelpOpensAndAnyTapClosesIt()
	{
		Start("Menu", "", "--offline");
		host.Wait(0.5f);
		// X tapped right after D takes D's place, and D is shown again.
		host.Tap("Menu_Dialog_en/pb_fun_d0");
		// This wait is kept short so that X is tapped while D's press is still in progress.
		host.Wait(0.13f);
		host.Tap("Menu_Dialog_en/pb_fun_x0");
		host.Wait(0.5f);
		Assert.NotNull(GameObject.Find("help"));
		host.Tap("Menu_Dialog_en/pb_fun_c0");
		host.Wait(1);
		Assert.Null(GameObject.Find("help"));
		Assert.NotNull(GameObject.Find("Menu_Dialog_en/pb_fun_d0"));
		Assert.Equal("Menu", Engine.SceneName);
	}

	[Theory]
	[InlineData(1, 99)]
	[InlineData(0, 90)]
	public void PromoBannerSavesTheAdsTypeAndOpensItsUrl(int enable, int adstype)
	{
		// Listening on port 0 makes the system pick a free port. Its number is read before
		// stopping the listener, so that HttpListener can claim that port.
		TcpListener port = new TcpListener(IPAddress.Loopback, 0);
		port.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port;
		port.Stop();
		HttpListener server = new HttpListener();
		server.Prefixes.Add(url + "/");
		server.Start();
		new Thread(() =>
		{
			while (server.IsListening)
			{
				HttpListenerContext c;
				try { c = server.GetContext(); } catch (HttpListenerException) { return; }
				byte[] body = c.Request.Url.AbsolutePath.EndsWith("pdoris.php")
					? Encoding.UTF8.GetBytes("{\"enable\":" + enable + ",\"adstype\":" + adstype + ",\"picture\":\"banner.png\",\"url\":\"http://promo.test/app\"}")
					: new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 1, 144, 0, 0, 0, 100 };
				c.Response.OutputStream.Write(body, 0, body.Length);
				c.Response.Close();
			}
		}).Start();
		try
		{
			Start("Menu", "", "--promo", url);
			// Polls in 0.1 s steps for up to 5 simulated seconds, ending early once a GUI button
			// appears. With enable 0 no button appears, so all 50 waits run.
			for (int i = 0; i < 50 && Gui("Button").Length == 0; i++) host.Wait(0.1f);
			// The adstype from the config is saved as AdsWorkFlag whether or not the banner is
			// enabled.
			Assert.Equal(adstype, Pref("AdsWorkFlag"));
			if (enable == 0)
			{
				Assert.Empty(Gui("Button"));
				return;
			}
			// The button has no text, and its background is named banner.png, the last segment of
			// the picture URL.
			Assert.Equal("Button (160,0 400x100) \"\" banner.png", Gui("Button")[0]);
			// x 360 lies inside the button's span from 160 to 560, so the click opens the promo
			// URL, which the stub prints.
			host.Click(360, 50);
			host.Wait(0.1f);
			Assert.Contains("OpenURL http://promo.test/app", output.ToString());
		}
		finally
		{
			// Stopping the server makes GetContext throw in the listener thread, which then
			// returns.
			server.Stop();
		}
	}
}
