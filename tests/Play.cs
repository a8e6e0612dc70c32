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
