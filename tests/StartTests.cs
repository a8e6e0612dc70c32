/*
 * Checks the start-up path in three ways: TaskStack driven by hand, the whole program run through
 * Play.Host with a script of touches and frames, and FontSizeDumper run for one frame in editor
 * mode over a temporary assets folder. The Host runs are judged by the lines the program prints
 * and the files it leaves in the card folder.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	/// <summary>
	/// Logs name1, yields the child (null when there is none) and logs name2 once resumed.
	/// </summary>
	static IEnumerator Task(List<string> log, string name, IEnumerator child = null)
	{
		log.Add(name + "1");
		yield return child;
		log.Add(name + "2");
	}

	static IEnumerator Pushing(TaskStack stack, List<string> log)
	{
		stack.Push(Task(log, "a", Task(log, "child")), Task(log, "b"));
		return Task(log, "main");
	}

	[Fact]
	public void TaskStackRunsPushedTasksInOrderAndAYieldedTaskToItsEnd()
	{
		List<string> log = new List<string>();
		TaskStack stack = new TaskStack();
		stack.Init(Pushing(stack, log));
		for (int i = 0; i < 10; i++) {
			stack.Execute();
		}
		// main runs to its first yield, then a and b run in push order, with a's child running to
		// its end inside a, and only then does main resume.
		Assert.Equal(new[] { "main1", "a1", "child1", "child2", "a2", "b1", "b2", "main2" }, log);
	}

	static string Repository { get { return Path.GetFullPath(EngineHost.AssetsFolder + "/.."); } }

	// The README's start: the yes/no menu of its example takes the touch on "Yes".
	[Fact]
	public void StartRunsTheGame()
	{
		string output = Play.Host("--card " + Repository + "/stubs/Host/card", File.ReadAllText(Repository + "/stubs/Host/example.txt"));
		Assert.Contains("button 0 pad 16 enabled", output);
		Assert.Contains("to native: port 1: 1 0 16", output);
	}

	static string Tap(float x, float y, int wait)
	{
		// Touches down, holds for two frames, lifts, waits the given frames and prints the screen.
		return "down " + x + " " + y + "\nframes 2\nup\nframes " + wait + "\nprint\n";
	}

	// The download screen, seen from above by the main camera: "yes" at (116, 232), "no" at
	// (244, 232). Each message shows its number in the placeholder sheet (message n: n + 1).
	[Theory]
	[InlineData(116, "main.obb", true, "screen text \"7\"")]
	[InlineData(244, "main.obb", false, "screen text \"0\"")]
	[InlineData(116, "missing.obb", false, "screen text \"12\"")]
	public void FirstStartDownloadsTheExpansionFile(float answer, string source, bool downloaded, string shown)
	{
		string card = Directory.CreateTempSubdirectory().FullName;
		// The taps at (10, 10) touch away from both answers, the tap at answer picks yes or no,
		// and the later tap at 116 picks yes; main.obb reaches the card only for the yes with an
		// existing source.
		string output = Play.Host("--card " + card + " --source " + Repository + "/stubs/Host/card/" + source,
			"frames 10\nprint\n" + Tap(10, 10, 10) + Tap(answer, 232, 40) + Tap(10, 10, 10) + Tap(116, 232, 40) + Tap(10, 10, 10));
		Assert.Contains("screen text \"2\"", output);
		Assert.Contains(shown, output);
		Assert.Matches("Application.Quit\n(sdlib: stop sound \\d+\n)*sdlib: release\n$", output);	// the quit releases the sound
		Assert.Equal(downloaded, File.Exists(card + "/main.obb"));
	}

	// The editor tool writes the glyph widths of the text's characters, code 255 included.
	[Fact]
	public void FontSizeDumperWritesTheWidthsOfTheText()
	{
		string assets = EngineHost.AssetsFolder, dir = Directory.CreateTempSubdirectory().FullName;
		Directory.CreateDirectory(dir + "/Resources");
		Directory.CreateDirectory(dir + "/StreamingAssets");
		File.Copy("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf", dir + "/Resources/sans.ttf");
		File.WriteAllText(dir + "/Resources/chars.txt", "A\u00ff\u3042");
		EngineHost.AssetsFolder = dir;
		EngineHost.IsEditor = true;
		try {
			FontSizeDumper dumper = new GameObject().AddComponent<FontSizeDumper>();
			dumper.m_target = Resources.Load("sans") as Font;
			dumper.m_textfile = Resources.Load("chars") as TextAsset;
			EngineHost.RunFrame();
			Object.Destroy(dumper.gameObject);
		}
		finally {
			EngineHost.AssetsFolder = assets;
			EngineHost.IsEditor = false;
		}
		byte[] widths = File.ReadAllBytes(dir + "/StreamingAssets/sans.dat");
		string[] rows = File.ReadAllLines(dir + "/sans.csv", System.Text.Encoding.Unicode);
		string[] a = rows[0].Split('\t');
		// The csv is UTF-16, with one tab-separated row per written character: the quoted
		// character, its code, then its width.
		Assert.Equal(2, rows.Length);
		Assert.Equal(new[] { "\"A\"", "0x0041" }, a[0..2]);
		Assert.Equal(256, widths.Length);
		// The .dat holds one byte per code 0 to 255, and the byte at 'A' is the csv's width
		// truncated to int.
		Assert.Equal((int)float.Parse(a[2]), widths['A']);
		Assert.True(widths['A'] > 0 && widths[255] > 0);
	}
}
