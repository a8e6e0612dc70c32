using UnityEngine;

/// <summary>
/// キャラクター: what the camera hands on to the characters each frame.
/// </summary>
public class Chara
{
	/// <summary>
	/// 寝ている(倒れた)キャラの向き: a lying character's quad lies flat on the ground, its face (+Z)
	/// up, turned with the camera's yaw so its head (+Y) points away from the camera and it reads
	/// upright on screen. Set by CalcLieBillboard.
	/// </summary>
	public static Quaternion s_lieBillboardRot = Quaternion.Euler(-90f, 180f, 0f);

	/// <summary>
	/// Only the camera's turn about Y counts, so the quad stays on the ground whatever the pitch.
	/// </summary>
	public static void CalcLieBillboard(Quaternion camRot) {
		s_lieBillboardRot = Quaternion.Euler(-90f, camRot.eulerAngles.y + 180f, 0f);
	}
}
