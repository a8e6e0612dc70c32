// PLACEHOLDER: signatures only, to be written.
using UnityEngine;
public class MenuMessage : MonoBehaviour { public static Component m_window; public static void Create() { } }
public class InputName : MonoBehaviour { public MenuPortItem m_port; public void Setup(UnityOBJList uol) { } }
public class LicenseZalleren : MenuParts { public Transform m_target; public float m_textS, m_textH; public static LicenseZalleren Create(float heightRate) { return null; } }
public class ShakeFrame : MenuParts { public int m_shake; public System.Action m_shakeEndCallback; }
public class ShakeFrameEx : ShakeFrame { }
public class BattleUpCursor : MenuParts { public void ForceUpdate() { } }
public class TapToStart : MenuParts { public static TapToStart Create() { return null; } public void CountReset() { } }
public static class BackColor { public static void SetColor(Color c, int n) { } }
public static class NetConnection {
	public class PRESENT_CODE { public string m_title, m_msg, m_code; }
	public static PRESENT_CODE[] s_presentcodeList;
	public static string s_inputCode;
}
public static class NativeManager {
	public class MeshChara { public Transform m_chara; }
	public static MeshChara GetMeshChara(int n) { return null; }
}
