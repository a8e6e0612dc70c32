// Stand-in for the expansion-file download plug-in. The card is a folder, the one the expansion
// file goes to, and its capacity is the real free space there; a download copies the file from a
// local path (standing for the download server) into it. Both are settings the host fills.
using System;
using System.IO;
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
		return s_operation = new ExpansionOperation(s_sourcePath, s_cardFolder);
	}

	// The device restarts the app: the host ends.
	public static void Reboot()
	{
		Application.Quit();
	}
}

// responseCode: 0 done, 1 no card, 2 no room, 5 the server's file could not be read. The copy goes
// on a step (64 KB) each time the game asks whether it is done, once a frame.
public class ExpansionOperation
{
	public int progress;
	public int responseCode;
	bool m_done;
	FileStream m_src, m_dst;
	string m_card;

	internal ExpansionOperation(string source, string card)
	{
		m_card = card;
		if (!Directory.Exists(card)) {
			Finish(1);
		}
		else if (source == null || !File.Exists(source)) {
			Finish(5);
		}
		else if (new DriveInfo(Path.GetFullPath(card)).AvailableFreeSpace < new FileInfo(source).Length) {
			Finish(2);
		}
		else {
			m_src = File.OpenRead(source);
			m_dst = File.Create(Path.Combine(card, ExpansionDownloader.c_fileName + ".part"));
		}
	}

	void Finish(int code)
	{
		responseCode = code;
		m_done = true;
	}

	public bool isDone
	{
		get {
			if (!m_done) {
				byte[] buffer = new byte[65536];
				int n = m_src.Read(buffer, 0, buffer.Length);
				m_dst.Write(buffer, 0, n);
				progress = (int)(m_dst.Length * 100 / Math.Max(1, m_src.Length));
				if (n == 0) {
					m_src.Close();
					m_dst.Close();
					File.Move(m_dst.Name, Path.Combine(m_card, ExpansionDownloader.c_fileName), true);
					progress = 100;
					Finish(0);
				}
			}
			return m_done;
		}
	}
}
