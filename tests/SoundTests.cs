using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// Sound against the native library's stand-in: state is read back through the library's calls
/// and the lines it prints (sent to a file through SDLIB_LOG, which the library reads with getenv).
/// </summary>
public class SoundTests : IDisposable
{
	[DllImport("libc.so.6")] static extern int setenv(string name, string value, int overwrite);
	[DllImport("libc.so.6")] static extern int unsetenv(string name);

	readonly string m_log = Path.GetTempFileName();

	public SoundTests()
	{
		Play.Boot();
		Sound.StopAll();
		setenv("SDLIB_LOG", m_log, 1);
	}

	public void Dispose()
	{
		Sound.StopAll();
		unsetenv("SDLIB_LOG");
		File.Delete(m_log);
	}

	// The "start" lines printed so far: sound id, bank id, index.
	int[][] Starts()
	{
		return File.ReadAllLines(m_log).Select(l => Regex.Match(l, @"^sdlib: start sound (\d+) \(bank (\d+), index (\d+)\)"))
			.Where(m => m.Success).Select(m => new[] { int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value), int.Parse(m.Groups[3].Value) }).ToArray();
	}

	bool Stopped(int id) { return File.ReadAllLines(m_log).Contains("sdlib: stop sound " + id); }
	static bool Exists(int id) { return Sound.SdSoundSystem_SoundCtrl_IsExist(id) != 0; }
	static Sound.SoundControl[] Channels()
	{
		var list = new List<Sound.SoundControl>();
		for (var n = Sound.s_seList.GetTop(); n != null; n = n.m_after) list.Add((Sound.SoundControl)n);
		return list.ToArray();
	}
	static int[] ChannelNumbers() { return Channels().Select(c => c.m_no).ToArray(); }
	static Sound.SoundControl Channel(int no) { return Channels().Single(c => c.m_no == no); }

	// A sound file of the test's own: the library's stand-in makes it last a millisecond a byte.
	static TempAssets SoundFile(string name, int bytes)
	{
		return new TempAssets(("../StreamingAssets/sound/" + name + ".akb", new byte[bytes]));
	}

	[Fact]
	public void PlayBgmStartsRestartsAndStops()
	{
		Sound.PlayBGM(1);
		int[] first = Starts().Single();
		Assert.Equal(1, first[2]);
		Assert.Equal(Sound.s_bgmVolume, Sound.SdSoundSystem_SoundCtrl_GetVolume(first[0]));

		Sound.PlayBGM(1);
		int[] again = Starts().Last();
		Assert.True(Stopped(first[0]));
		Assert.Equal(first[1], again[1]);	// same bank: not reloaded
		Assert.True(Exists(again[0]));

		Sound.StopBGM(0);
		Assert.False(Exists(again[0]));
		Assert.True(Stopped(again[0]));
	}

	[Fact]
	public void OneShotBgmReturnsToThePreviousMusic()
	{
		Sound.PlayBGM(1);
		using (SoundFile("BGM04", 100)) {	// about 100 ms long
			Sound.PlayBGM(0x1000 + 4);
		}
		int[] once = Starts().Last();
		Assert.Equal(4, once[2]);
		Play.Frames(1);
		Assert.Equal(2, Starts().Length);	// still playing once

		Thread.Sleep(200);
		Play.Frames(1);
		int[] back = Starts().Last();
		Assert.Equal(1, back[2]);
		Assert.True(Exists(back[0]));
		Assert.Equal(Sound.STATE_NONE, Sound.s_state);

		// Music stopped while a tune plays once stays stopped.
		using (SoundFile("BGM04", 100)) {
			Sound.PlayBGM(0x1000 + 4);
		}
		Sound.StopBGM(0);
		Play.Frames(1);
		Assert.Equal(4, Starts().Length);
	}

	[Fact]
	public void PlaySeTakesAChannel()
	{
		Sound.PlaySE(1);
		Sound.PlaySE(307);
		Sound.SoundControl se1 = Channel(1), se307 = Channel(307);
		Assert.True(Exists(se1.m_soundID));
		Assert.Equal(Sound.s_seVolume, Sound.SdSoundSystem_SoundCtrl_GetVolume(se1.m_soundID));
		Assert.Equal(se307.m_soundID, Starts().Last()[0]);
		Assert.Equal(IntPtr.Zero, se307.m_addr);	// the data loaded at start, not a file
	}

	[Fact]
	public void EffectChannelsGoFreeFirstThenLeastRecentlyUsed()
	{
		foreach (int no in new[] { 1, 2, 3, 4 }) Sound.PlaySE(no);
		Assert.Equal(new[] { 1, 2, 3, 4 }, ChannelNumbers());

		int id1 = Channel(1).m_soundID;
		Sound.PlaySE(5);	// no free channel: the one of effect 1 is taken
		Assert.Equal(new[] { 2, 3, 4, 5 }, ChannelNumbers());
		Assert.False(Exists(id1));

		Sound.StopSE(4);	// its channel goes first
		Assert.Equal(new[] { -1, 2, 3, 5 }, ChannelNumbers());
		using (SoundFile("SE0006", 20)) {
			Sound.PlaySE(6);
		}
		Assert.Equal(new[] { 2, 3, 5, 6 }, ChannelNumbers());

		Thread.Sleep(60);	// effect 6 (about 20 ms) is over: its channel is free
		Sound.PlaySE(1);
		Assert.Equal(new[] { 2, 3, 5, 1 }, ChannelNumbers());
	}

	[Theory]
	[InlineData(true, 0, 0.2f * 0.5f)]
	[InlineData(false, 4, 1f * 0.5f)]
	public void VolumeStepScalesEachNumbersTableEntry(bool bgm, int step, float expected)
	{
		float bgmVolume = Sound.s_bgmVolume, seVolume = Sound.s_seVolume, entry = Sound.SoundControl.s_volume[2];
		Sound.SoundControl.s_volume[2] = 0.5f;
		Sound.s_bgmVolume = Sound.s_seVolume = 1f;
		try {
			Sound.PlayBGM(2);
			Sound.PlaySE(2);
			int bgmId = Starts()[0][0], seId = Starts()[1][0];
			if (bgm) Sound.SetVolumeBGM(step);
			else Sound.SetVolumeSE(step);
			Assert.Equal(expected, Sound.SdSoundSystem_SoundCtrl_GetVolume(bgm ? bgmId : seId), 5);
			Assert.Equal(0.5f, Sound.SdSoundSystem_SoundCtrl_GetVolume(bgm ? seId : bgmId), 5);
		}
		finally {
			Sound.SoundControl.s_volume[2] = entry;
			Sound.s_bgmVolume = bgmVolume;
			Sound.s_seVolume = seVolume;
		}
	}

	[Fact]
	public void StopAllEndsEverything()
	{
		Sound.PlayBGM(1);
		Sound.PlaySE(1);
		Sound.StopAll();
		Assert.All(Starts(), s => Assert.False(Exists(s[0])));
		Assert.All(Starts(), s => Assert.True(Stopped(s[0])));
	}

	[Theory]
	[InlineData(false, 1, true)]
	[InlineData(true, 1, true)]	// the editor's assets path is the folder itself
	[InlineData(false, 9, false)]	// no BGM09 file
	public void SoundFilesAreReadFromTheAssetsFolder(bool editor, int no, bool plays)
	{
		bool wasEditor = EngineHost.IsEditor;
		EngineHost.IsEditor = editor;
		try {
			Sound.PlayBGM(2);
			Sound.PlayBGM(no);
			Sound.PlaySE(no);
		}
		finally {
			EngineHost.IsEditor = wasEditor;
		}
		int[][] starts = Starts();
		Assert.Equal(plays ? 3 : 1, starts.Length);
		Assert.Equal(plays, Exists(starts.Last()[0]));
		Assert.True(Stopped(starts[0][0]));
		Play.Frames(1);
	}

	// The device's pause and resume reach the library through MainLoop (the quit: StartTests).
	[Fact]
	public void AppPauseSuspendsAndResumesTheLibrary()
	{
		EngineHost.Pause(true);
		EngineHost.Pause(false);
		Assert.Equal(new[] { "sdlib: suspend", "sdlib: resume" }, File.ReadAllLines(m_log));
	}
}
