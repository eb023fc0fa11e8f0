using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

// Runs the host (the engine's part) as its own process, the way a player starts the game, and returns what it prints;
// or, for tests that read the scripts' state, in this process.
public static class HostRun
{
	public static string TempPrefs ()
	{
		return Path.Combine (Path.GetTempPath (), "prefs-" + Guid.NewGuid ().ToString ("N") + ".json");
	}

	// The save file of a returning player: gender, intro and controls chosen; optionally stars and unlocked stages.
	public static string Save (int stars = 0, int stages = 1)
	{
		string path = TempPrefs ();
		File.WriteAllText (path, "{ \"HasData\": 1, \"Gender\": 0, \"CompletedIntro\": 1, \"ControlType\": 1, \"soomla.balance.id_currency_star\": \""
			+ stars + "\", \"soomla.kv.e_StagesUnlocked\": \"" + stages + "\" }");
		return path;
	}

	// Starts the host in this process on the stage map of the given save and runs the check there; then leaves no kept
	// objects or costume counter behind for other tests in this process.
	public static void OnMap (string prefs, Action check)
	{
		EngineHost.UsePrefsFile (prefs);
		RunzeeCostume.resetIndex ();	// the costume list is built at every start, numbered by a static counter
		try {
			Host.Program.Start ();
			Assert.True (Host.Program.Command ("click title_btn_continue"));
			Assert.True (Host.Program.Command ("wait 1"));
			check ();
		} finally {
			foreach (string kept in new[] { "Player", "DataController", "EventSystem" })
				UnityEngine.Object.Destroy (GameObject.Find (kept));
			EngineHost.Step (1f / 30f);
			RunzeeCostume.resetIndex ();
		}
	}

	public static string Run (string commands, string prefsFile = null, int seed = 1, string apiBase = null)
	{
		var info = new ProcessStartInfo ("dotnet", "\"" + Path.Combine (AppContext.BaseDirectory, "Host.dll") + "\"") {
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
		};
		string prefs = prefsFile ?? TempPrefs ();
		info.Environment ["PREFS_FILE"] = prefs;
		info.Environment ["RANDOM_SEED"] = seed.ToString ();
		if (apiBase != null)
			info.Environment ["API_BASE"] = apiBase;
		using (var p = Process.Start (info)) {
			var err = p.StandardError.ReadToEndAsync ();
			var output = p.StandardOutput.ReadToEndAsync ();
			try {
				p.StandardInput.Write (commands.Replace ("\r", "") + "\nquit\n");
				p.StandardInput.Close ();
			} catch (IOException) {
				// the game quit before reading every command
			}
			if (!p.WaitForExit (300000)) {
				p.Kill (true);
				throw new TimeoutException ("host did not end:\n" + output.Result);
			}
			if (prefsFile == null)
				File.Delete (prefs);
			return output.Result + err.Result;
		}
	}
}
