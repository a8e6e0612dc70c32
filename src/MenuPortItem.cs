// PLACEHOLDER: signatures only, to be written.
using System.Collections.Generic;
public class MenuPortItem : MenuPort
{
	public delegate void FUNC_SetCode(short code);
	public List<MenuParts> m_partsList = new List<MenuParts>();
	public List<MenuParts> m_buttonList = new List<MenuParts>();
	public MenuPortItem(short port, short type) : base(port) { }
	public short AddParts(MenuParts p, bool b = false) { throw new System.NotImplementedException(); }
	public void SetTableForItemParam(short id, short sub, int part, int listIndex) { }
	public void SetTableForItemParam(short id, short sub, MenuParts.IBase obj) { }
	public void SetTableForItemParamTextColorChanger(short id, short sub, MenuParts p) { }
	public void SetTableForCode(short code, FUNC_SetCode f) { }
	public void SetTableForCode(short code, int part) { }
	public void Send(short id, params short[] data) { }
}
public class MenuPortItemDebug : MenuPortItem
{
	public MenuPortItemDebug(short port) : base(port, 0) { }
}
