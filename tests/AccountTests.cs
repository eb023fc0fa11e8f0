/*
 * Tests sign-up, log-in, star sync and the leaderboard against a separate account server process,
 * which AccountServer starts on a free loopback port and kills once its test class is done;
 * through IClassFixture, each test class gets its own server. AccountTests feeds command scripts
 * (click, type, wait, show) to HostRun.Run with that server as apiBase and checks the text lines
 * of each shown screen. AccountSyncTests instead points API_BASE at the server and runs the map in
 * this process, so it can read the star balance and UI colors directly. Both seed server state
 * first through Call and NewUser, which speak the same form-and-token protocol as the game.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The account server stand-in, started on a free local port for a test class and killed after it.
public class AccountServer : IDisposable
{
	readonly Process process;
	readonly HttpClient http = new HttpClient();
	public readonly string Base;

	public AccountServer()
	{
		// Binding port 0 makes the OS pick an unused port; the listener is stopped right away so
		// the server process can bind that same port.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		// Base is both the prefix for Call and the address the game is pointed at, through apiBase
		// or API_BASE.
		Base = "http://127.0.0.1:" + port;
		// The dll path is quoted so a build directory with spaces still forms one argument; the
		// port follows as the second argument.
		var info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "AccountServer.dll") + "\" " + port) {
			RedirectStandardOutput = true, UseShellExecute = false
		};
		var listening = new ManualResetEventSlim();
		process = new Process { StartInfo = info };
		// The handler runs once per output line and gets null Data when the stream closes; it must
		// be attached before Start, and BeginOutputReadLine is what makes it fire.
		process.OutputDataReceived += (s, e) => { if (e.Data != null && e.Data.StartsWith("Listening")) listening.Set(); };
		process.Start();
		process.BeginOutputReadLine();
		// If no "Listening" line arrives within 30 seconds, the constructor fails, and with it
		// every test of the class using this fixture.
		Assert.True(listening.Wait(30000), "account server did not start");
	}

	public void Dispose()
	{
		// Waiting for exit ensures the process has ended before the fixture is gone, so the next
		// class's server starts cleanly.
		process.Kill();
		process.WaitForExit();
	}

	// A request as the game makes it: a form with the payload in "data", the token in Authorization; returns the answer's "data".
	public JSONObject Call(string path, string token = null, string data = null, string form = null)
	{
		// A request with neither data nor form is a GET. A raw form string is sent as given and
		// wins over data, which is wrapped as data=<escaped JSON>.
		var req = new HttpRequestMessage(data == null && form == null ? HttpMethod.Get : HttpMethod.Post, Base + path);
		if (token != null)
			req.Headers.TryAddWithoutValidation("Authorization", token);
		if (data != null || form != null)
			req.Content = new StringContent(form ?? "data=" + Uri.EscapeDataString(data), System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");
		// The body is parsed whatever the HTTP status is, and only its "data" object is returned,
		// so callers dig further into it, for example into token.access_token.
		return new JSONObject(http.Send(req).Content.ReadAsStringAsync().Result).getJSONObject("data");
	}

	// Creates an account and returns its access token.
	public string NewUser(string name)
	{
		// This takes three steps: a client_credentials login gives a temporary token, signup uses
		// it to create the account with password "pw", and a password-grant login returns the new
		// user's own token.
		string temp = Call("/oauth/login", form: "grant_type=client_credentials").getJSONObject("token").getString("access_token");
		Call("/signup", temp, "{\"username\":\"" + name + "\",\"password\":\"pw\"}");
		return Call("/oauth/login", form: "grant_type=password&username=" + name + "&password=pw").getJSONObject("token").getString("access_token");
	}
}

// Account and leaderboard through the host against the server stand-in.
public class AccountTests : IClassFixture<AccountServer>
{
	readonly AccountServer server;

	public AccountTests(AccountServer server)
	{
		this.server = server;
	}

	/// <summary>
	/// This goes from the title screen to the map: continue, then a second for the map to load.
	/// </summary>
	const string ToMap = "click title_btn_continue\nwait 1\n";

	/// <summary>
	/// prompt holds the clicks that open the account choice dialog. The fields are then filled with
	/// matching email addresses, the account is created, and the dialog that follows is dismissed
	/// with "click Button".
	/// </summary>
	static string SignUp(string name, string prompt)
	{
		return prompt + "click ZalverenAccountChoice_Signup\ntype ZalverenAccountSignup_InputUsername " + name + "\ntype ZalverenAccountSignup_InputPassword secret\n"
			+ "type ZalverenAccountSignup_InputEmail " + name + "@mail.example\ntype ZalverenAccountSignup_InputConfirmEmail " + name + "@mail.example\n"
			+ "click ZalverenAccountSignup_btnCreate\nwait 1\nclick Button\nwait 1\n";
	}

	/// <summary>
	/// Each "show" ends a screen with the "(end of screen)" marker, so element i holds everything
	/// printed up to the i-th show. Any "Exception" anywhere in the output fails the test first.
	/// </summary>
	string[] Screens(string commands, string prefs)
	{
		string o = HostRun.Run(commands, prefs, apiBase: server.Base);
		Assert.DoesNotContain("Exception", o);
		return o.Split("(end of screen)");
	}

	[Fact]
	public void SignUpLogInStarsSyncAndLogOff()
	{
		// Accounts persist on the fixture's server for the whole class, so every run uses a fresh
		// random name.
		string name = "run" + Guid.NewGuid().ToString("N").Substring(0, 8);
		// The screens come in order: create with empty fields (a[0]), mismatched email addresses
		// (a[1]), matching ones (a[2]), the automatic log-in (a[3]), then a gear purchase from a
		// save holding 40 stars (a[4]).
		string[] a = Screens(ToMap + "click btn_Menu\nclick btn_Login\nclick ZalverenAccountLogin_btnCancel\nclick ZalverenAccountChoice_Signup\n"
			+ "click ZalverenAccountSignup_btnCreate\nshow\nclick Button\ntype ZalverenAccountSignup_InputUsername " + name + "\n"
			+ "type ZalverenAccountSignup_InputPassword secret\ntype ZalverenAccountSignup_InputEmail a@mail.example\n"
			+ "type ZalverenAccountSignup_InputConfirmEmail b@mail.example\nclick ZalverenAccountSignup_btnCreate\nshow\nclick Button\n"
			+ "type ZalverenAccountSignup_InputConfirmEmail a@mail.example\nclick ZalverenAccountSignup_btnCreate\nwait 1\nshow\nclick Button\nwait 1\nshow\n"
			+ "click btn_mainBack\nclick btn_Shortcut_Gear\nclick StarShop_Gear_BTN_GearItem_1\nclick StarShop_Gear_BTN_BuyGear\nwait 1\nshow", HostRun.Save(stars: 40));
		Assert.Contains("text text: Please type in a Username.", a[0]);
		Assert.Contains("text text: The email addresses do not match.", a[1]);
		Assert.Contains("text text: Account created for " + name, a[2]);
		Assert.Contains("text text: Successfully logged into Zalveren as " + name, a[3]);
		Assert.Contains("button btn_Logoff", a[3]);
		// This is 40 starting stars minus the 25 that gear item 1 costs here, which leaves 15.
		Assert.Contains("text StarShop_Gear_TXT_TotalStars: 15", a[4]);

		// A fresh save file: a wrong password shows the server's error; the right one brings the 15 stars back; log-off resets.
		string login = "click btn_Menu\nclick btn_Login\ntype ZalverenAccountLogin_InputUsername " + name + "\n";
		// HostRun.Save() gives a save with no stars and no token. So the 15 in b[1] can only come
		// from the server after log-in, and log-off must bring the count back to 0.
		string[] b = Screens(ToMap + login + "type ZalverenAccountLogin_InputPassword wrong\nclick ZalverenAccountLogin_btnLogin\nwait 1\nshow\n"
			+ "click Button\ntype ZalverenAccountLogin_InputPassword secret\nclick ZalverenAccountLogin_btnLogin\nwait 1\nshow\nwait 5\n"
			+ "click btn_Logoff\nshow\nclick Button_YES\nwait 1\nshow", HostRun.Save());
		Assert.Contains("text text: Invalid username or password", b[0]);
		Assert.Contains("text text_starCount_main: 15", b[1]);
		Assert.Contains("text text: Local data will be removed", b[2]);
		Assert.Contains("text text: You have logged out of your account", b[3]);
		Assert.Contains("text text_starCount_main: 0", b[3]);
		Assert.Contains("button btn_Login", b[3]);
	}

	[Fact]
	public void LeaderboardAndBestScoreAfterRun()
	{
		// The rival's name differs from the player's, so the two leaderboard rows can be told
		// apart.
		string name = "run" + Guid.NewGuid().ToString("N").Substring(0, 8), rival = "top" + name;
		string token = server.NewUser(rival);
		// The rival owns the top score on level 1 (Forest) and the only score on level 2 (Farm).
		server.Call("/runzee/leaderboard", token, "{\"score\":99999,\"level\":1}");
		server.Call("/runzee/leaderboard", token, "{\"score\":55,\"level\":2}");

		// This yields s[0], the end screen after leaving a 10-second run; s[1], the leaderboard on
		// its first stage; s[2], the leaderboard after switching to Monthly and the next stage;
		// and s[3], the leaderboard back on the first stage.
		string[] s = Screens(ToMap + SignUp(name, "click btn_Menu\nclick btn_Leaderboard\n") + "click btn_mainBack\nclick playButton\nwait 10\n"
			+ "click btn_Menu\nclick btn_ExitToMap\nclick Button_YES\nwait 2\nshow\nclick btn_EndFirstNext\nclick EndBackToMap\nwait 2\n"
			+ "click btn_Menu\nclick btn_Leaderboard\nwait 1\nshow\nclick Leaderboard_btn_Monthly\nclick Leaderboard_btn_nextStage\nshow\n"
			+ "click Leaderboard_btn_prevStage\nshow", HostRun.Save(stages: 2));
		// This takes the number after "text EndScore: " up to the end of that line, for example
		// "text EndScore: 240\n" gives "240".
		string score = s[0].Split("text EndScore: ")[1].Split('\n')[0];
		// A new account has no previous score, so this run's score is also the best.
		Assert.Contains("text EndPreviousScoreText: 0", s[0]);
		Assert.Contains("text EndBestScoreText: " + score, s[0]);
		Assert.Contains("text Leaderboard_stageText: Forest", s[1]);
		// Rows are ordered by score, highest first, so the rival's 99999 sits above the player's
		// run score.
		Assert.Contains("text Name_0: " + rival + "\ntext Score_0: 99999\ntext Name_1: " + name + "\ntext Score_1: " + score + "\n", s[1]);
		// The selected period's button is the one not interactable, so Daily is selected on
		// opening and Monthly after the click.
		Assert.Contains("button Leaderboard_btn_Daily (not interactable)", s[1]);
		Assert.Contains("text Leaderboard_stageText: Farm", s[2]);
		// Nobody but the rival scored on Farm, so row 1 is blank.
		Assert.Contains("text Name_0: " + rival + "\ntext Score_0: 55\ntext Name_1: \n", s[2]);
		Assert.Contains("button Leaderboard_btn_Monthly (not interactable)", s[2]);
		Assert.Contains("text Name_1: " + name, s[3]);
	}

	[Fact]
	public void LeaderboardOpenedAgainShowsTheFirstStage()
	{
		// Instead of signing up through the UI, the test writes a save that is already logged in
		// by storing a fresh user's token under the key the game reads.
		string prefs = HostRun.TempPrefs();
		File.WriteAllText(prefs, "{ \"HasData\": 1, \"Gender\": 0, \"CompletedIntro\": 1, \"ControlType\": 1, \"soomla.kv.ZalverenToken\": \""
			+ server.NewUser("lb" + Guid.NewGuid().ToString("N").Substring(0, 8)) + "\" }");
		string[] s = Screens(ToMap + "click btn_Menu\nclick btn_Leaderboard\nwait 1\nclick Leaderboard_btn_nextStage\nclick Leaderboard_btn_Close\nwait 1\n"
			+ "click btn_Leaderboard\nwait 1\nshow", prefs);
		Assert.Contains("text Leaderboard_stageText: Forest", s[0]);
		Assert.Contains("button Leaderboard_btn_nextStage", s[0]);
		// The previous-stage button is not listed at all on the first stage, so it does not appear
		// in the shown screen.
		Assert.DoesNotContain("Leaderboard_btn_prevStage", s[0]);
	}
}

// DataController.SynchronizeAccountData at login (a saved token makes the map fetch the profile), in this process so
// the test can read the star balance and the player's own leaderboard row.
[Collection("Statics")]
public class AccountSyncTests : IClassFixture<AccountServer>
{
	readonly AccountServer server;

	public AccountSyncTests(AccountServer server)
	{
		this.server = server;
	}

	// Server and local star counts and the device the server's inventory was last synced from; opens the map with
	// the save logged in, runs the commands, calls look, and returns the local stars and the server's stars.
	(int local, int onServer) Sync(int serverStars, int localStars, string device, int score = -1, Action look = null, params string[] then)
	{
		string token = server.NewUser("sync" + Guid.NewGuid().ToString("N").Substring(0, 8));
		// A negative score, the default, posts nothing to the leaderboard.
		if (score >= 0)
			server.Call("/runzee/leaderboard", token, "{\"score\":" + score + ",\"level\":1}");
		server.Call("/runzee/stars/set", token, "{\"number\":" + serverStars + "}");
		// deviceSyncID records which device last wrote the inventory, and the three star tests
		// vary it.
		server.Call("/runzee/inventory", token, "{\"inventory\":{\"stagesUnlocked\":1,\"equippedGear\":-1,\"deviceSyncID\":\"" + device + "\"}}");
		string prefs = HostRun.TempPrefs();
		// The local star balance is written as a string, as the store keeps it.
		File.WriteAllText(prefs, "{ \"HasData\": 1, \"Gender\": 0, \"CompletedIntro\": 1, \"soomla.balance.id_currency_star\": \"" + localStars
			+ "\", \"soomla.kv.ZalverenToken\": \"" + token + "\" }");
		// The map runs in this process, so this variable, read by WWW, reaches the game directly.
		// The finally block clears it again, and the class sits in the Statics collection, so
		// xUnit never runs it alongside the other tests of that collection.
		Environment.SetEnvironmentVariable("API_BASE", server.Base);
		int local = 0;
		try {
			// The callback runs once the map is open. Each command must be accepted by
			// Host.Program.Command, and look runs before the local balance is read.
			HostRun.OnMap(prefs, () => {
				foreach (string line in then)
					Assert.True(Host.Program.Command(line));
				look?.Invoke();
				local = RunzeeStoreAssets.STAR_CURRENCY.GetBalance();
			});
			// The server's count is read only after the map has run, so it reflects any upload the
			// sync made.
			return (local, server.Call("/runzee/user", token).getInt("stars"));
		} finally {
			// Leave no server address behind for other tests in this process.
			Environment.SetEnvironmentVariable("API_BASE", null);
		}
	}

	[Fact]
	public void ServerHasMoreStars_LocalGetsThem()
	{
		// When the device is the same, the larger count wins on both sides: server 30 against
		// local 10 gives 30 and 30.
		Assert.Equal((30, 30), Sync(30, 10, SystemInfo.deviceUniqueIdentifier));
	}

	[Fact]
	public void LocalHasMoreStars_ServerIsSetToThem()
	{
		// Local 30 against server 10 on the same device raises the server to 30.
		Assert.Equal((30, 30), Sync(10, 30, SystemInfo.deviceUniqueIdentifier));
	}

	[Fact]
	public void AnotherDeviceSyncedLast_ServerCountWins()
	{
		// When the inventory was last synced from another device, the server's 10 replaces the
		// local 30 instead of the larger count winning.
		Assert.Equal((10, 10), Sync(10, 30, "another-device"));
	}

	[Fact]
	public void OwnNameIsHighlightedOnLeaderboard()
	{
		// A different user posts 999999 on level 1, and Sync below posts 1 for the player, so the
		// player's row is Name_1.
		server.Call("/runzee/leaderboard", server.NewUser("best" + Guid.NewGuid().ToString("N").Substring(0, 8)), "{\"score\":999999,\"level\":1}");
		Color other = default, own = default;
		Sync(0, 0, SystemInfo.deviceUniqueIdentifier, 1, () => {
			other = GameObject.Find("Name_0").GetComponent<Text>().color;
			own = GameObject.Find("Name_1").GetComponent<Text>().color;
		}, "click btn_Menu", "click btn_Leaderboard", "wait 1");
		// Other players' names stay white, and only the logged-in player's own row is yellow.
		Assert.Equal(Color.white, other);
		Assert.Equal(Color.yellow, own);
	}
}
