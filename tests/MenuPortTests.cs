/*
 * Drives the menu ports through the same entry points the native core uses and checks the results.
 * Each test sends short arrays into MenuPortSystem.Receive: the first short is the message kind
 * and the second the port. It then reads back the menu's parts, texts and positions. Anything the
 * menus send toward the core goes into m_sent in place of the native delegate. Touches are
 * replayed through EngineHost with a few frames after each step. Dispose closes both ports and
 * restores the delegate, so each test starts with no port open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu ports as the native core drives them: messages into MenuPortSystem.Receive, what
/// comes back through s_toNative, touches through the engine.
/// </summary>
public class MenuPortTests : IDisposable
{
	/// <summary>
	/// Message kinds, sent as the first short; OPEN then takes the port and the menu type, CODE the
	/// port, code and value, ITEM_INT the port, id, sub and two value halves.
	/// </summary>
	const int OPEN = 0, STAFFROLL = 1, ITEM_INT = 2, ITEM_STRING = 3, DATA = 4, CODE = 5, SHOW = 6, HIDE = 7, CLOSE = 8;

	/// <summary>
	/// Every array handed to s_toNative during one test, in order; xUnit builds a new instance per
	/// test, so it starts empty each time.
	/// </summary>
	List<short[]> m_sent = new List<short[]>();
	/// <summary>
	/// The field initializer runs before the constructor body swaps the delegate, so this keeps the
	/// earlier one for Dispose to put back.
	/// </summary>
	Action<short, short[]> m_toNative = MenuPortSystem.s_toNative;

	public MenuPortTests()
	{
		Play.Boot();
		MenuPortSystem.s_toNative = (port, data) => m_sent.Add(data);
	}

	public void Dispose()
	{
		// Closes port 1, used by the menus, and port 2, used by the credits, whether or not the
		// test opened them; the frame afterwards lets the engine finish destroying their objects.
		Msg(CLOSE, 1);
		Msg(CLOSE, 2);
		MenuPortSystem.s_toNative = m_toNative;
		Play.Frames(1);
	}

	static void Msg(params int[] m)
	{
		MenuPortSystem.Receive(Array.ConvertAll(m, v => (short)v));
	}

	static MenuPortItem Open(int type)
	{
		// OPEN alone leaves the menu hidden; SHOW is needed before its renderers are enabled and
		// its buttons take touches.
		Msg(OPEN, 1, type);
		Msg(SHOW, 1);
		return (MenuPortItem)MenuPortSystem.GetPort(1);
	}

	static void Str(int id, int sub, string s)
	{
		// The string travels as one character per short after the id and sub.
		Msg(new[] { ITEM_STRING, 1, id, sub }.Concat(s.Select(c => (int)c)).ToArray());
	}

	// A data block of floats, two shorts each.
	static void Floats(int port, params float[] f)
	{
		// Each float's bits go low half first: 0.25f is 0x3E800000, so it is sent as 0x0000,
		// 0x3E80; Msg's cast to short keeps the low 16 bits of each half.
		Msg(new[] { DATA, port }.Concat(f.SelectMany(v => { int b = BitConverter.SingleToInt32Bits(v); return new[] { b & 0xffff, b >> 16 }; })).ToArray());
	}

	static Vector3 Screen(Vector3 world)
	{
		// Uses the touch pad's camera, so the screen point is the one its touch tests hit.
		return TouchPad.m_camera.WorldToScreenPoint(world);
	}

	// Presses at the screen point of a world point, runs frames, releases.
	static void Touch(Vector3 world, Vector3? moveTo = null)
	{
		Vector3 s = Screen(world);
		EngineHost.TouchDown(s.x, s.y);
		// Two frames after each step let the engine take the press, move or release before the
		// next event.
		Play.Frames(2);
		if (moveTo != null) {
			s = Screen(moveTo.Value);
			EngineHost.TouchMove(s.x, s.y);
			Play.Frames(2);
		}
		EngineHost.TouchUp();
		Play.Frames(2);
	}

	static Vector3 Center(MenuParts p)
	{
		return p.collider.bounds.center;
	}

	static string Texts(MenuPortItem item)
	{
		// Passing true includes inactive children, so texts in hidden parts are checked as well.
		return string.Join("|", item.m_partsList.SelectMany(p => p.GetComponentsInChildren<TextMesh>(true)).Select(t => t.text));
	}

	[Theory]
	[InlineData(1)]
	[InlineData(0)]
	public void EveryMenuTypeOpensShowsAndCloses(int lang)
	{
		GetLangages.m_langagesNumber = lang;
		MenuParts.SystemInit();
		try {
			for (int type = 0; type <= 81; type++) {
				MenuPortItem item = Open(type);
				Assert.Equal(type == 0 || type == 81, item is MenuPortItemDebug);
				// These types may open with no parts at all; every other type must build at least
				// one.
				Assert.True(item.m_partsList.Count > 0 || new[] { 0, 43, 72, 74, 81 }.Contains(type), "type " + type);
				Assert.All(item.m_partsList.SelectMany(p => p.GetComponentsInChildren<Renderer>()), r => Assert.True(r.enabled));
				Play.Frames(1);
				List<MenuParts> parts = item.m_partsList.ToList();
				Msg(CLOSE, 1);
				Assert.Null(MenuPortSystem.GetPort(1));
				// Destroyed engine objects only compare equal to null once the frame has run, so
				// the frame comes before the check.
				Play.Frames(1);
				Assert.All(parts, p => Assert.True(p == null));
			}
		}
		finally {
			// Puts back language 1 and rebuilds the shared parts, so later tests see the default
			// set whatever happened in the loop.
			GetLangages.m_langagesNumber = 1;
			MenuParts.SystemInit();
		}
	}

	[Fact]
	public void ItemValuesReachTheirTargets()
	{
		// Every text of every menu shows the string sent to it.
		for (int type = 1; type <= 80; type++) {
			MenuPortItem item = Open(type);
			foreach (KeyValuePair<int, MenuParts.IBase> e in item.m_itemParamTable.Where(e => e.Value is MenuParts.IText).ToList()) {
				// A table key packs the id in its high 16 bits and the sub in its low 16: key
				// 0x00030002 is sent as id 3, sub 2.
				Str(e.Key >> 16, (short)e.Key, "v" + e.Key);
				Assert.Contains("v" + e.Key, Texts(item).Split('|'));
			}
			Msg(CLOSE, 1);
		}
		// The icon and the bar of a battle status, a button's state (the frames are blank here).
		MenuPortItem status = Open(29);
		Mesh icon = status.m_partsList[2].GetComponent<MeshFilter>().mesh, bar = status.m_partsList[3].GetComponent<MeshFilter>().mesh;
		Vector2[] uv = icon.uv;
		// Id 0, sub 0 with value 5 in the low half and 0 in the high half; only the change of the
		// icon's UVs is checked.
		Msg(ITEM_INT, 1, 0, 0, 5, 0);
		Assert.NotEqual(uv, icon.uv);
		Vector3[] vertices = bar.vertices;
		Msg(ITEM_INT, 1, 0, 6, 50, 0);
		Assert.NotEqual(vertices, bar.vertices);
		MenuPortItem start = Open(52);
		Msg(ITEM_INT, 1, 0, 0, MenuParts.BUTTON_STATE_GRAY, 0);
		Assert.False(start.m_buttonList[0].m_button.m_bEnable);
		Assert.Equal(MenuParts.l_grayShader, start.m_buttonList[0].renderer.sharedMaterial.shader);
	}

	[Fact]
	public void CodesRunTheirHandlers()
	{
		// The money window goes to its three places; an unknown place is place 0.
		MenuParts money = Open(2).m_partsList[0];
		Vector3[] at = new Vector3[4];
		for (int i = 0; i < 4; i++) {
			// Sends places 1, 2, 3 and 0 in turn; at[2], for place 3, equals at[3], for place 0,
			// so place 3 falls back to place 0.
			Msg(CODE, 1, 1, (i + 1) % 4);
			at[i] = money.transform.position;
		}
		Assert.Equal(3, at.Distinct().Count());
		Assert.Equal(at[3], at[2]);
		// The yes/no pair follows the message window.
		MenuParts yesNo = Open(1).m_partsList[0];
		Vector3 before = yesNo.transform.position, move = new Vector3(10, 0, -40);
		// The window is moved only while code 0 runs and is moved back afterwards, so the pair
		// keeping the moved position shows that it copies the window's place when the code runs.
		MenuMessage.m_window.transform.position += move;
		Msg(CODE, 1, 0, 0);
		MenuMessage.m_window.transform.position -= move;
		Assert.Equal(before + move, yesNo.transform.position);
		// The world map is built, shown and scrolled.
		MenuPortItem world = Open(26);
		Msg(CODE, 1, 0, 3);
		MenuParts map = world.m_partsList.Last();
		Assert.True(map.renderer.enabled);
		Msg(CODE, 1, 1, 512);
		Msg(CODE, 1, 2, 1536);
		Assert.Equal(new Vector2(0.375f, 0.40625f), map.renderer.material.GetTextureOffset("_MainTex"));
		// The monster plate and its mark go over character 0, the hopping number too.
		Transform cam = MainLoop.m_camera.transform;
		// Twenty units ahead and 0.8 to the right of the camera, so the character is in view.
		Vector3 chara = cam.position + cam.forward * 20 + cam.rotation * Vector3.right * 0.8f;
		NativeManager.SetCharaPosition(0, chara);
		Vector3 screen = MainLoop.m_camera.WorldToScreenPoint(chara);
		MenuPortItem names = Open(31);
		Msg(CODE, 1, 1, 0);
		Msg(CODE, 1, 2, 0);
		Msg(CODE, 1, 3, 0);
		Msg(new[] { DATA, 1 }.Concat("Name".Select(c => (int)c)).ToArray());
		// The fifth value, 1, is 1 << 0, matching the per-character bit that the plate test sets
		// with 1 << i.
		Msg(DATA, 1, 10, 30, 10, 0, 1, 0);
		Msg(CODE, 1, 0, 1);
		Msg(CODE, 1, 4, 1);
		Msg(CODE, 1, 5, 1);
		MenuParts plate = names.m_partsList.Single(p => p.GetComponentsInChildren<TextMesh>().Any(t => t.text == "Name"));
		Assert.Equal(screen.x, Screen(plate.transform.position).x, 1);
		Assert.True(Screen(plate.transform.position).y > screen.y);
		// The first twelve parts are the marks; exactly one of them is active after these codes.
		MenuParts mark = names.m_partsList.Take(12).Single(p => p.gameObject.active);
		Assert.True(mark.renderer.enabled);
		Assert.Equal(screen.x, Screen(mark.transform.position).x, 1);
		Open(43);
		Msg(DATA, 1, 0, 50, 123);
		Msg(CODE, 1, 0, 0);
		HoppingNumber number = (HoppingNumber)UnityEngine.Object.FindObjectsOfType(typeof(HoppingNumber))[0];
		Assert.Equal(screen.x, Screen(number.transform.position).x, 1);
		Assert.True(Screen(number.transform.position).y > screen.y);
		UnityEngine.Object.Destroy(number.gameObject);
		// ViewVolumeDecision: the first point is in view, the second far to the side (z goes
		// negated).
		Open(72);
		Vector3 a = cam.position + cam.forward * 20, b = a + cam.rotation * Vector3.right * 1000;
		// Each point goes as x, y and negated z, two shorts per float.
		Floats(1, a.x, a.y, -a.z, b.x, b.y, -b.z);
		Msg(CODE, 1, 0, 2);
		// The reply is the last message sent, compared short by short.
		Assert.Equal(new short[] { 2, 1, 0 }, m_sent.Last());
		// A battle status frame shakes, then is back in place.
		ShakeFrame frame = Open(29).m_partsList.OfType<ShakeFrame>().First();
		before = frame.transform.position;
		Msg(CODE, 1, 0, 8);
		Play.Frames(1);
		Assert.NotEqual(before, frame.transform.position);
		// Value 8 here: the frame is back in place after nine frames in all.
		Play.Frames(8);
		Assert.Equal(before, frame.transform.position);
	}

	[Fact]
	public void TouchedButtonReachesTheNativeCore()
	{
		MenuPortItem battle = Open(30);
		Touch(Center(battle.m_buttonList[2]));
		// Button 2 of type 30 sends SEND_SELECT with the button index 2 and 16.
		Assert.Equal(new short[] { MenuPortItem.SEND_SELECT, 2, 16 }, m_sent.Single());
		// The stadium abort's button hands PAD_B to the touch pad instead.
		MenuPortItem abort = Open(71);
		Touch(Center(abort.m_buttonList[0]));
		// The abort touch adds nothing to m_sent, so the battle message is still the only one.
		Assert.Single(m_sent);
		Assert.Equal(TouchPad.PAD_B, TouchPad.m_toggle);
		// The title takes a touch anywhere.
		Open(73);
		Touch(Vector3.zero);
		Assert.Equal(new short[] { MenuPortItem.SEND_SELECT, 0, 16 }, m_sent.Last());
	}

	[Fact]
	public void CreditsPortHandsTexturesScrollsShowsAndCloses()
	{
		Msg(STAFFROLL, 2);
		StaffrollPort port = (StaffrollPort)MenuPortSystem.GetPort(2);
		short[] s = m_sent.Single();
		Assert.Equal(new[] { 512, port.m_textures[0].GetNativeTextureID(), port.m_textures[1].GetNativeTextureID() },
			Enumerable.Range(0, 3).Select(i => (ushort)s[i * 2] | (s[i * 2 + 1] << 16)));
		Floats(2, 0.25f);
		Msg(CODE, 2, 1, 0);
		Assert.All(port.m_drawInstance.m_materials, m => Assert.Equal(new Vector2(0, 0.25f), m.GetTextureOffset("_MainTex")));
		Msg(SHOW, 2);
		Assert.True(port.m_drawInstance.renderer.enabled);
		Msg(HIDE, 2);
		Assert.False(port.m_drawInstance.renderer.enabled);
		Msg(CLOSE, 2);
		Assert.Null(port.m_drawInstance);
		Assert.Null(MenuPortSystem.GetPort(2));
	}

	[Fact]
	public void NameEntryAndLicenceRun()
	{
		Open(55);
		EngineHost.TypeText("Ab");
		Play.Frames(1);
		Assert.Equal(new short[] { InputName.SEND_INPUT, (short)'A', (short)'b' }, m_sent.Single());
		MenuPortItem licence;
		GetLangages.m_langagesNumber = 0;	// Japanese: the text's second half lies below the first
		try {
			licence = Open(80);
		}
		finally {
			GetLangages.m_langagesNumber = 1;
		}
		LicenseZalleren scroll = licence.m_partsList.OfType<LicenseZalleren>().Single();
		TextMesh[] halves = scroll.m_target.GetComponentsInChildren<TextMesh>();
		Assert.True(halves[1].transform.position.z < halves[0].transform.position.z - 1000);
		Play.Frames(1);
		float text = scroll.m_target.position.z, knob = scroll.transform.position.z;
		// Drags from the centre to z 100; the text moves the other way from the knob.
		Touch(Vector3.zero, new Vector3(0, 0, 100));
		Assert.True(scroll.m_target.position.z > text + 50);
		Assert.True(scroll.transform.position.z < knob);
		System.IO.StringWriter console = new System.IO.StringWriter();
		System.IO.TextWriter stdout = Console.Out;
		// The policy button's output goes to the console, so it is captured here and restored in
		// the finally block.
		Console.SetOut(console);
		try {
			Touch(Center(licence.m_partsList.OfType<LicensePolicy>().Single()));
		}
		finally {
			Console.SetOut(stdout);
		}
		Assert.Contains("OpenURL: http", console.ToString());
	}

	[Fact]
	public void CodeRunsItsHandlersOrSetsItsPart()
	{
		MenuPortItem im = Open(35);
		// Code 1 is bound to both page arrows, buttons: the value is their state.
		Msg(CODE, 1, 1, -1);
		// Value -1 is a button state here, and it disables both arrows.
		Assert.All(new[] { im.m_partsList[2], im.m_partsList[3] }, p => Assert.False(p.m_button.m_bEnable));
		// Code 5 is bound to the page text, no button: shown or hidden.
		Msg(CODE, 1, 5, 0);
		Assert.False(im.m_partsList[1].gameObject.active);
		Msg(CODE, 1, 5, 1);
		Assert.True(im.m_partsList[1].gameObject.active);
		// Code 0 runs the first spell button's handler; an unknown code does nothing.
		Msg(CODE, 1, 0, 0);
		Msg(CODE, 1, 99, 0);
		Assert.False(im.m_partsList[5].gameObject.active);
	}

	[Fact]
	public void ItemValueIsAnIntOfTwoShortsOrAString()
	{
		TextMesh text = Open(2).m_partsList[0].GetComponentsInChildren<TextMesh>()[0];
		Msg(ITEM_INT, 1, 0, 0, MenuParts.TEXT_COLOR_RED, 0);
		Str(0, 0, "12");
		Msg(ITEM_INT, 1, 5, 5, 0, 0);
		Assert.Equal(Color.red, text.renderer.sharedMaterial.color);
		Assert.Equal("12", text.text);
		// The status icons take 0x2ffff: low half 0xffff, colour 2 in the high half.
		MenuParts chara = Open(4).m_partsList[1];
		Msg(ITEM_INT, 1, 0, 7, -1, 2);
		Assert.Equal(Color.red, chara.renderer.sharedMaterials[2].color);
	}

	// Types 13 to 17 share a routine: type 17 is its fifth.
	[Fact]
	public void SharedRoutineGetsTheTypeOffsetFromItsFirstSlot()
	{
		// Type 17 is 17 - 13 = 4 within the shared routine.
		Assert.Equal(4, Open(17).m_type);
	}

	[Fact]
	public void ButtonIsSelectedOnlyReleasedOnItEnabledActiveAndShown()
	{
		MenuParts button = Open(30).m_buttonList[0];
		Vector3 c = Center(button), s = Screen(c);
		EngineHost.TouchDown(s.x, s.y);
		Play.Frames(2);
		// While held, the button shows the texture column at 3/16; moving the touch off the button
		// returns it to zero, and the release there sends nothing.
		Assert.Equal(new Vector2(3.0f / 16, 0), button.renderer.sharedMaterial.GetTextureOffset("_MainTex"));
		EngineHost.TouchMove(s.x, 10);
		Play.Frames(2);
		Assert.Equal(Vector2.zero, button.renderer.sharedMaterial.GetTextureOffset("_MainTex"));
		EngineHost.TouchUp();
		Play.Frames(2);
		// A press that starts 200 units away and slides onto the button does not select it.
		Touch(c + new Vector3(0, 0, 200), c);
		Msg(CODE, 1, 0, MenuParts.BUTTON_STATE_GRAY);
		Touch(c);
		Msg(CODE, 1, 0, MenuParts.BUTTON_STATE_NORMAL);
		Msg(HIDE, 1);
		Touch(c);
		// None of the touches since the first press has reached the core: released off the button,
		// slid on, gray, or hidden.
		Assert.Empty(m_sent);
		Msg(SHOW, 1);
		Touch(c);
		Assert.Single(m_sent);
		// The title's whole-screen button, inactive, takes no touch.
		Open(73).m_buttonList[0].gameObject.SetActiveRecursively(false);
		Touch(Vector3.zero);
		Assert.Single(m_sent);
	}

	[Fact]
	public void PlatesStayOnTheScreenAndOffEachOther()
	{
		Transform cam = MainLoop.m_camera.transform;
		for (int i = 0; i < 3; i++) {
			// Characters 0 and 1 sit 0.3 apart; character 2 sits 5 to the right.
			NativeManager.SetCharaPosition(i, cam.position + cam.forward * 20 + cam.rotation * Vector3.right * new[] { 0, 0.3f, 5 }[i]);
		}
		MenuPortItem names = Open(31);
		for (int i = 0; i < 3; i++) {
			Msg(DATA, 1, 'A');
			Msg(DATA, 1, 10, 30, 10, 0, 1 << i, 0);
			Msg(CODE, 1, i, 1);
		}
		Msg(CODE, 1, 3, 0);
		Msg(CODE, 1, 4, 1);
		Vector3[] at = names.m_partsList.Skip(12).Select(p => p.transform.position).ToArray();
		// Plates 0 and 1 would overlap, so plate 1 is raised by MONSTER_NAME_UP_SIZE in z; plate
		// 2's x is clamped to MONSTER_SIDE_LIMIT.
		Assert.Equal(at[0].z + MenuPortItemTable.MONSTER_NAME_UP_SIZE, at[1].z, 3);
		Assert.Equal(MenuPortItemTable.MONSTER_SIDE_LIMIT, at[2].x);
	}
}
