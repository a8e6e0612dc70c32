// PLACEHOLDER: signatures only, to be written.
using UnityEngine;
public class Boot : MonoBehaviour
{
	public static string s_gpuName;
	public static string s_deviceModel;
	public static bool s_useFixedUpdate;
}
public static class GetLangages
{
	public static int m_langagesNumber;
}
