// PLACEHOLDER: signatures only, to be written.
using UnityEngine;
public class Chara
{
	public static void CalcLieBillboard(Quaternion camRot) { }
}
