using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A menu port built by MenuPortItemTable: its parts, its buttons (MenuPortSystem selects them by
/// touch), the item-value table ((id, sub) to the member of a part that takes the value) and the
/// code table (a code to handlers, or to a part the value applies to).
/// </summary>
public class MenuPortItem : MenuPort
{
	public delegate void FUNC_SetCode(short code);

	/// <summary>
	/// Id of the message a button selection sends back: { SEND_SELECT, buttonId, gamepad }.
	/// </summary>
	public const short SEND_SELECT = 1;

	public short m_type;
	public bool m_bVisible;
	public List<MenuParts> m_partsList = new List<MenuParts>();
	/// <summary>
	/// The parts that have a button, in add order.
	/// </summary>
	public List<MenuParts> m_buttonList = new List<MenuParts>();
	/// <summary>
	/// Item value (id, sub), keyed id &lt;&lt; 16 | (ushort)sub, to the member that takes it.
	/// </summary>
	public Dictionary<int, MenuParts.IBase> m_itemParamTable = new Dictionary<int, MenuParts.IBase>();
	Dictionary<short, FUNC_SetCode> m_codeTable = new Dictionary<short, FUNC_SetCode>();

	public MenuPortItem(short port, short type) : base(port)
	{
		m_type = type;
	}

	/// <summary>
	/// Adds a part and returns its index in m_partsList. A part with a button joins m_buttonList
	/// unless bNoSelect; a part added while the menu is shown is shown at once.
	/// </summary>
	public short AddParts(MenuParts p, bool bNoSelect = false)
	{
		m_partsList.Add(p);
		if (p.m_button != null && !bNoSelect) {
			m_buttonList.Add(p);
		}
		if (m_bVisible) {
			ShowParts(p, true);
		}
		return (short)(m_partsList.Count - 1);
	}

	static int ItemParamKey(short id, short sub)
	{
		return (id << 16) | (ushort)sub;
	}

	/// <summary>
	/// Item value (id, sub) goes to m_partsList[part].m_list[listIndex]; a later entry for the same
	/// (id, sub) replaces an earlier one.
	/// </summary>
	public void SetTableForItemParam(short id, short sub, int part, int listIndex)
	{
		SetTableForItemParam(id, sub, m_partsList[part].m_list[listIndex]);
	}

	public void SetTableForItemParam(short id, short sub, MenuParts.IBase obj)
	{
		m_itemParamTable[ItemParamKey(id, sub)] = obj;
	}

	public void SetTableForItemParamTextColorChanger(short id, short sub, MenuParts p)
	{
		SetTableForItemParam(id, sub, new MenuParts.ITextColorChanger(p));
	}

	/// <summary>
	/// An int item value goes to the int handler of its target, a string to the string handler.
	/// </summary>
	public void SetItemParam(short id, short sub, int value)
	{
		MenuParts.IBase obj = FindItemParam(id, sub);
		if (obj != null) {
			obj.Change(value);
		}
	}

	public void SetItemParam(short id, short sub, string value)
	{
		MenuParts.IBase obj = FindItemParam(id, sub);
		if (obj != null) {
			obj.Change(value);
		}
	}

	MenuParts.IBase FindItemParam(short id, short sub)
	{
		MenuParts.IBase obj;
		if (!m_itemParamTable.TryGetValue(ItemParamKey(id, sub), out obj)) {
			Debug.Log("No Item Param : " + m_type + " " + id + "," + sub);
		}
		return obj;
	}

	/// <summary>
	/// Binds a handler to a code. A code bound again keeps its earlier targets: all of them get the
	/// value.
	/// </summary>
	public void SetTableForCode(short code, FUNC_SetCode f)
	{
		FUNC_SetCode before;
		m_codeTable[code] = m_codeTable.TryGetValue(code, out before) ? before + f : f;
	}

	/// <summary>
	/// Binds a code to a part: the value is the state of a part with a button (BUTTON_STATE_*), and
	/// shows (nonzero) or hides (0) any other part.
	/// </summary>
	public void SetTableForCode(short code, int part)
	{
		MenuParts p = m_partsList[part];
		SetTableForCode(code, value => {
			if (p.m_button != null) {
				p.m_button.Change(value);
			}
			else {
				p.gameObject.SetActiveRecursively(value != 0);
			}
		});
	}

	public override void NoticeReceive(Param prm)
	{
		FUNC_SetCode f;
		if (m_codeTable.TryGetValue(prm[0], out f)) {
			f(prm[1]);
		}
		else {
			Debug.Log("No Code : " + m_type + " " + prm[0]);
		}
	}

	/// <summary>
	/// Sends { id, data... } to the native side.
	/// </summary>
	public void Send(short id, params short[] data)
	{
		short[] message = new short[data.Length + 1];
		message[0] = id;
		data.CopyTo(message, 1);
		MenuPortSystem.Send(m_port, message);
	}

	public override void SetVisible(bool bShow)
	{
		m_bVisible = bShow;
		foreach (MenuParts p in m_partsList) {
			ShowParts(p, bShow);
		}
	}

	static void ShowParts(MenuParts p, bool bShow)
	{
		// Renderers of inactive objects too, so what a code shows later appears with the menu.
		foreach (Renderer r in p.GetComponentsInChildren<Renderer>(true)) {
			r.enabled = bShow;
		}
	}

	public override void Close()
	{
		foreach (MenuParts p in m_partsList) {
			Object.Destroy(p.gameObject);
		}
		m_partsList.Clear();
		m_buttonList.Clear();
	}
}

/// <summary>
/// Table slot 0, also given for an unknown menu type: a menu with no parts, whose item values and
/// codes are only logged.
/// </summary>
public class MenuPortItemDebug : MenuPortItem
{
	public MenuPortItemDebug(short port) : base(port, 0) { }
}
