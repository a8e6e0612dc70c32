using UnityEngine;

/// <summary>
/// The message window, made at start in the upper part of the screen. The yes/no pair, the stadium
/// abort and the chapter status anchor to it; it starts hidden.
/// </summary>
public class MenuMessage : MonoBehaviour
{
	// 426 by 90 with the frame, its top edge 130 below the screen's top.
	const float c_width = 402;
	const float c_height = 66;
	const float c_top = -130;

	public static MenuMessage m_window;

	public static void Create()
	{
		MenuParts frame = MenuParts.CreateWindow0(c_width, c_height);
		frame.Build(1, 1, 0, 0, c_top, null);
		frame.name = "Message Window";
		frame.SetVisible(false);
		frame.DontDestroyOnLoad();
		m_window = frame.gameObject.AddComponent<MenuMessage>();
	}
}
