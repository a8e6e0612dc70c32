/*
 * Builds the menu screens for the monster encyclopedia, the chapter‑two status plate, the shop
 * root, buying, the character purchase info, the sell list and sell info, and bank deposit and
 * withdrawal. Each Make_ method creates a MenuPortItem, builds a tree of MenuParts and registers
 * each part with AddParts, which returns a short code. It then fills the item's tables.
 * SetTableForItemParam ties a table id and slot to a registered part and a child index.
 * SetTableForCode ties an id to a part code or to a lambda that hides, shows or moves parts when
 * called with a mode value. The Sub_ helpers build the repeated buttons and register them on the
 * same item.
 */
using UnityEngine;

public partial class MenuPortItemTable
{
	//-------------------------------------------------------
	//エンサイクロペディア
	//-------------------------------------------------------
	public static MenuPortItem Make_MonsterEncyclopedia (short port, short type) {
		//-------------------------
		MenuPortItem	item = new MenuPortItem (port, type);
		MenuParts		parent = MenuParts.CreateBuildFrameParts (265, 6, 0f, 0f, -2f, false, false);
		float	up, us, ut;//ダミー
		MenuParts		but = MenuParts.CreateButton (120f, 14f, 12, 2048);
		// Slots 0-11 hold the twelve monster buttons made in the row loop below, and slots 12-14
		// hold the three header texts. The mode lambda at the end of the method depends on exactly
		// this split.
		GameObject[]	list = new GameObject[15];

		but.m_externalToggle = true;
		// `code` first holds the frame's code. The header slots below must be registered before
		// `code` is reassigned to the button's code.
		short code = item.AddParts (parent);

		//見出し
		MenuParts.SetTextColor ((list[12] = parent.AddTextMesh (4, -192f, 8f, 151.5f, 9f, TextAlignment.Left, TextAnchor.UpperLeft, 1.78f)).renderer, MenuParts.TEXT_COLOR_BLACK);
		MenuParts.SetTextColor ((list[13] = parent.AddTextMesh (4, 8.5f, 8f, 151.5f, 9f, TextAlignment.Left, TextAnchor.UpperLeft, 1.78f)).renderer, MenuParts.TEXT_COLOR_BLACK);
		MenuParts.SetTextColor ((list[14] = parent.AddTextMesh (4, 198f, 8f, 151.5f, 9f, TextAlignment.Right, TextAnchor.UpperRight, 1.78f)).renderer, MenuParts.TEXT_COLOR_BLACK);
		// Slots 2-4 of table 12 point at the frame's children 1-3, which are the three headers
		// just added: the left one, the one near the centre, and the right‑aligned one at x 198.
		item.SetTableForItemParam (12, 2, code, 1);
		item.SetTableForItemParam (12, 3, code, 2);
		item.SetTableForItemParam (12, 4, code, 3);

		//-------------------------
		//ボタン
		but.Build (4, 6, 189f, 4f, 32.5f + 0f, parent.transform);
		but.AddTextMesh (new Vector3 (0f, 4f, 0f), 9f, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);

		//code
		code = item.AddParts (but);
		item.SetTableForCode (12, code);
		item.SetTableForItemParam (12, 0, code, 0);
		item.SetTableForItemParam (12, 1, code, 1);

		// The two arrow icons are children of the button at x ±152, so they move with it. They use
		// 8 for the left arrow and 4 for the right, the same pair used by the other left/right
		// arrows and the up/down buttons in this file.
		var s0 = MenuParts.CreateButtonIcon (10, 0, 0.9f, 0, 8);
		s0.Build (4, new Vector3 (-152f, 4f, 0f), but.transform);
		item.AddParts (s0);

		var s1 = MenuParts.CreateButtonIcon (10, 1, 0.9f, 0, 4);
		s1.Build (4, new Vector3 (152f, 4f, 0f), but.transform);
		item.AddParts (s1);

		// `idx` advances twice per row, so even indices sit at x −103.5 and odd indices at x
		// +103.5. Rows 0-5 give y = 140, 84, 28, −28, −84, −140.
		for (short row = 0, idx = 0; row < 6; row ++) {
			float y = 140f - 56f * row;
			list[idx] = Sub_MonsterEncyclopediaButton (item, parent.transform, idx, -103.5f, y);
			idx ++;
			list[idx] = Sub_MonsterEncyclopediaButton (item, parent.transform, idx, 103.5f, y);
			idx ++;
		}

		// Sub_BackButton returns a part that is reparented under the frame here. In Unity,
		// assigning transform.parent keeps the world position it was built at.
		Sub_BackButton (item, false).transform.parent = 	parent.transform;

		// The quad's half‑height follows the screen shape. For a 16:9 camera, aspect ≈ 1.778 and
		// the quad spans y ±1.58, while x spans ±1.
		float aspect = 0.89f * Camera.main.aspect;
		GameObject		polygon = new GameObject ();
		MeshFilter		filter = polygon.AddComponent<MeshFilter> ();
		Mesh			mesh = filter.mesh;
		MeshRenderer	render = polygon.AddComponent<MeshRenderer> ();
		//-------------------------
		
		Texture2D	texture = Resources.Load ("Menu/map/encyclopedia") as Texture2D;
		Material	mate = new Material (Shader.Find("Custom/BackOrtho"));
		mate.mainTexture = texture;
		render.material = mate;

		mesh.vertices = new Vector3[] {
			new Vector3 (-1f,  -aspect, 0f),
			new Vector3 ( 1f,  -aspect, 0f),
			new Vector3 ( 1f,   aspect, 0f),
			new Vector3 (-1f,   aspect, 0f),
		};
		// V runs opposite to Y here. The bottom vertices sample v = 1 and the top vertices sample
		// v = 0.
		mesh.uv = new Vector2[] {
			new Vector2 (0f, 1f),
			new Vector2 (1f, 1f),
			new Vector2 (1f, 0f),
			new Vector2 (0f, 0f)
		};
		mesh.subMeshCount = 1;
		// The two triangles share the diagonal 0-2 and together cover the four corners.
		mesh.SetTriangles (new int[] { 0, 1, 2, 2, 3, 0 }, 0);
	
		// The background quad becomes the camera's child at zero local offset and rotation. It
		// therefore follows the camera every frame.
		but = MenuParts.AttachMenuParts (polygon, 0, 0f, 0f, 0f);
		but.m_uol.Adds (mate, render, mesh, filter);
		but.transform.parent = Camera.main.transform;
		but.transform.localPosition = Vector3.zero;
		but.transform.localRotation = Quaternion.identity;
		// Translate defaults to local space, so this moves the quad 20 units along the camera's
		// own forward axis.
		but.transform.Translate (0f, 0f, 20f);
		item.AddParts (but);
		//背景
		BackColor.SetColor (Color.black, 0);

		//codeテーブル
		item.SetTableForCode (13, (short mode) => {
			// Mode 0 hides the twelve monster buttons and shows the three headers. Any other mode
			// does the reverse, because `i` carries on from 12 into the second loop.
			bool	visible = ((mode == 0) ? false : true);
			int		i;
			for (i = 0; i < 12; i ++) {
				list[i].SetActiveRecursively (visible);
			}
			visible = (!visible);
			for (; i < 15; i ++) {
				list[i].SetActiveRecursively (visible);
			}
		});

		return item;
	}
	//-------------------------------------------------------
	//２章のステータス
	//-------------------------------------------------------
	public static MenuPortItem Make_Chapter2Status (short port, short type) {
		//ダミー
		float	up, us;
		//プレートと入力
		MenuPortItem	item = new MenuPortItem (port, type);
		// Unlike the frame‑based screens, this plate is assembled from a bare part. A 140×72
		// square and a face icon are added before Build.
		MenuParts		parent = MenuParts.Create (4);

		parent.AddSquare (Vector3.zero, 0, true, 140f, 72f);
		parent.ChangeParts (1);
		parent.AddIcon ( 0, 12f, 2f, -6f, 3, false, 0.95f);//顔

		// The plate is positioned relative to the message window's game object. The two text
		// meshes are added only after Build.
		parent.Build (0, eIndent.CalcPosition(MenuMessage.m_window.gameObject, 0, -2f, 0f, 94f), null);

		//表示文字列
		parent.AddTextMesh (new Vector3 (105f, 4f, -21f), TEXT_SIZE, TextAlignment.Center, TextAnchor.UpperCenter, 1f);
		parent.AddTextMesh (new Vector3 (15f, 4f, -49f), 9f, TextAlignment.Left, TextAnchor.UpperLeft, 1f);

		//コード
		item.AddParts (parent);
		// The literal 0 stands where other methods pass the code returned by AddParts. It refers
		// to this plate, the only part registered. Slots 0-2 map to children 1-3, and slot 3
		// drives the plate's text colour.
		item.SetTableForItemParam (0, 0, 0, 1);
		item.SetTableForItemParam (0, 1, 0, 2);
		item.SetTableForItemParam (0, 2, 0, 3);
		item.SetTableForItemParamTextColorChanger (0, 3, parent);

		return item;
	}
	//-------------------------------------------------------
	//ショップのルート
	//-------------------------------------------------------
	public static MenuPortItem Make_ShopRoot (short port, short type) {
		MenuPortItem	item = new MenuPortItem (port, type);
		MenuParts parent;
		// Language 2 uses frame 224 and a left‑anchored title at x 11.5. Every other language uses
		// frame 223 and a centred title at x 61.5.
		if (GetLangages.m_langagesNumber == 2) {
			parent = MenuParts.CreateBuildFrameParts (224, 6, 0f, 0f, -2f, false, false);
			parent.AddTextMesh (new Vector3 (11.5f, 4f, 184f), 9f, TextAlignment.Left, TextAnchor.MiddleLeft, 1.1f);
		} else {
			parent = MenuParts.CreateBuildFrameParts (223, 6, 0f, 0f, -2f, false, false);
			parent.AddTextMesh (new Vector3 (61.5f, 4f, 186f), 9f, TextAlignment.Left, TextAnchor.MiddleCenter, 1f);
		}
		item.AddParts (parent);
		//コード
		item.SetTableForItemParam (6, 0, parent.m_list[1]);

		// The two shop buttons, ids 0 and 1, mirror each other at −SHOP_XDIF2 and +SHOP_XDIF2 on
		// the same row.
		Sub_ShopButton (item, parent, TEXT_SIZE, 0, -SHOP_XDIF2, SHOP_YROOT, SHOP_BTN_W);
		Sub_ShopButton (item, parent, TEXT_SIZE, 1, SHOP_XDIF2, SHOP_YROOT, SHOP_BTN_W);

		// The abort button reports its label through table id 5, which is separate from the button
		// ids 0 and 1.
		Sub_ShopAbort (item, parent, TEXT_SIZE);
		
		return item;
	}
	//-------------------------------------------------------
	//ショップ購入ボタン部品
	//-------------------------------------------------------
	private static void Sub_ShopBuyButton (MenuPortItem item, MenuParts parent, float y
		, short bid, bool bNumButton = true) {
		//アイテム
		MenuParts		but = MenuParts.CreateButton (140f, 14f, bid, 16);
		but.ChangeParts (0);
		but.AddIcon (3, 6f, 4f, 0f, 0, false, 0.75f);
		// Build runs before AddTextMesh, so the label is laid out on the built button. Language 1
		// shifts the label 8 units further left (x −42 instead of −34).
		but.Build (4, 6, 94f, 4f, y, parent.transform);		//枠外左上
		if (GetLangages.m_langagesNumber == 1) {
			but.AddTextMesh (new Vector3 (-42f, 4f, 0f), 9f, TextAlignment.Left, TextAnchor.MiddleLeft, 1f);
		} else {
			but.AddTextMesh (new Vector3 (-34f, 4f, 0f), 9f, TextAlignment.Left, TextAnchor.MiddleLeft, 1f);
		}

		// Table `bid` maps slot 0 to child 1, slot 1 to child 2, and slot 3 to child 0. Slot 2 is
		// not registered by this helper.
		short	code = item.AddParts (but);
		item.SetTableForCode (bid, code);
		item.SetTableForItemParam (bid, 0, code, 1);	//名前
		item.SetTableForItemParam (bid, 1, code, 2);	//イメージ
		item.SetTableForItemParam (bid, 3, code, 0);	//在庫

		//数値変更ボタン
		if (bNumButton) {
			// The up and down buttons share the row's `bid` and differ in the last argument (8 for
			// up, 4 for down). Both are children of the row button, 63 units apart at x 127 and
			// 190.
			var up = MenuParts.CreateButton (2f, 14f, bid, 8);
			up.ChangeParts (8, false, true);
			up.AddIcon (4, 0f, 4f, 0f, 2, false, 0.3f);//A
			up.Build (4, new Vector3 (127f, 4f, 0f), but.transform);
			item.AddParts (up);

			var down = MenuParts.CreateButton (2f, 14f, bid, 4);
			down.ChangeParts (8, false, true);
			down.AddIcon (4, 0f, 4f, 0f, 3, false, 0.3f);//A
			down.Build (4, new Vector3 (190f, 4f, 0f), but.transform);
			item.AddParts (down);
		}
	}
	//-------------------------------------------------------
	//ショップ購入
	//-------------------------------------------------------
	public static MenuPortItem Make_ShopBuy (short port, short type) {
		MenuPortItem	item = new MenuPortItem (port, type);
		MenuParts		parent;
		float			rowY, rowStep;
		// Type 0 uses frame 225. Any other type uses frame 226, with every element raised and the
		// row pitch shortened from 58 to 52.
		if (type == 0) {
			parent = MenuParts.CreateBuildFrameParts (225, 6, 0f, 0f, -2f, false, false);
			//タイトル
			var titleY = 472f;
			// For type 0, the six rows land at y = 393, 335, 277, 219, 161, 103.
			rowY = 393f;
			rowStep = 58f;
			var headY = 404.5f;
			var headLineSpace = 3.07f;
		
			if (GetLangages.m_langagesNumber <= 2) {
				parent.AddTextMesh (new Vector3 (48f, 4f, titleY), 9f, TextAlignment.Left, TextAnchor.MiddleCenter, 1.25f);
			} else {
				parent.AddTextMesh (new Vector3 (18.5f, 4f, titleY), 9f, TextAlignment.Left, TextAnchor.MiddleLeft, 1.25f);
			}
			parent.AddTextMesh (new Vector3 (192f, 4f, headY), 9f, TextAlignment.Center, TextAnchor.UpperCenter, headLineSpace);//単価
			parent.AddTextMesh (new Vector3 (252f, 4f, headY), 9f, TextAlignment.Center, TextAnchor.UpperCenter, headLineSpace);//在庫
			parent.AddTextMesh (new Vector3 (452f - 9.5f, 4f, headY), 9f, TextAlignment.Right, TextAnchor.UpperRight, headLineSpace);//所持数
		} else {
			parent = MenuParts.CreateBuildFrameParts (226, 6, 0f, 0f, -2f, false, false);
			//タイトル
			rowStep = 52f;

			// The title is 151 lower than in type 0 and the header row 141 lower, at 321 and
			// 263.5.
			var titleY = 472f - 151f;
			rowY = 252f;
			var headY = 404.5f - 141f;
			// The line spacing shrinks in proportion to the row pitch. With pitch 52, headLineSpace =
			// 3.07 × 52 / 58, 58 being the pitch of type 0.
			var headLineSpace = 3.07f * rowStep / 58f;
		
			if (GetLangages.m_langagesNumber <= 2) {
				parent.AddTextMesh (new Vector3 (48f, 4f, titleY), 9f, TextAlignment.Left, TextAnchor.MiddleCenter, 1.25f);
			} else {
				parent.AddTextMesh (new Vector3 (18.5f, 4f, titleY), 9f, TextAlignment.Left, TextAnchor.MiddleLeft, 1.25f);
			}

			parent.AddTextMesh (new Vector3 (192f, 4f, headY), 9f, TextAlignment.Center, TextAnchor.UpperCenter, headLineSpace);//単価
			parent.AddTextMesh (new Vector3 (252f, 4f, headY), 9f, TextAlignment.Center, TextAnchor.UpperCenter, headLineSpace);//在庫
			parent.AddTextMesh (new Vector3 (452f - 9.5f, 4f, headY), 9f, TextAlignment.Right, TextAnchor.UpperRight, headLineSpace);//所持数
		}

		// Table 6 reads the frame's children 1-4 in the order they were added: title, unit price,
		// stock, and amount owned.
		short coid = item.AddParts (parent);	//最初
		item.SetTableForItemParam (6, 0, coid, 1);	//名前変更
		item.SetTableForItemParam (6, 1, coid, 2);	//単価
		item.SetTableForItemParam (6, 2, coid, 3);	//在庫
		item.SetTableForItemParam (6, 3, coid, 4);	//所持数
		//ボタン
		for (short i = 0; i < 6; i ++) {
			// Row i sits at rowY - rowStep × i. For type 1 that gives y = 252, 200, 148 … 0 for i = 0-5.
			Sub_ShopBuyButton (item, parent, rowY - rowStep * i, i, true);
		}

		// Adding the back button last gives it a code after all six rows.
		Sub_BackButton (item, false).transform.parent = parent.transform;

		return item;
	}
	//-------------------------------------------------------
	//ショップキャラボタン
	//-------------------------------------------------------
	private static void Sub_ShopCharaButton (MenuPortItem item, MenuParts parent, short no, float x, float y) {
		//-------------------------------------------------------------
		MenuParts but = MenuParts.CreateButton (128f, 69f, no, 16);
		// The face icon is added under part set 1. Part set 13 is selected before the two status
		// icons are added.
		but.ChangeParts (1);
		but.AddIcon (0, 10f, 2f, -4f, 0, false, 1f);//顔
	
		but.ChangeParts (13, true, false);
		// The current material is captured right after switching to part set 13. The
		// StatusIconChanger registered below receives this material.
		Material mate = but.m_maker.GetNowMaterial ();
		//ステータス変更
		but.AddIcon (0, 46, 2f, 0f, 0, false, 1.1f);
		but.AddIcon (0, 46, 2f, -18f, 0, false, 1.1f);

		but.Build (4, 7, x, 4f + 0f, y, parent.transform);		//枠外左上
		// This assigns a static field. Nothing in this file resets it, so the value 1 stays after
		// the call returns.
		MenuParts.APPLY_HERO = 1;

		but.AddTextMesh (new Vector3 (24f, 4f, 31f), TEXT_SIZE, TextAlignment.Center, TextAnchor.UpperCenter, 1f);
		but.AddTextMesh (new Vector3 (-64f, 4f, -3.5f), 9f, TextAlignment.Left   , TextAnchor.UpperLeft, 1.1f);
		but.AddTextMesh (new Vector3 (-64f, 4f, -24.5f), 9f, TextAlignment.Left   , TextAnchor.UpperLeft, 1.1f);//HP
		but.AddTextMesh (new Vector3 (-75.5f, 4f, 46f), 9f, TextAlignment.Left   , TextAnchor.UpperLeft, 1f);

		// Table `no` spreads slots 0-5 over children 1, 4, 5, 6, 0 and 7. Slot 6 changes text
		// colour, and slot 7 swaps the status icons.
		short	code = item.AddParts (but);
		item.SetTableForCode (no, code);
		item.SetTableForItemParam (no, 0, code, 1);		//儀式
		item.SetTableForItemParam (no, 1, code, 4);		//LV
		item.SetTableForItemParam (no, 2, code, 5);		//HPMAX
		item.SetTableForItemParam (no, 3, code, 6);		//HP
		item.SetTableForItemParam (no, 4, code, 0);		//ペインティング
		item.SetTableForItemParam (no, 5, code, 7);		//テキスト作業
		item.SetTableForItemParamTextColorChanger (no, 6, but);
		// m_list[2] and m_list[3] are read after Build and after all AddIcon and AddTextMesh
		// calls, so the indices refer to the finished list.
		item.SetTableForItemParam (no, 7, new StatusIconChanger (mate, but.m_list[2], but.m_list[3]));
	}
	//-------------------------------------------------------
	//ショップページ移動ボタン
	//-------------------------------------------------------
	private static void Sub_ShopPageing (MenuPortItem item, MenuParts parent, short parentPart, short prmNo, short prmSub, short visNo) {
		MenuParts		but;
		// The count is taken before the page text is added. If AddTextMesh appends to m_list, the
		// count is the index the new page text takes, and slot (prmNo, prmSub) points at it.
		int				count = parent.m_list.Count;
		var page = parent.AddTextMesh (new Vector3 (225f, 4f, 99f - 7.5f), 9f, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);
		but = MenuParts.CreateButtonIcon (10, 0, 0.9f, -1, 8);
		// Both arrows, at x −190 and +190, are children of the page text. Hiding the page with
		// SetActiveRecursively hides the arrows too.
		but.Build (4, 7, -190f, 4f, 99f - 7.5f, page.transform);
		item.AddParts (but);

		but = MenuParts.CreateButtonIcon (10, 1, 0.9f, -1, 4);
		but.Build (4, 7, 190f, 4f, 99f - 7.5f, page.transform);
		item.AddParts (but);
		item.SetTableForItemParam (prmNo, prmSub, parentPart, count);	//(頁ごとの)最初のインデックス

		//表示非表示
		item.SetTableForCode (visNo, (short code) => {
			// Code 0 hides the page text and its arrows. Any other value shows them.
			page.SetActiveRecursively ((code == 0) ? false: true);
		});
	}
	//-------------------------------------------------------
	//ショップキャラ購入情報
	//-------------------------------------------------------
	public static MenuPortItem Make_ShopBuyInfo (short port, short type) {
		MenuPortItem	item = new MenuPortItem (port, type);
		MenuParts		parent;
		var upperShift = 0f;
		var buttonShift = 0f;

		// Type 0 uses frame 228 and four character buttons. Any other type uses frame 229, moves
		// the upper texts down by 247 and the buttons by 220, and builds only two buttons.
		if (type == 0) {
			parent = MenuParts.CreateBuildFrameParts (228, 6, 0f, 0f, -2f, false, false);
		} else {
			parent = MenuParts.CreateBuildFrameParts (229, 6, 0f, 0f, -2f, false, false);
			upperShift = 247f;
			buttonShift = 220f;
		}

		//タイトル
		if (GetLangages.m_langagesNumber <= 2) {
			// Language 1 uses TEXT_SIZE3 for the title, while languages 0 and 2 use 9.
			parent.AddTextMesh (new Vector3 (48f + 0.5f, 4f, 472f - upperShift), (GetLangages.m_langagesNumber == 1) ? TEXT_SIZE3 : 9f, TextAlignment.Left, TextAnchor.MiddleCenter, 1.25f);
		} else {
			parent.AddTextMesh (new Vector3 (18.5f, 4f, 472f - upperShift), 9f, TextAlignment.Left, TextAnchor.MiddleLeft, 1.25f);
		}
		parent.AddTextMesh (new Vector3 (176f, 4f, 497.5f - upperShift), 9f, TextAlignment.Center, TextAnchor.MiddleCenter, 1.25f);

		//在庫
		parent.AddTextMesh (new Vector3 (140f + 0.5f, 4f, 458.5f - upperShift), 9f, TextAlignment.Left, TextAnchor.MiddleLeft, 1.1f);//stock-x
		parent.AddTextMesh (new Vector3 (269f, 4f, 472f - upperShift), 9f, TextAlignment.Left, TextAnchor.MiddleLeft, 1.25f);//stock-v
			
		// The name text sits at a fixed y of 58 and is not shifted by `upperShift`.
		parent.AddTextMesh (new Vector3 (11.5f, 4f, 58f), 9f, TextAlignment.Left  , TextAnchor.UpperLeft , 1.25f);//ﾓﾝﾊﾞｰ名

		//1-5はイメージ、6は決定チェック
		short	code = item.AddParts (parent);		//最初
		// Slots 0-4 of table 4 map to the frame's children 1-5. These are the five text meshes
		// added above.
		for (short i = 0; i < 5; i ++) {
			item.SetTableForItemParam (4, i, code, 1 + i);		//1枚目キャライメージ 〜 5枚目キャライメージ
		}
		//頁
		Sub_ShopPageing (item, parent, code, 4, 5, 4);
		MenuParts	icon = MenuParts.Create (0);
		icon.AddIcon (0, 0f, 0f, 0f, 0, true, 0.9f);
		// The check icon lines up with the stock label's y (458.5 − upperShift) at x 117. It fills
		// slot 6.
		icon.Build (4, 6, 117f, 4f, 458.5f - upperShift, parent.transform);
		item.SetTableForItemParam (4, 6, item.AddParts (icon), 0);

		//ボタン(ユーザーが選択したキャラのみ決定Icon着く)
		Sub_ShopCharaButton (item, parent, 0, -SHOP_CHARA_X, 345f - buttonShift);
		Sub_ShopCharaButton (item, parent, 1,  SHOP_CHARA_X, 345f - buttonShift);
		if (type == 0) {
			// 340 + 21 − 17 − 139 = 205, which puts the second pair 140 below the first.
			Sub_ShopCharaButton (item, parent, 2, -SHOP_CHARA_X, 340 + 21f - 17f - 139f);
			Sub_ShopCharaButton (item, parent, 3,  SHOP_CHARA_X, 340 + 21f - 17f - 139f);
		}

		Sub_BackButton (item, false).transform.parent = 	parent.transform;
		
		return item;
	}
	//-------------------------------------------------------
	//アイテムリスト要素単体
	//-------------------------------------------------------
	public static void Sub_ShopItemButton (MenuPortItem item, short no, Transform parent) {
		MenuParts but = MenuParts.CreateButton (170f, 38f, no, 16);
		but.ChangeParts (0);
		but.AddIcon (3, 18f, 4f, 13f, 0, false, 0.8f);//アイテムイメージ

		but.ChangeParts (6);
		but.AddIcon (6, 10f, 6f, 24f, 0, false, 0.6f);//購入中アイコン
		but.AddIcon (new Vector3 (5.5f, 2f, -33f), 3, false, 192f, 24f);

		// Rows step down by 77. For no = 0-3, y = 386, 309, 232, 155, placed under whatever
		// transform the caller passes.
		but.Build (4, 8, -146f, 4f, (386f - 77f * no), parent);//テキストリストの下の隙間（親に対して相対）
		but.AddTextMesh (new Vector3 (-38f, 4f, 11.5f), 9f, TextAlignment.Left, TextAnchor.MiddleLeft, 1.05f);		//テキスト
		but.AddTextMesh (new Vector3 (-78f,	4f,  2.5f), 9f, TextAlignment.Left, TextAnchor.MiddleCenter, 1f);	//Hint
		but.AddTextMesh (new Vector3 (  0f,	4f,  -21.5f), 9f, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);	//購入中アイコンの下に小さめテキスト

		// Slots 0-4 map to children 1, 2, 4, 5 and 6. Children 3 and 0 are left unmapped.
		short	code = item.AddParts (but);
		item.SetTableForCode (no, code);
		item.SetTableForItemParam (no, 0, code, 1);
		item.SetTableForItemParam (no, 1, code, 2);
		item.SetTableForItemParam (no, 2, code, 4);
		item.SetTableForItemParam (no, 3, code, 5);
		item.SetTableForItemParam (no, 4, code, 6);
	}
	//-------------------------------------------------------
	//ショップアイテム一覧
	//-------------------------------------------------------
	public static MenuPortItem Make_ShopSellItemList (short port, short type) {
		MenuPortItem	item = new MenuPortItem (port, type);
		MenuParts		parent;
		float 	x, x2;
		TextAnchor	ta;
		float		fs;
		// The back button itself is the parent here. The item buttons and the title are all built
		// under its transform.
		parent = Sub_BackButton (item, false);

		// Languages up to 2 centre the title at x 204, with x2 = 48 for the alternate position.
		// Other languages left‑anchor it at 175 and 18.5.
		if (GetLangages.m_langagesNumber <= 2) {
			x = 204f;
			x2 = 48f;
			ta = TextAnchor.MiddleCenter;
			fs = (GetLangages.m_langagesNumber == 1) ? TEXT_SIZE3 : 9f;
		} else {
			x = 175f;

			x2 = 18.5f;
			fs = 9f;
			ta = TextAnchor.MiddleLeft;
		}
		Sub_ShopItemButton (item, 0, parent.transform);
		Sub_ShopItemButton (item, 1, parent.transform);
		Sub_ShopItemButton (item, 2, parent.transform);
		Sub_ShopItemButton (item, 3, parent.transform);


		//タイトル
		MenuParts	title = MenuParts.CreateBuildTextMenu (6, x, 4f, 472f, parent.transform, fs, TextAlignment.Left, ta, 1.25f);
		item.SetTableForItemParam (4, 0, item.AddParts (title), 0);	//アイテム数
		// Code 4 moves the title. Code 0 puts it at (x, 472). Any other code puts it at (x2,
		// 282.5). The title's current y is kept.
		item.SetTableForCode (4, (short code) => {
			var pos = title.transform.position;
			if (code == 0) {
				pos = eIndent.CalcScreenPosition (6, x, pos.y, 472f);
			} else {
				pos = eIndent.CalcScreenPosition (6, x2, pos.y, 282.5f);
			}
			title.transform.position = pos;
		});

		return item;
	}
	//-------------------------------------------------------
	//ショップアイテム情報
	//-------------------------------------------------------
	public static MenuPortItem Make_ShopSellItemInfo (short port, short type) {
		MenuPortItem	item = new MenuPortItem (port, type);
		MenuParts		parent = MenuParts.CreateBuildFrameParts (251, 6, 0f, 0f, -2f, false, false);
		//タイトル
		parent.AddTextMesh (new Vector3 (48f + 0.5f, 4f, 181.5f), 9f, TextAlignment.Left, TextAnchor.MiddleCenter, 1.25f);
		parent.AddTextMesh (new Vector3 (176f, 4f, 207f), 9f, TextAlignment.Center, TextAnchor.MiddleCenter, 1.25f);

		//データタイトル
		parent.AddTextMesh (new Vector3 (140f + 0.5f, 4f, 168f), 9f, TextAlignment.Left, TextAnchor.MiddleLeft, 1.1f);//総数タイトル
		parent.AddTextMesh (new Vector3 (269f, 4f, 181.5f), 9f, TextAlignment.Left, TextAnchor.MiddleLeft, 1.25f);//総数

		//アイテム名
		parent.AddTextMesh (new Vector3 (11.5f, 4f, 58.5f), TEXT_SIZE5, TextAlignment.Left, TextAnchor.UpperLeft, 1.25f);
		parent.AddTextMesh (new Vector3 (112.5f, 4f, 102.5f), 9f, TextAlignment.Left, TextAnchor.MiddleLeft,   1.25f);//単価
		parent.AddTextMesh (new Vector3 (227.5f, 4f, 102.5f), 9f, TextAlignment.Right, TextAnchor.MiddleRight, 1.25f);//在庫
		parent.AddTextMesh (new Vector3 (433.5f, 4f, 102.5f), 9f, TextAlignment.Right, TextAnchor.MiddleRight, 1.25f);//所持数

		short	code = item.AddParts (parent);		//最初
		// Slots 0-7 of table 0 map to children 1-8, the eight text meshes added above, in the same
		// order.
		for (short i = 0; i < 8; i ++) {
			item.SetTableForItemParam (0, i, code, 1 + i);
		}
		//顔
		MenuParts	icon = MenuParts.Create (0);
		icon.AddIcon (0, 0f, 0f, 0f, 0, true, 0.9f);
		icon.Build (4, 6, 117f, 4f, 168f, parent.transform);
		// The face icon takes slot 8 and reads child 0 of its own part.
		item.SetTableForItemParam (0, 8, item.AddParts (icon), 0);

		//ボタン
		var but = MenuParts.CreateButton (48.5f, 23.5f, 0, 16);
		// The button is built with no parent and attached to the frame only after AddParts. The
		// transform.parent setter keeps the world position Build gave it.
		but.Build (4, 7, 105.5f, 4f, 34f, null);//単価
		but.AddTextMesh (new Vector3 (0f, 8f, 0f), 9f, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);
		// Table 1 slot 0 reads the button's child 1, which is the label added just before.
		item.SetTableForItemParam (1, 0, item.AddParts (but), 1);
		but.transform.parent = parent.transform;

		// The up and down buttons share id 0 with the price button. They sit 94 apart on either
		// side of it, at y 105.
		var up   = MenuParts.CreateButton (2f, 14f, 0, 8);
		up.ChangeParts (8, false, true);
		up.AddIcon (4, 0f, 4f, 0f, 2, false, 0.3f);//A
		up.Build (4, new Vector3 (160f, 4f, 105f), parent.transform);
		item.AddParts (up);

		var down = MenuParts.CreateButton (2f, 14f, 0, 4);
		down.ChangeParts (8, false, true);
		down.AddIcon (4, 0f, 4f, 0f, 3, false, 0.3f);//A
		down.Build (4, new Vector3 (254f, 4f, 105f), parent.transform);
		item.AddParts (down);

		Sub_BackButton (item, false).transform.parent = 	parent.transform;

		return item;
	}
	//-------------------------------------------------------
	//預け入れる
	//-------------------------------------------------------
	public static MenuPortItem Make_BankDeposit (short port, short type) {
		MenuPortItem	item = new MenuPortItem (port, type);
		MenuParts		parent = MenuParts.CreateBuildFrameParts (260, 6, 0f, 0f, -2f, false, false);
		//タイトル
		parent.AddTextMesh (new Vector3 (12f - 0.5f, 4f, 240f), 9f, TextAlignment.Left, TextAnchor.MiddleLeft, 1.1f);
		parent.AddTextMesh (new Vector3 (260f, 4f, 240f), 9f, TextAlignment.Right, TextAnchor.MiddleRight, 1f);
		//リスト作る
		parent.AddTextMesh (new Vector3 (345.5f, 4f, 150f), 9f, TextAlignment.Right, TextAnchor.UpperRight, 1f);
		parent.AddTextMesh (new Vector3 (433.5f, 4f, 150f), 9f, TextAlignment.Right, TextAnchor.UpperRight, 1f);

		item.AddParts (parent);
		//コード
		item.SetTableForItemParam (0, 0, 0, 1);		//sub_commaの顔枠
		item.SetTableForItemParam (0, 1, 0, 2);		//sub_commaのテキスト設定
		item.SetTableForItemParam (0, 4, 0, 3);		//自分の所持金
		item.SetTableForItemParam (0, 5, 0, 4);

		//main_call_enter
		Sub_CasinoEnter (item, 0, 16, parent.transform, 0, 3);

		//上左ボタン
		for (short i = 0, j = 1; i < 5; i ++, j *= 10) {
			// `j` runs 1, 10, 100, 1000, 10000 alongside `i`. The first two steps pass true and
			// 22, and the remaining three pass false and 0.
			if (i < 2) {
				Sub_CasinoUD (item, i, j, parent, 0, true, 22f); continue;
			}
			Sub_CasinoUD (item, i, j, parent, 0, false, 0f);
		}

		Sub_BackButton (item, false).transform.parent = 	parent.transform;
		return item;
	}
	//-------------------------------------------------------
	//預け出す
	//-------------------------------------------------------
	public static MenuPortItem Make_BankDraw (short port, short type) {
		MenuPortItem	item = new MenuPortItem (port, type);
		MenuParts		parent = MenuParts.CreateBuildFrameParts (261, 6, 0f, 0f, -2f, false, false);
		//タイトル
		parent.AddTextMesh (new Vector3 (12f - 0.5f, 4f, 240f), 9f, TextAlignment.Left, TextAnchor.MiddleLeft, 1.1f);
		parent.AddTextMesh (new Vector3 (260f, 4f, 240f), 9f, TextAlignment.Right, TextAnchor.MiddleRight, 1f);
		// The withdrawal screen adds a third title text at x 443. Its table therefore has one more
		// child than the deposit screen's.
		parent.AddTextMesh (new Vector3 (443f, 4f, 240f), 9f, TextAlignment.Left, TextAnchor.MiddleRight, 1f);
		//リスト作る
		parent.AddTextMesh (new Vector3 (345.5f, 4f, 150f), 9f, TextAlignment.Right, TextAnchor.UpperRight, 1f);
		parent.AddTextMesh (new Vector3 (433.5f, 4f, 150f), 9f, TextAlignment.Right, TextAnchor.UpperRight, 1f);

		item.AddParts (parent);

		//コード
		item.SetTableForItemParam (0, 0, 0, 1);		//sub_commaの顔枠
		item.SetTableForItemParam (0, 1, 0, 2);		//sub_commaのテキスト設定
		// Slots 0, 1, 2, 4 and 5 map to children 1-5 in order. Slot 3 is not registered.
		item.SetTableForItemParam (0, 2, 0, 3);		//自分の所持金を読み取る
		item.SetTableForItemParam (0, 4, 0, 4);		//預けてある自分の所持金
		item.SetTableForItemParam (0, 5, 0, 5);

		//main_call_exchange
		Sub_CasinoEnter (item, 0, 16, parent.transform, 0, 3);

		//main_call_enter
		for (short i = 0, j = 1; i < 5; i ++, j *= 10) {
			// This uses the same five‑step place‑value loop as the deposit screen, with identical
			// arguments.
			if (i < 2) {
				Sub_CasinoUD (item, i, j, parent, 0, true, 22f); continue;
			}
			Sub_CasinoUD (item, i, j, parent, 0, false, 0f);
		}

		Sub_BackButton (item, false).transform.parent = 	parent.transform;
		return item;
	}
	//-------------------------------------------------------
	//ショップのボタン
	//-------------------------------------------------------
	private static Transform Sub_ShopButton (MenuPortItem item, MenuParts parent, float fontSize, short bid, float x, float y, float w = SHOP_BTN_W) {
		// The button's width defaults to SHOP_BTN_W. The height is always SHOP_BTN_H.
		MenuParts but = MenuParts.CreateButton (w, SHOP_BTN_H, bid, 16);
		but.Build (4, 7, x, 4f, y, parent.transform);
		but.AddTextMesh (new Vector3 (0f, 4f, 0f), fontSize, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);
		// Slot 0 of table `bid` reads the label, which is child 1 of this button.
		item.SetTableForItemParam (bid, 0, item.AddParts (but), 1);
		// The returned transform is discarded by both calls in this file.
		return but.transform;
	}
	//-------------------------------------------------------
	//ショップの戻る
	//-------------------------------------------------------
	private static void Sub_ShopAbort (MenuPortItem item, MenuParts parent, float textSize) {
		// The abort button uses id 0 with the PAD_B value. It sits at x 152.5, y 33.5 inside the
		// frame.
		MenuParts but = MenuParts.CreateButton (100f, SHOP_BTN_H, 0, PAD_B);
		but.Build (4, 7, 152.5f, 4f, 33.5f, parent.transform);
		but.AddTextMesh (new Vector3 (0f, 4f, 0f), textSize, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);
		item.SetTableForItemParam (5, 0, item.AddParts (but), 1);
	}
}
