/*
 * Builds menu items (MenuPortItem) out of MenuParts and binds them to a numeric menu type. A
 * static table of factory delegates is filled in the static constructor. CreateMenuPortItem picks
 * a factory by type and passes it the port and a sub-number. Each factory creates one item and
 * adds parts in a fixed order. It then uses SetTableForItemParam to link parameter slots to those
 * parts, and SetTableForCode to link codes to part numbers or to handlers that take an integer.
 * MenuParts.APPLY_HERO and s_yesNoPort are static state that these factories write.
 */
using UnityEngine;

#region ANALYSIS
// メニューパーツを元にメニュー素材(MenuPortItem)を作成する
// ※　作成した素材から選択機能が自動で与えられるので改変する場合はTableManagerの処理に注意する事
#endregion

////////////////////////////////////////////////////////////////////////////////////////////////////////////
////////////////////////////////////////////////////////////////////////////////////////////////////////////
// メニューポート要素テーブル
////////////////////////////////////////////////////////////////////////////////////////////////////////////
////////////////////////////////////////////////////////////////////////////////////////////////////////////
public partial class MenuPortItemTable
{
    // PAD
	public const short PAD_NONE  = 0;
	/// <summary>
	/// Each PAD value is a distinct power of two, so they can be OR'd into one bit mask; for
	/// example PAD_A|PAD_B is 48.
	/// </summary>
	public const short PAD_D     = 1;
	public const short PAD_U     = 2;
	public const short PAD_R     = 4;
	public const short PAD_L     = 8;
	public const short PAD_A     = 16;
	public const short PAD_B     = 32;
	public const short PAD_X     = 64;
	public const short PAD_Y     = 128;

    // サイズ
	public const float TEXT_SIZE = 9.5f;
	/// <summary>
	/// The text sizes step down by 0.5 from 9.5 to 7.5, so TEXT_SIZE is the largest and TEXT_SIZE5
	/// the smallest.
	/// </summary>
	public const float TEXT_SIZE2 = 9;
	public const float TEXT_SIZE3 = 8.5f;
	public const float TEXT_SIZE4 = 8.0f;
	public const float TEXT_SIZE5 = 7.5f;
	public const int   MENU_SINGLE_BUTTON_W = 40;
	public const int   MENU_SINGLE_BUTTON_H = 32;
	public const float MENU_SINGLE_ICON_SIZE = 1.2f;
	public const float MENU_BACK_BUTTON_SIZE = 24f;
	public const int   MENU_SECOND_BOTTOM = 64;	// 2段目下の高さ
	public const int   MENU_COMMAND_W = 272;	// コマンドメニューの幅
	public const int   MENU_COMMAND_H = 450;	// コマンドメニューの高さ
	public const int   MENU_COMMAND_ROOT_H = 212;// コマンドメニューの高さ
	public const int   PAGEING_YPOS = 99;		// ページ捲りの高さ

	/// <summary>
	/// Private layout sizes and positions used by the factories of this class.
	/// </summary>
	const float MAGIC_INFO_H = 49.5f;
	const int   BACK_WAKU_W = 53;
	const int   BACK_WAKU_H = 53;
	const int   LEFT_LIST_W = 140;
	const int   CHARA_BUTTON_W = 120;
	const int   CHARA_BUTTON_H = 53;
	const int   NAME_BUTTON_X = -146;
	const int   NAME_BUTTON_Y = 382;
	const int   NAME_BUTTON_DY = 67;
	const int   NAME_BUTTON_W = 124;
	const int   NAME_BUTTON_H = 18;
	const int   ITEM_BUTTON_W = 170;
	const int   MAGIC_BUTTON_Y = 483;
	const float BATTLE_UP_INFO_Y = 236f;

	/// <summary>
	/// MONSTER_W_HALF_SIZE is exactly half of MONSTER_W_SIZE (166 / 2 = 83), so change the two
	/// together.
	/// </summary>
	public const float MONSTER_SCREEN_DIFF = 26.5f;
	public const float MONSTER_NAME_W = 142f;
	public const float MONSTER_NAME_H = 36f;
	public const float MONSTER_Y_OFFSET = 30f;
	public const float MONSTER_W_SIZE = 166f;
	public const float MONSTER_H_SIZE = 60f;
	public const float MONSTER_W_HALF_SIZE = 83f;
	public const float MONSTER_NAME_UP_SIZE = 58f;
	public const float MONSTER_Y0_LIMIT = 69f;
	public const float MONSTER_Y1_LIMIT = 129f;
	public const float MONSTER_SIDE_LIMIT = 142f;
	public const float MONSTER_SIZE_BIAS = 1.85f;
	public const float MONSTER_NAME_Y_OFFSET = 42.7f;
	public const float MONSTER_FRAME_Y_OFFSET = -24f;
	public const float MONSTER_FRAME_HEIGHT_BIAS = 0.6666f;
	public const float MONSTER_MARK_Y = -464f;
	public const float MONSTER_NAME_TAB = 25f;

	/// <summary>
	/// Layout values for the casino, shop and start-menu factories.
	/// </summary>
	const float CASION_BET_X_DIF = 256f;
	const float SHOP_CHARA_X = 104f;
	const float SHOP_XDIF = 145f;
	const float SHOP_XDIF2 = 95.700005f;
	const float SHOP_YROOT = 110.5f;
	const float SHOP_YCUR = 138.5f;
	const float SHOP_YDIF = 32.25f;
	const float SHOP_BTN_W = 110f;
	const float SHOP_BTN_H = 24f;
	const int   START_BTN_W = 390;
	const int   START_BTN_H = 18;
	const float START_BTN_Y = 272.5f;
	const float START_BTN_DY = 57.5f;
	
    ////////////////////////////////////////////////////////////////////////////////////////////////////////
    delegate MenuPortItem Make_FUNC(short port, short type);
    /// <summary>
    /// The array index is the menu type number, so the order of entries in the static constructor
    /// defines which type builds which item.
    /// </summary>
    static Make_FUNC[] makeFuncList;
    /// <summary>
    /// Make_YesNo writes the port of each yes/no item it builds here, so this holds the port of the
    /// most recent one.
    /// </summary>
    public static short s_yesNoPort;

    static NAME_BUTTON_PARAM[] name_button_param = new NAME_BUTTON_PARAM[]
    {
        new NAME_BUTTON_PARAM(4, 382f, 67f),
        new NAME_BUTTON_PARAM(5, 382f, 67f),
        new NAME_BUTTON_PARAM(5, 434f, 67f),
        new NAME_BUTTON_PARAM(6, 434f, 67f),
        new NAME_BUTTON_PARAM(5, 412f, 67f),
    };

    static MAP_DIFF[] c_mapDiff = new MAP_DIFF[]
    {
        new MAP_DIFF("P0_430_386_20", 0, 430, 386, 20),
        new MAP_DIFF("P0_437_303_23", 0, 437, 303, 23),
        new MAP_DIFF("P1_762_177_33", 1, 762, 177, 33),
        new MAP_DIFF("P2_896_547_49", 2, 896, 547, 49),
        new MAP_DIFF("P3_226_266_50", 3, 226, 266, 50),
        new MAP_DIFF("P4_226_266_50", 4, 226, 266, 50),
        new MAP_DIFF("P5_226_266_50", 5, 226, 266, 50),
        new MAP_DIFF("P6_226_266_50", 6, 226, 266, 50),
    };

    ////////////////////////////////////////////////////////////////////////////////////////////////////////
    public static MenuPortItem CreateMenuPortItem(short port, short type)
    {
        // カテゴリ内のテーブルから直接指定で作れるように、[命名規則]を使ってメソッドを返してやる
        if (makeFuncList.Length <= type)
        {
            // A type past the end of the table is logged and replaced by 0, so the debug item is
            // built instead of throwing.
            Debug.Log("No Menu Type : " + type);
            type = 0;	// とりあえずデバッグメニューの項目を引いておけ
        }
        // The sub-number is the offset of type within a run of identical factories, because
        // Array.IndexOf finds the first entry that compares equal and delegates to the same static
        // method compare equal. Example: type 15 is the third Make_Status and the first is at 13,
        // so the factory gets 15 - 13 = 2; a factory that appears once always gets 0.
        return makeFuncList[type](port, (short)(type - System.Array.IndexOf(makeFuncList, makeFuncList[type])));
    }

    ////////////////////////////////////////////////////////////////////////////////////////////////////////
    static MenuPortItemTable()
    {
        // The position of an entry is its type number, so adding or removing an entry renumbers
        // every later type. Entries that repeat the same factory next to each other (Make_Status
        // at 13-17, Make_BattleIM at 35-37, and so on) get sub-numbers 0, 1, 2… through
        // CreateMenuPortItem.
        makeFuncList = new Make_FUNC[]
        {
/*
                // 命名規則
                Menu_Item_Series
                    item            メニュー項目を捌く
                    command         項目外のコマンド(マネー表示なども含め、サンプルはYesNoメニュー)

            種類では無く目的ごとで記述したほうが分かりやすいと思うが、一つの項目には同じ処理を用いる
            項目処理の対応はテーブルで切り替え、項目の増減・順序の変更を一箇所で行えるようにした。
*/
        //----------------
        // デバッグ用
            (port, type) => { return new MenuPortItemDebug(port); },
/* 1*/  Make_YesNo,
/* 2*/  Make_Money,
/* 3*/  Make_RootMenu,			// ラスト
/* 4*/  Make_LeftCharaList,
/* 5*/  Make_TargetCharaList,
/* 6*/  Make_Pageing,
/* 7*/  Make_MagicInfo,
/* 8*/  Make_NameButton,
/* 9*/  Make_ItemList,
/*10*/  Make_ItemInfo,
/*11*/  Make_BCInfo,
/*12*/  Make_Chapter,
/*13*/  Make_Status,				// 面倒なのでデフォのステータス
        Make_Status,
        Make_Status,
/*16*/  Make_Status,
        Make_Status,
/*18*/  Make_OperationItemList,
/*19*/  Make_Senreki,
/*20*/  Make_MemberShift,
/*21*/  Make_MemberShiftButton,
/*22*/  Make_MapButton,
/*23*/  Make_MapButton,
/*24*/  Make_ShopMap,
/*25*/  Make_CityMap,
/*26*/  Make_WorldLargeMap,
/*27*/  Make_Config,
/*28*/  Make_MonsterEncyclopedia,
//----------------
// バトル
/*29*/  Make_BattleUpStatus,
/*30*/  Make_BattleRoot,
/*31*/  Make_MonsterName,
/*32*/  Make_BattleAction,
/*33*/  Make_BattleTarget,
/*34*/  Make_BattleGo,
/*35*/  Make_BattleIM,
        Make_BattleIM,
        Make_BattleIM,
/*38*/  Make_BattleInfo,
/*39*/  Make_BattleEnemyTarget,
/*40*/  Make_BattlePartyTarget,
/*41*/  Make_BattleChangeButton,
/*42*/  Make_BattleChangeInfo,
/*43*/  Make_BattleHoppingNumber,

//----------------
// カジノ
/*44*/  Make_Casino_CoinShop,
/*45*/  Make_Casino_GiftList,
/*46*/  Make_Casino_GiftTarget,
/*47*/  Make_Casino_Slot,
/*48*/  Make_Casino_Poker,
/*49*/  Make_Casino_FightStadiumBet,
/*50*/  Make_Casino_FightStadiumSelect,
/*51*/  Make_Casino_FightStadiumCoin,

//----------------
// タイトル
/*52*/  Make_StartMenuFirst,
/*53*/  Make_StartMenuSecond,
/*54*/  Make_StartMenuSelect,
/*55*/  Make_StartNameEntry,
/*56*/  Make_SaveOverwrite,

//----------------
// 武器屋
/*57*/  Make_ShopRoot,
/*58*/  Make_ShopBuy,
/*59*/  Make_ShopBuy,
/*60*/  Make_ShopBuyInfo,
/*61*/  Make_ShopBuyInfo,

// 道具屋
/*62*/  Make_ShopSellItemList,
/*63*/  Make_ShopSellItemInfo,

// 銀行
/*64*/  Make_BankDeposit,
/*65*/  Make_BankDraw,

// 教会
/*66*/  Make_ChurchRoot,
/*67*/  Make_ChurchWork,
	    Make_Chapter2Status,
	    Make_TorunekoMiseban,

//
/*70*/  Make_NENE_ItemView,

//---------------
// ファイトスタジアム
/*71*/  Make_FightStadiumAbort,

//----------------
// その他

/*72*/  Make_ViewVolumeDecision,
/*73*/  Make_TitleTouch,
/*74*/  Make_PortalButton,
/*75*/  Make_NetworkRoot,
/*76*/  Make_NetworkRoot,
/*77*/  Make_NetworkPLST,
/*78*/  Make_NetworkCODE,
/*79*/  Make_NetworkITEM,
/*80*/  Make_License,
        };
    }
    /// <summary>
    /// Builds the chapter heading: a window from the "Menu/map/hyodai1" texture with one text line,
    /// plus a second smaller text line when m_langagesNumber is 1.
    /// </summary>
    public static MenuPortItem Make_Chapter(short port, short type)
    {
        MenuPortItem item = new MenuPortItem(port, type);

        MenuParts win = MenuParts.CreateFromTexture("Menu/map/hyodai1", true, 1.0f);
        MenuParts txt = MenuParts.CreateBuildTextMenu(4, 0, 1.0f, 10.0f, null, 10.0f, TextAlignment.Center, TextAnchor.UpperCenter, 2.0f);
        win.Build(4, Vector3.zero);
        
        // The texts are added before the window so that the parameter table below can address them
        // as part 0 and, in language 1, part 1.
        item.AddParts(txt, false);

        if( GetLangages.m_langagesNumber == 1 ){
            txt = MenuParts.CreateBuildTextMenu(4, 0, 1.0f, -2.5f, null, 10.0f, TextAlignment.Center, TextAnchor.MiddleCenter, 1.25f);
            item.AddParts(txt, false);
        }

        item.AddParts( win, false );

        item.SetTableForItemParam(0, 0, 0, 0);
        if( GetLangages.m_langagesNumber == 1 ){
            item.SetTableForItemParam(0, 1, 1, 0);
        }
        // Any nonzero code shows the heading window and 0 hides it; the text parts are not
        // switched by this handler.
        item.SetTableForCode(0, (code) => { win.gameObject.active=(code!=0); });
        return item;
    }
    ////////////////////////////////////////////////////////////////////////////////////////////////////////
    public static MenuPortItem Make_YesNo(short port, short type)
    {
        // The port is stored in s_yesNoPort in the same statement that creates the item.
        MenuPortItem item = new MenuPortItem(s_yesNoPort = port, type);

        // The root holds two 110x24 squares; the second is placed at bounds point 2 of the first,
        // which stacks them.
        MenuParts p = MenuParts.Create(4);	// ダミーを根にする
        p.AddSquare(Vector3.zero, 0, true, 110, 24);
        p.AddSquare(p.CalcBoundsPosition(2), 0, true, 110, 24);
        // The root is anchored to the SP_LC point of the message window, so the buttons appear
        // beside that window.
        p.Build(1, MenuMessage.m_window.gameObject.CalcPosition((int)SelectPoint.eSelectPoint.SP_LC, 0, 0, 1));
        item.AddParts(p, false);

        // The two buttons get ids 0 and 1 and mirror each other at x = ±67.5 under the root. The
        // last argument is 16, the PAD_A value; Sub_BackButton passes PAD_B in the same position.
        MenuParts b0 = MenuParts.CreateButton(90, 4, 0, 16);
        b0.Build(4, new Vector3(-67.5f, 4, -24.5f), p.transform);
        b0.AddTextMesh(new Vector3(0,6,1), TEXT_SIZE);
        item.AddParts(b0, false);

        MenuParts b1 = MenuParts.CreateButton(90, 4, 1, 16);
        b1.Build(4, new Vector3(67.5f, 4, -24.5f), p.transform);
        b1.AddTextMesh(new Vector3(0,6,1), TEXT_SIZE);
        item.AddParts(b1, false);

        // Parameter slots 0 and 1 point at parts 1 and 2, which are b0 and b1, because the root
        // was added first as part 0.
        item.SetTableForItemParam(0, 0, 1, 1);
        item.SetTableForItemParam(1, 0, 2, 1);

        // The code value is ignored; any call only moves the root back to the current SP_LC point
        // of the message window.
        item.SetTableForCode(0, (code) => {
            // ウィンドウが常に移動する
            p.transform.position = MenuMessage.m_window.gameObject.CalcPosition((int)SelectPoint.eSelectPoint.SP_LC, 0, 0, 1);
        });

        return item;
    }
    
    ////////////////////////////////////////////////////////////////////////////////////////////////////////
    public static MenuPortItem Make_Money(short port, short type)
    {
        MenuPortItem item = new MenuPortItem(port, type);

        // A 148x35 window with one right-aligned text, whose part number from AddParts is used
        // directly for parameter slot 0.
        MenuParts p = MenuParts.CreateWindow0(148, 35);
        p.Build(2, 2, 2, 0, 2, null);
        p.AddTextMesh(new Vector3(-12, 4, -20),TEXT_SIZE,TextAlignment.Right,TextAnchor.UpperRight);

        item.SetTableForItemParam(0,0,item.AddParts(p, false),1);
        // Code 1 places the window. Codes 0, 1 and 2 pick bottom right, top right or bottom left,
        // and any other value takes the default label, so code 5 also gives bottom right.
        item.SetTableForCode(1, (code)=>{
            switch(code){
            default:
            case 0:	// 右下
                p.transform.position=eIndent.CalcScreenPosition(2,2,0,2);
                break;
            case 1:	// 右上
                p.transform.position=eIndent.CalcScreenPosition(8,2,0,574.5f);
                break;
            case 2:	// 左下
                p.transform.position=eIndent.CalcScreenPosition(2,2,0,-242.5f);
                break;
            }
        });

        return item;
    }
    ////////////////////////////////////////////////////////////////////////////////////////////////////////
    // 戻るボタン
    public static MenuParts Sub_BackButton(MenuPortItem item, bool bExternalToggle = false)
    {
        MenuParts p = MenuParts.CreateButton(MENU_SINGLE_BUTTON_H, 23.5f, -1, bExternalToggle?(short)1024:PAD_B);
        p.m_externalToggle = bExternalToggle;
        p.ChangeParts(3, false);
        p.AddIcon(4, 0, 4, 0, 11, false, 1.3f);
        p.Build(4, (int)SelectPoint.eSelectPoint.SP_RC, 412.5f, 4, 34, null);
        item.AddParts(p, false);
        return p;
    }
    ////////////////////////////////////////////////////////////////////////////////////////////////////////
    public static MenuPortItem Make_ViewVolumeDecision(short port, short type)
    {
        // Reports which of a list of points are on screen. The code-0 handler takes num as the
        // point count and reads three floats per point from the received parameters, negating the
        // third. It sets bit i for each visible point and sends the mask as two 16-bit halves.
        MenuPortItem item = new MenuPortItem(port, type);
        item.SetTableForCode(0, (num) => {
            MenuPort.Param param = item.Receive();
            uint bit = 0;
            Vector3 pos = Vector3.zero;
            Camera cam = MainLoop.m_camera;
            // ofs advances by 3 per point, so point i is read from offsets 3i, 3i+1 and 3i+2; the
            // uint mask has room for 32 points.
            for(int i=0,ofs=0;i<num;i++)
            {
                pos.Set(param.GetFloat(ofs++),param.GetFloat(ofs++),-param.GetFloat(ofs++));
                pos = cam.WorldToViewportPoint(pos);
                // Strictly inside the viewport and in front of the camera: a point exactly on an
                // edge, or behind the camera, does not count as visible.
                if(0<pos.z&&0<pos.x&&pos.x<1&&0<pos.y&&pos.y<1){
                    bit |= ((uint)1)<<i;
                }
            }
            // Example: only points 0 and 2 visible gives bit = 5, sent as (5, 0). If bit 15 is
            // set, the low half becomes a negative short and must be read as raw bits.
            item.Send(2, (short)(bit&0xffff), (short)(bit>>16));
        });
        return item;
    }
    ////////////////////////////////////////////////////////////////////////////////////////////////////////
    public static MenuPortItem Make_TitleTouch(short port, short type)
    {
        // Wraps a TapToStart part; the code-0 handler ignores its value and calls CountReset.
        MenuPortItem item = new MenuPortItem(port, type);
        TapToStart p = TapToStart.Create();
        item.AddParts(p, false);
        item.SetTableForCode(0,(code)=>{
            p.CountReset();
        });
        return item;
    }

    ////////////////////////////////////////////////////////////////////////////////////////////////////////
    static UnityEngine.Color[] s_attackTargetColors = new UnityEngine.Color[]
    {
        new UnityEngine.Color(1,0,0,1),
        new UnityEngine.Color(1,1,0,1),
        new UnityEngine.Color(1,0,1,1),
        new UnityEngine.Color(1,0.5f,0,1),
    };

    ////////////////////////////////////////////////////////////////////////////////////////////////////////
    //--------------------------------
    // 各キャラステータス
    //--------------------------------
    const float BATTLE_STATUS_XS = 0f;
    /// <summary>
    /// Horizontal step between character status frames; frame no sits at xx = 0 + 111 * no, so
    /// frame 3 is at x = 333.
    /// </summary>
    const float BATTLE_STATUS_XD = 111f;

    ////////////////////////////////////////////////////////////////////////////////////////////////////////
    public static void Sub_BattleUpStatus(MenuPortItem item,short no, Transform parent)
    {
        // xx is the horizontal offset of this frame, and also of its icon through 57 + xx.
        // Example: no = 2 gives 222, so the icon is at 279.
        float xx = BATTLE_STATUS_XS + BATTLE_STATUS_XD * no;
        ShakeFrame p;
        // Boot.s_useFixedUpdate selects ShakeFrameEx over ShakeFrame; the rest of the setup is the
        // same for both.
        if( Boot.s_useFixedUpdate ){
            p = MenuParts.CreateBuildFrameParts<ShakeFrameEx>(196, 0, xx, 0, 0);
        }else{
            p = MenuParts.CreateBuildFrameParts<ShakeFrame>(196, 0, xx, 0, 0);
        }
        MenuParts bar = MenuParts.Create(9);

        MenuParts.APPLY_HERO = 1;
        p.AddTextMesh(new Vector3(58, 4, -34.5f),TEXT_SIZE3,TextAlignment.Center, TextAnchor.UpperCenter);

        p.AddTextMesh(new Vector3(17, 4, -61),TEXT_SIZE3,TextAlignment.Left, TextAnchor.UpperLeft, 1.57f);	// HP

        // In language 1 the second HP text is right-aligned at x = 98.5; otherwise it is
        // left-aligned at x = 43.5. Either way it is frame sub-part 3.
        if( GetLangages.m_langagesNumber == 1 ){
            p.AddTextMesh(new Vector3(98.5f, 4, -61),TEXT_SIZE3,TextAlignment.Right, TextAnchor.UpperRight, 1.57f);
        }else{
            p.AddTextMesh(new Vector3(43.5f, 4, -61),TEXT_SIZE3,TextAlignment.Left, TextAnchor.UpperLeft, 1.55f);
        }
        MenuParts.APPLY_HERO = 1;
        p.AddTextMesh(new Vector3(57.5f, 4, -145), 8, TextAlignment.Center, TextAnchor.UpperCenter, 1.09f);				// MP

        // Row no of the parameter table maps slots 1-4 to the four text meshes of this frame
        // (sub-parts 1-4), in the order they were added above.
        short frameNo = item.AddParts(p, false);
        item.SetTableForItemParam(no, 1, frameNo, 1);	// 名前
        item.SetTableForItemParam(no, 2, frameNo, 2);	// HP
        item.SetTableForItemParam(no, 3, frameNo, 3);	// RED
        item.SetTableForItemParam(no, 4, frameNo, 4);	// MP

        MenuParts icon = MenuParts.Create(2);
        icon.AddIcon(0, 0, 0, 0, 0, true, 0.3f);
        icon.Build(4, 0, 57 + xx, 0, -15.5f, p.transform);
        // Slot 0 of row no is the icon part, placed as a child of the frame.
        item.SetTableForItemParam(no, 0, item.AddParts(icon, false), 0);	// アイコン


        // The first bar is wrapped in a BattleBar. When the frame's shake ends, RedApply on that
        // gauge is called.
        BattleBar gauge = new BattleBar(bar.AddBar(0, 4, 8, 0, 0, 28, 66, 2));
        bar.AddBar(0, 6, -1, 0, 0, 0, 66, 2);
        p.m_shakeEndCallback = gauge.RedApply;
        bar.Build(4, 6, 0, 0, 0, null);
        // The bar is built without a parent and then attached to the frame, keeping local position
        // (58, 4, -111.915) relative to it.
        bar.transform.parent = p.transform;	// 点滅を効かせるためにそのまま単独では書かない
        bar.transform.localPosition = new Vector3(58, 4, -111.915f);
        short barNo = item.AddParts(bar, false);
        // Slot 5 stores the BattleBar object itself rather than a part number; slot 6 maps to
        // sub-part 1 of the bar part.
        item.SetTableForItemParam(no, 5, gauge);		// 手ぶれのための指定
        item.SetTableForItemParam(no, 6, barNo, 1);

        p.transform.parent = parent;

        // Code 8 is checked first, so it always starts a shake of 8 and is never used as a text
        // color. A negative code hides the whole frame. Any other code shows the frame and is
        // passed to SetTextColor.
        item.SetTableForCode(no, (code)=>{
            if(code == 8){  // TE_DAMAGE
                p.m_shake = 8;
            }else
            if(code<0){
                p.gameObject.SetActiveRecursively(false);
            }else{
                p.gameObject.SetActiveRecursively(true);
                p.SetTextColor(code);
            }
        });

    }
    ////////////////////////////////////////////////////////////////////////////////////////////////////////
    public static MenuPortItem Make_BattleUpStatus(short port, short type)
    {
        // Builds the four character status frames under one dummy root, plus a cursor. Code 4 maps
        // to the root's part number, and code 5 drives the cursor.
        MenuPortItem item = new MenuPortItem(port, type);
        MenuParts p = MenuParts.CreateBuildDummy(1);
        BattleUpCursor sel = MenuParts.Create<BattleUpCursor>(10, true);
        item.SetTableForCode(4, item.AddParts(p, false));
        // Rows 0-3 of the parameter table and codes 0-3 each belong to one frame, because
        // Sub_BattleUpStatus uses its no argument for both.
        Sub_BattleUpStatus(item, 0, p.transform);
        Sub_BattleUpStatus(item, 1, p.transform);
        Sub_BattleUpStatus(item, 2, p.transform);
        Sub_BattleUpStatus(item, 3, p.transform);
        sel.AddIcon(0, 0, 0, 0, 2, true, 0.5f);
        sel.Build(4, 4, 0, 0, 0, p.transform);

        item.AddParts(sel, false);

        // A negative code hides the cursor. Otherwise the cursor is shown, refreshed, and moved to
        // x = -200 + 111 * code; code 2 puts it at x = 22.
        item.SetTableForCode(5, (code)=>{
            if(code<0){
                sel.gameObject.SetActiveRecursively(false);
            }else{
                sel.gameObject.SetActiveRecursively(true);
                sel.ForceUpdate();
                sel.transform.localPosition = new Vector3(-200 + BATTLE_STATUS_XD * code, 0, -15);
            }
        });
        return item;
    }

    ////////////////////////////////////////////////////////////////////////////////////////////////////////
    public static void Sub_BattleAction(MenuPortItem item, short buttonId, int icon, Transform parent, float x, float y, float z, int W = 136, float H = 20, int ix = 0)
    {
        MenuParts action = MenuParts.CreateButton(W, H, buttonId, 16);
        action.ChangeParts(3, false);
        action.AddIcon(4, -49+ix, 4, 0, icon, false, 0.8f);
        action.Build(4, (int)SelectPoint.eSelectPoint.SP_LC, x, y, z, parent);
        action.AddTextMesh(action.gameObject.CalcLocalPosition((int)SelectPoint.eSelectPoint.SP_LC, 24-ix, 4, 16), TEXT_SIZE, TextAlignment.Center, TextAnchor.LowerCenter);

        short no = item.AddParts(action, false);
        item.SetTableForCode(buttonId, no);	// 選択番号
        item.SetTableForItemParam(buttonId, 0, no, 1);
        item.SetTableForItemParam(buttonId, 1, no, 2);
    }

    ////////////////////////////////////////////////////////////////////////////////////////////////////////
    const float BATTLE_BUTTON_Y1 = 182;
    const float BATTLE_BUTTON_Y2 = 124;
    const float BATTLE_BUTTON_X = 102;
    ////////////////////////////////////////////////////////////////////////////////////////////////////////
    public static MenuPortItem Make_BattleRoot(short port, short type)
    {
        MenuPortItem item = new MenuPortItem(port, type);

        MenuParts action = MenuParts.CreateBuildFrameParts(197, (int)SelectPoint.eSelectPoint.SP_RC, 0, 0, -2);
        item.AddParts(action, false);
        // Button 0 is wide (341) and alone on the upper row. Buttons 1 and 2 sit at ±102 on the
        // lower row. Button 3 is a smaller 109x23.5 button at (149, 34) with its icon and label
        // moved 6 units.
        Sub_BattleAction(item, 0, 10, action.transform,   0, 4, BATTLE_BUTTON_Y1, 341, 20);
        Sub_BattleAction(item, 1, 7 , action.transform, BATTLE_BUTTON_X, 4, BATTLE_BUTTON_Y2);
        Sub_BattleAction(item, 2, 16, action.transform, -BATTLE_BUTTON_X, 4, BATTLE_BUTTON_Y2);
        Sub_BattleAction(item, 3, 14, action.transform, 149, 4, 34, 109, 23.5f, 6);

        return item;
    }
    ////////////////////////////////////////////////////////////////////////////////////////////////////////
    public static Transform Sub_BattleInfo(MenuPortItem item, short buttonId, Transform parent)
    {
        MenuParts p = MenuParts.CreateButton(136, 20, buttonId, 16);
        p.ChangeParts(3, false);
        p.Build(4, 7, 0, 0, 0, parent);
        p.AddTextMesh(new Vector3(0, 4, 0), TEXT_SIZE);
        short no = item.AddParts(p, false);
        item.SetTableForCode(buttonId, no);
        item.SetTableForItemParam(buttonId, 0, no, 1);
        return p.transform;
    }

    ////////////////////////////////////////////////////////////////////////////////////////////////////////
    public static MenuPortItem Make_BattleInfo(short port, short type)
    {
        MenuPortItem item = new MenuPortItem(port, type);
        MenuParts p = MenuParts.CreateBuildFrameParts(200, (int)SelectPoint.eSelectPoint.SP_RC, 0, 0, -2);
        Transform[] buttons = new Transform[2];
        // entext is created only in language 1, and every use below is inside the same language
        // check, so it is never read while null.
        TextMesh[] entext = null;
        if( GetLangages.m_langagesNumber ==1 ){
            entext = new TextMesh[2];
        }

        item.AddParts(p, false);

        MenuParts.APPLY_HERO = 1;
        p.AddTextMesh(new Vector3(48, 4, BATTLE_UP_INFO_Y), TEXT_SIZE2, TextAlignment.Center, TextAnchor.MiddleCenter);
        p.AddTextMesh(new Vector3(138.5f, 4, BATTLE_UP_INFO_Y), TEXT_SIZE2, TextAlignment.Center, TextAnchor.MiddleCenter);
        p.AddTextMesh(new Vector3(191.5f, 4, BATTLE_UP_INFO_Y), TEXT_SIZE2, TextAlignment.Left, TextAnchor.MiddleLeft);
        if( GetLangages.m_langagesNumber == 1 ){
            entext[0] = p.AddTextMesh(new Vector3(11, 4, 185), TEXT_SIZE2, TextAlignment.Left, TextAnchor.MiddleLeft,1.26f).GetComponent<TextMesh>();
            entext[1] = p.AddTextMesh(new Vector3(300, 4, 185), TEXT_SIZE2, TextAlignment.Left, TextAnchor.MiddleLeft,1.26f).GetComponent<TextMesh>();
        }else{
            p.AddTextMesh(new Vector3(11, 4, 185), TEXT_SIZE2, TextAlignment.Left, TextAnchor.MiddleLeft,1.26f);
            p.AddTextMesh(new Vector3(300, 4, 185), TEXT_SIZE2, TextAlignment.Left, TextAnchor.MiddleLeft,1.26f);
        }
        // Row 2, slots 0-4 map to sub-parts 1-5 of part 0, the five text meshes added above in
        // order.
        item.SetTableForItemParam(2, 0, 0, 1);
        item.SetTableForItemParam(2, 1, 0, 2);
        item.SetTableForItemParam(2, 2, 0, 3);
        item.SetTableForItemParam(2, 3, 0, 4);
        item.SetTableForItemParam(2, 4, 0, 5);

        buttons[0] = Sub_BattleInfo(item, 0, p.transform);
        buttons[1] = Sub_BattleInfo(item, 1, p.transform);
        // Button 1 is placed once here; the code-2 handler only shows or hides it.
        buttons[1].localPosition = new Vector3(326.5f, 4, 108);

        // Code 0 shows only button 0, at x = 225. Any other code moves button 0 to x = 123.5 and
        // shows both buttons, with button 1 at x = 326.5.
        item.SetTableForCode(2, (code) =>
        {
            if (code == 0)  // MOVE(きょり)
            {
                buttons[0].localPosition = new Vector3(225, 4, 108);
                buttons[0].gameObject.SetActiveRecursively(true);
                buttons[1].gameObject.SetActiveRecursively(false);
            }
            else            // EFFECT(効果範囲)
            {
                buttons[0].localPosition = new Vector3(123.5f, 4, 108);
                buttons[0].gameObject.SetActiveRecursively(true);
                buttons[1].gameObject.SetActiveRecursively(true);
            }
        });
        if( GetLangages.m_langagesNumber == 1 ){
            // In language 1, code 0 sets the two lower texts to TEXT_SIZE2 * BIAS_FONT_SIZE; any
            // other code shrinks them to 9 * 0.9 = 8.1.
            item.SetTableForCode(3,(code)=>{
                if( code == 0 ){
                    entext[0].characterSize = TEXT_SIZE2 * MenuParts.BIAS_FONT_SIZE;
                    entext[1].characterSize = TEXT_SIZE2 * MenuParts.BIAS_FONT_SIZE;
                }else{
                    entext[0].characterSize = TEXT_SIZE2 * 0.9f;
                    entext[1].characterSize = TEXT_SIZE2 * 0.9f;
                }
            });
        }

        // 小区分バック
        Sub_BackButton(item).transform.parent = p.transform;
        return item;
    }
}
