// Stand-in for the expansion-file download plug-in. The card is a folder, the one the expansion
// file goes to, and its capacity is the real free space there; a download copies the file from a
// local path (standing for the download server) into it. Both are settings the host fills.
using System;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;

public static class ExpansionDownloader
{
	// Settings: the card's folder (no card when it does not exist) and the server's file.
	public static string s_cardFolder = Path.Combine(Application.persistentDataPath, "card");
	public static string s_sourcePath;

	public const string c_fileName = "main.obb";
	static ExpansionOperation s_operation;

	// The expansion file on the card, or null while it is not there.
	public static string GetExpansionFilePath()
	{
		string path = Path.Combine(s_cardFolder, c_fileName);
		return File.Exists(path) ? path : null;
	}

	public static bool IsServiceRunning()
	{
		return s_operation != null && !s_operation.isDone;
	}

	public static bool CheckSDCardMount()
	{
		return Directory.Exists(s_cardFolder);
	}

	public static bool CheckSDCardCapacity(int bytes)
	{
		return new DriveInfo(Path.GetFullPath(s_cardFolder)).AvailableFreeSpace >= bytes;
	}

	public static ExpansionOperation RequestDownloadOperation()
	{
		s_operation = new ExpansionOperation();
		Task.Run(() => s_operation.Copy(s_sourcePath, s_cardFolder));
		return s_operation;
	}

	// The device restarts the app: the host ends.
	public static void Reboot()
	{
		Application.Quit();
	}
}

// responseCode: 0 done, 1 no card, 2 no room, 5 the server's file could not be read.
public class ExpansionOperation
{
	public volatile int progress;
	public volatile bool isDone;
	public volatile int responseCode;

	internal void Copy(string source, string card)
	{
		try {
			if (!Directory.Exists(card)) {
				responseCode = 1;
			}
			else if (source == null || !File.Exists(source)) {
				responseCode = 5;
			}
			else if (new DriveInfo(Path.GetFullPath(card)).AvailableFreeSpace < new FileInfo(source).Length) {
				responseCode = 2;
			}
			else {
				string temp = Path.Combine(card, ExpansionDownloader.c_fileName + ".part");
				using (FileStream src = File.OpenRead(source))
				using (FileStream dst = File.Create(temp)) {
					byte[] buffer = new byte[65536];
					int n;
					while ((n = src.Read(buffer, 0, buffer.Length)) > 0) {
						dst.Write(buffer, 0, n);
						progress = (int)(dst.Length * 100 / Math.Max(1, src.Length));
					}
				}
				File.Move(temp, Path.Combine(card, ExpansionDownloader.c_fileName), true);
				progress = 100;
			}
		}
		catch (IOException) {
			responseCode = 5;
		}
		isDone = true;
	}
}
