/*
 * Builds the layouts for a set of menus: casino screens, character lists, a root menu, paging
 * arrows, name buttons and an info panel. Each Make_ method creates a MenuPortItem for a port and
 * type, builds MenuParts (frames, windows, buttons, icons, text meshes) and registers each with
 * AddParts, which returns a short part index. SetTableForItemParam and SetTableForCode then bind
 * item slots and params either to a part index and entry, or to a delegate that reacts to a short
 * code by showing, moving or restyling parts. The Sub_ helpers build repeated controls and make
 * their own AddParts and table calls. Because of this, the order in which a Make_ method calls
 * them decides the part indices they receive.
 */
using UnityEngine;
public partial class MenuPortItemTable
{
	/// <summary>
	/// The window is registered first and the frame second, so the hard-coded part indices 0 and 1
	/// in the table calls below refer to them in that order; reordering the AddParts calls would
	/// misdirect every binding.
	/// </summary>
	public static MenuPortItem Make_Casino_Slot(short port, short type)
	{
		MenuPortItem menuPortItem = new MenuPortItem(port, type);
		MenuParts menuParts = MenuParts.CreateWindow0(116f, 32f);
		MenuParts frame = MenuParts.CreateBuildFrameParts(207, 6, 0f, 0f, -2f, false, false);
		menuParts.Build(2, 5, 2f, 0f, 77f, null);
		menuParts.AddTextMesh(new Vector3(-12f, 4f, -28f), 9f, TextAlignment.Right, TextAnchor.UpperRight, 1f);
		menuParts.AddTextMesh(new Vector3(-128f, 4f, -7.2f), 9f, TextAlignment.Left, TextAnchor.UpperLeft, 1f);
		menuPortItem.AddParts(menuParts, false);
		menuPortItem.SetTableForItemParam(0, 0, 0, 1);
		menuPortItem.SetTableForItemParam(0, 1, 0, 2);
		frame.AddTextMesh(new Vector3(11.5f, 4f, 237f), 9.5f, TextAlignment.Left, TextAnchor.UpperLeft, 1f);
		frame.AddTextMesh(new Vector3(205.5f, 4f, 150f), 9f, TextAlignment.Right, TextAnchor.UpperRight, 1f);
		menuPortItem.AddParts(frame, false);
		// Code 0 goes to part index 1, the frame. The index is written as a literal and matches
		// only because the frame is the second part added.
		menuPortItem.SetTableForCode(0, 1);
		menuPortItem.SetTableForItemParam(0, 2, 1, 1);
		menuPortItem.SetTableForItemParam(0, 4, 1, 2);
		// Parenting the frame under the window carries the start, up/down and back controls with
		// it, since they are built on the frame or parented to its transform.
		frame.transform.parent = menuParts.transform;
		Sub_CasinoStart(menuPortItem, 0, 16, frame.transform, 0, 3);
		// A single up/down control with index 0 and value 1; the poker and fight stadium bet
		// layouts add a second one with index 1 and value 10.
		Sub_CasinoUD(menuPortItem, 0, 1, frame, 1, false, CASION_BET_X_DIF);
		Sub_BackButton(menuPortItem, false).transform.parent = frame.transform;
		return menuPortItem;
	}
	public static MenuPortItem Make_Casino_CoinShop(short port, short type)
	{
		MenuPortItem menuPortItem = new MenuPortItem(port, type);
		// Only this one frame is added before the table calls, so the literal part index 0 below
		// refers to it.
		MenuParts menuParts = MenuParts.CreateBuildFrameParts(213, 6, 0f, 0f, -2f, false, false);
		menuParts.AddTextMesh(new Vector3(11.5f, 4f, 240f), 9f, TextAlignment.Left, TextAnchor.MiddleLeft, 1.1f);
		menuParts.AddTextMesh(new Vector3(260f, 4f, 240f), 9f, TextAlignment.Right, TextAnchor.MiddleRight, 1f);
		menuParts.AddTextMesh(new Vector3(443f, 4f, 240f), 9f, TextAlignment.Left, TextAnchor.MiddleRight, 1f);
		menuParts.AddTextMesh(new Vector3(439f, 4f, 150f), 9f, TextAlignment.Right, TextAnchor.UpperRight, 1f);
		menuPortItem.AddParts(menuParts, false);
		menuPortItem.SetTableForItemParam(0, 0, 0, 1);
		menuPortItem.SetTableForItemParam(0, 1, 0, 2);
		menuPortItem.SetTableForItemParam(0, 2, 0, 3);
		menuPortItem.SetTableForItemParam(0, 4, 0, 4);
		Sub_CasinoEnter(menuPortItem, 0, 16, menuParts.transform, 0, 3);
		// The loop builds five buy up/down controls for digits 0 to 4 with steps 1, 10, 100, 1000
		// and 10000. The multiply after the last pass wraps step past the short range, but the
		// loop ends before that value is read.
		short digit = 0;
		short step = 1;
		while (digit < 5)
		{
			Sub_CasinoBuyUD(menuPortItem, digit, step, menuParts, 0);
			digit += 1;
			step *= 10;
		}
		Sub_BackButton(menuPortItem, false).transform.parent = menuParts.transform;
		return menuPortItem;
	}
	public static MenuPortItem Make_Casino_Poker(short port, short type)
	{
		MenuPortItem menuPortItem = new MenuPortItem(port, type);
		// Three parts are laid out: the main frame, a nested bet frame and a variable-size window.
		// Six buttons are also built and kept in an array so that the code 2 delegate can reach
		// them.
		MenuParts menuParts = MenuParts.CreateBuildFrameParts(208, 0, 0f, 0f, 4f, false, false);
		MenuParts frame = MenuParts.CreateBuildFrameParts(207, 6, 0f, 0f, -2f, false, false);
		MenuParts window = MenuParts.CreateBuildVariableWindow(0, 170f, 14f, 0, false);
		MenuParts[] buttons = new MenuParts[6];
		menuParts.AddTextMesh(new Vector3(8f, 4f, -11.5f), 9.5f, TextAlignment.Left, TextAnchor.UpperLeft, 1.03f);
		menuParts.AddTextMesh(new Vector3(442f, 4f, -11.5f), 9.5f, TextAlignment.Right, TextAnchor.UpperRight, 1.03f);
		menuParts.AddTextMesh(new Vector3(253f, 4f, -228f), 9.5f, TextAlignment.Left, TextAnchor.UpperLeft, 1.16f);
		menuParts.AddTextMesh(new Vector3(442f, 4f, -228f), 9.5f, TextAlignment.Right, TextAnchor.UpperRight, 1.16f);
		menuPortItem.AddParts(menuParts, false);
		menuPortItem.SetTableForItemParam(0, 0, 0, 1);
		menuPortItem.SetTableForItemParam(0, 1, 0, 2);
		menuPortItem.SetTableForItemParam(0, 2, 0, 3);
		menuPortItem.SetTableForItemParam(0, 3, 0, 4);
		frame.AddTextMesh(new Vector3(11.5f, 4f, 237f), 9.5f, TextAlignment.Left, TextAnchor.UpperLeft, 1f);
		frame.AddTextMesh(new Vector3(205.5f, 4f, 150f), 9f, TextAlignment.Right, TextAnchor.UpperRight, 1f);
		// Here the frame's index is taken from AddParts rather than written as a literal, as it is
		// in the slot layout.
		short frameIndex = menuPortItem.AddParts(frame, false);
		menuPortItem.SetTableForCode(0, frameIndex);
		menuPortItem.SetTableForItemParam(0, 4, frameIndex, 1);
		menuPortItem.SetTableForItemParam(0, 7, frameIndex, 2);
		frame.transform.parent = menuParts.transform;
		Sub_CasinoStart(menuPortItem, 0, 16, frame.transform, 0, 5);
		Sub_CasinoUD(menuPortItem, 0, 1, frame, frameIndex, false, CASION_BET_X_DIF);
		Sub_CasinoUD(menuPortItem, 1, 10, frame, frameIndex, false, CASION_BET_X_DIF);
		Sub_BackButton(menuPortItem, false).transform.parent = frame.transform;
		// The window's starting position and size match the code 1 branch of the delegate below,
		// which restores exactly these values.
		window.transform.position = eIndent.CalcScreenPosition(3, -2f, 0f, 62.5f);
		window.AddTextMesh(new Vector3(12f, 4f, -8.5f), 9.5f, TextAlignment.Left, TextAnchor.UpperLeft, 1.16f);
		window.transform.parent = menuParts.transform;
		// Param 6 of slot 0 binds to entry 1 of the window, using the index that AddParts returns
		// inline.
		menuPortItem.SetTableForItemParam(0, 6, menuPortItem.AddParts(window, false), 1);
		// Code 0 hides the window. Code 1 shows it with height 14 at position arguments (0, 62.5).
		// Code 2 shows it with height 37.5 at (8, 85). Any other nonzero code only shows it,
		// keeping its last position and size.
		menuPortItem.SetTableForCode(1, delegate(short code)
		{
			window.gameObject.SetActiveRecursively(code != 0);
			if (code == 1)
			{
				window.transform.position = eIndent.CalcScreenPosition(3, -2f, 0f, 62.5f);
				window.VariableWindow(0, 170f, 14f, 0);
				return;
			}
			if (code != 2)
			{
				return;
			}
			window.transform.position = eIndent.CalcScreenPosition(3, -2f, 8f, 85f);
			window.VariableWindow(0, 170f, 37.5f, 0);
		});
		// Five buttons in a row, 86 apart from x 52, all at z -150. For example, i = 2 gives x =
		// 52 + 172 = 224. Button i binds to param i of slot 4.
		for (short i = 0; i < 5; i += 1)
		{
			MenuParts button = buttons[i] = MenuParts.CreateButton(40f, 16f, i, 16);
			button.Build(4, 3, 52 + 86 * i, 0f, -150f, null);
			button.AddTextMesh(new Vector3(0f, 4f, 0f), 9f, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);
			menuPortItem.SetTableForItemParam(4, i, menuPortItem.AddParts(button, false), 1);
			button.transform.parent = menuParts.transform;
		}
		// The sixth button sits under the middle column (x 224, the same as i = 2) at z -210 and
		// binds to param 5 of slot 4.
		MenuParts lowerButton = buttons[5] = MenuParts.CreateButton(40f, 16f, 5, 16);
		lowerButton.Build(4, 3, 224f, 0f, -210f, null);
		lowerButton.AddTextMesh(new Vector3(0f, 4f, 0f), 9f, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);
		menuPortItem.SetTableForItemParam(4, 5, menuPortItem.AddParts(lowerButton, false), 1);
		lowerButton.transform.parent = menuParts.transform;
		// Code 2 is a bit mask over the six buttons, where bit i shows button i. For example, code
		// 37 (binary 100101) shows buttons 0, 2 and 5 and hides 1, 3 and 4.
		menuPortItem.SetTableForCode(2, delegate(short code)
		{
			for (int i = 0; i < 6; i += 1)
			{
				buttons[i].gameObject.SetActiveRecursively((code & 1 << (i & 31)) != 0);
			}
		});
		return menuPortItem;
	}
	public static MenuPortItem Make_Casino_GiftList(short port, short type)
	{
		MenuPortItem menuPortItem = new MenuPortItem(port, type);
		MenuParts menuParts = MenuParts.CreateBuildFrameParts(227, 6, 0f, 0f, -2f, false, false);
		menuParts.AddTextMesh(new Vector3(442.5f, 4f, 404.5f), 9f, TextAlignment.Right, TextAnchor.UpperRight, 3.07f);
		// Param 0 of slot 6 binds to entry 1 of the frame.
		menuPortItem.SetTableForItemParam(6, 0, (int)menuPortItem.AddParts(menuParts, false), 1);
		// Six buy rows, 58 apart, from z 393 down to 393 - 290 = 103 for row 5.
		for (short row = 0; row < 6; row += 1)
		{
			Sub_ShopBuyButton(menuPortItem, menuParts, 393 - 58 * row, row, false);
		}
		Sub_BackButton(menuPortItem, false).transform.parent = menuParts.transform;
		return menuPortItem;
	}
	public static MenuPortItem Make_Casino_GiftTarget(short port, short type)
	{
		MenuPortItem menuPortItem = new MenuPortItem(port, type);
		MenuParts menuParts = MenuParts.CreateBuildFrameParts(230, 6, 0f, 0f, -2f, false, false);
		menuParts.AddTextMesh(new Vector3(88f, 4f, 497.5f), 9f, TextAlignment.Center, TextAnchor.MiddleCenter, 1.25f);
		menuParts.AddTextMesh(new Vector3(52.5f, 4f, 458.5f), 9f, TextAlignment.Left, TextAnchor.MiddleLeft, 1.1f);
		menuParts.AddTextMesh(new Vector3(269f, 4f, 472f), 9f, TextAlignment.Left, TextAnchor.MiddleLeft, 1.25f);
		menuParts.AddTextMesh(new Vector3(11.5f, 4f, 58f), 9f, TextAlignment.Left, TextAnchor.UpperLeft, 1.25f);
		// The page text mesh is kept in a local so that the code 4 delegate can toggle it. The two
		// arrow icons are built with page as their parent, so they appear and disappear together
		// with it.
		GameObject page = menuParts.AddTextMesh(new Vector3(225f, 4f, 91.5f), 9f, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);
		MenuParts menuParts2 = MenuParts.CreateButtonIcon(10, 0, 0.9f, -1, 8);
		menuParts2.Build(4, 7, -190f, 4f, 91.5f, page.transform);
		menuPortItem.AddParts(menuParts2, false);
		menuParts2 = MenuParts.CreateButtonIcon(10, 1, 0.9f, -1, 4);
		menuParts2.Build(4, 7, 190f, 4f, 91.5f, page.transform);
		menuPortItem.AddParts(menuParts2, false);
		menuPortItem.SetTableForCode(4, delegate(short code)
		{
			page.SetActiveRecursively(code != 0);
		});
		// The frame is added after the two arrow parts, so its index is not 0. The returned
		// frameIndex binds params 0 to 4 of slot 4 to entries 1 to 5 of the frame.
		short frameIndex = menuPortItem.AddParts(menuParts, false);
		for (short i = 0; i < 5; i += 1)
		{
			menuPortItem.SetTableForItemParam(4, i, frameIndex, 1 + i);
		}
		// An icon-only part placed at z 458.5, level with the second text mesh, and bound as param
		// 5 of slot 4 with entry 0.
		menuParts2 = MenuParts.Create(0, false);
		menuParts2.AddIcon(0, 0f, 0f, 0f, 0, true, 0.9f);
		menuParts2.Build(4, 6, 29f, 4f, 458.5f, menuParts.transform);
		menuPortItem.SetTableForItemParam(4, 5, (int)menuPortItem.AddParts(menuParts2, false), 0);
		// Four character buttons form a two-by-two grid at minus and plus SHOP_CHARA_X, with z 345
		// and 205.
		Sub_ShopCharaButton(menuPortItem, menuParts, 0, -SHOP_CHARA_X, 345f);
		Sub_ShopCharaButton(menuPortItem, menuParts, 1, SHOP_CHARA_X, 345f);
		Sub_ShopCharaButton(menuPortItem, menuParts, 2, -SHOP_CHARA_X, 205f);
		Sub_ShopCharaButton(menuPortItem, menuParts, 3, SHOP_CHARA_X, 205f);
		Sub_BackButton(menuPortItem, false).transform.parent = menuParts.transform;
		return menuPortItem;
	}
	public static MenuPortItem Make_Casino_FightStadiumBet(short port, short type)
	{
		MenuPortItem menuPortItem = new MenuPortItem(port, type);
		MenuParts menuParts = MenuParts.CreateBuildFrameParts(209, 6, 0f, 0f, -2f, false, false);
		// The frame is registered before its text meshes and controls are added, and the table
		// calls come last, all using the returned frameIndex.
		short frameIndex = menuPortItem.AddParts(menuParts, false);
		menuParts.AddTextMesh(new Vector3(12.5f, 4f, 238.5f), 9f, TextAlignment.Left, TextAnchor.MiddleLeft, 1.15f);
		menuParts.AddTextMesh(new Vector3(221.5f, 4f, 239.5f), 9f, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);
		menuParts.AddTextMesh(new Vector3(444f, 4f, 238.5f), 9f, TextAlignment.Left, TextAnchor.MiddleRight, 1.15f);
		menuParts.AddTextMesh(new Vector3(205.5f, 4f, 150f), 9f, TextAlignment.Right, TextAnchor.UpperRight, 1f);
		// Two up/down controls, index 0 with value 1 and index 1 with value 10, as in the poker
		// layout.
		Sub_CasinoUD(menuPortItem, 0, 1, menuParts, frameIndex, false, CASION_BET_X_DIF);
		Sub_CasinoUD(menuPortItem, 1, 10, menuParts, frameIndex, false, CASION_BET_X_DIF);
		Sub_CasinoStart(menuPortItem, 0, 16, menuParts.transform, 0, 3);
		Sub_BackButton(menuPortItem, false).transform.parent = menuParts.transform;
		menuPortItem.SetTableForItemParam(0, 0, frameIndex, 1);
		menuPortItem.SetTableForItemParam(0, 1, frameIndex, 2);
		menuPortItem.SetTableForItemParam(0, 2, frameIndex, 3);
		menuPortItem.SetTableForItemParam(0, 4, frameIndex, 4);
		return menuPortItem;
	}
	public static MenuPortItem Make_Casino_FightStadiumSelect(short port, short type)
	{
		MenuPortItem menuPortItem = new MenuPortItem(port, type);
		MenuParts menuParts = MenuParts.CreateBuildFrameParts(210, 6, 0f, 0f, -2f, false, true);
		short index = menuPortItem.AddParts(menuParts, false);
		menuParts.AddTextMesh(new Vector3(10.5f, 4f, 326.5f), 9f, TextAlignment.Left, TextAnchor.MiddleLeft, 1f);
		menuParts.AddTextMesh(new Vector3(440f, 4f, 326.5f), 9f, TextAlignment.Right, TextAnchor.MiddleRight, 1f);
		menuPortItem.SetTableForItemParam(4, 0, index, 1);
		menuPortItem.SetTableForItemParam(4, 1, index, 2);
		// Code 4 switches the frame's first list entry to 211 for any nonzero code and back to 210
		// for zero; 210 is the value the frame was built with.
		menuPortItem.SetTableForCode(4, delegate(short code)
		{
			menuParts.m_list[0].m_intChanger((code != 0) ? 211 : 210);
		});
		for (short i = 0; i < 4; i += 1)
		{
			// Four buttons stacked 55 apart at z 264, 209, 154 and 99. Each binds code i to its
			// own part and params 0 and 1 of slot i to its entries 1 and 2.
			float y = 264 - 55 * i;
			MenuParts button = MenuParts.CreateButton(190f, 14f, i, 16);
			button.Build(4, 6, 118f, 4f, y, menuParts.transform);
			button.AddTextMesh(new Vector3(0f, 4f, 0f), 9f, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);
			button.AddTextMesh(new Vector3(180f, 4f, 0f), 9f, TextAlignment.Left, TextAnchor.MiddleLeft, 1f);
			index = menuPortItem.AddParts(button, false);
			// This reuses index for each button's own part index. The frame's index is used only
			// by the two params above.
			menuPortItem.SetTableForCode(i, index);
			menuPortItem.SetTableForItemParam(i, 0, index, 1);
			menuPortItem.SetTableForItemParam(i, 1, index, 2);
		}
		Sub_BackButton(menuPortItem, false).transform.parent = menuParts.transform;
		return menuPortItem;
	}
	public static MenuPortItem Make_Casino_FightStadiumCoin(short port, short type)
	{
		MenuPortItem menuPortItem = new MenuPortItem(port, type);
		// This frame is the only part added, which is why the literal part index 0 in the two
		// bindings is correct.
		MenuParts menuParts = MenuParts.CreateBuildFrameParts(212, 6, 0f, 0f, 588.5f, false, false);
		menuParts.AddTextMesh(new Vector3(253f, 4f, -12f), 9.5f, TextAlignment.Left, TextAnchor.UpperLeft, 1.16f);
		menuParts.AddTextMesh(new Vector3(442f, 4f, -12f), 9.5f, TextAlignment.Right, TextAnchor.UpperRight, 1.16f);
		menuPortItem.AddParts(menuParts, false);
		menuPortItem.SetTableForItemParam(0, 0, 0, 1);
		menuPortItem.SetTableForItemParam(0, 1, 0, 2);
		return menuPortItem;
	}
	private static MenuParts Sub_CharaButton(MenuPortItem item, short no, Transform parent, int indent, float x, float y, float z)
	{
		// The button wires everything for slot no. Code no goes to the part. Params 0 to 5 go to
		// entries 1, 4, 5, 6, 0 and 7. Param 6 goes to a text color changer, and param 7 goes to a
		// StatusIconChanger.
		MenuParts menuParts = MenuParts.CreateButton(CHARA_BUTTON_W, CHARA_BUTTON_H, no, 16);
		menuParts.ChangeParts(1, false, false);
		menuParts.AddIcon(0, 12f, 2f, 0f, 0, false, 0.95f);
		menuParts.ChangeParts(13, true, false);
		// The material is read between ChangeParts(13, ...) and the two icons at x 45, then handed
		// to the StatusIconChanger together with list entries 2 and 3.
		Material nowMaterial = menuParts.m_maker.GetNowMaterial();
		menuParts.AddIcon(0, 45f, 2f, 0f, 0, false, 1.1f);
		menuParts.AddIcon(0, 45f, 2f, -18f, 0, false, 1.1f);
		menuParts.Build(0, indent, x, y, z, parent);
		// APPLY_HERO is a static flag set right before the text meshes are added, the same order
		// Sub_NameButton uses.
		MenuParts.APPLY_HERO = 1;
		menuParts.AddTextMesh(new Vector3(102f, 4f, -15f), 9.5f, TextAlignment.Center, TextAnchor.UpperCenter, 1f);
		menuParts.AddTextMesh(new Vector3(8f, 4f, -43f), 9f, TextAlignment.Left, TextAnchor.UpperLeft, 1f);
		menuParts.AddTextMesh(new Vector3(8f, 4f, -62f), 9f, TextAlignment.Left, TextAnchor.UpperLeft, 1f);
		menuParts.AddTextMesh(new Vector3(2f, 4f, -2f), 8.5f, TextAlignment.Left, TextAnchor.UpperLeft, 1f);
		short index = item.AddParts(menuParts, false);
		item.SetTableForCode(no, index);
		item.SetTableForItemParam(no, 0, index, 1);
		item.SetTableForItemParam(no, 1, index, 4);
		item.SetTableForItemParam(no, 2, index, 5);
		item.SetTableForItemParam(no, 3, index, 6);
		item.SetTableForItemParam(no, 4, index, 0);
		item.SetTableForItemParam(no, 5, index, 7);
		item.SetTableForItemParamTextColorChanger(no, 6, menuParts);
		item.SetTableForItemParam(no, 7, new StatusIconChanger(nowMaterial, menuParts.m_list[2], menuParts.m_list[3]));
		return menuParts;
	}
	public static MenuPortItem Make_LeftCharaList(short port, short type)
	{
		MenuPortItem menuPortItem = new MenuPortItem(port, type);
		MenuParts menuParts = MenuParts.CreateBuildDummy(6, 0f, 0f, 0f);
		menuPortItem.AddParts(menuParts, false);
		// Four character buttons, 92 apart from z 429: 429, 337, 245 and 153.
		for (short i = 0; i < 4; i += 1)
		{
			Sub_CharaButton(menuPortItem, i, menuParts.transform, 6, 5f, 4f, 429 - 92 * i);
		}
		MenuParts upArrow = MenuParts.CreateButton(120f, 24f, -1, 2);
		upArrow.ChangeParts(8, false, true);
		upArrow.AddIcon(4, 0f, 4f, 0f, 0, false, 0.5f);
		upArrow.Build(4, 6, 80f, 4f, 462.5f, menuParts.transform);
		menuPortItem.AddParts(upArrow, false);
		MenuParts downArrow = MenuParts.CreateButton(120f, 24f, -1, 1);
		downArrow.ChangeParts(8, false, true);
		downArrow.AddIcon(4, 0f, 4f, 0f, 1, false, 0.5f);
		downArrow.Build(4, 6, 80f, 4f, 34f, menuParts.transform);
		menuPortItem.AddParts(downArrow, false);
		// Code 0 hides both arrows. A nonzero code shows them and moves the up arrow to z 462.5 -
		// 92 * (code - 1), following the 92 button spacing; for example, code 3 gives 278.5. The
		// down arrow keeps its built position.
		menuPortItem.SetTableForCode(4, delegate(short code)
		{
			if (code != 0)
			{
				upArrow.transform.position = eIndent.CalcScreenPosition(6, 80f, 4f, (462.5f - 92 * (code - 1)));
				upArrow.gameObject.SetActiveRecursively(true);
				downArrow.gameObject.SetActiveRecursively(true);
				return;
			}
			upArrow.gameObject.SetActiveRecursively(false);
			downArrow.gameObject.SetActiveRecursively(false);
		});
		MenuParts frame = MenuParts.CreateBuildFrameParts(-1, 6, 0f, 0f, -2f, true, true);
		frame.SetButtonColliderOut(-1, 128);
		// Param 0 of slot 4 binds directly to the frame's first list entry instead of to a part
		// index and entry pair.
		menuPortItem.SetTableForItemParam(4, 0, frame.m_list[0]);
		menuPortItem.AddParts(frame, false);
		return menuPortItem;
	}
	public static MenuPortItem Make_TargetCharaList(short port, short type)
	{
		MenuPortItem menuPortItem = new MenuPortItem(port, type);
		// The back button's transform parents three character buttons, 98 apart at z 414, 316 and
		// 218.
		MenuParts menuParts = Sub_BackButton(menuPortItem, false);
		for (short i = 0; i < 3; i += 1)
		{
			Sub_CharaButton(menuPortItem, i, menuParts.transform, 8, -222.25f, 4f, 414 - 98 * i);
		}
		return menuPortItem;
	}
	public static void Sub_RootMenuButton(MenuPortItem item, short id, short buttonId, int icon, Transform parent, float x, float y, float z, bool bFix = false)
	{
		// bFix switches the icon scale from 0.86 to 1.2 and the icon offsets from (0, 14) to (8,
		// 7). id picks the code and slot, while buttonId is passed to CreateButton.
		float iconSize = bFix ? 1.2f : 0.86f;
		int iconX = bFix ? 8 : 0;
		int iconZ = bFix ? 7 : 14;
		MenuParts menuParts = MenuParts.CreateButton(77f, 40f, buttonId, 16);
		menuParts.ChangeParts(3, false, false);
		menuParts.AddIcon(4, iconX, 4f, iconZ, icon, false, iconSize);
		menuParts.Build(0, 8, x, y, z, parent);
		// The label position is computed by CalcLocalPosition from the built button's game object,
		// so this call must come after Build.
		menuParts.AddTextMesh(eIndent.CalcLocalPosition(menuParts.gameObject, 7, 0f, 4f, 8f), 9.5f, TextAlignment.Center, TextAnchor.LowerCenter, 1f);
		short index = item.AddParts(menuParts, false);
		item.SetTableForCode(id, index);
		item.SetTableForItemParam(id, 0, index, 1);
		item.SetTableForItemParam(id, 1, index, 2);
	}
	public static MenuPortItem Make_RootMenu(short port, short type)
	{
		MenuPortItem menuPortItem = new MenuPortItem(port, type);
		MenuParts menuParts = Sub_BackButton(menuPortItem, false);
		// Four buttons in a two-by-two grid at x -267 and -137 and z 235 and 151; only id 2 uses
		// the bFix icon layout. Ids and button ids differ: 0 uses 2, 1 uses 1, 2 uses 4 and 3 uses
		// 5.
		Sub_RootMenuButton(menuPortItem, 0, 2, 9, menuParts.transform, -267f, 4f, 235f, false);
		Sub_RootMenuButton(menuPortItem, 1, 1, 12, menuParts.transform, -137f, 4f, 235f, false);
		Sub_RootMenuButton(menuPortItem, 2, 4, 18, menuParts.transform, -267f, 4f, 151f, true);
		Sub_RootMenuButton(menuPortItem, 3, 5, 7, menuParts.transform, -137f, 4f, 151f, false);
		return menuPortItem;
	}
	public static MenuPortItem Make_Pageing(short port, short type)
	{
		MenuPortItem menuPortItem = new MenuPortItem(port, type);
		MenuParts menuParts = MenuParts.CreateBuildTextMenu(8, -146f, 8f, PAGEING_YPOS, null, 9.5f, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);
		menuPortItem.AddParts(menuParts, false);
		// Code 0 toggles the text menu. The two arrow buttons are built with its transform as
		// parent, so they toggle with it.
		menuPortItem.SetTableForCode(0, delegate(short code)
		{
			menuParts.gameObject.SetActiveRecursively(code != 0);
		});
		menuPortItem.SetTableForItemParam(0, 0, 0, 0);
		MenuParts menuParts2 = MenuParts.CreateButtonIcon(10, 0, 1f, -1, 8);
		menuParts2.Build(4, 8, -235.5f, 4f, PAGEING_YPOS, menuParts.transform);
		menuPortItem.AddParts(menuParts2, false);
		menuParts2 = MenuParts.CreateButtonIcon(10, 1, 1f, -1, 4);
		menuParts2.Build(4, 8, -56.2f, 4f, PAGEING_YPOS, menuParts.transform);
		menuPortItem.AddParts(menuParts2, false);
		return menuPortItem;
	}
	public static Renderer Sub_NameButton(MenuPortItem item, short no, Transform parent, int start, int diffy, bool bSubText)
	{
		MenuParts menuParts = MenuParts.CreateButton(166f, 18f, no, 16);
		// Button no is placed at z = start - diffy * no. For example, start 100, diffy 20 and no 3
		// give z 40.
		menuParts.Build(4, 8, NAME_BUTTON_X, 4f, start - diffy * no, parent);
		MenuParts.APPLY_HERO = 1;
		GameObject text = menuParts.AddTextMesh(new Vector3(0.35f, 4f, -0.15f), 9.5f, TextAlignment.Center, TextAnchor.MiddleCenter, 1.05f);
		if (bSubText)
		{
			// For language number 1 the sub-text is left-aligned at x 23 with a tab size of 8;
			// otherwise it is right-aligned at x 94. Both are green and size 6.
			if (GetLangages.m_langagesNumber == 1)
			{
				GameObject subText = menuParts.AddTextMesh(new Vector3(23f, 4f, -15f), 6f, TextAlignment.Left, TextAnchor.MiddleLeft, 1.05f);
				subText.GetComponent<TextMesh>().tabSize = 8f;
				MenuParts.SetTextColor(subText.renderer, MenuParts.TEXT_COLOR_GREEN);
			}
			else
			{
				GameObject subText = menuParts.AddTextMesh(new Vector3(94f, 4f, -15f), 6f, TextAlignment.Right, TextAnchor.MiddleRight, 1.05f);
				MenuParts.SetTextColor(subText.renderer, MenuParts.TEXT_COLOR_GREEN);
			}
		}
		short index = item.AddParts(menuParts, false);
		// Code 0 hides the button. A nonzero code first sets the main text's z, to 9 (language 1)
		// or 5 (others) for code 2 and to -0.15 for any other code, and then shows the button.
		item.SetTableForCode(no, delegate(short code)
		{
			if (code != 0)
			{
				if (GetLangages.m_langagesNumber == 1)
				{
					text.transform.localPosition = new Vector3(0.35f, 4f, (code == 2) ? 9f : -0.15f);
				}
				else
				{
					text.transform.localPosition = new Vector3(0.35f, 4f, (code == 2) ? 5f : -0.15f);
				}
			}
			menuParts.gameObject.SetActiveRecursively(code != 0);
		});
		item.SetTableForItemParam(no, 0, index, 1);
		// Param 1 is bound only when a sub-text mesh was added, so buttons without one leave entry
		// 2 unbound.
		if (bSubText)
		{
			item.SetTableForItemParam(no, 1, index, 2);
		}
		// The main text's renderer is returned so the caller can recolor it later.
		return text.renderer;
	}
	public static MenuPortItem Make_NameButton(short port, short type)
	{
		MenuPortItem item = new MenuPortItem(port, type);
		MenuParts menuParts = Sub_BackButton(item, false);
		// Buttons 0 to 3 get a sub-text and buttons 4 and 5 do not. textList holds their main text
		// renderers, indexed like the buttons.
		Renderer[] textList = new Renderer[6];
		for (short i = 0; i < 6; i += 1)
		{
			textList[i] = Sub_NameButton(item, i, menuParts.transform, NAME_BUTTON_Y, NAME_BUTTON_DY, i < 4);
		}
		menuParts = null;
		// Code 6 selects a layout from name_button_param. The first num buttons are shown, placed
		// from start downward by diffy, reset to state 0 with white text, and the rest up to six
		// are hidden. The loop reuses code as its counter after reading the three values. Button i
		// is fetched as m_partsList[1 + i], which relies on exactly one part being added before
		// the buttons.
		item.SetTableForCode(6, delegate(short code)
		{
			short count = name_button_param[code].num;
			float z = name_button_param[code].start;
			float diffy = name_button_param[code].diffy;
			for (code = 0; code < count; code += 1)
			{
				MenuParts button = item.m_partsList[1 + code];
				button.gameObject.SetActiveRecursively(true);
				button.transform.position = eIndent.CalcScreenPosition(8, NAME_BUTTON_X, 4f, z);
				button.m_button.m_intChanger(0);
				MenuParts.SetTextColor(textList[code], MenuParts.TEXT_COLOR_WHITE);
				z -= diffy;
			}
			while (code < 6)
			{
				item.m_partsList[1 + code].gameObject.SetActiveRecursively(false);
				code += 1;
			}
		});
		// Code 7 highlights one button among the visible ones: that button gets state 4 and black
		// text, and every other active button gets state 0 and white text. Hidden buttons are
		// untouched, and a code outside 0 to 5 leaves every active button plain.
		item.SetTableForCode(7, delegate(short code)
		{
			for (short i = 0; i < 6; i += 1)
			{
				MenuParts button = item.m_partsList[1 + i];
				if (button.gameObject.active)
				{
					if (i == code)
					{
						button.m_button.m_intChanger(4);
						MenuParts.SetTextColor(textList[i], MenuParts.TEXT_COLOR_BLACK);
					}
					else
					{
						button.m_button.m_intChanger(0);
						MenuParts.SetTextColor(textList[i], MenuParts.TEXT_COLOR_WHITE);
					}
				}
			}
		});
		return item;
	}
	public static MenuPortItem Make_MagicInfo(short port, short type)
	{
		MenuPortItem menuPortItem = new MenuPortItem(port, type);
		// A dummy holder with four text meshes. Params 0 to 3 of slot 0 bind to entries 0 to 3 of
		// part 0, starting at entry 0 as the text menu in Make_Pageing does, whereas the
		// frame-based layouts above start at 1.
		MenuParts menuParts = MenuParts.CreateBuildDummy(6, -2f, 8f, -2f);
		menuParts.AddTextMesh(new Vector3(82.5f, 4f, 465f), 9f, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);
		menuParts.AddTextMesh(new Vector3(14f, 4f, 58f), 9f, TextAlignment.Left, TextAnchor.UpperLeft, 1.2f);
		menuParts.AddTextMesh(new Vector3(302f, 4f, 485f), 9f, TextAlignment.Left, TextAnchor.UpperLeft, 1.1f);
		menuParts.AddTextMesh(new Vector3(226f, 4f, 465f), 9f, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);
		menuPortItem.AddParts(menuParts, false);
		menuPortItem.SetTableForItemParam(0, 0, 0, 0);
		menuPortItem.SetTableForItemParam(0, 1, 0, 1);
		menuPortItem.SetTableForItemParam(0, 2, 0, 2);
		menuPortItem.SetTableForItemParam(0, 3, 0, 3);
		return menuPortItem;
	}
}
