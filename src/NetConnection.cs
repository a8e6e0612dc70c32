/// <summary>
/// What the native core's network part fills in for the network menus: the present codes (title,
/// message and code of each) and the code the player entered.
/// </summary>
public static class NetConnection
{
	public class PRESENT_CODE
	{
		public string m_title;
		public string m_msg;
		public string m_code;
	}

	public static PRESENT_CODE[] s_presentcodeList = new PRESENT_CODE[0];
	public static string s_inputCode = string.Empty;
}
