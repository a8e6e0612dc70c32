/*
 * Builds menu screens as MenuPortItem objects: each Make_ method creates one for a port and type,
 * creates MenuParts (buttons, windows, icons, text meshes), registers them with AddParts and links
 * them into the item's tables. SetTableForItemParam ties a slot and parameter number either to a
 * part index plus an element number or to a changer object; SetTableForCode ties a code slot
 * either to a part index or to a callback that takes a short. Order matters throughout: AddParts
 * returns the index that later table entries use, and the order of AddIcon and AddTextMesh calls
 * fixes the m_list positions that the tables and callbacks address. MenuParts.APPLY_HERO is static
 * state that several builders set before adding text meshes. The world map decodes a raw RGB byte
 * resource into a 1024x1024 texture when its code 0 fires, and its codes 1 and 2 then scroll that
 * texture.
 */
using UnityEngine;

public partial class MenuPortItemTable
{
/*=============================================================================
	大きくなる為分割
================================================================================*/
	
/*=============================================================================
	MENU_PORT_ITEM
================================================================================*/
    //! キャラ選択のアイテムボタンをつくる
	// $$참가멤버 선택각 버튼총수:4를 정한다 $$	// $$$$
    public static void Sub_ItemButton( MenuPortItem item, short no, Transform parent )
	{
		// The row number no is also the button id, so each of the four rows is a separate button;
		// the ChangeParts and AddIcon pairs below switch icon sets before adding each icon.
		MenuParts m = MenuParts.CreateButton( ITEM_BUTTON_W, 22.0f, no, 16 );
		m.ChangeParts( 0, false, false );
		m.AddIcon( 3, 18.0f, 4.0f, 0.0f, 0, false, 0.8f );	// $$ 마름모 참가멤벅명 $$	// $$
		m.ChangeParts( 6, false, false );
		m.AddIcon( 6, 10.0f, 6.0f, 0.0f, 0, false, 0.6f );	 // $$ 이미저장 $$	// $$
		m.ChangeParts( 12, false, false );
		m.AddIcon( 6, 0.0f, 6.0f, 0, 1, false, 0.6f );
		m.AddIcon( 6, 10.0f, 6.0f, 0, 1, false, 0.6f );	 // $$ 이미저장 글자반투명 $$	// $$
		
		// The y position steps down by NAME_BUTTON_DY per row, so row 2 sits two steps below row 0
		// and rows never overlap while DY is at least the button height.
		m.Build( 4, 8, NAME_BUTTON_X, 4.0f, NAME_BUTTON_Y-NAME_BUTTON_DY*no, parent );
		
		// $$ 참가멤버의 이름 $$	// $$
		m.AddTextMesh( new Vector3( -38.0f, 4.0f, 0.0f ), 9.0f, TextAlignment.Left, TextAnchor.MiddleLeft, 1.05f );
		m.SetEnableButtonTextColorChange();
		
		// AddParts returns this button's index inside item, and the parameter table entries below
		// use that index, so they must come after this call.
		short index = item.AddParts( m );
		item.SetTableForCode( no, (short code)=>
		{
			// A code of zero or below hides the whole row; a positive code shows it and selects
			// state code-1, so code 1 selects state 0 and code 3 selects state 2.
			if ( code > 0 )
			{
				m.gameObject.SetActiveRecursively( true );
				m.m_button.m_intChanger( 0 + code - 1 );
			} else {
				m.gameObject.SetActiveRecursively( false );
			}
		});
		item.SetTableForItemParam( no, 0, index, 1 );  // 좌우 이동 변경
		item.SetTableForItemParam( no, 1, index, 2 );	// 선택 장소표시
		item.SetTableForItemParam( no, 2, index, 5 );	// 프레임 중앙값
		// Slot 3 takes an ItemNumCTRL built from m_list entries 3 and 4 instead of a part index,
		// so it depends on the element order produced by the icon and text calls above.
		item.SetTableForItemParam( no, 3, new ItemNumCTRL(m.m_list[3].m_intChanger, m.m_list[4].m_intChanger) );	// 소지수표시
	}
	
    //! アイテム・リストの作成
	// $$ 참가멤버 일람표 메뉴	초기치:0 $$	// $$$$
	public static MenuPortItem Make_ItemList( short port, short type )
	{
		MenuPortItem item = new MenuPortItem( port, type );
		// $$ 뒤로돌아가는 버튼 $$	// $$$$
		MenuParts top = Sub_BackButton( item );
		// $$ 캐락타 일람표 버튼 $$	// $$$$
		Sub_ItemButton( item, 0, top.transform );
		// All four rows are parented to the back button's transform, so moving or hiding that part
		// carries the rows with it.
		Sub_ItemButton( item, 1, top.transform );
		Sub_ItemButton( item, 2, top.transform );
		Sub_ItemButton( item, 3, top.transform );
		
		return item;
	}

    //! アイテム・リストの作成
	// $$ 캐락타정보 $$	// $$$$
	public static MenuPortItem Make_Status( short port, short type )
	{
		MenuPortItem item = new MenuPortItem( port, type );
		// $$ 뒤로돌아가는 버튼 $$	// $$$$
		MenuParts top = Sub_BackButton( item );
		// Holds the back button's element count before the switch so that the number of elements
		// the chosen type adds can be worked out afterwards.
		short parts_top_num = (short)top.m_list.Count;
		
		// Each type adds its own text-mesh layout to the back button; a type outside 0 to 4 adds
		// nothing, which leaves the count at zero and skips the mapping loop.
		switch (type) {
		case 0:
			// $$ 「나이·성별」이라는 문자 $$	// $$
			// $$ 「HP:」이라는 문자 $$	// $$
			// $$ 나이값 표시 $$	// $$
			// $$ 성별지 표시 $$	// $$
			top.AddTextMesh( new Vector3(-236.0f,4,476), TEXT_SIZE, TextAlignment.Left, TextAnchor.UpperLeft, 1.0f );
			top.AddTextMesh( new Vector3(19,4,476), TEXT_SIZE, TextAlignment.Right, TextAnchor.UpperRight, 1.0f );
			top.AddTextMesh( new Vector3(-236,4,435), 9.0f, TextAlignment.Left, TextAnchor.UpperLeft, 1.51f );
			top.AddTextMesh( new Vector3(-141,4,435), 9.0f, TextAlignment.Left, TextAnchor.UpperLeft, 1.51f );
			break;
		case 1:
			// $$ 「성격」이라는 문자배경의 박스 $$	// $$
			// $$ 성격란 $$	// $$
			top.AddTextMesh( new Vector3(-108.5f,4,476), TEXT_SIZE, TextAlignment.Center, TextAnchor.UpperCenter, 1.0f );
			top.AddTextMesh( new Vector3(-236,4,435), 9.0f, TextAlignment.Left, TextAnchor.UpperLeft, 1.3f );
			break;
		case 2:
			// $$ 「사정·좋아하는 타입」이라는 문자배경의 박스 $$	// $$
			// $$ 사정·좋아하는 설명문 $$	// $$
			top.AddTextMesh( new Vector3(-108.5f,4,476), TEXT_SIZE, TextAlignment.Center, TextAnchor.UpperCenter, 1.0f );
			
			top.AddTextMesh( new Vector3(-241,4,435), 8.5f, TextAlignment.Left, TextAnchor.UpperLeft, 1.24f );
			top.AddTextMesh( new Vector3(-105,4,435), 8.5f, TextAlignment.Left, TextAnchor.UpperLeft, 1.24f );
			break;
		case 3:
			// $$ 「케미칼·실력」이라는 문자배경의 박스 $$	// $$
			top.AddTextMesh( new Vector3(-236.0f,4.0f,543), TEXT_SIZE, TextAlignment.Left, TextAnchor.UpperLeft, 2.76f );
			top.AddTextMesh( new Vector3(TEXT_SIZE,4.0f,520), TEXT_SIZE, TextAlignment.Right, TextAnchor.UpperRight, 2.76f );
			break;
		case 4:
			// $$ 입수·품목명·풀 $$	// $$
			// $$ 입수방법문자 $$	// $$
			// $$ 입수방법장소 $$	// $$
			// $$ 풀 $$	// $$
			// $$ 입수방법장소 $$	// $$
			// $$ 풀 $$	// $$
			
			top.AddTextMesh( new Vector3(-244, 4, 544), 8.5f, TextAlignment.Left, TextAnchor.UpperLeft, 4.88f );
			
			// APPLY_HERO is static, so the value set here stays in place for every later MenuParts
			// until another builder sets it again.
			MenuParts.APPLY_HERO = 2;
			top.AddTextMesh( new Vector3(-203.5f, 4, 544), 8.5f, TextAlignment.Left, TextAnchor.UpperLeft, 4.88f );	// $$ 数値受渡し $$
			// Language numbers below 3 put the item-name text at x -52; all others move it to -62.
			if (GetLangages.m_langagesNumber<3) {
				// $$ 품목명 $$	// $$$$
				top.AddTextMesh( new Vector3(-52.0f, 4, 544), 8.5f, TextAlignment.Left, TextAnchor.UpperLeft, 4.88f );
			} else {
				// $$ 품목명(3국어 지원시에는 너무 길이가 짦은것을 고려하여 조정) $$	// $$$$
				top.AddTextMesh( new Vector3(-62, 4, 544), 8.5f, TextAlignment.Left, TextAnchor.UpperLeft, 4.88f );
			}
			
			top.AddTextMesh( new Vector3(-239, 4, 521.5f), 8.5f, TextAlignment.Left, TextAnchor.UpperLeft, 1.22f );
			break;
		}
		// Turns the saved count into the number of elements added, e.g. type 0 adds four text
		// meshes, so the loop maps parameters 0 to 3 of slot 0 to elements 2 to 5 of part 0.
		parts_top_num = (short)(top.m_list.Count - parts_top_num );
		for( short n = 0; n < parts_top_num; ++n ) {
			item.SetTableForItemParam( 0, n, 0, (short)(2 + n) );
		}
		
		// $$ 갯수에 의한 텍스트 색 변환 $$	// $$
		item.SetTableForItemParamTextColorChanger( 1, 0, top );
		
		// Code 0 ignores its argument and always sets elements 0 and 1 of the back button to fixed
		// states 2 and 29.
		item.SetTableForCode( 0, (short code)=>{
			top.m_list[0].m_intChanger( 2 );
			top.m_list[1].m_intChanger( 29 );
		});
		
		return item;
	}
	
    //! アイテム情報の作成
	// $$ 아이템 정보 $$	// $$$$
	public static MenuPortItem Make_ItemInfo( short port, short type )
	{
		// Text offsets below subtract PACK_WINDOW_Y so they sit relative to the window, e.g. 500 -
		// 458 puts the first line at 42.
		const float PACK_WINDOW_Y = 458.0f;
		MenuPortItem mpi = new MenuPortItem( port, type );
		
		// $$ 정보창의 뒤 $$	// $$
		MenuParts info = MenuParts.Create(0);	// $$
		info.AddIcon( 0, 0, 0, 0, 4, true, 0.8f );
		info.Build( 4, 6, 26.0f, 8.0f, PACK_WINDOW_Y, null );
		
		// $$ 입수방법문자 $$	// $$
		// $$ 입수방법장소 $$	// $$
		// $$ 풀 $$	// $$
		// $$ 입수방법장소 $$	// $$
		// $$ 풀 $$	// $$
		
		MenuParts.APPLY_HERO = 2;
		// APPLY_HERO is set to 2 just before this call, so this text and the ones after it are
		// added with that static value in place.
		info.AddTextMesh( new Vector3( 48.5f+14.25f, 0, 500-PACK_WINDOW_Y ), 9.0f, TextAlignment.Center, TextAnchor.MiddleCenter );
		info.AddTextMesh( new Vector3( 21.0f, 0, 457.5f-PACK_WINDOW_Y ), 9.0f, TextAlignment.Left, TextAnchor.MiddleLeft, 1.15f );
		// Language 1 gets a smaller text size (5.42986 against 8.75) and an x of 238 instead of
		// 240.5 for this line.
		if (GetLangages.m_langagesNumber==1) {
			info.AddTextMesh( new Vector3( 238.0f, 0, 471.5f-PACK_WINDOW_Y ), 5.42986f, TextAlignment.Left, TextAnchor.MiddleLeft, 1.25f );
		} else {
			info.AddTextMesh( new Vector3( 240.5f, 0, 471.5f-PACK_WINDOW_Y ), 8.75f, TextAlignment.Left, TextAnchor.MiddleLeft, 1.25f );
		}
		info.AddTextMesh( new Vector3(-12,0,56-PACK_WINDOW_Y), 9.0f, TextAlignment.Left, TextAnchor.UpperLeft, MENU_SINGLE_ICON_SIZE );
		// $$ 「줍줍된땅」이라는 문자 $$	// $$
		GameObject useText = info.AddTextMesh( new Vector3( 190, 0, 471.5f-PACK_WINDOW_Y ), 8.75f, TextAlignment.Center, TextAnchor.MiddleCenter );
		// info is the first part added to mpi, so the table entries below use part index 0.
		mpi.AddParts( info );
		// Parameters 0 to 5 of slot 0 map one to one onto elements 0 to 5 of that part, in the
		// order the elements were created above.
		mpi.SetTableForItemParam( 0, 0, 0, 0 );
		mpi.SetTableForItemParam( 0, 1, 0, 1 );
		mpi.SetTableForItemParam( 0, 2, 0, 2 );
		mpi.SetTableForItemParam( 0, 3, 0, 3 );
		mpi.SetTableForItemParam( 0, 4, 0, 4 );
		mpi.SetTableForItemParam( 0, 5, 0, 5 );
		mpi.SetTableForCode( 0, (short flag)=>
		{
			// Any nonzero flag shows the label and zero hides it; only this object's own active
			// state changes.
			useText.active = flag != 0;
		});
		
		return mpi;
	}

	//! バトル・コンフィグメニュー/アイテム表示
	// $$ 아이템 정보 : 전투 $$	// $$$$
	public static MenuPortItem Make_BCInfo( short port, short type )
	{
		MenuPortItem mpi = new MenuPortItem( port, type );
		
		// $$ 정보창의 뒤 $$	// $$
		MenuParts info = MenuParts.CreateButton( 156.0f, 12.0f, 0, 16 );
		// The single button is the first part added, so parameters 0 and 1 below refer to part 0,
		// elements 0 and 1.
		info.Build( 4, 8, -181, 4, 34, null );
		info.AddTextMesh( new Vector3(0,4,-0.15f), 9.0f, TextAlignment.Center, TextAnchor.MiddleCenter );
		info.SetEnableButtonTextColorChange();
		mpi.AddParts( info );
		mpi.SetTableForItemParam( 0, 0, 0, 0 );
		mpi.SetTableForItemParam( 0, 1, 0, 1 );
		
		return mpi;
	}

/*=============================================================================
	OPERATION_CHANGE
================================================================================*/
	//! オペレーション・アイテムリストの作成
	// $$ 「따로 」의 아이템 일람표 $$	// $$$$
	public static MenuPortItem Make_OperationItemList( short port, short type )
	{
		MenuPortItem mpi = new MenuPortItem( port, type );
		// The text menu is added before the back button, which keeps it at part index 0 for the
		// table entries that follow.
		MenuParts opeMenu = MenuParts.CreateBuildTextMenu( 7, -55.5f, 4.0f, 422, null, TEXT_SIZE, TextAlignment.Left, TextAnchor.UpperLeft, 1.49f );
		mpi.AddParts( opeMenu );
		// Parameter 0 of slot 0 maps to part 0, element 0.
		mpi.SetTableForItemParam( 0, // item index
			0,	// 속성
			0,	// 플러스값
			0
		);
		// $$ 갯수에 의한 텍스트 색 변환 $$	// $$
		mpi.SetTableForItemParamTextColorChanger( 0, 1, opeMenu );
		
		// $$ 뒤로돌아가는 버튼 $$	// $$$$
		Sub_BackButton( mpi );
		return mpi;
	}
	
/*=============================================================================
	HOME_CHANGE
================================================================================*/
	//! ホーム・専歴の作成
	// $$ 연혁 $$	// $$$$
	public static MenuPortItem Make_Senreki( short port, short type )
	{
		// PAGE_NAVI equals the y of the page text mesh (95), so the arrow buttons line up with the
		// page counter.
		const float PAGE_NAVI = 95.0f;
		
		MenuPortItem mpi = new MenuPortItem( port, type );
		
		// $$ 0,0 에서 앞의 페이지 벗어남기 과정 $$	// $$$$
		MenuParts root = MenuParts.CreateBuildTextMenu( 6, 17.5f, 4, 457, null, 9, TextAlignment.Left, TextAnchor.UpperLeft, 1.7f );
		root.AddTextMesh( 6, 414, 4, 457, 9, TextAlignment.Right, TextAnchor.UpperRight, 1.7f );
		
		root.AddTextMesh( 6, 116.5f, 4, 152, 11, TextAlignment.Left, TextAnchor.UpperLeft, 1.0f );
		
		// root is added first, so part index 0 in the table entries below refers to it.
		mpi.AddParts( root );
		
		// $$ 뒤로돌아가는 버튼 $$	// $$$$
		Sub_BackButton( mpi ).transform.parent = root.transform;
		
		// $$ 페이지뒤로화살표·페이지앞으로화살표 $$	// $$
		// $$ 제X페이지/전X페이지 $$	// $$
		GameObject page = root.AddTextMesh( 7, 0, 4, 95, TEXT_SIZE, TextAlignment.Center, TextAnchor.MiddleCenter );
		// Parenting the page text under root makes it follow root; the arrows below are parented
		// under page in turn.
		page.transform.parent = root.transform;
		
		// SetActiveRecursively also affects children, so a zero flag hides the page counter
		// together with both arrow buttons built under page.transform.
		mpi.SetTableForCode( 0, (short flag)=>
		{
			page.SetActiveRecursively( flag != 0 );
		});
		
		// $$ 앞페이지심볼 $$	// $$
		MenuParts pg = MenuParts.CreateButtonIcon( 10, 0, 1, -1, 8 );
		// The previous and next arrows sit at x -176 and +176, mirrored around the page counter.
		pg.Build( 4, 7, -176, 4, PAGE_NAVI, page.transform );
		mpi.AddParts( pg );
		
		// $$ 다음페이지심볼 $$	// $$
		pg = MenuParts.CreateButtonIcon( 10, 1, 1, -1, 4 );
		pg.Build( 4, 7, 176, 4, PAGE_NAVI, page.transform );
		mpi.AddParts( pg );
		
		// $$ 페이지에 의한 부분조립 $$	// $$
		mpi.SetTableForItemParam( 0, 0, 0, 0 );
		// Parameters 0 to 3 of slot 0 map onto elements 0 to 3 of root, the text meshes in
		// creation order.
		mpi.SetTableForItemParam( 0, 1, 0, 1 );
		mpi.SetTableForItemParam( 0, 2, 0, 2 );
		mpi.SetTableForItemParam( 0, 3, 0, 3 );
		
		return mpi;
	}
	
/*=============================================================================
	CONFIG
================================================================================*/
	//! コンフィグメニューの作成
	// $$ 컨휘그 $$	// $$$$
	public static MenuPortItem Make_Config( short port, short type )
	{
		MenuPortItem mpi = new MenuPortItem( port, type );
		// The text menu is the only part added here, so every table entry below uses part index 0.
		MenuParts info = MenuParts.CreateBuildTextMenu( 8, -368.5f, 8.0f, 462.5f, null, TEXT_SIZE, TextAlignment.Center, TextAnchor.MiddleCenter, 1.0f );
		info.AddTextMesh( 8, -146, 8, 461.5f, TEXT_SIZE, TextAlignment.Center, TextAnchor.MiddleCenter );
		info.AddTextMesh( 8, -146, 8, 96, TEXT_SIZE, TextAlignment.Center, TextAnchor.MiddleCenter );
		mpi.AddParts( info );
		
		// $$ 커서위치 $$	// $$
		mpi.SetTableForItemParam( 0, 0, 0, 0 );
		// Parameters 0 and 1 map to the first two elements of info, and parameter 2 maps to the
		// third.
		mpi.SetTableForItemParam( 0, 1, 0, 1 );
		// $$ 텍스트 반분명 $$	// $$
		mpi.SetTableForItemParam( 0, 2, 0, 2 );
		return mpi;
	}
	
/*=============================================================================
	MEMBER_CHANGE
================================================================================*/
	//! メンバー移動ボタンの作成
	// $$ 멤버 데리고가기 버튼 $$	// $$$$
	public static MenuPortItem Make_MemberShiftButton( short port, short type )
	{
		MenuPortItem mpi = new MenuPortItem( port, type );
		// $$ 화살표 $$	// $$
		MenuParts root = MenuParts.CreateBuildDummy( 6,0,0,0 );
		mpi.AddParts( root );
		GameObject pointer = root.AddTextMesh( new Vector3(0,4,0), 9.0f, TextAlignment.Left, TextAnchor.MiddleLeft, MENU_SINGLE_ICON_SIZE );
		
		// Slot 4 is kept apart from slots 0 to 2, which the loop below gives to the buttons.
		mpi.SetTableForItemParam( 4, 0, 0, 0 );
		// Code 4 moves the pointer to y = 462 - 92 * show_no, so show_no 0, 1 and 2 give 462, 370
		// and 278.
		mpi.SetTableForCode( 0x04, (short show_no)=>
		{
			pointer.transform.localPosition = new Vector3( 20, 4, 462.0f-92.0f*show_no );
		});
		
		// Builds three buttons placed at y = 516 - 130 * i, which is 516, 386 and 256.
		for( short i = 0; i < 3; ++i ) {
			// $$ 그 외 버튼 $$	// $$
			MenuParts btn = MenuParts.CreateButton( 234, 85, i, 16 );
			// $$ 테스트：성별의 뒤 $$	// $$
			btn.ChangeParts( 1, false, false );
			btn.AddIcon( 0, 10.0f, 2.0f, 0, 0, false, 0.95f );
			// $$ 테스트：캐릭터명 재지정 $$	// $$
			btn.ChangeParts( 13, true, false );
			// The material is taken right after ChangeParts(13), so the StatusIconChanger below
			// receives the material of that icon set.
			Material mat = btn.m_maker.GetNowMaterial();
			btn.AddIcon( 0, 43, 2.0f, 0, 0, false, 1.1f );
			btn.AddIcon( 0, 43, 2.0f, -18, 0, false, 1.1f );
			
			// parent is passed by name, so each button hangs under root.
			btn.Build( 0, 6, 171, 4, 516-130*i, parent:root.transform );
			
			MenuParts.APPLY_HERO = 1;
			// $$ 캐릭터명 $$	// $$
			btn.AddTextMesh( new Vector3(58,4,-15), TEXT_SIZE, TextAlignment.Left, TextAnchor.UpperLeft );
			// $$ ：たぶん $$	// $$
			btn.AddTextMesh( new Vector3(11,4,-45.5f), 9.0f, TextAlignment.Left, TextAnchor.UpperLeft, MENU_SINGLE_ICON_SIZE );
			// $$ 나이 $$	// $$
			btn.AddTextMesh( new Vector3(2,4,-2), 8.5f, TextAlignment.Left, TextAnchor.UpperLeft );
			// $$ 지금의기분 $$	// $$
			btn.AddTextMesh( new Vector3(159,4,-15), TEXT_SIZE, TextAlignment.Left, TextAnchor.UpperLeft );
			
			// SetTableForCode(i, index) stores the part index for code slot i instead of a
			// callback.
			short index = mpi.AddParts( btn );
			mpi.SetTableForCode( i, index );
			// $$ 행선삼각 $$	// $$
			mpi.SetTableForItemParam( i, 0, index, 1 );
			// $$ 비출력프레임 $$	// $$
			mpi.SetTableForItemParam( i, 1, index, 4 );
			mpi.SetTableForItemParam( i, 2, index, 5 );
			mpi.SetTableForItemParam( i, 3, index, 6 );
			// $$ 텍스트 사이즈 체인지 $$	// $$
			mpi.SetTableForItemParamTextColorChanger( i, 4, btn );
			// $$ 머리 아이콘 $$	// $$
			mpi.SetTableForItemParam( (short)i, 5, new StatusIconChanger(mat,btn.m_list[2],btn.m_list[3]) );
			mpi.SetTableForItemParam( i, 6, index, 7 );
		}
		// $$ 뒤로돌아감 $$	// $$
		Sub_BackButton( mpi ).transform.parent = root.transform;
		
		return mpi;
	}
	
	//! メンバー移動の作成
	// $$ 멤버 데리고 가기 $$	// $$$$
	public static MenuPortItem Make_MemberShift( short port, short type )
	{
		MenuPortItem mpi = new MenuPortItem( port, type );
		// info is the first part added, and the four status panels below are parented to its
		// transform.
		MenuParts info = MenuParts.CreateBuildFrameParts( 268, 6, 0, 0, -2, true, false );
		info.SetButtonColliderOut( -1, 128 );
		mpi.AddParts( info );
		
		const float KEY_ICON_MAN = 44.0f;

		// Four rows at y = 519 - 130 * i, which is 519, 389, 259 and 129.
		for( short i = 0; i < 4; ++i ) {
			MenuParts status = MenuParts.Create(1);
			status.AddIcon( 0, 10.0f, 0, 0, 0, false, 0.95f );
			// $$ 캐릭터명 재지정 $$	// $$
			status.ChangeParts( 13, true, false );
			// The material is taken after ChangeParts(13) and before the two icons added with it,
			// which the StatusIconChanger below receives as entries 1 and 2.
			Material mat = status.m_maker.GetNowMaterial();
			status.AddIcon( 0, KEY_ICON_MAN, 2.0f, 0, 0, false, 1.1f );
			status.AddIcon( 0, KEY_ICON_MAN, 2.0f, -18, 0, false, 1.1f );
			status.Build( 0, 6, 5, 4, 519-130*i, info.transform );
			
			MenuParts.APPLY_HERO = 1;
			// $$ 캐릭터명 $$	// $$
			status.AddTextMesh( new Vector3(63,0,-2), TEXT_SIZE, TextAlignment.Left, TextAnchor.UpperLeft );
			// $$ 케미컬 $$	// $$
			status.AddTextMesh( new Vector3(14,0,-24), 9.0f, TextAlignment.Left, TextAnchor.UpperLeft, 1.02f ).GetComponent<TextMesh>().tabSize = ((GetLangages.m_langagesNumber==2)?5:8);
			// $$ 나이 $$	// $$
			status.AddTextMesh( new Vector3(1,0,-1), TEXT_SIZE3, TextAlignment.Left, TextAnchor.UpperLeft );
			
			// Code slot i stores this panel's part index, and slots 0 to 5 of row i point into the
			// same panel.
			short index = mpi.AddParts( status );
			mpi.SetTableForCode( i, index );
			// $$ 캐릭터명 $$	// $$
			mpi.SetTableForItemParam( i, 0, index, 0 );
			// $$ 커서 $$	// $$
			mpi.SetTableForItemParam( i, 1, index, 3 );
			// $$ 나이 $$	// $$
			mpi.SetTableForItemParam( i, 2, index, 4 );
			mpi.SetTableForItemParam( i, 3, index, 5 );
			// $$ 텍스트 사이즈 체인지 $$	// $$
			mpi.SetTableForItemParamTextColorChanger( i, 4, status );
			// $$ 머리 아이콘 $$	// $$
			mpi.SetTableForItemParam( i, 5, new StatusIconChanger(mat,status.m_list[1],status.m_list[2]) );
		}
		
		
		return mpi;
	}

/*=============================================================================
	MAP Sub
================================================================================*/
	public static MenuPortItem Make_MapButton( short port, short type )
	{
		MenuPortItem mpi = new MenuPortItem( port, type );
		// Type 0 gets a taller window (112 against 47) because only that type adds the extra
		// button below.
		MenuParts root = MenuParts.CreateWindow0( 54.0f, (type == 0) ? 112 : 47 );
		root.Build( 8, 8, 2, 0, -2, null );
		mpi.AddParts( root );
		
		// $$ 돌아가는 버튼 $$	// $$
		Sub_BackButton( mpi, bExternalToggle:true ).transform.parent = root.transform;
		if (type==0) {
			// $$ Sタイトル場所 $$	// $$$$
			MenuParts sym = MenuParts.CreateButton( 32.0f, 23.5f, -1, 2 );
			sym.ChangeParts( 3, false, false );
			sym.AddIcon( 4, 0, 4, 0, 2, false, 1.2f );
			sym.Build( 4, 6, 412.5f, 4, 100, root.transform );
			// The index returned by AddParts is passed straight into the table, so parameter 0 of
			// slot 0 refers to element 1 of sym.
			mpi.SetTableForItemParam( 0, 0, mpi.AddParts( sym ), 1 );
		}
		
		return mpi;
	}
	
/*=============================================================================
	CITY MAP
================================================================================*/
    //! CITYマップメニュー
	// $$ CITY マップ $$	// $$$$
    public static MenuPortItem Make_CityMap( short port, short type )
	{
		MenuPortItem item = new MenuPortItem( port, type );

		MenuParts cityMapStage = MenuParts.CreateWindow0( 430.0f, 319.5f );
		MenuParts stp = MenuParts.Create( 3 );
		// The stage is made a button before Build, and its hit test below accepts every ray.
		cityMapStage.SetButton(-1,2);
		// The hit callback returns true for every ray, so any ray counts as hitting the map stage.
		cityMapStage.m_isHit = (ref Ray ray) => { return true; };
		cityMapStage.Build( 0, 0, -2, 0, 2, null );
		item.AddParts( cityMapStage );
		
		stp.AddIcon( Vector3.zero, 31, true, 0.5f );
		stp.Build( 6, 0, 0, 12, 0, null );
		item.AddParts( stp );
		
		// The ICityMap changer gets both the item and the stp marker part.
		item.SetTableForItemParam( 0, 0,
			new ICityMap( item, stp ));
		// $$ 깜빡임처리 $$	// $$
		item.SetTableForCode(  1, (short flag)=>
		{
		});
		
		item.SetTableForCode(  2, (short flag)=>
		{
		});
		
		item.SetTableForCode(  3, (short flag)=>
		{
		});
		
		item.SetTableForCode(  4, (short flag)=>
		{
		});
		
		item.SetTableForCode(  5, (short flag)=>
		{
		});
		
		return item;
	}

/*=============================================================================
	SHOP MAP
================================================================================*/
    //! SHOPマップメニュー
	// $$ SHOP MAP $$	// $$
    public static MenuPortItem Make_ShopMap( short port, short type )
	{
		MenuPortItem mpi = new MenuPortItem( port, type );

		MenuParts top = MenuParts.CreateWindow0( 430.0f, 319.5f );
		top.Build( 0, 0, -2, 0, 2, null );
		mpi.AddParts( top );
		
		// $$ 샵 스프라이트 $$	// $$
		MenuParts shop = MenuParts.CreateFromTexture( "Menu/map/shop", true, 0.75f );
		// The shop picture is built on its own, then scaled to 0.99 and parented under the window.
		shop.Build( 0, 0, 2, 2, -2, null );
		shop.transform.localScale = new Vector3(0.99f, 0.99f, 0.99f);
		shop.transform.parent = top.transform;
		
		// $$ 오른쪽 그림 $$	// $$
		mpi.AddParts( shop );

		MenuParts frame = MenuParts.CreateBuildFrameParts( 190, 1, 0, 4, 0, false, false );
		frame.transform.parent = top.transform;
		// $$ 샵 이름 $$	// $$
		frame.AddTextMesh( 1, 0, 8, -48, TEXT_SIZE, TextAlignment.Center, TextAnchor.MiddleCenter ).transform.parent = frame.transform;
		// $$ 이동거리 $$	// $$
		frame.AddTextMesh( 0, 52, 8, -80, 9, TextAlignment.Left, TextAnchor.UpperLeft, 1.8f ).transform.parent = frame.transform;
		// $$ 이동시간 $$	// $$
		frame.AddTextMesh( 0, 379, 8, -80, 9, TextAlignment.Right, TextAnchor.UpperRight, 1.8f ).transform.parent = frame.transform;
		// page is kept so code 1 can toggle it; the two arrows below are its children.
		GameObject page = frame.AddTextMesh( 1, 0, 9, -315.5f, TEXT_SIZE, TextAlignment.Center, TextAnchor.MiddleCenter );
		short index = mpi.AddParts( frame );
		// Code 0 stores the frame's part index, while code 1 is a callback.
		mpi.SetTableForCode( 0, index );
		mpi.SetTableForCode( 1, (short flag)=>
		{
			// A zero flag hides the page text and, through SetActiveRecursively, both arrow
			// buttons parented under page.
			page.SetActiveRecursively( flag != 0 );
		});
		// Parameters 0 to 3 of slot 0 map to elements 1 to 4 of the frame in the order its text
		// meshes were added.
		mpi.SetTableForItemParam( 0, 0, index, 1 );
		// $$ 행선지 $$	// $$
		mpi.SetTableForItemParam( 0, 1, index, 2 );
		// $$ 거리 $$ // $$
		mpi.SetTableForItemParam( 0, 2, index, 3 );
		// $$ 시간 $$	// $$
		mpi.SetTableForItemParam( 0, 3, index, 4 );
		
		// $$ 좌우 표시 $$	// $$
		MenuParts arry = MenuParts.CreateButtonIcon( 10, 0, 1, -1, 8 );
		// The arrows sit at x -190 and +190, mirrored under the page text.
		arry.Build( 4, 1, -190, 9, -311.5f, page.transform );
		mpi.AddParts( arry );
		
		arry = MenuParts.CreateButtonIcon( 10, 1, 1, -1, 4 );
		arry.Build( 4, 1, 190, 9, -311.5f, page.transform );
		mpi.AddParts( arry );
		
		return mpi;
	}

/*=============================================================================
	WORLD MAP
================================================================================*/
	// $$ World Large $$	// $$$$
	private static Color32[] LoadLargeWorldMap( short flag )
	{
		// 1048576 = 1024 * 1024, one Color32 per pixel of the full map.
		Color32[] image = new Color32[1048576];
		// $$ 원본불러옴 $$	// $$
		TextAsset tex = Resources.Load( "Menu/map/dsdq4lmap0_1024" ) as TextAsset;
		// The bytes are copied out before the asset is unloaded on the next step, so the loop
		// reads ori_tex and not the unloaded asset.
		byte[] ori_tex = tex.bytes;
		// $$ 메모리 재생 피함 $$	// $$
		Resources.UnloadAsset(tex);
		
		int i, pi;
		
		// Each pixel takes three consecutive bytes as r, g, b with alpha set to 255, so the
		// resource must hold at least 3 * 1048576 bytes.
		for( i = pi = 0; i < 1048576; ++i ) {
			image[i].r = ori_tex[pi++];
			image[i].g = ori_tex[pi++];
			image[i].b = ori_tex[pi++];
			image[i].a = 255;
		}
		
		// Every c_mapDiff entry gets the finished base image and the same flag, in table order,
		// after all pixels are filled.
		foreach( MAP_DIFF table in c_mapDiff ) {
			table.CheckSet( image, flag );
		}
		return image;
	}
	// $$ WORLDマップメニュー $$	// $$
	public static MenuPortItem Make_WorldLargeMap( short port, short type )
	{
		Vector2 pos = Vector2.zero;
		
		MenuPortItem mpi = new MenuPortItem( port, type );
		MenuParts info = MenuParts.CreateWindow0( 430.0f, 319.5f );
		MenuParts posf = MenuParts.Create( 3 );
		MenuParts map = null;
		mpi.SetTableForCode( 0, (short flag)=>
		{
			// A new texture is built each time code 0 fires, from the image returned for that
			// flag.
			Texture2D tex = new Texture2D( 1024, 1024, TextureFormat.RGB24, false );
			tex.SetPixels32( LoadLargeWorldMap( flag ) );
            tex.Apply();
			// map is assigned only here, so codes 1 and 2, which use map, need code 0 to have run
			// first.
			map = MenuParts.CreateFromTextureWindow( tex, 256, 192 );
			map.Build( 0, 0, 2, 12, -2, null );
			map.transform.localScale = new Vector3(0.99f, 0.99f, 0.99f);
			// 0.25 = 256/1024 and 0.1875 = 192/1024, so the window shows a 256x192 pixel region of
			// the texture.
			map.renderer.material.SetTextureScale("_MainTex", new Vector2(0.25f, 0.1875f));
			mpi.AddParts( map );
			// The texture is added to the map part's m_uol list and the local reference is then
			// cleared.
			map.m_uol.Add( tex );
			tex = null;
		});
		mpi.SetTableForCode( 1, (short posx)=>
		{
			// pos is captured by both callbacks, so setting x keeps the last y. Subtracting
			// 128/1024 centres the view on posx: posx 512 gives offset 0.375.
			pos.x = (posx / 1024.0f) - 0.125f;
			map.renderer.material.SetTextureOffset("_MainTex", pos);
		});
		mpi.SetTableForCode( 2, (short posy)=>
		{
			// posy is shifted down by 1024 and then by 96/1024, half the visible height, e.g. posy
			// 512 gives -0.5 - 0.09375 = -0.59375.
			pos.y = ((posy-1024) / 1024.0f) - 0.09375f;
			map.renderer.material.SetTextureOffset("_MainTex", pos);
		});
		info.Build( 0, 0, -2, 0, 2, null );
		mpi.AddParts( info );
		
		posf.AddIcon( Vector3.zero, 31, true );
		// posf holds one icon and is parented under the window after it is built.
		posf.Build( 6, 1, 0, 16, -168.75f, null );
		posf.transform.parent = info.transform;
		
		mpi.AddParts( posf );
		
		return mpi;
	}

/*=============================================================================
	MONSTER_ENCYCLOPEDIA_CHANGE
================================================================================*/
	//! 第一图鑑radioボタン作成
	// $$ 도감버튼을 만든다 $$	// $$
    private static GameObject Sub_MonsterEncyclopediaButton( MenuPortItem item, Transform parent, short bid, float x, float y )
	{
		MenuParts p;
		// Language 1 gets a wider button (168 against 160) and shifts the label left to -93.5
		// instead of -85.5.
		if (GetLangages.m_langagesNumber==1) {
			p = MenuParts.CreateButton( 168.0f, 14.0f, bid, 16 );
			p.Build( 4, 4, x, 4, y, parent );
			p.AddTextMesh( new Vector3(-93.5f,4,0.5f), 9.0f, TextAlignment.Left, TextAnchor.MiddleLeft );
		} else {
			p = MenuParts.CreateButton( 160.0f, 14.0f, bid, 16 );
			p.Build( 4, 4, x, 4, y, parent );
			p.AddTextMesh( new Vector3(-85.5f,4,0.5f), 9.0f, TextAlignment.Left, TextAnchor.MiddleLeft );
		}
		short index = item.AddParts( p );
		// The button id bid is used as both the code slot and the parameter slot, so each button
		// needs its own bid.
		item.SetTableForCode( bid, index );
		item.SetTableForItemParam( bid, 0, index, 0 );
		item.SetTableForItemParam( bid, 1, index, 1 );
		
		// Returns the button's game object to the caller; the item keeps its own reference through
		// AddParts.
		return p.gameObject;
	}
}
