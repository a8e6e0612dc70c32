using UnityEngine;

/// <summary>
/// 配置基準: positions on a 3x3 grid of a box lying in the XZ plane, as the menu camera looks
/// down -Y (+x right, +z up on the screen):
///   0 top left     1 top centre     2 top right
///   3 middle left  4 centre         5 middle right
///   6 bottom left  7 bottom centre  8 bottom right
/// The box is the menu screen (450 units wide, as high as the menu camera's aspect gives,
/// centred under it) or an object's mesh bounds. y is the box's centre height plus y.
/// </summary>
public static class eIndent
{
	static Bounds s_screen;

	// After TouchPad.m_camera is set (TouchPad.Awake).
	public static void Init()
	{
		Camera cam = TouchPad.m_camera;
		Vector3 pos = cam.transform.position;
		s_screen = new Bounds(new Vector3(pos.x, 0, pos.z), new Vector3(TouchPad.SCREEN_WIDTH_SIZE, 0, TouchPad.SCREEN_WIDTH_SIZE / cam.aspect));
	}

	public static Vector3 CalcScreenPosition(int indent, float x, float y, float z)
	{
		return CalcBoundsPosition(s_screen, indent, x, y, z);
	}

	// On the world bounds of obj's mesh (its two corners carried by the transform, exact for
	// the unrotated menu objects).
	public static Vector3 CalcPosition(this GameObject obj, int indent, float x, float y, float z)
	{
		Bounds local = obj.GetComponent<MeshFilter>().sharedMesh.bounds;
		Matrix4x4 m = obj.transform.localToWorldMatrix;
		Bounds world = new Bounds(m.MultiplyPoint3x4(local.min), Vector3.zero);
		world.Encapsulate(m.MultiplyPoint3x4(local.max));
		return CalcBoundsPosition(world, indent, x, y, z);
	}

	// On the bounds of obj's mesh in its own space (for children's local positions).
	public static Vector3 CalcLocalPosition(this GameObject obj, int indent, float x, float y, float z)
	{
		return CalcBoundsPosition(obj.GetComponent<MeshFilter>().sharedMesh.bounds, indent, x, y, z);
	}

	internal static Vector3 CalcBoundsPosition(Bounds b, int indent, float x, float y, float z)
	{
		Vector3 min = b.min, max = b.max;
		return new Vector3(
			Mathf.Lerp(min.x, max.x, (indent % 3) * 0.5f) + x,
			b.center.y + y,
			Mathf.Lerp(max.z, min.z, (indent / 3) * 0.5f) + z);
	}
}

public class SelectPoint
{
	// The grid points the tables name: SP_RC is the screen's bottom left (6), SP_LC the bottom
	// centre (7), as their sibling calls pass them.
	public enum eSelectPoint
	{
		SP_RC = 6,
		SP_LC = 7,
	}
}

public static class ID
{
	// The hopping digits' entry of MenuParts.s_info.
	public const int PARTS_NUMBER_018 = MenuParts.ICON_HOPNUM;
}
