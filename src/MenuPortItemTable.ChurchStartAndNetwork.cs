/*
 * Builds the menu ports for the shop, start menu, network, name entry and license screens, plus
 * small helpers used by the battle HUD. Each Make_ method creates a MenuPortItem and, in most
 * cases, attaches frame, text and button parts with AddParts. It then uses SetTableForItemParam to
 * link an item parameter row and field to a part index and an element within that part. Where
 * layout depends on a runtime value, a delegate registered with SetTableForCode changes the frame
 * image, moves parts, shows or hides them, or refills text when it is called with a code. Several
 * builders branch on GetLangages.m_langagesNumber to pick frame ids, text offsets and sizes.
 */
using UnityEngine;

/// <summary>
///  メニューポートのアイテムのテーブル
/// </summary>
public partial class MenuPortItemTable {

	/// <summary>
	///  とる猫おさいぽポートの構築
	/// </summary>
	public static MenuPortItem Make_ChurchRoot(short port, short type) {
		MenuPortItem	item	= new MenuPortItem(port, type);

		MenuParts		parts;

		// Only the frame id and the text mesh placement change with the language. Both branches
		// add one text mesh, so the parameter mapping below works the same for either.
		if (GetLangages.m_langagesNumber == 2) {
			parts = MenuParts.CreateBuildFrameParts(263, 6, 0f, 0f, -2f, false, false);
			parts.AddTextMesh(new Vector3(11.5f, 4f, 238f), 9f, TextAlignment.Left, TextAnchor.MiddleLeft, 1.1f);
		} else {
			parts = MenuParts.CreateBuildFrameParts(262, 6, 0f, 0f, -2f, false, false);
			parts.AddTextMesh(new Vector3(11.5f, 4f, 240f), 9f, TextAlignment.Left, TextAnchor.MiddleLeft, 1f);
		}


		item.SetTableForItemParam(6, 0, item.AddParts(parts, false), 1);
		// The buttons are created inside the delegate, so they exist only after it has run. Code 0
		// lays out five buttons: two wide ones at x ±111.5 and three narrow ones at -SHOP_XDIF, 0
		// and +SHOP_XDIF. Any other code lays out four: one wide centred button and the same three
		// narrow ones, with their indices shifted down by one.
		item.SetTableForCode(0, delegate(short code) {
			if (code == 0) {
				Sub_ShopButton(item, parts, TEXT_SIZE3, 0, -111.5f, 170.75f, 177.1f);
				Sub_ShopButton(item, parts, TEXT_SIZE3, 1,  111.5f, 170.75f, 177.1f);
				Sub_ShopButton(item, parts, TEXT_SIZE3, 2, -SHOP_XDIF, 106.25f, SHOP_BTN_W);
				Sub_ShopButton(item, parts, TEXT_SIZE3, 3,    0.0f, 106.25f, SHOP_BTN_W);
				Sub_ShopButton(item, parts, TEXT_SIZE3, 4,  SHOP_XDIF, 106.25f, SHOP_BTN_W);
			}
			else {
				Sub_ShopButton(item, parts, TEXT_SIZE3, 0,    0.0f, 170.75f, 177.1f);
				Sub_ShopButton(item, parts, TEXT_SIZE3, 1, -SHOP_XDIF, 106.25f, SHOP_BTN_W);
				Sub_ShopButton(item, parts, TEXT_SIZE3, 2,    0.0f, 106.25f, SHOP_BTN_W);
				Sub_ShopButton(item, parts, TEXT_SIZE3, 3,  SHOP_XDIF, 106.25f, SHOP_BTN_W);
			}
		});

		// The abort button is added outside the delegate, so it is present whichever code the
		// layout delegate receives.
		Sub_ShopAbort(item,  parts, TEXT_SIZE3);

		return(item);
	}


	/// <summary>
	///  とる猫ショップキャラ詳細ポートの構築
	/// </summary>
	public static MenuPortItem Make_ChurchWork(short port, short type) {
		MenuPortItem	item	= new MenuPortItem(port, type);

		MenuParts		parts	= MenuParts.CreateBuildFrameParts(264, 6, 0f, 0f, -2f, false, false);



		short	n;

		parts.AddTextMesh(new Vector3(12f, 4f, 398.5f), 9f, TextAlignment.Left, TextAnchor.MiddleLeft, 1f);
		// The left label and the right-aligned text become elements 1 and 2, and parameter row 4
		// fields 0 and 1 are routed to them.
		parts.AddTextMesh(new Vector3(442.5f, 4f, 398.5f), TEXT_SIZE, TextAlignment.Right, TextAnchor.MiddleRight, 1f);
		n = item.AddParts(parts, false);
		item.SetTableForItemParam(4, 0, n, 1);
		item.SetTableForItemParam(4, 1, n, 2);

		Sub_ShopPageing(item, parts, n, 4, 2, 4);


		// The character buttons form a 2×2 grid: indices 0 and 1 in the top row at z 295, and
		// indices 2 and 3 in the lower row at z 169.
		Sub_ShopCharaButton(item, parts, 0, -SHOP_CHARA_X, 295f);
		Sub_ShopCharaButton(item, parts, 1,  SHOP_CHARA_X, 295f);
		Sub_ShopCharaButton(item, parts, 2, -SHOP_CHARA_X, 169f);
		Sub_ShopCharaButton(item, parts, 3,  SHOP_CHARA_X, 169f);

		// The back button is parented under the frame so that it moves and hides together with it.
		Sub_BackButton(item, false).transform.parent = parts.transform;

		return(item);
	}


	/// <summary>
	///  ねねアイテムビュー
	/// </summary>
	public static MenuPortItem Make_NENE_ItemView(short port, short type) {
		MenuPortItem	item	= new MenuPortItem(port, type);

		MenuParts		parts	= MenuParts.CreateBuildFrameParts(-1, 6, 0f, 0f, -2f, false, true);


		parts.AddTextMesh(new Vector3(45f, 4f, 114f), 9f, TextAlignment.Left, TextAnchor.MiddleLeft, 1f);
		parts.AddTextMesh(new Vector3(269f, 4f, 471.5f), 9f, TextAlignment.Left, TextAnchor.MiddleLeft, 1.25f);

		// The UpperLeft anchor keeps the top of this block fixed, so extra lines grow downward.
		parts.AddTextMesh(new Vector3(11.5f, 4f, 58.5f), 9f, TextAlignment.Left, TextAnchor.UpperLeft, 1.25f);

		item.AddParts(parts, false);
		item.SetTableForItemParam(0, 0, 0, 0);	// 名称
		item.SetTableForItemParam(0, 1, 0, 1);	// 説明
		item.SetTableForItemParam(0, 2, 0, 2);	// お値段
		item.SetTableForItemParam(0, 3, 0, 3);	// 販売状態

		return(item);
	}


	/// <summary>
	///  とる猫店番ポートの構築
	/// </summary>
	public static MenuPortItem Make_TorunekoMiseban(short port, short type) {
		MenuPortItem	item	= new MenuPortItem(port, type);

		MenuParts		parts	= MenuParts.CreateBuildFrameParts(284, 6, 0f, 0f, -2f, false, false);
		short			n		= item.AddParts(parts, false);

		parts.AddTextMesh(new Vector3(442.5f, 4f, 404.5f), 9f, TextAlignment.Right, TextAnchor.UpperRight, 3.07f);
		item.SetTableForItemParam(6, 0, n, 1);

		// Six buy buttons are stacked 58 units apart, starting from z 393. For example, i = 0 sits
		// at 393 and i = 5 at 393 - 290 = 103.
		for (short i = 0; i < 6; i++) {
			Sub_ShopBuyButton(item, parts, 393-i*58, i, false);
		}

		return(item);
	}


	/// <summary>
	///  開始ボタンのＹ座標
	/// </summary>
	private static float CalcStartButtonYpos(short no) {
		// Each slot sits START_BTN_DY lower than the one before it. Slot 0 is at START_BTN_Y and
		// slot 3 is at START_BTN_Y - 3·START_BTN_DY.
		return(START_BTN_Y - START_BTN_DY * no);
	}

	/// <summary>
	/// The button id bid also serves as the parameter row. Fields 0 and 1 of row bid go to elements
	/// 0 and 1 of this button, so a caller must not reuse that row number for another part of the
	/// same item.
	/// </summary>
	public static void Sub_StartMenuButtonLong(MenuPortItem item, Transform parent, short bid, float yPos) {
		MenuParts	parts	= MenuParts.CreateButton(START_BTN_W, START_BTN_H, bid, 16);


		parts.Build(4, 7, 0f, 4, yPos, parent);
		parts.AddTextMesh(new Vector3(0f, 4, 0f), TEXT_SIZE, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);

		short	n;

		n = item.AddParts(parts, false);
		item.SetTableForItemParam(bid, 0, n, 0);
		item.SetTableForItemParam(bid, 1, n, 1);
		parts.SetEnableButtonTextColorChange();
	}

	public static MenuPortItem Make_StartMenuFirst(short port, short type) {
		MenuPortItem	item	= new MenuPortItem(port, type);

		MenuParts		parts	= MenuParts.CreateBuildFrameParts(214, 6, 0f, 0f, -2f, false, false);

		item.AddParts(parts, false);	// フレーム

		// A single long button with id 0, placed on frame 214.
		Sub_StartMenuButtonLong(item, parts.transform, 0, 317f);

		return(item);
	}

	public static MenuPortItem Make_StartMenuSecond(short port, short type) {
		MenuPortItem	item	= new MenuPortItem(port, type);

		MenuParts		frame	= MenuParts.CreateBuildFrameParts(-1, 6, 0f, 0f, -2f, true, false);


		item.AddParts(frame, false);	// フレーム

		// Button 4 sits above the list at z 372. Buttons 0–3 fill start slots 0–3 below it.
		Sub_StartMenuButtonLong(item, frame.transform, 4, 372f);

		for (short no = 0; no < 4; no++) {
			Sub_StartMenuButtonLong(item, frame.transform, no, CalcStartButtonYpos(no));
		}


		MenuParts		parts;


		// This back button is built with a null parent, so, unlike the other buttons here, it is
		// not attached under the frame.
		parts = MenuParts.CreateButton(32f, 23.5f, -1, PAD_B);
		parts.ChangeParts(3, false, false);
		parts.AddIcon(4, 0f, 4f, 0f, 21, false, 1.3f);
		parts.Build(4, 6, 412.5f, 4, 34f, null);
		item.AddParts(parts, false);					// 戻るボタン


		parts = MenuParts.CreateButton(129f, 23.5f, 8, 16);
		parts.Build(4, 7, 66.5f, 4, 34f, frame.transform);
		parts.AddTextMesh(new Vector3(0f, 4, 0f), TEXT_SIZE, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);

		// Button 8 carries parameter row 5.
		item.SetTableForItemParam(5, 0, item.AddParts(parts, false), 1);

		// m_partsList holds parts in the order they were added: the frame is 0, button 4 is 1,
		// buttons 0–3 are 2–5, and so on. Code 0 therefore sets the frame image to 216 and hides
		// button 4. Adding a part before button 4 would change which part gets hidden. Any other
		// code sets the frame image to 218 and leaves button 4 as it is.
		item.SetTableForCode(0, delegate(short code) {
			if (code == 0) {
				frame.m_list[0].m_intChanger(216);

				item.m_partsList[1].gameObject.SetActiveRecursively(false);
			}
			else {
				frame.m_list[0].m_intChanger(218);
			}
		});


		parts = MenuParts.CreateButton(82f, 23.5f, 11, 16);
		parts.Build(4, 6, 62.5f, 4, 34f, frame.transform);
		parts.AddTextMesh(new Vector3(0f, 4, 0f), TEXT_SIZE, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);
		// Button 11 carries parameter row 6.
		item.SetTableForItemParam(6, 0, item.AddParts(parts, false), 1);

		return(item);
	}

	/// <summary>
	/// Parameter row i, fields 0–2, is routed to elements 0–2 of the button. The left label always
	/// sits at x -205.5. The second text uses x -6 for languages 1 and 2 and x -14 otherwise, and
	/// language 1 uses the larger TEXT_SIZE3.
	/// </summary>
	private static void Sub_StartSelectButton(MenuPortItem item, Transform parent, short i, float y) {
		MenuParts	parts	= MenuParts.CreateButton(START_BTN_W, START_BTN_H, i, 16);

		parts.Build(4, 7, 0f, 4, y, parent);
		parts.AddTextMesh(new Vector3(-205.5f, 4f, 0.5f), 9f, TextAlignment.Left, TextAnchor.MiddleLeft, 1f);

		switch (GetLangages.m_langagesNumber) {
			case 1:
				parts.AddTextMesh(new Vector3(-6f, 4f, 0.5f), TEXT_SIZE3, TextAlignment.Left, TextAnchor.MiddleLeft, 1.1f);
				break;
			case 2:
				parts.AddTextMesh(new Vector3(-6f, 4f, 0.5f), TEXT_SIZE5, TextAlignment.Left, TextAnchor.MiddleLeft, 1.1f);
				break;
			default:
				parts.AddTextMesh(new Vector3(-14f,  4f, 0.5f), TEXT_SIZE5, TextAlignment.Left, TextAnchor.MiddleLeft, 1.1f);
				break;
		}

		short	n;

		n = item.AddParts(parts, false);
		item.SetTableForItemParam(i, 0, n, 0);
		item.SetTableForItemParam(i, 1, n, 1);
		item.SetTableForItemParam(i, 2, n, 2);
		parts.SetEnableButtonTextColorChange();
	}

	/// <summary>
	/// A plain 420×44 square row with the same text layout as Sub_StartSelectButton. The square is
	/// element 0, so the two text meshes are elements 1 and 2, which is why fields 0 and 1 map to
	/// them.
	/// </summary>
	public static MenuPortItem Make_SaveOverwrite(short port, short type) {
		MenuPortItem	item	= new MenuPortItem(port, type);

		MenuParts		parts	= MenuParts.Create(4, false);

		parts.AddSquare(Vector3.zero, 0, true, 420f, 44f);
		parts.Build(4, 4, 0f, 0f, 14f, null);



		parts.AddTextMesh(new Vector3(-205.5f, 4f, 0.5f), 9f, TextAlignment.Left, TextAnchor.MiddleLeft, 1f);
		// This mirrors the language switch in Sub_StartSelectButton so that the overwrite row
		// lines up with the select buttons.
		switch (GetLangages.m_langagesNumber) {
			case 1:
				parts.AddTextMesh(new Vector3(-6f, 4f, 0.5f), TEXT_SIZE3, TextAlignment.Left, TextAnchor.MiddleLeft, 1.1f);
				break;
			case 2:
				parts.AddTextMesh(new Vector3(-6f, 4f, 0.5f), TEXT_SIZE5, TextAlignment.Left, TextAnchor.MiddleLeft, 1.1f);
				break;
			default:
				parts.AddTextMesh(new Vector3(-14f, 4f, 0.5f), TEXT_SIZE5, TextAlignment.Left, TextAnchor.MiddleLeft, 1.1f);
				break;
		}



		item.AddParts(parts, false);

		item.SetTableForItemParam(0, 0, 0, 1);
		item.SetTableForItemParam(0, 1, 0, 2);

		return(item);
	}

	public static MenuPortItem Make_StartMenuSelect(short port, short type) {
		MenuPortItem	item	= new MenuPortItem(port, type);

		MenuParts		frame	= MenuParts.CreateBuildFrameParts(-1, 6, 0f, 0f, -2f, false, false);
		Transform		title	= frame.AddTextMesh(new Vector3(117.5f, 4f, 283f), TEXT_SIZE, TextAlignment.Center, TextAnchor.MiddleCenter, 1f).transform;


		item.SetTableForItemParam(3, 0, item.AddParts(frame, false), 1);
		for (short i = 0; i < 3; i++) {
			// The select buttons use start slots 1–3; for example, i = 0 is placed at
			// CalcStartButtonYpos(1).
			Sub_StartSelectButton(item, frame.transform, i, CalcStartButtonYpos((short)(i+1)));
		}

		Sub_BackButton(item, false).transform.parent = frame.transform;


		// The frame image becomes 219 + code, so code 0 gives 219 and code 2 gives 221. Code 2
		// collapses the screen: the first button moves to z 135.75, buttons 1 and 2 are hidden,
		// and the title moves to (148, 226.5). Any other code restores z 217, shows both buttons
		// again and returns the title to its starting place.
		item.SetTableForCode(3, delegate(short code) {
			frame.m_list[0].m_intChanger(219 + code);

			if (code != 2) {
				Vector3	v;

				v   = item.m_buttonList[0].transform.localPosition;
				v.z = 217f;
				item.m_buttonList[0].transform.localPosition = v;

				for (int i = 1; i < 3; i++) {
					item.m_buttonList[i].gameObject.SetActiveRecursively(true);
				}

				// This puts the title back at the z it was created with, plus
				// MenuParts.BIAS_FONT_Y.
				title.localPosition = new Vector3(117.5f, 4, 283+MenuParts.BIAS_FONT_Y);
			} else {
				Vector3	v;

				v   = item.m_buttonList[0].transform.localPosition;
				v.z = 135.75f;
				item.m_buttonList[0].transform.localPosition = v;
				for (int i = 1; i < 3; i++) {
					item.m_buttonList[i].gameObject.SetActiveRecursively(false);
				}

				title.localPosition = new Vector3(148f, 4, 226.5f + MenuParts.BIAS_FONT_Y);
			}
		});

		return(item);
	}


	/// <summary>
	///  ネットワーク選択ポート
	/// </summary>
	public static MenuPortItem Make_NetworkRoot(short port, short type) {
		MenuPortItem	item	= new MenuPortItem(port, type);

		// The frame id is 289 + type. Type 0 places the title at z 336 and shows buttons 0–3 in
		// slots 0–3. Any other type places the title at z 224 and shows only buttons 0 and 1, in
		// slots 2 and 3.
		MenuParts		parts	= MenuParts.CreateBuildFrameParts(289 + type, 6, 0f, 0f, -2f, false, false);
		Transform		title	= parts.AddTextMesh(new Vector3(117.5f, 4f, (type == 0) ? 336 : 224), TEXT_SIZE, TextAlignment.Center, TextAnchor.MiddleCenter, 1f).transform;

		item.SetTableForItemParam(4, 0, item.AddParts(parts, false), 1);

		if (type == 0) {
			for (short i = 0; i < 4; i++) {
				Sub_StartMenuButtonLong(item, parts.transform, i, CalcStartButtonYpos(i));
			}
		} else {
			for (short i = 0; i < 2; i++) {
				Sub_StartMenuButtonLong(item, parts.transform, i, CalcStartButtonYpos((short)(i+2)));
			}
		}

		Sub_BackButton(item, false).transform.parent = parts.transform;

		return(item);
	}


	/// <summary>
	///  ネットワークＰＬＳＴ
	/// </summary>
	public static MenuPortItem Make_NetworkPLST(short port, short type) {
		// The list is read once here, and the delegate keeps this array. If
		// NetConnection.s_presentcodeList is later assigned a new array, this port does not see
		// it.
		NetConnection.PRESENT_CODE[]	plist	= NetConnection.s_presentcodeList;
		MenuPortItem					item	= new MenuPortItem(port, type);

		MenuParts		parts;
		MenuParts		frame	= MenuParts.CreateBuildFrameParts(291, 6, 0f, 0f, -2f, false, false);
		TextMesh[,]		texts	= new TextMesh[2,3];
		int				pageNo	= 0;
		// pmax is the index of the last page when showing two entries per page. A length of 5
		// gives 5/2 = 2 and stays at 2 because 5 is odd, so there are pages 0–2. A length of 4
		// gives 2, which drops to 1 because 4 is even, so there are pages 0–1. A length of 0 gives
		// -1.
		int				pmax	= plist.Length / 2;


		if ((plist.Length & 1) == 0) {
			pmax--;
		}

		frame.AddTextMesh(7,   0f, 4f, 468f, TEXT_SIZE, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);

		texts[0,0] = frame.AddTextMesh(7, -203f, 4f, 434f, TEXT_SIZE, TextAlignment.Left, TextAnchor.UpperLeft, 1f).GetComponent<TextMesh>();
		texts[0,1] = frame.AddTextMesh(7, -183f, 4f, 400f, 9f, TextAlignment.Left, TextAnchor.UpperLeft, 1.3f).GetComponent<TextMesh>();
		texts[0,2] = frame.AddTextMesh(7,   0f, 4f, 319f, TEXT_SIZE, TextAlignment.Center, TextAnchor.UpperCenter, 1f).GetComponent<TextMesh>();

		texts[1,0] = frame.AddTextMesh(7, -203f, 4f, 271f, TEXT_SIZE, TextAlignment.Left, TextAnchor.UpperLeft, 1f).GetComponent<TextMesh>();
		texts[1,1] = frame.AddTextMesh(7, -183f, 4f, 238f, 9f, TextAlignment.Left, TextAnchor.UpperLeft, 1.3f).GetComponent<TextMesh>();
		texts[1,2] = frame.AddTextMesh(7,   0f, 4f, 159f, TEXT_SIZE, TextAlignment.Center, TextAnchor.UpperCenter, 1f).GetComponent<TextMesh>();

		TextMesh	txPage	= frame.AddTextMesh(7, 0f, 4f, 95f, TEXT_SIZE, TextAlignment.Center, TextAnchor.MiddleCenter, 1f).GetComponent<TextMesh>();

		txPage.transform.parent = frame.transform;


		short	n	= item.AddParts(frame, false);

		item.SetTableForItemParam(0, 0, n, 1);


		// 戻る
		parts = MenuParts.CreateButtonIcon(10, 0, 1f, -1, 8);
		// The back and forward arrows are children of the page label, so hiding the label below
		// also hides them.
		parts.Build(4, 7, -176f, 4, 95f, txPage.transform);
		item.AddParts(parts, false);

		// 進む
		parts = MenuParts.CreateButtonIcon(10, 1, 1f, -1, 4);
		parts.Build(4, 7,  176f, 4, 95f, txPage.transform);
		item.AddParts(parts, false);

		// With one page or none, the page counter and both arrows are hidden.
		if (pmax <= 0) {
			txPage.gameObject.SetActiveRecursively(false);
		}


		// A negative code steps back one page and wraps to pmax. A positive code steps forward and
		// wraps to 0. Code 0 only redraws the current page. If the list is null or empty, nothing
		// is updated.
		item.SetTableForCode(0, delegate(short code) {
			if ((plist != null) && (plist.Length > 0)) {
				if (code < 0) {
					// 戻る
					if (--pageNo < 0) {
						pageNo = pmax;
					}
				} else if (code > 0) {
					// 進む
					if (++pageNo > pmax) {
						pageNo = 0;
					}
				}

				{
					// 現在のページ
					int	j, entry;

					// Page p shows entries 2p and 2p+1. With a length of 5 on page 2, entry 4 is
					// filled and the slot for entry 5 is blanked.
					for (j = 0, entry = pageNo*2; j < 2; j++, entry++) {
						if (entry < plist.Length) {
							// 設定
							texts[j,0].text = plist[entry].m_title;
							texts[j,1].text = plist[entry].m_msg;
							texts[j,2].text = plist[entry].m_code;
						} else {
							// 未設定
							texts[j,0].text = string.Empty;
							texts[j,1].text = string.Empty;
							texts[j,2].text = string.Empty;
						}
					}


					// Pageの表示
					if (pmax > 0) {
						// Shown one-based; for example, pageNo 1 with pmax 2 displays "2/3".
						txPage.text = (pageNo+1).ToString() + "/" + (pmax+1).ToString();
					}
				}
			}
		});

		Sub_BackButton(item, false).transform.parent = frame.transform;

		return(item);
	}


	/// <summary>
	///  ネットワークＣＯＤＥ
	/// </summary>
	public static MenuPortItem Make_NetworkCODE(short port, short type) {
		MenuPortItem	item	= new MenuPortItem(port, type);

		MenuParts		parts	= MenuParts.CreateBuildFrameParts(293, 4, 0f, 0f, 120f, false, false);

		// 文字列作成
		string	str	= string.Empty;
		short	cnt	= 0;
		// Each character of the input code is converted to its full-width form and separated by
		// two tabs. A tab-dash-tab replaces that separator before every fifth character, so
		// "ABCD1234" becomes Ａ, Ｂ, Ｃ, Ｄ, a dash, then １, ２, ３, ４. An empty code gives an empty
		// string.
		string	code	= NetConnection.s_inputCode;

		foreach (char c in code) {
			int		cc	= c;


			// The check runs before the character is appended, so a dash only ever appears between
			// groups, never at the end.
			if (cnt == 4) {
				str += "\t-\t";
				cnt = 0;
			} else if (str.Length > 0) {
				str += "\t\t";
			}
			// Only ASCII digits, upper-case letters and lower-case letters map onto their
			// full-width counterparts by these offsets.
			if (cc <= '9') str += (char)(cc - '0' + '０');
			else if (cc <= 'Z') str += (char)(cc - 'A' + 'Ａ');
			else str += (char)(cc - 'a' + 'ａ');
			cnt++;
		}


		// テキスト描画
		TextMesh	txt;

		txt = parts.AddTextMesh(new Vector3(-3f, 4f, 0), TEXT_SIZE3, TextAlignment.Center, TextAnchor.MiddleCenter, 1f).GetComponent<TextMesh>();
		txt.text = str;
		// A tab size of 1 keeps the tab separators narrow.
		txt.tabSize = 1f;

		cnt = item.AddParts(parts, false);

		return(item);
	}


	/// <summary>
	///  ネットワークＩＴＥＭ
	/// </summary>
	public static MenuPortItem Make_NetworkITEM(short port, short type) {
		MenuPortItem	item	= new MenuPortItem(port, type);

		MenuParts		parts	= MenuParts.CreateBuildFrameParts(292, 1, 0f, 0f, 0f, false, false);

		parts.AddTextMesh(1,   0f, 4f, -132.5f, TEXT_SIZE, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);
		parts.AddTextMesh(1,   0f, 4f, -160f, TEXT_SIZE, TextAlignment.Center, TextAnchor.UpperCenter, 1.5f);



		short	n;

		n = item.AddParts(parts, false);
		// Parameter row 0, fields 0 and 1, is routed to the two centred text meshes, elements 1
		// and 2.
		item.SetTableForItemParam(0, 0, n, 1);	// パーツ
		item.SetTableForItemParam(0, 1, n, 2);	// 名称設定
		return(item);
	}


	/// <summary>
	///  名前入力
	/// </summary>
	public static MenuPortItem Make_StartNameEntry(short port, short type) {
		MenuPortItem	item	= new MenuPortItem(port, type);

		MenuParts		parts	= MenuParts.CreateBuildFrameParts(222, 6, 0f, 0f, -2f, false, false);
		MenuParts		input;

		parts.AddTextMesh(new Vector3(117.5f, 4f, 382f), 9f, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);
		parts.AddTextMesh(new Vector3(342f, 4f, 382f), 9f, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);

		short	n;

		n = item.AddParts(parts, false);		// フレーム
		item.SetTableForItemParam(0, 0, n, 1);	// パーツ
		item.SetTableForItemParam(1, 0, n, 2);	// パーツ

		Sub_BackButton(item, false).transform.parent = parts.transform;

		// 入力欄
		input = MenuParts.CreateButton(120f, 30f, 0, 16);
		input.Build(4, new Vector3(120.4f, 4, 212), parts.transform);
		input.AddTextMesh(new Vector3(0f, 4, 0.5f), 9f, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);

		// n is reassigned inside the call, so code 3 records the part index of the first input
		// field and code 4 the index of the second.
		item.SetTableForItemParam(2, 0, n = item.AddParts(input, false), 1);	// パーツ
		item.SetTableForCode(3, n);


		// 入力欄
		input = MenuParts.CreateButton(120f, 30f, 1, 16);
		input.Build(4, new Vector3(331.6f, 4, 212), parts.transform);
		input.AddTextMesh(new Vector3(0f, 4, 0.5f), 9f, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);

		item.SetTableForItemParam(3, 0, n = item.AddParts(input, false), 1);	// パーツ
		item.SetTableForCode(4, n);

		// The InputName component runs on its own new GameObject and is given this item and the
		// frame's m_uol.
		InputName	name	= new GameObject().AddComponent<InputName>();

		name.m_port = item;
		name.Setup(parts.m_uol);

		return(item);
	}


	/// <summary>
	///  ポータル鍵ボタン？
	/// </summary>
	public static MenuPortItem Make_PortalButton(short port, short type) {
		MenuPortItem	item	= new MenuPortItem(port, type);

		return(item);
	}

	/// <summary>
	/// ライセンスポート
	/// </summary>
	public static MenuPortItem Make_License(short port, short type) {
		MenuPortItem item = new MenuPortItem(port, type);

		// This is the screen's height-to-width ratio relative to 16:9. A 1080×1920 portrait screen
		// gives 1.0. A 1920×1080 landscape screen gives 0.5625 / 1.777 ≈ 0.316, which shrinks the
		// 600-unit back window to about 190.
		double sHeightRate = Screen.height / (double)Screen.width;
		sHeightRate = sHeightRate / (16 / (double)9);

		// バックパーツ作成
		MenuParts sBackParts = MenuParts.CreateBuildVariableWindow(0, 14.0f, 600.0f * (float)sHeightRate, 8, false);

		MenuParts frame		= MenuParts.CreateWindow0(54f, 47f);
		LicenseZalleren sScroll = LicenseZalleren.Create((float)sHeightRate);
		GameObject sParent;
		GameObject sChild;
		TextMesh sTextMesh;

		TextAsset sLicenseTextAsset = Resources.Load("Menu/License_list_A") as TextAsset;
		// The text is copied into sText before the asset is unloaded after the switch.
		string sText = sLicenseTextAsset.text;

		int sCntLine = 0;   //入力テキスト行数カウント
		int sCntStr = 0;	//入力テキスト文字数カウント
		int sText2 = 0;		//テキスト分割場所

		float sTextPosX = 0.0f;
		float sTextSize = 4.525f;

		// Each language sets the line spacing used for positioning and scrolling, and a font
		// scale. Language 1 uses 4.525 × 1.05 ≈ 4.75, and language 2 uses 4.525 × 7/8 ≈ 3.96.
		switch (GetLangages.m_langagesNumber)
		{
		case 1:
			sTextPosX = 13.9125f;
			sTextSize = sTextSize * 1.05f;
			break;
		case 2:
			sTextPosX = 11.6375f;
			sTextSize = sTextSize * 7.0f / 8.0f;
			break;
		case 0:
		case 3:
		case 4:
			sTextPosX = 13.3f;
			break;
		}

		Resources.UnloadAsset(sLicenseTextAsset);

		//文字列長さ取得
		for (int i = 0; i < sText.Length; ++i)
		{
			sCntStr++;
			if (sText[i] == '\n')
			{
				sCntLine++;
				if (sCntLine == 244)
				{
					sText2 = sCntStr;
				}
			}
		}
		Debug.Log(sCntLine);

		// パーツ配置
		frame  .Build(8, 8, 2.0f, 0f, -2.0f, null);
		sScroll.Build(8, new Vector3(-6.75f, 4f, 6.25f), sBackParts.transform);
		sScroll.transform.localScale = new Vector3(0.8f, 1.0f, 1.0f);

		sBackParts.transform.position = eIndent.CalcScreenPosition(8, 0f, 0f, 80f);
		sBackParts.transform.parent = frame.transform;

		//テキスト制御
		sParent = sBackParts.AddTextMesh(0, 0.0f, -8f, 0.0f, sTextSize, TextAlignment.Left, TextAnchor.UpperLeft, 1.4f);
		sChild  = sBackParts.AddTextMesh(0, 0.0f, -8f, 0.0f, sTextSize, TextAlignment.Left, TextAnchor.UpperLeft, 1.4f);
		sTextMesh = sParent.GetComponent<TextMesh>();
		sTextMesh.text = sText.Substring(0, sText2);
		sTextMesh = sChild.GetComponent<TextMesh>();
		sTextMesh.text = sText.Substring(sText2);
		sChild.transform.parent = sParent.transform;
		// The child starts 244 line-heights below the parent, so the two meshes read as one
		// column. The line height is sTextPosX, so for language 1 the offset is 13.9125 * 244 ≈
		// 3394.6.
		sChild.transform.localPosition = new Vector3(0.0f, -sTextPosX * 244, 0.0f);

		//テキストスクロール設定
		sScroll.m_target = sParent.transform;
		sScroll.m_textS  = sParent.transform.position.z;
		// The scroll range is the total text height minus the starting z. With language 1 and 500
		// lines, that is 500 × 13.9125 = 6956.25 minus m_textS.
		sScroll.m_textH  = sCntLine * sTextPosX - sScroll.m_textS;

		item.AddParts(frame,     false);
		item.AddParts(sBackParts,	  false);
		item.AddParts(sScroll,	  false);

		Sub_BackButton(item, false).transform.parent = frame.transform;

		// The array order must follow the language numbering, because m_langagesNumber indexes it
		// directly.
		var words = new string[]{
			"プライバシーポリシー", "Privacy Policy", "개인 정보 보호 정책", "隱私條款", "隐私条款",
		};

		LicensePolicy.Create(item, words[GetLangages.m_langagesNumber]);

		return item;
	}

	/// <summary>
	/// 戦闘用 HP、EP ゲージ
	/// </summary>
	public class BattleBar : MenuParts.IBase {
		/// <summary>
		/// m_value remembers the last integer sent to the bar, so that RedApply can re-send it
		/// later.
		/// </summary>
		private MenuParts.IBar	m_bar;
		private int				m_value;

		public BattleBar(MenuParts.IBar bar) {
			m_bar = bar;
			m_intChanger = delegate(int value) {
				m_bar.m_intChanger(m_value = value);
			};
			// The string is ignored; any string change just triggers RedApply.
			m_stringChanger = delegate(string value) {
				RedApply();
			};
		}

		public void RedApply() {
			// The last value is sent as a negative number, so it never matches a normal
			// non-negative value: 30 sends -31 and 0 sends -1.
			m_bar.m_intChanger(-(m_value + 1));
		}
	}


	/// <summary>
	/// 戦闘敵味方マーク
	/// </summary>
	public class MonsterMarkList {
		/// <summary>
		/// Bit i is set while m_list[i] is showing a mark. Twelve slots fit easily in a uint.
		/// </summary>
		public	uint				m_used;					// 使用中
		public	Vector3				m_pos	= Vector3.zero;

		public	MenuParts[]			m_list	= new MenuParts[12];

		public MonsterMarkList(MenuPortItem item) {
			for (int i = 0; i < m_list.Length; i++) {
				MenuParts	parts	= MenuParts.Create(6, false);


				parts.AddIcon(0, 0f, 0f, 0f, 0, true, 0.5f);
				parts.Build(4, 4, 0f, 0f, 0f, null);

				parts.gameObject.SetActive(false);

				item.AddParts(m_list[i] = parts, false);
			}

			// Every mark shares this y/z screen position, computed once; only x changes per mark.
			m_pos = eIndent.CalcScreenPosition(1, 0f, 0f, MONSTER_MARK_Y);
		}

		public void Reset() {
			foreach (MenuParts parts in m_list) {
				parts.gameObject.SetActive(false);
			}

			// 使用中を初期化
			m_used = 0;
		}

		/// <summary>
		/// Takes the lowest free slot, shows it with icon 5 + id and places it at x. When all 12
		/// bits are set, the loop finds no free slot and the call does nothing until Reset clears
		/// m_used.
		/// </summary>
		public void SetMark(int id, float x) {
			for (int i = 0; i < m_list.Length; i++) {
				uint	bit	= (uint)(1 << i);

				if ((m_used & bit) == 0) {
					// 未使用
					m_used |= bit;

					m_list[i].gameObject.SetActive(true);
					m_list[i].m_list[0].m_intChanger(5 + id);

					// m_pos is a shared field, so after each call its x holds the most recently
					// placed mark's x.
					m_pos.x = x;
					m_list[i].transform.position = m_pos;

					break;
				}
			}
		}
	}


	/// <summary>
	/// モンスター名プレート
	/// </summary>
	public partial class MonsterNamePlate {
		public	int					m_id;
		public	MonsterMarkList		m_markList;
		public	MenuPortItem		m_item;

		public	MenuParts			m_fname;			// フレーム
		public	TextMesh			m_text;

		public	Bounds				m_name			= new Bounds(Vector3.zero, new Vector3(166f, 1f, 60f));
		public	float[]				m_size			= new float[4];
		public	Vector3				m_center		= Vector3.zero;

		public	float				m_nameYpos;
		public	float				m_yPos;
		public	float				m_frameHeight;

		/// <summary>
		/// The plate's frame and text are added to the item, and the item's code equal to id is
		/// linked to this plate's ReceiveParameters.
		/// </summary>
		public MonsterNamePlate(MenuPortItem item, MonsterMarkList marks, int id) {
			m_id        = id;
			m_item      = item;
			m_markList  = marks;

			m_fname = MenuParts.CreateBuildVariableWindow(0, MONSTER_NAME_W, MONSTER_NAME_H, 4, false);

			m_text = m_fname.AddTextMesh(new Vector3(-74, 4, 4), TEXT_SIZE3, TextAlignment.Left, TextAnchor.MiddleLeft, 0.6f).GetComponent<TextMesh>();
			// MONSTER_NAME_TAB sets how wide a tab character is in the name text.
			m_text.tabSize = MONSTER_NAME_TAB;

			item.AddParts(m_fname, false);
			item.SetTableForCode((short)id, this.ReceiveParameters);
		}
	}
}
