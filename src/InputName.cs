using UnityEngine;

/// <summary>
/// Name entry for its port: the characters typed each frame (Input.inputString, '\b' for
/// backspace, '\n' for return) go to the native core as { SEND_INPUT, chars... }; the native core
/// edits the field the player selected and shows the name through the port's item values.
/// </summary>
public class InputName : MonoBehaviour
{
	public const short SEND_INPUT = 4;

	public MenuPortItem m_port;

	/// <summary>
	/// Joins this object to the objects of the menu's frame, so it goes when the menu closes.
	/// </summary>
	public void Setup(UnityOBJList uol)
	{
		gameObject.name = "InputName";
		uol.Add(gameObject);
	}

	void Update()
	{
		string text = Input.inputString;
		if (text.Length > 0) {
			m_port.Send(SEND_INPUT, System.Array.ConvertAll(text.ToCharArray(), c => (short)c));
		}
	}
}
