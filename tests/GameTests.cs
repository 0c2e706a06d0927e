using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

// Plays the game through its start, Player.Main, with typed commands, and reads the screens that "show" prints.
public class GameTests {
	/// <summary>
	/// Back, Pause, Sound and Tweet share the point 10 10 because their buttons sit in the same
	/// corner of different screens.
	/// </summary>
	const string NewGame = "tap 300 100", About = "tap 300 200", Exit = "tap 300 340", HiScores = "tap 10 60", Back = "tap 10 10",
		Pause = "tap 10 10", Sound = "tap 10 10", Return = "tap 300 150", PauseExit = "tap 300 260",
		LeftJet = "tap 10 400", RightJet = "tap 790 400", Bonus = "tap 10 200", Again = "tap 300 180", WinExit = "tap 300 300", Tweet = "tap 10 10", Clock = "label 640 0 160 144 Time:";

	// The score server stand-in runs in this process on a free loopback port; the game reaches it through the proxy setting.
	static GameTests() {
		// Port 0 lets the system pick a free port; the listener is stopped again so the server can
		// bind that port.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		string[] arguments = { "--urls", "http://127.0.0.1:" + port, "--Logging:LogLevel:Default=Warning" };
		// The thread is a background one, so the running server does not keep the test process
		// alive.
		new Thread(() => Assembly.Load("ScoreServer").EntryPoint.Invoke(null, [arguments])) { IsBackground = true }.Start();
		HttpClient.DefaultProxy = new WebProxy(arguments[1]);
		// Polls for up to 100 tries of 100 ms until the server accepts a connection.
		for (int tries = 0; tries < 100; tries++)
			try { new TcpClient("127.0.0.1", port).Dispose(); break; } catch (SocketException) { Thread.Sleep(100); }
	}

	static string[] Play(params string[] commands) {
		Console.SetIn(new StringReader(string.Join("\n", commands)));
		var output = new StringWriter();
		Console.SetOut(output);
		Player.Main();
		// Each show ends with an empty line, so splitting on a blank line gives one string per
		// show, plus whatever was printed after the last one.
		return output.ToString().Split("\n\n");
	}

	/// <summary>
	/// Starts a game, tilts along x for 75 frames (1.5 / 0.02), levels it for 50 frames, then shows
	/// the screen.
	/// </summary>
	static readonly string[] Win = { NewGame, "tilt 1 0 0", "wait 1.5", "tilt 0 0 0", "wait 1", "show" };

	/// <summary>
	/// Matches only the plain name donut, not donut(Clone), so it reads the first game donut, built
	/// at x = 0 % 5 - 2 = -2.
	/// </summary>
	static float DonutX(string screen) => float.Parse(Regex.Match(screen, @"\ndonut \((\S+),").Groups[1].Value);

	[Fact]
	public void NameFieldKeepsTheNameCutTo15AndAnEmptyNameReadsPlayer() {
		// The 20-character name comes back cut to 15, and a bare type gives an empty string, which
		// the menu shows as Player.
		var screens = Play("type Bartholomew Smithers", About, Back, "wait 0.1", "show", "type", About, Back, "wait 0.1", "show");
		Assert.Contains("textfield 0 400 150 80 Bartholomew Smi\n", screens[0]);
		Assert.Contains("textfield 0 400 150 80 Player\n", screens[1]);
	}

	[Fact]
	public void MenuShowsTheHiScore() {
		PlayerPrefs.SetInt("hiscore", 42);
		Assert.Contains("HI-SCORE:42\n", Play("wait 0.1", "show")[0]);
	}

	[Fact]
	public void MenuButtonsOpenTheGameAboutHiScoresAndExit() {
		Assert.Contains(Clock + "0\n", Play(NewGame, "wait 0.1", "show")[0]);
		var screens = Play(About, "wait 0.1", "show", Back, "wait 0.1", "show");
		Assert.Contains("label 224 68 448 224 aboutT\n", screens[0]);
		Assert.Contains("HI-SCORE:", screens[1]);
		Assert.Contains("WAIT 3 SECONDS", Play(HiScores, "wait 0.1", "show")[0]);
		// Exit sets quit during the tap's frame, so Main stops before it reads show and nothing is
		// printed.
		Assert.Equal("", Play(Exit, "show")[0]);
	}

	[Fact]
	public void MenuDonutsFallWithTheTiltAndLeaveBelowTheTankWhileTheLightTurns() {
		var screen = Play("tilt 0 -1 0", "wait 5", "show")[0];
		var heights = Regex.Matches(screen, @"donut\(Clone\) \(\S+, (\S+),").Select(m => float.Parse(m.Groups[1].Value)).ToList();
		Assert.InRange(heights.Count, 10, 40);
		Assert.Contains(heights, y => y < 0);
		Assert.All(heights, y => Assert.True(y > -21));
		Assert.DoesNotContain("light (0.00, 0.00, 0.00) (0.00, 0.00, 0.00)", screen);
	}

	[Fact]
	public void GameClockCountsSecondsAndGravityFollowsTheTilt() {
		var screens = Play(NewGame, "wait 3.1", "show", "tilt 1 0 0", "wait 0.6", "show");
		Assert.Contains(Clock + "3\n", screens[0]);
		// With no tilt yet, the first donut is still at its starting x of -2.
		Assert.Equal(-2, DonutX(screens[0]));
		Assert.True(DonutX(screens[1]) > -2);
	}

	[Fact]
	public void JetsBlastTheDonutsNearThemButNotTwiceWithinAThirdOfASecond() {
		// A tap runs one frame, as does wait 0.02, so both plays run the same frames and differ
		// only in the second tap; equal screens mean the second blast did nothing.
		var once = Play(NewGame, "wait 1", LeftJet, "wait 0.02", "wait 1", "show")[0];
		Assert.Equal(once, Play(NewGame, "wait 1", LeftJet, LeftJet, "wait 1", "show")[0]);
		Assert.True(DonutX(once) > -2);
		// The right jet sits at x = 5, so it pushes the donut at -2 further left.
		Assert.True(DonutX(Play(NewGame, "wait 1", RightJet, "wait 1", "show")[0]) < -2);
	}

	[Fact]
	public void PauseStopsTheClockAndTheWorldUnderBlurWithReturnSoundAndExit() {
		PlayerPrefs.SetInt("sound", 1);
		var blur = () => GameObject.FindGameObjectWithTag("MainCamera").GetComponent<BlurEffect>().enabled;
		var screens = Play(NewGame, "wait 1.1", Pause, "wait 2", "show", Sound, "wait 0.02", "show");
		Assert.Contains(Clock + "1\n", screens[0]);
		Assert.Contains("button 264 96 264 96 retur\n", screens[0]);
		Assert.Contains("soundOff\n", screens[1]);
		Assert.True(AudioListener.pause && Time.timeScale == 0 && blur());
		// After Return the clock runs on: 1.1 + 1 s gives 2.
		Assert.Contains(Clock + "2\n", Play(NewGame, "wait 1.1", Pause, Return, "wait 1", "show")[0]);
		Assert.False(blur());
		Assert.Contains("HI-SCORE:", Play(NewGame, "wait 0.1", Pause, PauseExit, "wait 0.1", "show")[0]);
	}

	[Fact]
	public void BonusButtonShowsOnceAndFreezesTheClockFor20Seconds() {
		PlayerPrefs.SetInt("bonus", 2);
		// 1.1 + 5.1 + 16 s is about 22.2 s, and 20 of those are frozen, so the last clock reads 2.
		var screens = Play(NewGame, "wait 1.1", "show", Bonus, "wait 5.1", "show", "wait 16", "show");
		Assert.Contains("button 0 185 132 53 BonusIcon\n", screens[0]);
		Assert.Contains(Clock + "1\n", screens[1]);
		Assert.Contains("Freeze Time:5\n", screens[1]);
		Assert.Contains(Clock + "2\n", screens[2]);
		Assert.DoesNotContain("BonusIcon", screens[1] + screens[2]);
	}

	[Fact]
	public void DonutsOnThePegsWinAndOnlyALowerTimeBecomesTheHiScore() {
		PlayerPrefs.SetInt("hiscore", 999);
		// The first win takes 1 s and beats 999; the second starts after an extra 2 s and ends at
		// 3, so the menu still shows 1.
		var screens = Play([.. Win, Again, "wait 0.1", "show", "wait 2", .. Win[1..], WinExit, "wait 0.1", "show"]);
		Assert.Contains("label 280 48 264 96 winn\nbutton 280 144 264 96 again\nbutton 280 259 264 96 exit\nbutton 0 0 132 48 twit\n", screens[0]);
		Assert.Contains(Clock + "1\n", screens[0]);
		Assert.Contains(Clock + "0\n", screens[1]);
		Assert.DoesNotContain("winn", screens[1]);
		Assert.Contains(Clock + "3\n", screens[2]);
		Assert.Contains("HI-SCORE:1\n", screens[3]);
	}

	[Fact]
	public void TweetOpensTheAddressWithTheTimeAndTheFirstThreeTweetsGrantABonus() {
		PlayerPrefs.SetInt("numBonus", 0);
		PlayerPrefs.SetInt("bonus", 0);
		// Four tweets are sent but the bonus only climbs from 0 to 3.
		var screens = Play([.. Win, Tweet, Tweet, Tweet, Tweet, Again, "wait 0.1", "show"]);
		Assert.Contains("OpenURL http://twitter.com/intent/tweet?text=My+score+in+Water+Donuts+is+1.+How", screens[1]);
		Assert.Equal(3, PlayerPrefs.GetInt("bonus"));
		Assert.Contains("BonusIcon", screens[1]);
	}

	[Fact]
	public void HiScoresWaitThenShowTheServersTableNumberedBestTimeFirst() {
		// Zed wins once at time 3 (after the extra 2 s) and once at time 1; the server sorts lower
		// times first, so Zed 1 comes before Zed 3.
		var screens = Play(["type Zed", NewGame, "wait 2", .. Win[1..], Again, .. Win[1..], WinExit, HiScores, "wait 0.1", "show", "wait 3", "show"]);
		Assert.Contains("WAIT 3 SECONDS", screens[2]);
		Assert.Contains("label 320 20 320 25 1:", screens[3]);
		Assert.InRange(screens[3].IndexOf(":Zed 1\n"), 0, screens[3].IndexOf(":Zed 3\n"));
		var proxy = HttpClient.DefaultProxy;
		// Port 1 on loopback refuses connections, so every request fails while this proxy is set.
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:1");
		var failed = Play("wait 1.1", HiScores, "wait 3.1", "show")[0];
		HttpClient.DefaultProxy = proxy;
		Assert.Equal(2, Regex.Matches(failed, "Error\n").Count);
		Assert.Contains("Zed 1", PlayerPrefs.GetString("hiscoretxt"));
	}
}
