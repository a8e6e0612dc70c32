using UnityEngine;
using System.Collections.Generic;

#region MESSAGES
// The managed side of the native core's menu ports.
//
// From the native core, Receive(short[] message); message[0] is the command:
//   OPEN           { 0, port, type }             opens a menu of MenuPortItemTable (type 0..80;
//                                                 an unknown type gives the debug menu)
//   OPEN_STAFFROLL { 1, port }                   opens the credits port (StaffrollPort)
//   ITEM_INT       { 2, port, id, sub, lo, hi }  item value (id, sub) of a menu: an int, low half first
//   ITEM_STRING    { 3, port, id, sub, c... }    item value (id, sub) of a menu: a string, its UTF-16 chars
//   DATA           { 4, port, s... }             queues the shorts s... as one data block (MenuPort.Param)
//                                                 that the port's next Receive() returns: integral
//                                                 values by index, floats as two shorts (low half first),
//                                                 strings as chars
//   CODE           { 5, port, code, value }      runs the code (a menu's code table; the credits port's
//                                                 NoticeReceive); queue its data blocks first
//   SHOW           { 6, port }                   shows the port
//   HIDE           { 7, port }                   hides the port
//   CLOSE          { 8, port }                   closes the port
// Opening a port that is open closes the old one first. Messages to a port that is not open are
// logged and dropped.
//
// To the native core, s_toNative(port, data):
//   { 1, buttonId, gamepad }  a button of the menu was selected (MenuPortItem.SEND_SELECT)
//   { 2, lo, hi }             ViewVolumeDecision: the mask of the points inside the view
//   { 3, padPos }             TouchPad: the move pad's new position (to the yes/no port)
//   { 4, c... }               InputName: the chars typed this frame on the name entry
//   { lo, hi, ... }           MenuPort.SendInts: ints, two shorts each (the credits port: the
//                             texture size and the two textures' native ids)
//   { id, data... }           any other MenuPortItem.Send
//
// Button selection (Update, every frame, on the touch TouchPad last took): a touch that begins on an
// enabled button of an active part of a shown menu (the latest opened menu first, its buttons in add
// order) shows it pushed while the finger stays on it; released on it, the menu sends { 1, buttonId, gamepad }, or, for a button
// with m_externalToggle, the gamepad code goes to TouchPad.m_externalToggle instead.
//
// GetPort(port) gives an open port (a MenuPortItem, or the StaffrollPort), null when not open.
#endregion

public static class MenuPortSystem
{
	public const short OPEN = 0;
	public const short OPEN_STAFFROLL = 1;
	public const short ITEM_INT = 2;
	public const short ITEM_STRING = 3;
	public const short DATA = 4;
	public const short CODE = 5;
	public const short SHOW = 6;
	public const short HIDE = 7;
	public const short CLOSE = 8;

	/// <summary>
	/// Every message back to the native core goes through here.
	/// </summary>
	public static System.Action<short, short[]> s_toNative = (port, data) => { };

	/// <summary>
	/// The open ports, the latest opened first.
	/// </summary>
	static List<MenuPort> s_ports = new List<MenuPort>();

	static MenuPortItem l_pushItem;
	static MenuParts l_pushParts;
	static bool l_bHit;
	static bool l_bPress;

	public static MenuPort GetPort(short port)
	{
		return s_ports.Find(p => p.m_port == port);
	}

	public static void Receive(short[] message)
	{
		short command = message[0];
		short port = message[1];
		if (command == OPEN || command == OPEN_STAFFROLL) {
			if (GetPort(port) != null) {
				ClosePort(GetPort(port));
			}
			s_ports.Insert(0, (command == OPEN) ? MenuPortItemTable.CreateMenuPortItem(port, message[2]) : new StaffrollPort(port));
			return;
		}
		MenuPort target = GetPort(port);
		if (target == null || ((command == ITEM_INT || command == ITEM_STRING) && !(target is MenuPortItem))) {
			Debug.Log("No Port : " + command + " " + port);
			return;
		}
		switch (command) {
		case ITEM_INT:
			((MenuPortItem)target).SetItemParam(message[2], message[3], (message[5] << 16) + (ushort)message[4]);
			break;
		case ITEM_STRING:
			((MenuPortItem)target).SetItemParam(message[2], message[3], new string(System.Array.ConvertAll(message, s => (char)s), 4, message.Length - 4));
			break;
		case DATA:
			target.Queue(new MenuPort.Param(Slice(message, 2)));
			break;
		case CODE:
			target.NoticeReceive(new MenuPort.Param(Slice(message, 2)));
			break;
		case SHOW:
		case HIDE:
			target.SetVisible(command == SHOW);
			break;
		case CLOSE:
			ClosePort(target);
			break;
		}
	}

	static short[] Slice(short[] message, int start)
	{
		short[] data = new short[message.Length - start];
		System.Array.Copy(message, start, data, 0, data.Length);
		return data;
	}

	static void ClosePort(MenuPort port)
	{
		s_ports.Remove(port);
		if (l_pushItem == port) {
			l_pushItem = null;
			l_pushParts = null;
		}
		port.Close();
	}

	public static void Send(short port, short[] data)
	{
		s_toNative(port, data);
	}

	public static void Update()
	{
		Ray ray = new Ray();
		bool bPress = TouchPad.GetPressRay(ref ray);
		if (bPress) {
			// Only a new touch picks a button.
			if (!l_bPress) {
				Select(ref ray);
			}
			if (l_pushParts != null) {
				l_pushParts.SetPush(l_bHit = l_pushParts.m_isHit(ref ray));
			}
		}
		else if (l_pushParts != null) {
			l_pushParts.SetPush(false);
			if (l_bHit) {
				if (l_pushParts.m_externalToggle) {
					TouchPad.m_externalToggle |= (ushort)l_pushParts.m_gamepad;
				}
				else {
					l_pushItem.Send(MenuPortItem.SEND_SELECT, l_pushParts.m_buttonId, l_pushParts.m_gamepad);
				}
			}
			l_pushItem = null;
			l_pushParts = null;
		}
		l_bPress = bPress;
	}

	static void Select(ref Ray ray)
	{
		foreach (MenuPort port in s_ports) {
			MenuPortItem item = port as MenuPortItem;
			if (item == null || !item.m_bVisible) {
				continue;
			}
			foreach (MenuParts p in item.m_buttonList) {
				if (p.gameObject.active && p.m_isHit(ref ray)) {
					l_pushItem = item;
					l_pushParts = p;
					return;
				}
			}
		}
	}
}
