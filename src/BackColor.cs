using UnityEngine;

/// <summary>
/// The colour behind everything the cameras draw.
/// </summary>
public static class BackColor
{
	/// <summary>
	/// Clears camera no (0 the 3D camera, 1 the menu camera) to the colour.
	/// </summary>
	public static void SetColor(Color color, int no)
	{
		Camera cam = (no == 0) ? MainLoop.m_camera : TouchPad.m_camera;
		cam.clearFlags = CameraClearFlags.SolidColor;
		cam.backgroundColor = color;
	}
}
