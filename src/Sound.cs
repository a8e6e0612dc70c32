/*
 * Plays music and sound effects through a native sound library bound with DllImport. SystemInit
 * must run before any other call: it starts the plugin, builds the four-channel effect pool and
 * its list, and loads the shared effect 307 bank and the per-sound volume table. Each SoundControl
 * owns a bank, a sound and, for banks read from files, the native buffer. Stop releases all three.
 * PlayBGM can queue a return track that SystemUpdate, polled each frame by the caller, starts once
 * the current one has ended.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class Sound
{
	public const string impmode = "sdlib_android";

  public const int STATE_NONE = 0;
  public const int STATE_CHANGE = 1;
  public static int s_state = STATE_NONE;
  public static int s_bgmNext;
  public static LinkList s_seList = new LinkList();

  public static float s_seVolume = 0.6f;
  public static float s_bgmVolume = 0.6f;

	[DllImport(impmode)]
  public static extern int SdSoundSystem_Initialize(string strConfig);

	[DllImport(impmode)]
	public static extern int SdSoundSystem_Create(string config);

	[DllImport(impmode)]
	public static extern void SdSoundSystem_Release();

	[DllImport(impmode)]
	public static extern int SdSoundSystem_Suspend();

	[DllImport(impmode)]
	public static extern int SdSoundSystem_Resume();

	[DllImport(impmode)]
	public static extern void SdSoundSystem_StartTimerMSEC(int intervalTimeMSec, int priority);

	[DllImport(impmode)]
	public static extern void SdSoundSystem_StartTimerVSYNC(int intervalTimeMSec, int priority);

	[DllImport(impmode)]
	public static extern int SdSoundSystem_AddData(IntPtr scdBin);

	[DllImport(impmode)]
	public static extern int SdSoundSystem_RemoveData(int bankID);

	[DllImport(impmode)]
	public static extern int SdSoundSystem_CreateSound(int bankID, int soundIndex);

	[DllImport(impmode)]
	public static extern int SdSoundSystem_SoundCtrl_Start(int soundID, int transTimeMSec);
	
	[DllImport(impmode)]
	public static extern void SdSoundSystem_SoundCtrl_Stop(int soundID, int transTimeMSec);

	[DllImport(impmode)]
	public static extern int SdSoundSystem_SoundCtrl_IsExist(int soundID);

	[DllImport(impmode)]
	public static extern void SdSoundSystem_SoundCtrl_SetPause(int soundID, int pauseOn, int transTimeMSec);

	[DllImport(impmode)]
	public static extern int SdSoundSystem_SoundCtrl_IsPaused(int soundID);

	[DllImport(impmode)]
	public static extern void SdSoundSystem_SoundCtrl_SetVolume(int soundID, float volume, int transTimeMSec);

	[DllImport(impmode)]
	public static extern float SdSoundSystem_SoundCtrl_GetVolume(int soundID);

	[DllImport(impmode)]
	public static extern void SdSoundSystem_SoundCtrl_SetPitch(int soundID, float pitch, int transTimeMSec);

	[DllImport(impmode)]
	public static extern void SdSoundSystem_SoundCtrl_SetPanning(int soundID, float panning, int transTimeMSec);

	[DllImport(impmode)]
	public static extern int SdSoundSystem_BankCtrl_IsLoop(int bankID, int soundID);

	[DllImport(impmode)]
	private static extern int SdSoundSystem_AddStreamDataFromPath(string akbFilePath);

	private static bool m_isInitialized = false;

  private static SoundControl s_bgm1 = new SoundControl();
  private static SoundControl s_bgm2 = new SoundControl();
  private static SoundControl[] s_se = new SoundControl[4];

  /// <summary>
  /// Walks the effect list from its top and returns the first control that is empty or whose sound
  /// has ended. If all four are still sounding, the top control is reused and its sound is cut off.
  /// </summary>
  private static SoundControl GetSEControl()
  {
    var top = s_seList.GetTop() as SoundControl;
    for (var ctrl = top; ctrl != null; ctrl = ctrl.m_after as SoundControl)
    {
      if (ctrl.m_soundID == 0 || SdSoundSystem_SoundCtrl_IsExist(ctrl.m_soundID) == 0)
      {
        return ctrl;
      }
    }
    return top;
  }

	/// <summary>
	/// Initializes the sound plugin and starts its timers.
	/// </summary>
	/// <returns><c>true</c>, if the sound system is initialized, <c>false</c> otherwise.</returns>
	private static bool InitializePlugin()
	{
		if (m_isInitialized == true) return true;

		const string datFileFullPath = @"";
		if (SdSoundSystem_Create(datFileFullPath) < 0) return false;

		int intervalTimeMSec = 16;
		int priority = -1;
		SdSoundSystem_StartTimerMSEC(intervalTimeMSec, priority);		// Start a timer of millisecond order.
		SdSoundSystem_StartTimerVSYNC(intervalTimeMSec, priority);

		m_isInitialized = true;
		return true;
	}

	/// <summary>
	/// The effect entries stay null until SystemInit fills them, so this needs SystemInit first.
	/// </summary>
	public static void StopAll()
	{
		s_bgm1.Stop();
		s_bgm2.Stop();
    foreach (var ctrl in s_se)
    {
      ctrl.Stop();
    }
	}

	public static void SystemPause(bool pause)
	{
		if (pause) SdSoundSystem_Suspend();
		else SdSoundSystem_Resume();
	}

	public static void SystemQuit()
	{
		// Channels are stopped first so their banks are removed and buffers freed while the plugin
		// still exists.
		StopAll();

		if (m_isInitialized == true) SdSoundSystem_Release();
	}

	public static void SetVolumeBGM(int vol)
	{
		// Maps a setting to a gain in 0.2 steps: 0 gives 0.2 and 4 gives 1.0. Only the first music
		// channel is updated.
		s_bgmVolume = (vol + 1) * 0.2f;
    s_bgm1.SetVolume(s_bgmVolume);
	}

	public static void SetVolumeSE(int vol)
	{
		s_seVolume = (vol + 1) * 0.2f;
    foreach (var ctrl in s_se)
    {
      ctrl.SetVolume(s_seVolume);
    }
	}

	public static void SystemInit()
	{
		InitializePlugin();

    for (int i = 0; i < s_se.Length; i++)
    {
      s_se[i] = new SoundControl();
      s_seList.SetTail(s_se[i]);
    }

		var path = Application.streamingAssetsPath;
		// Drops the first 11 and the last 8 characters of the streaming-assets path, then appends
		// the sound folder.
		path = path.Substring(
        11, path.Length - 11 - 8);
		SoundControl.s_streamPath = path + "/sound/";
    // Effect 307 plays from this one shared buffer instead of a file read on every play.
    SoundControl.s_seData = NativeCall.FileReadAllBytes("sound/SE0307.akb");

		IntPtr ptr = NativeCall.FileReadAllBytes("sound/snd_vol.dat");
		Marshal.Copy(ptr, SoundControl.s_volume,
			0, SoundControl.s_volume.Length);
		NativeCall.FreeFileMemory(ptr);
	}

  public static void PlayBGM(int no)
  {
    // Adding 0x1000 requests a temporary track. PlayBGM(0x1003) while BGM05 plays starts BGM03 and
    // remembers 5. SystemUpdate starts BGM05 again once BGM03 has ended.
    if (no >= 0x1000)
    {
      no -= 0x1000;
      s_bgmNext = s_bgm1.m_no;
      s_state = STATE_CHANGE;
    }
    s_bgm1.Play(
      "BGM" + no.ToString("D2"), no, s_bgmVolume);
  }

	public static void StopBGM(int fade)
  {
    s_bgm1.Stop();
    s_state = STATE_NONE;
	}

  public static void PlaySE(int no)
  {
    var ctrl = GetSEControl();
    // GetSEControl searches from the list top, so re-placing the control with SetTail decides
    // which busy control is cut off next.
    s_seList.SetTail(ctrl);
    ctrl.Play("SE" + no.ToString("D4"), no, s_seVolume);
  }

  public static void StopSE(int no)
  {
    foreach (var ctrl in s_se)
    {
      // Every channel playing this effect number is stopped, but only while its sound still
      // exists.
      if (ctrl.m_no == no &&
				SdSoundSystem_SoundCtrl_IsExist(ctrl.m_soundID) != 0)
      {
        ctrl.Stop();
        s_seList.SetTop(ctrl);
      }
    }
  }

	public static void SystemUpdate()
	{
    switch (s_state)
    {
    case STATE_CHANGE:
      // Polls until the current track ends. s_bgmNext is below 0x1000, so the replay queues
      // nothing further.
      if(SdSoundSystem_SoundCtrl_IsExist(s_bgm1.m_soundID) == 0)
      {
        PlayBGM(s_bgmNext);
        s_state = STATE_NONE;
      }
      break;
    }
	}

  public class SoundControl : LinkList.Node
  {
    public static string s_streamPath;
    public static IntPtr s_seData;
    /// <summary>
    /// Per-sound gain multipliers indexed by sound number, copied from snd_vol.dat. Every number
    /// given to Play or StreamPlay must be a valid index.
    /// </summary>
    public static float[] s_volume = new float[0x493];

    public IntPtr m_addr;
    public int m_bankID;
    public int m_soundID;
    public int m_no;

    public SoundControl()
    {
      m_bankID = 0;
      m_soundID = 0;
      m_addr = IntPtr.Zero;
      m_no = -1;
    }

    public void Stop()
    {
      if(m_soundID != 0)
      {
				SdSoundSystem_SoundCtrl_Stop(m_soundID, 0);
      }
      if (m_bankID != 0)
      {
				SdSoundSystem_RemoveData(m_bankID);
      }
      // Only banks read from files own a buffer. The shared 307 bank and streamed banks leave
      // m_addr zero, so shared memory is not freed here.
      if (m_addr != IntPtr.Zero)
      {
        NativeCall.FreeFileMemory(m_addr);
      }
      m_bankID = 0;
      m_soundID = 0;
      m_addr = IntPtr.Zero;
      m_no = -1;
    }

		public void Play(String fname, int no, float vol)
		{
			// A different number swaps the bank. The same number keeps the loaded bank and only
			// stops the old sound.
			if (m_no != no)
			{
				Stop();
        if (no != 307)
        {
          var addr = NativeCall.FileReadAllBytes("sound/" + fname + ".akb");
          if (addr == IntPtr.Zero)
          {
            return;
          }
          m_bankID = SdSoundSystem_AddData(addr);
          m_addr = addr;
        }
        else
        {
          m_bankID = SdSoundSystem_AddData(s_seData);
        }
			}
      else if(m_soundID != 0)
      {
        SdSoundSystem_SoundCtrl_Stop(m_soundID, 0);
      }

      int soundID = SdSoundSystem_CreateSound(m_bankID, no);
      if (soundID != 0)
      {
        SdSoundSystem_SoundCtrl_Start(soundID, 0);
        // The gain is the channel gain times the table entry: 0.6 with an entry of 0.5 gives 0.3.
        SdSoundSystem_SoundCtrl_SetVolume(soundID, vol * s_volume[no], 0);
        m_soundID = soundID;
        m_no = no;
      }
		}

		public void StreamPlay(String fname, int no, float vol)
		{
			// Registers the bank by file path rather than from a memory buffer, so m_addr stays
			// zero.
			Stop();
			m_bankID = SdSoundSystem_AddStreamDataFromPath(s_streamPath + fname + ".akb");

			int soundID = SdSoundSystem_CreateSound(m_bankID, no);
			if (soundID != 0)
      {
				SdSoundSystem_SoundCtrl_Start(soundID, 0);
				SdSoundSystem_SoundCtrl_SetVolume(soundID, vol * s_volume[no], 0);
				m_soundID = soundID;
				m_no = no;
			}
		}

		public void SetVolume(float vol)
		{
			// m_no is set together with m_soundID, so the lookup only runs after a successful
			// play.
			if (m_soundID != 0)
      {
				SdSoundSystem_SoundCtrl_SetVolume(m_soundID, vol * s_volume[m_no], 0);
			}
		}
  }
}
