using UnityEngine;
using System;
using System.IO;
using System.Runtime.InteropServices;

/// <summary>
/// Reads files of the game's assets folder into unmanaged memory for the native sound library.
/// </summary>
public static class NativeCall
{
	/// <summary>
	/// Copies a file of the assets folder into memory allocated with Marshal.AllocHGlobal.
	/// </summary>
	/// <returns>The memory, to be given back with FreeFileMemory, or IntPtr.Zero when the file is
	/// missing.</returns>
	/// <param name="path">The file's path relative to the assets folder, e.g. "sound/SE0300.akb".</param>
	public static IntPtr FileReadAllBytes(string path)
	{
		// The assets folder is what streamingAssetsPath stands for: on the Android player it reads
		// "jar:file://<folder>!/assets", in the editor it is the folder itself.
		string folder = Application.streamingAssetsPath;
		if (folder.StartsWith("jar:file://", StringComparison.Ordinal) &&
			folder.EndsWith("!/assets", StringComparison.Ordinal))
		{
			folder = folder.Substring(11, folder.Length - 11 - 8);
		}

		byte[] data;
		try
		{
			data = File.ReadAllBytes(Path.Combine(folder, path));
		}
		catch (FileNotFoundException)
		{
			return IntPtr.Zero;
		}
		catch (DirectoryNotFoundException)
		{
			return IntPtr.Zero;
		}

		// An empty file still gets a valid block, so that only a missing file gives Zero.
		IntPtr addr = Marshal.AllocHGlobal(data.Length);
		Marshal.Copy(data, 0, addr, data.Length);
		return addr;
	}

	/// <summary>
	/// Frees memory returned by FileReadAllBytes. IntPtr.Zero is ignored.
	/// </summary>
	public static void FreeFileMemory(IntPtr p)
	{
		if (p != IntPtr.Zero)
		{
			Marshal.FreeHGlobal(p);
		}
	}
}
