/*
 * Builds the battle menu windows and a few casino and stadium controls out of MenuParts, each
 * wrapped in a MenuPortItem. A Make_ method creates the item, builds a frame with header text
 * meshes, and calls Sub_ helpers that build one button each and register it on the same item.
 * Every helper keeps the same order: build a MenuParts, call AddParts to get its index, then
 * record that index in the item's tables. SetTableForItemParam links a parameter slot to one entry
 * of that part's m_list, and SetTableForCode links a code to a part or a callback. The static
 * MenuParts.APPLY_HERO and GetLangages.m_langagesNumber are shared settings read during building.
 */
using UnityEngine;

public partial class MenuPortItemTable
{
  /// <summary>
  /// Builds the four-command battle window: frame 198 with one header text, a back button, and a
  /// 2x2 grid of Sub_BattleAction buttons (ids 0 to 3) placed at plus or minus BATTLE_BUTTON_X on
  /// rows BATTLE_BUTTON_Y1 and BATTLE_BUTTON_Y2.
  /// </summary>
  public static MenuPortItem Make_BattleAction(short port, short type)
  {
    MenuPortItem menuPortItem = new MenuPortItem(port, type);
    MenuParts menuParts = MenuParts.CreateBuildFrameParts(198, 6, 0.0f, 0.0f, -2f, false);
    // APPLY_HERO is static, so it is set right before the AddTextMesh call it should apply to;
    // every builder here sets it again before its own text meshes.
    MenuParts.APPLY_HERO = 1;
    menuParts.AddTextMesh(new Vector3(48f, 4f, 236f), 9f, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);
    // Code 4, slot 0 goes to the frame's m_list entry 1, which is the header text mesh added on
    // the line above, after the frame's own entry.
    menuPortItem.SetTableForItemParam(4, 0, menuPortItem.AddParts(menuParts), 1);
    Sub_BackButton(menuPortItem).transform.parent = menuParts.transform;
    Sub_BattleAction(menuPortItem, 0, 10, menuParts.transform, -BATTLE_BUTTON_X, 4f, BATTLE_BUTTON_Y1, 136, 20f);
    Sub_BattleAction(menuPortItem, 1, 12, menuParts.transform, BATTLE_BUTTON_X, 4f, BATTLE_BUTTON_Y1, 136, 20f);
    Sub_BattleAction(menuPortItem, 2, 9, menuParts.transform, -BATTLE_BUTTON_X, 4f, BATTLE_BUTTON_Y2, 136, 20f);
    Sub_BattleAction(menuPortItem, 3, 8, menuParts.transform, BATTLE_BUTTON_X, 4f, BATTLE_BUTTON_Y2, 136, 20f);
    return menuPortItem;
  }

  /// <summary>
  /// Builds four MonsterNamePlate objects that share one MonsterMarkList, so plates and marks
  /// belong to the same item and can be positioned together.
  /// </summary>
  public static MenuPortItem Make_MonsterName(short port, short type)
  {
    MenuPortItem item = new MenuPortItem(port, type);
    MonsterNameLayout layout = new MonsterNameLayout();
    layout.list = new MonsterNamePlate[4];
    layout.mlist = new MonsterMarkList(item);
    for (int index = 0; index < 4; ++index)
      layout.list[index] = new MonsterNamePlate(item, layout.mlist, index);
    // Codes 4 and 5 are routed to the methods of layout, which keeps the plate list alive.
    item.SetTableForCode(4, layout.PlacePlates);
    item.SetTableForCode(5, layout.PlaceMarks);
    return item;
  }

  /// <summary>
  /// Adds one target button. Its icon value is 5 + buttonId, so button 2 shows icon 7. The button
  /// id is also the code and the parameter group that point back to it.
  /// </summary>
  public static void Sub_BattleTarget(
    MenuPortItem item,
    short buttonId,
    Transform parent,
    float x,
    float y,
    float z)
  {
    MenuParts menuParts = MenuParts.CreateButton(142f, 20f, buttonId, 16);
    menuParts.ChangeParts(6, true);
    menuParts.AddIcon(3, -26f, 0.0f, 0.0f, 5 + buttonId, false, 0.5f);
    // Build runs before the text mesh is added. This places the mesh in the button's m_list at the
    // index that SetTableForItemParam uses below (entry 2).
    menuParts.Build(4, 7, x, y, z, parent);
    MenuParts.APPLY_HERO = 1;
    // A tab size of 25 lets tab-separated text in one string line up in columns inside the
    // 142-wide button.
    menuParts.AddTextMesh(new Vector3(-76f, 4f, 5f), 9f, TextAlignment.Left, TextAnchor.MiddleLeft, 0.55f).GetComponent<TextMesh>().tabSize = 25f;
    short parts = item.AddParts(menuParts);
    item.SetTableForCode(buttonId, parts);
    item.SetTableForItemParam(buttonId, 0, parts, 2);
  }

  /// <summary>
  /// Ally target window: frame 199, two header texts linked to code 4 slots 0 and 1 (m_list entries
  /// 1 and 2), a back button, and four Sub_BattleTarget buttons in the shared 2x2 grid.
  /// </summary>
  public static MenuPortItem Make_BattleTarget(short port, short type)
  {
    MenuPortItem menuPortItem = new MenuPortItem(port, type);
    MenuParts menuParts = MenuParts.CreateBuildFrameParts(199, 6, 0.0f, 0.0f, -2f, false);
    MenuParts.APPLY_HERO = 1;
    menuParts.AddTextMesh(new Vector3(48f, 4f, 236f), 9f, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);
    menuParts.AddTextMesh(new Vector3(138.5f, 4f, 236f), 9f, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);
    int frameIndex = menuPortItem.AddParts(menuParts);
    menuPortItem.SetTableForItemParam(4, 0, frameIndex, 1);
    menuPortItem.SetTableForItemParam(4, 1, frameIndex, 2);
    Sub_BackButton(menuPortItem).transform.parent = menuParts.transform;
    Sub_BattleTarget(menuPortItem, 0, menuParts.transform, -BATTLE_BUTTON_X, 4f, BATTLE_BUTTON_Y1);
    Sub_BattleTarget(menuPortItem, 1, menuParts.transform, BATTLE_BUTTON_X, 4f, BATTLE_BUTTON_Y1);
    Sub_BattleTarget(menuPortItem, 2, menuParts.transform, -BATTLE_BUTTON_X, 4f, BATTLE_BUTTON_Y2);
    Sub_BattleTarget(menuPortItem, 3, menuParts.transform, BATTLE_BUTTON_X, 4f, BATTLE_BUTTON_Y2);
    return menuPortItem;
  }

  /// <summary>
  /// Enemy target window: frame 201. It matches the ally version but adds a third, left-aligned
  /// header at x 191.5, linked to code 4 slot 2 (m_list entry 3).
  /// </summary>
  public static MenuPortItem Make_BattleEnemyTarget(short port, short type)
  {
    MenuPortItem menuPortItem = new MenuPortItem(port, type);
    MenuParts menuParts = MenuParts.CreateBuildFrameParts(201, 6, 0.0f, 0.0f, -2f, false);
    MenuParts.APPLY_HERO = 1;
    menuParts.AddTextMesh(new Vector3(48f, 4f, 236f), 9f, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);
    menuParts.AddTextMesh(new Vector3(138.5f, 4f, 236f), 9f, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);
    menuParts.AddTextMesh(new Vector3(191.5f, 4f, 236f), 9f, TextAlignment.Left, TextAnchor.MiddleLeft, 1f);
    int frameIndex = menuPortItem.AddParts(menuParts);
    menuPortItem.SetTableForItemParam(4, 0, frameIndex, 1);
    menuPortItem.SetTableForItemParam(4, 1, frameIndex, 2);
    menuPortItem.SetTableForItemParam(4, 2, frameIndex, 3);
    Sub_BackButton(menuPortItem).transform.parent = menuParts.transform;
    Sub_BattleTarget(menuPortItem, 0, menuParts.transform, -BATTLE_BUTTON_X, 4f, BATTLE_BUTTON_Y1);
    Sub_BattleTarget(menuPortItem, 1, menuParts.transform, BATTLE_BUTTON_X, 4f, BATTLE_BUTTON_Y1);
    Sub_BattleTarget(menuPortItem, 2, menuParts.transform, -BATTLE_BUTTON_X, 4f, BATTLE_BUTTON_Y2);
    Sub_BattleTarget(menuPortItem, 3, menuParts.transform, BATTLE_BUTTON_X, 4f, BATTLE_BUTTON_Y2);
    return menuPortItem;
  }

  /// <summary>
  /// Adds a wider 166 button with no icon. Its single text mesh sits at m_list entry 1, and
  /// parameter slot 1 of the same button id is kept for the text color changer.
  /// </summary>
  public static void Sub_BattlePartyTarget(
    MenuPortItem item,
    short buttonId,
    Transform parent,
    float x,
    float y,
    float z)
  {
    MenuParts menuParts = MenuParts.CreateButton(166f, 20f, buttonId, 16);
    menuParts.ChangeParts(3, false);
    menuParts.Build(4, 7, x, y, z, parent);
    // This value is 2, while the other builders here use 1.
    MenuParts.APPLY_HERO = 2;
    // Language 1 uses font size 9. Every other language uses the smaller 7.05, so longer strings
    // still fit the same width.
    if (GetLangages.m_langagesNumber == 1)
      menuParts.AddTextMesh(new Vector3(0.0f, 4f, -0.5f), 9f, TextAlignment.Center, TextAnchor.MiddleCenter, 1.1f);
    else
      menuParts.AddTextMesh(new Vector3(0.0f, 4f, -0.5f), 7.05f, TextAlignment.Center, TextAnchor.MiddleCenter, 1.1f);
    short parts = item.AddParts(menuParts);
    item.SetTableForCode(buttonId, parts);
    item.SetTableForItemParam(buttonId, 0, parts, 1);
    item.SetTableForItemParamTextColorChanger(buttonId, 1, menuParts);
  }

  /// <summary>
  /// Party target window. It reuses frame 201 and its three header slots, but it places the
  /// Sub_BattlePartyTarget buttons at fixed points: x = -107 or 107, rows z = 182 and 124.
  /// </summary>
  public static MenuPortItem Make_BattlePartyTarget(short port, short type)
  {
    MenuPortItem menuPortItem = new MenuPortItem(port, type);
    MenuParts menuParts = MenuParts.CreateBuildFrameParts(201, 6, 0.0f, 0.0f, -2f, false);
    MenuParts.APPLY_HERO = 1;
    menuParts.AddTextMesh(new Vector3(48f, 4f, 236f), 9f, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);
    menuParts.AddTextMesh(new Vector3(138.5f, 4f, 236f), 9f, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);
    menuParts.AddTextMesh(new Vector3(191.5f, 4f, 236f), 9f, TextAlignment.Left, TextAnchor.MiddleLeft, 1f);
    int frameIndex = menuPortItem.AddParts(menuParts);
    menuPortItem.SetTableForItemParam(4, 0, frameIndex, 1);
    menuPortItem.SetTableForItemParam(4, 1, frameIndex, 2);
    menuPortItem.SetTableForItemParam(4, 2, frameIndex, 3);
    Sub_BackButton(menuPortItem).transform.parent = menuParts.transform;
    Sub_BattlePartyTarget(menuPortItem, 0, menuParts.transform, -107f, 4f, 182f);
    Sub_BattlePartyTarget(menuPortItem, 1, menuParts.transform, 107f, 4f, 182f);
    Sub_BattlePartyTarget(menuPortItem, 2, menuParts.transform, -107f, 4f, 124f);
    Sub_BattlePartyTarget(menuPortItem, 3, menuParts.transform, 107f, 4f, 124f);
    return menuPortItem;
  }

  /// <summary>
  /// Item button for language 1 is 156 wide; for other languages it is 136. It holds a left icon
  /// and a small second icon. Slots 0, 1 and 2 map to m_list entries 1, 2 and 3, so the two icons
  /// and the text mesh must be added in this order.
  /// </summary>
  public static void Sub_BattleItem(
    MenuPortItem item,
    short buttonId,
    Transform parent,
    float x,
    float y,
    float z)
  {
    MenuParts menuParts = GetLangages.m_langagesNumber != 1 ? MenuParts.CreateButton(136f, 20f, buttonId, 16) : MenuParts.CreateButton(156f, 20f, buttonId, 16);
    // Each ChangeParts call before an AddIcon picks the kind of part that icon becomes. Changing
    // the order would swap which m_list entries the slots reach.
    menuParts.ChangeParts(0, false);
    menuParts.AddIcon(3, 8f, 4f, 0.0f, 0, false, 0.8f);
    menuParts.ChangeParts(6, false);
    menuParts.AddIcon(6, 0.0f, 6f, 0.0f, 0, false, 0.6f);
    menuParts.Build(4, 7, x, y, z, parent);
    menuParts.AddTextMesh(new Vector3(-36f, 4f, 0.0f), 8.5f, TextAlignment.Left, TextAnchor.MiddleLeft, 1.05f);
    short parts = item.AddParts(menuParts);
    item.SetTableForCode(buttonId, parts);
    item.SetTableForItemParam(buttonId, 0, parts, 1);
    item.SetTableForItemParam(buttonId, 1, parts, 2);
    item.SetTableForItemParam(buttonId, 2, parts, 3);
  }

  /// <summary>
  /// Tactics button. Besides text and icons it registers a callback under its button id. Code 0
  /// hides the button. Codes 1 to 4 show it, move the title and set the icon values through
  /// m_intChanger. Code 4 also shows the button in the reversed state.
  /// </summary>
  public static void Sub_BattleTactics(
    MenuPortItem item,
    short buttonId,
    Transform parent,
    float x,
    float y,
    float z)
  {
    MenuParts mp = MenuParts.CreateButton(136f, 20f, buttonId, 16);
    mp.ChangeParts(2, false);
    // These three icons become m_list entries 1, 2 and 3, which the callback changes by index.
    // Adding another icon before them would shift those indices.
    mp.AddIcon(3, 41f, 4f, 10f, 0, false, 0.275f);
    mp.ChangeParts(1, false);
    mp.AddIcon(4, -42f, 4f, 4f, 24, false, 1f);
    mp.ChangeParts(3, false);
    mp.AddIcon(4, -49f, 4f, 0.0f, 58, false, 1f);
    mp.Build(4, 7, x, y, z, parent);
    MenuParts.APPLY_HERO = 1;
    // The title object is captured by the callback below so later codes can move it. The second
    // text mesh is never moved.
    GameObject title = mp.AddTextMesh(new Vector3(3f, 4f, 9f), 8.5f, TextAlignment.Left, TextAnchor.MiddleLeft, 1f);
    mp.AddTextMesh(new Vector3(-78f, 4f, -13f), 7.5f, TextAlignment.Left, TextAnchor.MiddleLeft, 1f);
    short index = item.AddParts(mp);
    // The callback resets the button state on every call, so a code other than 4 returns it to
    // normal. A code outside 0 to 4 changes nothing but that state.
    item.SetTableForCode(buttonId, code =>
    {
      bool reversed = false;
      switch (code)
      {
        case 0:
          // Code 0 returns before the state line. A hidden button keeps whatever button state it
          // had.
          mp.gameObject.SetActiveRecursively(false);
          return;
        case 1:
          title.transform.localPosition = new Vector3(3f, 4f, 9f);
          mp.gameObject.SetActiveRecursively(true);
          mp.m_list[2].m_intChanger(24);
          mp.m_list[3].m_intChanger(58);
          break;
        case 2:
          mp.gameObject.SetActiveRecursively(true);
          // Codes 2 and 3 move the title to (-6, 0), left and vertically centred. Codes 1 and 4
          // put it back at (3, 9), the same place it was built at.
          title.transform.localPosition = new Vector3(-6f, 4f, 0.0f);
          // Only codes 2 and 3 set entry 1. Codes 1 and 4 keep its last value, so the icon it
          // shows depends on what was set before.
          mp.m_list[1].m_intChanger(18);
          mp.m_list[2].m_intChanger(22);
          mp.m_list[3].m_intChanger(58);
          break;
        case 3:
          mp.gameObject.SetActiveRecursively(true);
          title.transform.localPosition = new Vector3(-6f, 4f, 0.0f);
          mp.m_list[1].m_intChanger(18);
          mp.m_list[2].m_intChanger(24);
          mp.m_list[3].m_intChanger(40);
          break;
        case 4:
          title.transform.localPosition = new Vector3(3f, 4f, 9f);
          mp.gameObject.SetActiveRecursively(true);
          mp.m_list[2].m_intChanger(24);
          mp.m_list[3].m_intChanger(58);
          reversed = true;
          break;
      }
      mp.m_button.m_intChanger(reversed ? MenuParts.BUTTON_STATE_REVERSE : MenuParts.BUTTON_STATE_NORMAL);
    });
    // Slot 0 is the title (entry 4's neighbour, entry 1 is an icon, so the title is entry 4 only
    // if icons come first): slots 0, 1 and 2 map to m_list entries 1, 4 and 5, and slot 3 is the
    // text color changer.
    item.SetTableForItemParam(buttonId, 0, index, 1);
    item.SetTableForItemParam(buttonId, 1, index, 4);
    item.SetTableForItemParam(buttonId, 2, index, 5);
    item.SetTableForItemParamTextColorChanger(buttonId, 3, mp);
  }

  /// <summary>
  /// Magic or skill button, 136 wide by default. The title is centred with
  /// eIndent.CalcLocalPosition. A small green second line is added below it: left-aligned with a
  /// tab size of 8 for language 1, and right-aligned at x 80 for other languages.
  /// </summary>
  public static void Sub_BattleMagic(
    MenuPortItem item,
    short buttonId,
    Transform parent,
    float x,
    float y,
    float z,
    int w = 136)
  {
    MenuParts p = MenuParts.CreateButton(w, 20f, buttonId, 16);
    p.Build(4, 7, x, y, z, parent);
    Transform title = p.AddTextMesh(eIndent.CalcLocalPosition(p.gameObject, 4, 0.0f, 4f, 0.0f), 9.5f, TextAlignment.Center, TextAnchor.MiddleCenter, 1f).transform;
    if (GetLangages.m_langagesNumber == 1)
    {
      GameObject secondLine = p.AddTextMesh(new Vector3(12f, 4f, -15f), 6f, TextAlignment.Left, TextAnchor.MiddleLeft, 1.05f);
      secondLine.GetComponent<TextMesh>().tabSize = 8f;
      MenuParts.SetTextColor(secondLine.renderer, MenuParts.TEXT_COLOR_GREEN);
    }
    else
      MenuParts.SetTextColor(p.AddTextMesh(new Vector3(80f, 4f, -15f), 6f, TextAlignment.Right, TextAnchor.MiddleRight, 1.05f).renderer, MenuParts.TEXT_COLOR_GREEN);
    short index = item.AddParts(p);
    // Code 1 centres the title on one line. Code 2 raises it (z 10 for language 1, z 8 otherwise)
    // to make room for the green line. Any nonzero code shows the button and code 0 hides it.
    // Other nonzero codes show it without moving the title.
    item.SetTableForCode(buttonId, code =>
    {
      switch (code)
      {
        case 1:
          title.localPosition = new Vector3(0.0f, 4f, 0.0f);
          break;
        case 2:
          title.localPosition = new Vector3(0.0f, 4f, GetLangages.m_langagesNumber == 1 ? 10f : 8f);
          break;
      }
      p.gameObject.SetActiveRecursively(code != 0);
    });
    item.SetTableForItemParam(buttonId, 0, index, 1);
    item.SetTableForItemParam(buttonId, 1, index, 2);
  }

  /// <summary>
  /// Paged list window. Type 2 uses frame 198, and any other type uses 199. A paging text menu and
  /// left and right arrow buttons sit under the frame. Type 0 then fills in four magic buttons,
  /// type 1 four item buttons and type 2 four tactics buttons. Any other type gets no list buttons.
  /// </summary>
  public static MenuPortItem Make_BattleIM(short port, short type)
  {
    MenuPortItem item = new MenuPortItem(port, type);
    MenuParts frame = MenuParts.CreateBuildFrameParts(type == 2 ? 198 : 199, 6, 0.0f, 0.0f, -2f, false, true);
    MenuParts paging = MenuParts.CreateBuildTextMenu(7, 0.0f, 4f, 83f, null, 9f, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);
    // The paging menu is reparented under the frame, so moving or hiding the frame also moves or
    // hides the page indicator and the arrows built under it.
    paging.transform.parent = frame.transform;
    MenuParts.APPLY_HERO = 1;
    frame.AddTextMesh(new Vector3(48f, 4f, 236f), 9f, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);
    MenuParts.APPLY_HERO = 1;
    frame.AddTextMesh(new Vector3(138.5f, 4f, 236f), 9f, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);
    MenuParts.APPLY_HERO = 1;
    frame.AddTextMesh(new Vector3(191.5f, 4f, 236f), 9f, TextAlignment.Left, TextAnchor.MiddleLeft, 1f);
    int frameIndex = item.AddParts(frame);
    // Code 4 slot 3 targets entry 0, the frame itself. Slots 0 to 2 target the three header texts
    // at entries 1 to 3.
    item.SetTableForItemParam(4, 3, frameIndex, 0);
    item.SetTableForItemParam(4, 0, frameIndex, 1);
    item.SetTableForItemParam(4, 1, frameIndex, 2);
    item.SetTableForItemParam(4, 2, frameIndex, 3);
    short pagingIndex = item.AddParts(paging);
    item.SetTableForItemParam(5, 0, pagingIndex, 0);
    item.SetTableForCode(5, pagingIndex);
    // Both arrows are built with paging.transform as their parent, at x -198 and 198, and are tied
    // to the PAD_L and PAD_R pads.
    MenuParts leftArrow = MenuParts.CreateButtonIcon(3, 34, 1.2f, -1, PAD_L);
    leftArrow.Build(4, 7, -198f, 4f, 87f, paging.transform);
    item.SetTableForCode(1, item.AddParts(leftArrow));
    MenuParts rightArrow = MenuParts.CreateButtonIcon(3, 35, 1.2f, -1, PAD_R);
    rightArrow.Build(4, 7, 198f, 4f, 87f, paging.transform);
    item.SetTableForCode(1, item.AddParts(rightArrow));
    Sub_BackButton(item).transform.parent = frame.transform;
    switch (type)
    {
      case 0:
        // The magic buttons here share one width: 156 for language 1 and 136 for others, matching
        // the item button widths.
        int w = GetLangages.m_langagesNumber == 1 ? 156 : 136;
        Sub_BattleMagic(item, 0, frame.transform, -BATTLE_BUTTON_X, 4f, BATTLE_BUTTON_Y1, w);
        Sub_BattleMagic(item, 1, frame.transform, BATTLE_BUTTON_X, 4f, BATTLE_BUTTON_Y1, w);
        Sub_BattleMagic(item, 2, frame.transform, -BATTLE_BUTTON_X, 4f, BATTLE_BUTTON_Y2, w);
        Sub_BattleMagic(item, 3, frame.transform, BATTLE_BUTTON_X, 4f, BATTLE_BUTTON_Y2, w);
        break;
      case 1:
        Sub_BattleItem(item, 0, frame.transform, -BATTLE_BUTTON_X, 4f, BATTLE_BUTTON_Y1);
        Sub_BattleItem(item, 1, frame.transform, BATTLE_BUTTON_X, 4f, BATTLE_BUTTON_Y1);
        Sub_BattleItem(item, 2, frame.transform, -BATTLE_BUTTON_X, 4f, BATTLE_BUTTON_Y2);
        Sub_BattleItem(item, 3, frame.transform, BATTLE_BUTTON_X, 4f, BATTLE_BUTTON_Y2);
        break;
      case 2:
        Sub_BattleTactics(item, 0, frame.transform, -BATTLE_BUTTON_X, 4f, BATTLE_BUTTON_Y1);
        Sub_BattleTactics(item, 1, frame.transform, BATTLE_BUTTON_X, 4f, BATTLE_BUTTON_Y1);
        Sub_BattleTactics(item, 2, frame.transform, -BATTLE_BUTTON_X, 4f, BATTLE_BUTTON_Y2);
        Sub_BattleTactics(item, 3, frame.transform, BATTLE_BUTTON_X, 4f, BATTLE_BUTTON_Y2);
        break;
    }
    return item;
  }

  /// <summary>
  /// Builds two standalone 120-wide buttons with ids 0 and 1, at x -126 and 57 on the same row.
  /// Each id is also its code and parameter group, and each points at its own text mesh (m_list
  /// entry 1).
  /// </summary>
  public static MenuPortItem Make_BattleChangeButton(short port, short type)
  {
    MenuPortItem menuPortItem = new MenuPortItem(port, type);
    MenuParts leftButton = MenuParts.CreateButton(120f, 20f, 0, 16);
    // A null parent places the button in world space. This matters for the reparenting at the end
    // of the method.
    leftButton.Build(4, 7, -126f, 4f, 34f, null);
    leftButton.AddTextMesh(eIndent.CalcLocalPosition(leftButton.gameObject, 4, 0.0f, 4f, 0.0f), 9.5f, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);
    short leftIndex = menuPortItem.AddParts(leftButton);
    menuPortItem.SetTableForCode(0, leftIndex);
    menuPortItem.SetTableForItemParam(0, 0, leftIndex, 1);
    MenuParts rightButton = MenuParts.CreateButton(120f, 20f, 1, 16);
    rightButton.Build(4, 7, 57f, 4f, 34f, null);
    rightButton.AddTextMesh(eIndent.CalcLocalPosition(leftButton.gameObject, 4, 0.0f, 4f, 0.0f), 9.5f, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);
    short rightIndex = menuPortItem.AddParts(rightButton);
    menuPortItem.SetTableForCode(1, rightIndex);
    menuPortItem.SetTableForItemParam(1, 0, rightIndex, 1);
    // leftButton is reparented under rightButton only after both are built, so their positions
    // were set in the same space before nesting.
    leftButton.transform.parent = rightButton.transform;
    return menuPortItem;
  }

  /// <summary>
  /// Detail window on frame 205. Header texts sit at z 293 and two body text blocks at z 272. The
  /// item maps code 0 slots 0 to 8 to m_list entries 0 to 8 of this frame, slot 9 to a separate
  /// icon, and slot 10 to the frame's text color changer.
  /// </summary>
  public static MenuPortItem Make_BattleChangeInfo(short port, short type)
  {
    int headerZ = 293;
    int bodyZ = 272;
    MenuPortItem menuPortItem = new MenuPortItem(port, type);
    MenuParts parts = MenuParts.CreateBuildFrameParts(205, 6, 0.0f, 0.0f, -2f, false, true);
    MenuParts.APPLY_HERO = 1;
    parts.AddTextMesh(new Vector3(48f, 4f, headerZ), 9f, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);
    MenuParts.APPLY_HERO = 1;
    parts.AddTextMesh(new Vector3(138.5f, 4f, headerZ), 9f, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);
    MenuParts.APPLY_HERO = 1;
    parts.AddTextMesh(new Vector3(191.5f, 4f, headerZ), 9f, TextAlignment.Left, TextAnchor.MiddleLeft, 1f);
    parts.AddTextMesh(new Vector3(282f, 4f, headerZ), 9f, TextAlignment.Left, TextAnchor.MiddleLeft, 1f);
    // Clearing m_textColorTargetBits here comes before the body, footer and note text meshes are
    // added. Only the text meshes added after this point follow this setting.
    parts.m_textColorTargetBits = 0U;
    parts.AddTextMesh(new Vector3(33f, 4f, bodyZ), 9f, TextAlignment.Left, TextAnchor.UpperLeft, 1.125f);
    parts.AddTextMesh(new Vector3(257f, 4f, bodyZ), 9f, TextAlignment.Left, TextAnchor.UpperLeft, 1.125f);
    MenuParts.APPLY_HERO = 1;
    parts.AddTextMesh(new Vector3(95f, 4f, 55f), 9f, TextAlignment.Left, TextAnchor.UpperLeft, 1f);
    parts.AddTextMesh(new Vector3(10f, 4f, 30f), 8f, TextAlignment.Left, TextAnchor.UpperLeft, 1f);
    menuPortItem.AddParts(parts);
    // Slot n maps to entry n for n from 0 to 8. The literal parts index 0 assumes this frame was
    // the first part added to the item. Entry 0 is the frame, and entries 1 to 8 are the eight
    // text meshes above.
    for (short index = 0; index < 9; ++index)
      menuPortItem.SetTableForItemParam(0, index, 0, index);
    MenuParts icon = MenuParts.Create(2, false);
    icon.AddIcon(0, 0.0f, 0.0f, 0.0f, 0, true, 0.35f);
    // The icon is built under parts.transform at (48, 44.5), near the footer text at z 55.
    icon.Build(4, 6, 48f, 4f, 44.5f, parts.transform);
    menuPortItem.SetTableForItemParam(0, 9, menuPortItem.AddParts(icon), 0);
    menuPortItem.SetTableForItemParamTextColorChanger(0, 10, parts);
    Sub_BackButton(menuPortItem).transform.parent = parts.transform;
    return menuPortItem;
  }

  /// <summary>
  /// Confirm window on frame 202 with one Sub_BattleMagic button at (0, 144): 180 wide for language
  /// 1, default width otherwise. Codes 0 to 2 then drive that button through its callback.
  /// </summary>
  public static MenuPortItem Make_BattleGo(short port, short type)
  {
    MenuPortItem item = new MenuPortItem(port, type);
    MenuParts parts = MenuParts.CreateBuildFrameParts(202, 6, 0.0f, 0.0f, -2f, false);
    item.AddParts(parts);
    if (GetLangages.m_langagesNumber == 1)
      Sub_BattleMagic(item, 0, parts.transform, 0.0f, 4f, 144f, 180);
    else
      Sub_BattleMagic(item, 0, parts.transform, 0.0f, 4f, 144f);
    Sub_BackButton(item).transform.parent = parts.transform;
    return item;
  }

  /// <summary>
  /// Has no visible parts. Code 0 reads a parameter packet through Receive and spawns a floating
  /// number above a character: param[0] selects the character, param[1] sets the height and
  /// param[2] is passed to HoppingNumber.Create.
  /// </summary>
  public static MenuPortItem Make_BattleHoppingNumber(short port, short type)
  {
    MenuPortItem item = new MenuPortItem(port, type);
    item.SetTableForCode(0, code =>
    {
      MenuPort.Param param = item.Receive();
      Vector3 chara_pos = NativeManager.GetMeshChara(param[0]).m_chara.position;
      // The height is param[1] times 1.85, capped at 160. For example, 50 gives 92.5, and 100
      // gives 185, which is cut to 160.
      float lift = param[1] * 1.85f;
      if (lift > 160.0)
        lift = 160f;
      // The character's world position is projected to the screen with the main camera, then
      // turned back into world space with the touch pad camera. This places the number in the UI
      // camera's space over the character.
      Vector3 screenPos = MainLoop.m_camera.WorldToScreenPoint(chara_pos);
      Vector3 pos = TouchPad.m_camera.ScreenToWorldPoint(screenPos);
      pos.z += lift;
      HoppingNumber.Create(pos, param[2]);
    });
    return item;
  }

  /// <summary>
  /// A frame (waku) is placed relative to the message window, and an external-toggle button is
  /// built under it. Because waku is added first and the button second, the param mapping uses
  /// parts index 1. Slot 0 reaches the button's text mesh (entry 1), and slot 1 reaches the button
  /// itself (entry 0).
  /// </summary>
  public static MenuPortItem Make_FightStadiumAbort(short port, short type)
  {
    MenuPortItem item = new MenuPortItem(port, type);
    MenuParts waku = MenuParts.Create(4, false);
    waku.AddSquare(Vector3.zero, 0, true, 110f, 24f);
    waku.Build(1, eIndent.CalcPosition(MenuMessage.m_window.gameObject, 7, 0.0f, 0.0f, 1f));
    item.AddParts(waku);
    MenuParts parts = MenuParts.CreateButton(90f, 4f, 0, 1024);
    parts.Build(4, new Vector3(0.0f, 4f, -24.5f), waku.transform);
    parts.AddTextMesh(new Vector3(0.0f, 6f, 1f), 9.5f, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);
    parts.m_externalToggle = true;
    item.AddParts(parts);
    item.SetTableForItemParam(0, 0, 1, 1);
    item.SetTableForItemParam(0, 1, 1, 0);
    // Code 0 recomputes the frame's position from MenuMessage.m_window each time it is called, so
    // a caller can keep the button attached after the window moves.
    item.SetTableForCode(0, code => waku.transform.position = eIndent.CalcPosition(MenuMessage.m_window.gameObject, 7, 0.0f, 0.0f, 1f));
    return item;
  }

  /// <summary>
  /// Builds one small up or down arrow button: icon 0 when bUp is true, icon 1 otherwise. It is
  /// built with no parent and reparented after AddParts, so x, y and z are set before nesting.
  /// </summary>
  private static MenuParts Sub_CasinoUD(
    MenuPortItem item,
    short bid,
    short pad,
    Transform parent,
    bool bUp,
    float x,
    float y,
    float z,
    float size)
  {
    MenuParts parts = MenuParts.CreateButton(size, 10f, bid, pad);
    parts.ChangeParts(8, false, true);
    parts.AddIcon(4, 0.0f, 4f, 0.0f, bUp ? 0 : 1, false, 0.3f);
    parts.Build(4, 7, x, y, z, null);
    item.AddParts(parts);
    parts.transform.parent = parent;
    return parts;
  }

  /// <summary>
  /// Adds one casino number column. Column x is 88 * pos + xdif. For pos 1 with xdif 0, x is 88,
  /// the arrows sit at 177 - 88 = 89, and the text sits at 411.5 - 88 = 323.5. With bNoButton the
  /// column gets only the text. Param group pos + 1, slot 0 is the text just added.
  /// </summary>
  private static void Sub_CasinoUD(
    MenuPortItem item,
    short pos,
    short bid,
    MenuParts parent,
    int parentIndex,
    bool bNoButton = false,
    float xdif = 0.0f)
  {
    float x = 88 * pos + xdif;
    float buttonX = 177f - x;
    if (!bNoButton)
    {
      Sub_CasinoUD(item, bid, PAD_U, parent.transform, true, buttonX, 4f, 180f, 40f);
      Sub_CasinoUD(item, bid, PAD_D, parent.transform, false, buttonX, 4f, 95f, 40f);
    }
    parent.AddTextMesh(new Vector3((float) (411.5 - x), 4f, 150f), 9f, TextAlignment.Right, TextAnchor.LowerRight, 1f);
    // m_list.Count - 1 is the index of the text mesh added on the line above, so this call must
    // follow that AddTextMesh directly.
    item.SetTableForItemParam((short) (pos + 1), 0, (int) (short) parentIndex, (short) (parent.m_list.Count - 1));
  }

  /// <summary>
  /// Same as the column builder above with narrower 30-wide arrows and an 84 step. For pos 2, x is
  /// 168, the arrows sit at 158.5 - 168 = -9.5, and the text sits at 393 - 168 = 225.
  /// </summary>
  private static void Sub_CasinoBuyUD(
    MenuPortItem item,
    short pos,
    short bid,
    MenuParts parent,
    int parentIndex)
  {
    float x = 84 * pos;
    float buttonX = 158.5f - x;
    Sub_CasinoUD(item, bid, PAD_U, parent.transform, true, buttonX, 4f, 180f, 30f);
    Sub_CasinoUD(item, bid, PAD_D, parent.transform, false, buttonX, 4f, 95f, 30f);
    parent.AddTextMesh(new Vector3((float) (393.0 - x), 4f, 150f), 9f, TextAlignment.Right, TextAnchor.LowerRight, 1f);
    item.SetTableForItemParam((short) (pos + 1), 0, (int) (short) parentIndex, (short) (parent.m_list.Count - 1));
  }

  /// <summary>
  /// Adds a 68.5 by 23.5 button at (96, 34) and maps parameter cid, did to its text mesh (m_list
  /// entry 1), then reparents it under parent.
  /// </summary>
  private static MenuParts Sub_CasinoEnter(
    MenuPortItem item,
    short bid,
    short pad,
    Transform parent,
    short cid,
    short did)
  {
    MenuParts parts = MenuParts.CreateButton(68.5f, 23.5f, bid, pad);
    parts.Build(4, 7, 96f, 4f, 34f, null);
    parts.AddTextMesh(new Vector3(0.0f, 8f, 0.0f), 9f, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);
    item.SetTableForItemParam(cid, did, item.AddParts(parts), 1);
    parts.transform.parent = parent;
    return parts;
  }

  /// <summary>
  /// Same pattern as Sub_CasinoEnter with a larger 96.5 by 26 button placed higher, at (91, 138).
  /// </summary>
  private static MenuParts Sub_CasinoStart(
    MenuPortItem item,
    short bid,
    short pad,
    Transform parent,
    short cid,
    short did)
  {
    MenuParts parts = MenuParts.CreateButton(96.5f, 26f, bid, pad);
    parts.Build(4, 7, 91f, 4f, 138f, null);
    parts.AddTextMesh(new Vector3(0.0f, 8f, 0.0f), 9f, TextAlignment.Center, TextAnchor.MiddleCenter, 1f);
    item.SetTableForItemParam(cid, did, item.AddParts(parts), 1);
    parts.transform.parent = parent;
    return parts;
  }
}
