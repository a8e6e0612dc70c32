/*
 * Drives MenuParts, MeshMaker, eIndent, MeshList and HoppingNumber in a booted game and checks the
 * meshes, colliders, materials and text they leave. Each test calls Play.Boot first. It then
 * builds parts through the static factories, adds icons, text or bars and calls Build. Finally it
 * reads vertices, uvs and materials back from the MeshFilter and renderer. Tests that change
 * globals such as the language number or APPLY_HERO put them back afterwards. Most tests end by
 * destroying their objects and running a frame, so the next test sees no leftover parts.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Menu parts as MenuParts builds them on MeshMaker, eIndent and MeshList after SystemInit
/// (screen 360x640: the menu screen is 450 x 800 units around the origin).
/// </summary>
public class MenuPartsTests
{
	/// <summary>
	/// Projects the world point to the screen and back, so the ray passes through p exactly as a
	/// touch at that screen point would.
	/// </summary>
	static Ray RayAt(Vector3 p)
	{
		return TouchPad.m_camera.ScreenPointToRay(TouchPad.m_camera.WorldToScreenPoint(p));
	}

	static Mesh MeshOf(MenuParts p)
	{
		return p.GetComponent<MeshFilter>().mesh;
	}

	// Destroys the objects as the game does, at the end of a frame.
	static void Drop(params Object[] objects)
	{
		foreach (Object o in objects) {
			Object.Destroy(o);
		}
		// Object.Destroy only takes effect at the end of the frame, so a frame is run before
		// anything checks for the objects again.
		Play.Frames(1);
	}

	[Theory]
	[InlineData(0, "GMaruGoPro-M")]
	[InlineData(1, "SE-GARRIR")]
	public void BuildsAButtonWithIconAndTextPlacedByIndent(int language, string font)
	{
		Play.Boot();
		// The language is set before SystemInit so the init picks the font of that language; the
		// finally block puts back language 1 and runs SystemInit again so later tests get the
		// usual fonts.
		GetLangages.m_langagesNumber = language;
		try {
			MenuParts.SystemInit();
			MenuParts b = MenuParts.CreateButton(100, 20, 5, 16);
			b.ChangeParts(MenuParts.ICON_MENU);
			b.AddIcon(4, 0, 4, 0, 7, false);
			GameObject text = b.AddTextMesh(new Vector3(0, 4, 0), 10);
			b.Build(4, 6, 10, 0, 20);
			Vector3[] v = MeshOf(b).vertices;
			// The 132 x 52 nine-slice pivoted at its centre, then the 48 x 48 icon centred 4 above.
			Assert.Equal(40, v.Length);
			Assert.Equal(new Vector3(-66, 0, 26), v[0]);
			Assert.Equal(new Vector3(66, 0, -26), v[34]);
			Assert.Equal(new Vector3(-24, 4, 24), v[36]);
			// The icon, added after ChangeParts switched sheets, lies in a second submesh.
			Assert.Equal(2, MeshOf(b).subMeshCount);
			// Indent 6 is the bottom left corner of the 450 x 800 screen, so the offsets 10 and 20
			// give (-225 + 10, 0, -400 + 20) = (-215, 0, -380).
			Assert.Equal(new Vector3(-215, 0, -380), b.transform.position);
			// The collider covers the nine-slice's 132 x 52 footprint with a height of 1.
			Assert.Equal(new Vector3(132, 1, 52), b.GetComponent<BoxCollider>().size);
			Assert.Equal(CONST.LAYER_MENU, b.gameObject.layer);
			Assert.Equal(font, text.GetComponent<TextMesh>().font.name);
			Drop(b.gameObject);
		}
		finally {
			GetLangages.m_langagesNumber = 1;
			MenuParts.SystemInit();
		}
	}

	[Fact]
	public void ChangesABuiltPartThroughItsList()
	{
		Play.Boot();
		MenuParts p = MenuParts.CreateButton(100, 20, 5, 16);
		p.ChangeParts(MenuParts.ICON_MENU);
		p.AddIcon(Vector3.zero, 7, false);
		GameObject text = p.AddTextMesh(Vector3.zero, 10);
		p.ChangeParts(MenuParts.ICON_BTL_BAR);
		p.AddBar(0, 3, -1, 0, 0, -60, 100, 0);
		p.Build(0, Vector3.zero);
		// Each Add call appends to m_list after the button's own entry at 0, so 1 is the icon, 2
		// the text and 3 the bar.
		p.m_list[1].Change(9);
		Vector2[] uv = new Vector2[4];
		// The expected uvs come from the same sheet's SetUV for frame 9, and the icon's quad sits
		// at vertices 36 to 39, after the nine-slice's 36.
		MenuParts.s_info[MenuParts.ICON_MENU].SetUV(uv, 9);
		Assert.Equal(uv, MeshOf(p).uv[36..40]);
		p.m_list[2].Change("abc");
		Assert.Equal("abc", text.GetComponent<TextMesh>().text);
		// The fill (first under the bar's frame, 116 wide from x 0) ends at half its width.
		p.m_list[3].Change(50);
		// Vertices 41 and 42 are the right corners of the fill's quad at 40 to 43, so 50 of 100
		// puts them at 116 * 50 / 100 = 58.
		Assert.Equal(58, MeshOf(p).vertices[41].x);
		Assert.Equal(58, MeshOf(p).vertices[42].x);
		p.SetVisible(true);
		Assert.True(p.renderer.enabled && text.renderer.enabled);
		p.SetPush(true);
		// Pushing slides the first material's texture 3/16 across, the same offset that state 1
		// sets in the state test.
		Assert.Equal(new Vector2(3f / 16, 0), p.renderer.sharedMaterials[0].GetTextureOffset("_MainTex"));
		Drop(p.gameObject);
	}

	[Theory]
	[InlineData(0, "Custom/Picture", true, 0, MenuParts.TEXT_COLOR_WHITE)]
	[InlineData(1, "Custom/Picture", true, 3f / 16, MenuParts.TEXT_COLOR_WHITE)]
	[InlineData(2, "Custom/Picture", false, 0, MenuParts.TEXT_COLOR_WHITE)]
	[InlineData(3, "Custom/ButtonGray", false, 0, MenuParts.TEXT_COLOR_GRAY)]
	[InlineData(4, "Custom/ButtonReverse", false, 3f / 16, MenuParts.TEXT_COLOR_BLACK)]
	public void ButtonStatesSetShaderColourOffsetAndTextColour(int state, string shader, bool bEnable, float offsetU, int textColor)
	{
		Play.Boot();
		MenuParts b = MenuParts.CreateButton(100, 20, 5, 16);
		// With this set, the states also recolour the text, which is why states 3 and 4 expect
		// gray and black text.
		b.SetEnableButtonTextColorChange();
		GameObject text = b.AddTextMesh(Vector3.zero, 10);
		b.Build(4, Vector3.zero);
		Material mat = b.renderer.sharedMaterial;
		// Each case starts from the gray state, so the asserts show what the tested state changes
		// back from gray rather than what Build left.
		b.m_list[0].Change(MenuParts.BUTTON_STATE_GRAY);
		b.m_list[0].Change(state);
		Assert.Equal(shader, mat.shader.name);
		Assert.Equal(bEnable, b.m_button.m_bEnable);
		// State 2 hides the button by a clear colour and also disables it.
		Assert.Equal(state == 2 ? Color.clear : Color.white, mat.color);
		Assert.Equal(new Vector2(offsetU, 0), mat.GetTextureOffset("_MainTex"));
		Assert.Equal(MenuParts.s_colorList[textColor], text.renderer.sharedMaterial.color);
		Drop(b.gameObject);
	}

	[Fact]
	public void ButtonIsHitThroughItsColliderWhileEnabled()
	{
		Play.Boot();
		MenuParts b = MenuParts.CreateButton(100, 20, 5, 16);
		b.Build(4, 4, 0, 0, 0);
		// The 132 x 52 box is centred on the origin, so (60, 20) lies inside the 66 x 26 half
		// extents and (70, 0) lies just outside in x.
		Ray on = RayAt(new Vector3(60, 0, 20)), off = RayAt(new Vector3(70, 0, 0));
		Assert.True(b.m_isHit(ref on));
		Assert.False(b.m_isHit(ref off));
		// The invisible state disables the button, so the same ray no longer counts as a hit.
		b.m_list[0].Change(MenuParts.BUTTON_STATE_UNVISIBLE);
		Assert.False(b.m_isHit(ref on));
		Drop(b.gameObject);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void HoppingDigitsShowInTurnHopAndGo(bool fixedUpdate)
	{
		Play.Boot();
		// The flag decides whether Create makes a HoppingNumberEx, checked below; finally puts it
		// back.
		Boot.s_useFixedUpdate = fixedUpdate;
		try {
			HoppingNumber.Create(Vector3.zero, 507);
			HoppingNumber hop = (HoppingNumber)Object.FindObjectsOfType(typeof(HoppingNumber))[0];
			Assert.Equal(fixedUpdate, hop is HoppingNumberEx);
			// A digit is shown when its quad has its uvs back (hidden ones have v 0).
			int[] shown = new int[5];
			for (int f = 0; f < 5; f++) {
				Play.Frames(1);
				Vector2[] uv = hop.GetComponent<MeshFilter>().mesh.uv;
				for (int d = 0; d < 3; d++) {
					// Each digit of 507 owns four vertices, so uv[d * 4] is its first corner.
					shown[f] += (uv[d * 4].y != 0) ? 1 : 0;
				}
				if (f == 2) {
					// The first digit (32 x 32 at the left of the 64 x 32 box) is 6 up its hop.
					Assert.Equal(16 + 6, hop.GetComponent<MeshFilter>().mesh.vertices[0].z);
				}
			}
			// A new digit appears every two frames: one on frames 1 and 2, two on frames 3 and 4,
			// all three on frame 5.
			Assert.Equal(new[] { 1, 1, 2, 2, 3 }, shown);
			Play.Frames(18);
			Assert.True(hop != null);
			Play.Frames(1);
			// The number survives 23 frames and is gone after the 24th; Unity's overloaded ==
			// reports a destroyed object as null.
			Assert.True(hop == null);
		}
		finally {
			Boot.s_useFixedUpdate = false;
		}
	}

	[Theory]
	[InlineData(0, "http://www.jp.privacy-notice.example/privacy/")]
	[InlineData(1, "http://www.na.privacy-notice.example/us/privacy")]
	public void LicensePolicyButtonOpensThePrivacyPageOfTheLanguage(int language, string url)
	{
		Play.Boot();
		MenuPortItem item = new MenuPortItem(90, 0);
		LicensePolicy policy = LicensePolicy.Create(item, "policy");
		item.SetVisible(true);
		// A point of the button clear of the move ring.
		Vector3 s = TouchPad.m_camera.WorldToScreenPoint(new Vector3(-150, 0, -350));
		Material mat = policy.renderer.sharedMaterial;
		// The URL request is seen only as a printed "OpenURL: " line, so Console output is
		// captured and always restored.
		TextWriter console = System.Console.Out;
		StringWriter printed = new StringWriter();
		Vector2 pushed;
		GetLangages.m_langagesNumber = language;
		try {
			System.Console.SetOut(printed);
			EngineHost.TouchDown(s.x, s.y);
			Play.Frames(1);
			// The offset is read while the finger is down to catch the pushed look, then again
			// after release, when it must be back at zero.
			pushed = mat.GetTextureOffset("_MainTex");
			EngineHost.TouchUp();
			Play.Frames(1);
		}
		finally {
			System.Console.SetOut(console);
			GetLangages.m_langagesNumber = 1;
			item.Close();
			Play.Frames(1);
		}
		Assert.Equal(new Vector2(3f / 16, 0), pushed);
		Assert.Equal(Vector2.zero, mat.GetTextureOffset("_MainTex"));
		Assert.Contains("OpenURL: " + url, printed.ToString());
	}

	// ---- the rules the jobs rest on ----

	static void Quad(MeshMaker maker, float x, bool bInBounds, int index = -1)
	{
		// Makes a 5 x 5 quad at x with uvs 0 to 1; bInBounds says whether it counts towards the
		// pivot box, and an index other than -1 is the vertex index to insert it at.
		maker.SetVertex(new Vector3(x, 0, 0), 5, 5);
		maker.SetUV(0, 0, 1, 1);
		maker.Apply(bInBounds, index);
	}

	[Fact]
	public void MakerKeepsApplyOrderInsertsAtAVertexIndexAndSplitsMaterials()
	{
		Play.Boot();
		Material a = new Material(MenuParts.l_partsShader), b = new Material(MenuParts.l_partsShader);
		MeshMaker maker = new MeshMaker(a);
		// With no quads yet, the bounds position of indent 8 is just the offset.
		Assert.Equal(new Vector3(1, 2, 3), maker.CalcBoundsPosition(8, 1, 2, 3));
		Quad(maker, 0, true);
		maker.DivTriangles(b);
		Quad(maker, 10, true);
		Quad(maker, 20, false);
		// Inserting at vertex 4 places this quad between the first two, and the next one, at 0,
		// goes in front: x order -10, 0, 30, 10, 20, as asserted below after the pivot moves
		// everything by -15.
		Quad(maker, 30, false, 4);
		Quad(maker, -10, false, 0);
		Assert.Same(b, maker.GetNowMaterial());
		// Five quads of four vertices give 20.
		Assert.Equal(20, maker.GetNowVertexIndex());
		UnityOBJList uol = new UnityOBJList();
		GameObject obj = new GameObject();
		maker.Build(uol, obj, 8);
		Mesh mesh = obj.GetComponent<MeshFilter>().mesh;
		// Pivot: bottom right (15, 0, -5) of the in-bounds box x 0..15, z -5..0.
		float[] xs = new float[5];
		for (int i = 0; i < 5; i++) {
			xs[i] = mesh.vertices[i * 4].x;
		}
		Assert.Equal(new float[] { -25, -15, 15, -5, 5 }, xs);
		Assert.Equal(5, mesh.vertices[0].z);
		// v runs downwards, so the bottom right of a 0 to 1 uv becomes (1, -1).
		Assert.Equal(new Vector2(1, -1), mesh.uv[2]);
		// Each quad gives triangles 0 1 2 and 0 2 3 offset by its first vertex; submesh 0 covers
		// vertices 0 to 7 and submesh 1 starts at 8.
		Assert.Equal(new[] { 0, 1, 2, 0, 2, 3, 4, 5, 6, 4, 6, 7 }, mesh.GetTriangles(0));
		Assert.Equal(new[] { 8, 9, 10, 8, 10, 11 }, mesh.GetTriangles(1)[0..6]);
		Assert.Equal(new[] { a, b }, obj.renderer.sharedMaterials);
		Assert.False(obj.renderer.enabled);
		Assert.Equal(CONST.LAYER_MENU, obj.layer);
		// Destroying through the list removes the object at the frame's end.
		uol.Destroy();
		Play.Frames(1);
		Assert.True(obj == null);
	}

	// The top right and bottom left corners: both ends of the columns and of the rows.
	[Theory]
	[InlineData(2, 1, 1)]
	[InlineData(6, -1, -1)]
	public void IndentPicksTheGridOfTheScreenAndOfBounds(int indent, int col, int row)
	{
		Play.Boot();
		// Indent 2 is the top right and indent 6 the bottom left, so the corner is (±225, ±400)
		// plus the offset (1, 2, 3).
		Assert.Equal(new Vector3(225 * col + 1, 2, 400 * row + 3), eIndent.CalcScreenPosition(indent, 1, 2, 3));
		// A 100 x 60 window: its box from (0, 0, 0) before Build, centred on it after; a 20 x 10 icon
		// fills the box's corner of the indent.
		MenuParts w = MenuParts.CreateWindow0(76, 36);
		// Before Build, the 100 x 60 box runs from x 0 to 100 and z 0 to -60, so indent 2 gives
		// (100, 0, 0) and indent 6 gives (0, 0, -60).
		Assert.Equal(new Vector3(50 + 50 * col, 0, -30 + 30 * row), w.CalcBoundsPosition(indent));
		w.AddIcon(indent, 0, false, 20, 10);
		w.Build(4, new Vector3(10, 0, 20));
		// Once centred, the corner is at (±50, ±30) and the 20 x 10 icon's centre sits half its
		// size inside: (±40, ±25); vertices 36 and 38 are its opposite corners.
		Assert.Equal(new Vector3(40 * col, 0, 25 * row), (MeshOf(w).vertices[36] + MeshOf(w).vertices[38]) * 0.5f);
		w.transform.localScale = new Vector3(2, 1, 2);
		Assert.Equal(new Vector3(50 * col, 1, 30 * row), w.gameObject.CalcLocalPosition(indent, 0, 1, 0));
		// The scale of 2 leaves the local position at (±50, 1, ±30), but doubles it in world space
		// around the window's position (10, 0, 20).
		Assert.Equal(new Vector3(10 + 100 * col, 1, 20 + 60 * row), w.gameObject.CalcPosition(indent, 0, 1, 0));
		Drop(w.gameObject);
	}

	[Fact]
	public void BarFillLiesUnderItsFrameAndItsBackUnderTheFill()
	{
		Play.Boot();
		MenuParts p = MenuParts.Create(MenuParts.ICON_BTL_BAR);
		p.AddIcon(Vector3.zero, 0, true);
		MenuParts.IBar bar = p.AddBar(0, 3, 4, 0, 0, -20, 100, 0);
		p.Build(0, Vector3.zero);
		Vector3[] v = MeshOf(p).vertices;
		// icon, back, fill, then the three quads of the bar's frame.
		Assert.Equal(new float[] { 0, -1, -0.5f, 0 }, new[] { v[0].y, v[4].y, v[8].y, v[12].y });
		// After 25, the fill's right edge is at 116 * 25 / 100 = 29; after -51, the fill stays
		// there and the back's right edge (v[5]) is at 58.
		bar.Change(25);
		bar.Change(-51);
		v = MeshOf(p).vertices;
		Assert.Equal(29, v[9].x);
		Assert.Equal(58, v[5].x);
		Drop(p.gameObject);
	}

	[Fact]
	public void WindowsRebuildInPlaceAndPicturesSpanTheScreenWidth()
	{
		Play.Boot();
		MenuParts w = MenuParts.CreateBuildVariableWindow(0, 100, 50, 4, false);
		Mesh mesh = MeshOf(w);
		// VariableWindow refills the same mesh object, still 36 vertices, with its top left at the
		// origin and its size 24 more each way than the 200 x 50 asked.
		w.VariableWindow(0, 200, 50, 0);
		Assert.Same(mesh, MeshOf(w));
		Assert.Equal(36, mesh.vertices.Length);
		Assert.Equal(new Vector3(0, 0, 0), mesh.vertices[0]);
		Assert.Equal(new Vector3(224, 0, -74), mesh.vertices[34]);
		MenuParts pic = MenuParts.CreateFromTexture("Menu/MenuTexture", true);
		pic.Build(4, Vector3.zero);
		// A square picture made to span the screen's 450 width is 450 x 450, with its whole
		// texture mapped once.
		Assert.Equal(new Vector3(450, 0, 450), MeshOf(pic).bounds.size);
		Assert.Equal(new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, -1), new Vector2(0, -1) }, MeshOf(pic).uv);
		Drop(w.gameObject, pic.gameObject);
	}

	[Fact]
	public void FrameDataLoadsByFrameNumberAndBuildsFrames()
	{
		Play.Boot();
		MemoryStream s = new MemoryStream();
		BinaryWriter w = new BinaryWriter(s);
		// Two entries follow: frame 3 with three vertices (positions, then uvs, 15 floats) and
		// indices 0 1 2, then frame 1 with no vertices and no indices; the array runs up to the
		// highest frame, leaving frames 0 and 2 null.
		w.Write(2);
		w.Write(3);
		w.Write(3);
		foreach (float f in new float[] { 0, 0, 0, 10, 0, 0, 0, 0, -10, 0, 0, 1, 0, 0, 1 }) {
			w.Write(f);
		}
		w.Write(3);
		w.Write(0); w.Write(1); w.Write(2);
		w.Write(1);
		w.Write(0);
		w.Write(0);
		MeshList[] list = MeshList.Load(s.ToArray());
		Assert.Equal(new[] { true, false, true, false }, System.Array.ConvertAll(list, m => m == null));

		GameObject go = new GameObject();
		MeshFilter mf = go.AddComponent<MeshFilter>();
		MeshCollider mc = go.AddComponent<MeshCollider>();
		Mesh mesh = mf.mesh;
		// The dynamic mesh is filled in place and handed to both the filter and the collider, so
		// no new mesh appears.
		MeshList.SetDynamicMesh(mesh);
		list[3].BuildDynamicMesh(mf, mc);
		Assert.Same(mesh, mf.mesh);
		Assert.Same(mesh, mc.sharedMesh);
		Assert.Equal(new Vector3(10, 0, 0), mesh.vertices[1]);
		Assert.Equal(new Vector2(1, 0), mesh.uv[1]);
		Assert.Equal(new[] { 0, 1, 2 }, mesh.triangles);
		// Build gives a fresh mesh, empty for frame 1.
		Mesh built = list[1].Build(mf.mesh);
		Assert.NotSame(mesh, built);
		Assert.Empty(built.vertices);
		Drop(go);
	}

	[Theory]
	[InlineData(1, "^0Hero", "Hero", 0.8f, 11.05f)]
	[InlineData(1, "^1Hero", "Hero", 1, 8)]
	[InlineData(1, "^3Hero", "Hero", 1, 9)]
	[InlineData(1, "Hero", "Hero", 1, 11.05f)]
	[InlineData(2, "^1Hero", "Hero", 1, 11.05f)]
	[InlineData(0, "^1Hero", "^1Hero", 1, 11.05f)]
	public void HeroCodesSetScaleAndSizeOnlyWhenApplied(int applyHero, string set, string shown, float scaleX, float size)
	{
		Play.Boot();
		MenuParts.HIRO_NAME_SCALE = 0.8f;
		MenuParts p = MenuParts.CreateBuildDummy(4);
		MenuParts.APPLY_HERO = applyHero;
		TextMesh t = p.AddTextMesh(Vector3.zero, 10).GetComponent<TextMesh>();
		// AddTextMesh consumes APPLY_HERO, setting it back to 0, so the setting holds for that one
		// text only.
		Assert.Equal(0, MenuParts.APPLY_HERO);
		// With 1, the code is stripped: ^0 scales x by HIRO_NAME_SCALE, ^1 and ^3 set sizes 8 and
		// 9, and text without a code keeps 11.05; 2 strips the code without changes, and 0 shows
		// it as text.
		p.m_list[0].Change(set);
		Assert.Equal(shown, t.text);
		Assert.Equal(scaleX, t.transform.localScale.x, 4);
		Assert.Equal(size, t.characterSize, 4);
		MenuParts.HIRO_NAME_SCALE = 1;
		Drop(p.gameObject);
	}
}
