// PLACEHOLDER
public static class ExpansionDownloader
{
	public static string GetExpansionFilePath() { return ""; }
	public static bool IsServiceRunning() { return false; }
	public static bool CheckSDCardMount() { return true; }
	public static bool CheckSDCardCapacity(int bytes) { return true; }
	public static ExpansionOperation RequestDownloadOperation() { return null; }
	public static void Reboot() { }
}
public class ExpansionOperation { public int progress; public bool isDone; public int responseCode; }
