using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game once per test run, as the engine loads its first scene, and runs its frames.
/// </summary>
public static partial class Play
{
	static bool s_booted;

	public static void Boot()
	{
		if (s_booted) {
			return;
		}
		s_booted = true;
		EngineHost.Language = SystemLanguage.English;
		ExpansionDownloader.s_cardFolder = System.IO.Path.Combine(EngineHost.AssetsFolder, "../stubs/Host/card");
		new GameObject("Boot").AddComponent<global::Boot>();
		Frames(2);
	}

	public static void Frames(int n)
	{
		for (int i = 0; i < n; i++) {
			EngineHost.RunFrame();
		}
	}
}

public static partial class Play
{
	// Runs the program as its users do, through the host, with a script; returns what it printed.
	public static string Host(string options, string script)
	{
		string dir = System.IO.Directory.CreateTempSubdirectory().FullName;
		System.IO.File.WriteAllText(dir + "/script.txt", script);
		System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo("dotnet",
			"\"" + System.AppContext.BaseDirectory + "Host.dll\" --data " + dir + " " + options + " " + dir + "/script.txt");
		start.RedirectStandardOutput = true;
		using (System.Diagnostics.Process host = System.Diagnostics.Process.Start(start)) {
			string output = host.StandardOutput.ReadToEnd();
			host.WaitForExit();
			return output;
		}
	}
}
