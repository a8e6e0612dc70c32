// PLACEHOLDER: signatures only, to be written.
using UnityEngine;
public static class eIndent
{
	public static void Init() { }
	public static Vector3 CalcScreenPosition(int indent, float x, float y, float z) { return Vector3.zero; }
	public static Vector3 CalcPosition(this GameObject obj, int indent, float x, float y, float z) { return Vector3.zero; }
	public static Vector3 CalcLocalPosition(this GameObject obj, int indent, float x, float y, float z) { return Vector3.zero; }
}
public class SelectPoint
{
	public enum eSelectPoint { SP_LT, SP_CT, SP_RT, SP_LC, SP_CC, SP_RC, SP_LB, SP_CB, SP_RB }
}
public static class ID
{
	public const int PARTS_NUMBER_018 = MenuParts.ICON_HOPNUM;
}
