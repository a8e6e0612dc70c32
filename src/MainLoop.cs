// PLACEHOLDER: signatures only, to be written.
using UnityEngine;
public class MainLoop : MonoBehaviour
{
	public static Camera m_camera;
}
