using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class FieldTests
{
	static T Get<T>(string name)
	{
		return (T)typeof(Field).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
	}

	// The first corner's UV of a cell showing tile n of the 1024-wide sheet (64 tiles a row).
	static Vector2 TileUV(int n, float adjust)
	{
		return new Vector2((n % 64) / 64f + adjust, (n / 64) / 64f + adjust);
	}

	[Fact]
	public void FieldShowsTilesAndSymbols()
	{
		Play.Boot();
		Field.Init();
		Assert.False(MainLoop.m_camera.enabled);
		// Two rows of two: tile 70 stays, tile 330 (pattern group 1) steps by 76 every 17th frame.
		Field.SetIndexList(2, 3, 2, new int[] { 70, 330, 1, 2 });
		Mesh mesh = Get<Mesh>("m_mesh");
		Assert.Equal(TileUV(70, 0), mesh.uv[0]);
		Assert.Equal(new Vector2(6 / 64f + Field.c_oneGridSize, 1 / 64f + Field.c_oneGridSize), mesh.uv[2]);
		Assert.Equal(TileUV(1, 0), mesh.uv[Field.c_sizeW * 4]);
		Play.Frames(17);
		Assert.Equal(TileUV(406, 0), mesh.uv[4]);
		Assert.Equal(TileUV(70, 0), mesh.uv[0]);
		// A shorter list clears the cells it leaves out.
		Field.SetIndexList(2, 3, 1, new int[] { 70 });
		Assert.Equal(Vector2.zero, mesh.uv[4]);

		Transform floating = new GameObject().transform;
		Field.SetFloatingObject(floating);
		Field.SetPosition(10, 20);
		Field.SetScale(2);
		Assert.Equal(new Vector3(10, Field.c_cameraZ, -20), Field.m_camera.transform.position);
		Assert.Equal(2 * 128f / Field.m_camera.aspect, Field.m_camera.orthographicSize, 3);
		Assert.Equal(new Vector3(2, 2, 2), floating.localScale);
		Field.RemoveFloatingObject(floating);
		Assert.Equal(Vector3.one, floating.localScale);
		Object.Destroy(floating.gameObject);

		Field.SetSymbol(3, 2, 5, 6, 0.5f);
		GameObject symbol = Get<FieldSymbol[]>("m_symbols")[3].m_symbol;
		Assert.Equal(new Vector3(5, Field.c_symbolZ, -6), symbol.transform.position);
		Field.SetSymbolScale(3, 2);
		Field.SetSymbolPrio(3, -40);
		Field.SetSymbolVisible(3, false);
		Assert.Equal(new Vector3(2, 1, 2), symbol.transform.localScale);
		Assert.Equal(-40f, symbol.transform.position.y);
		Assert.False(symbol.active);
		Field.SetColor(Color.red);
		Assert.Equal(new Color(1, 0, 0, 0.5f), symbol.renderer.material.color);

		Field.Release();
		Assert.True(MainLoop.m_camera.enabled);
		Play.Frames(1);
		Assert.True(symbol == null);
	}

	// A cell's tile steps by its pattern group's amount every refresh (17 calls of UpdatePattern),
	// back to the start at the group's limit. Groups by tile number: 326..402 step 76 (8 frames),
	// 403..939 step 4 (24 frames), 1195..1259 step 64, 1260..1712 step 4; the rest stay.
	[Theory]
	[InlineData(325, 1, 325)]
	[InlineData(326, 1, 402)]
	[InlineData(330, 8, 330)]
	[InlineData(939, 1, 943)]
	[InlineData(940, 1, 940)]
	[InlineData(1259, 2, 1387)]
	[InlineData(1712, 23, 1804)]
	[InlineData(1713, 1, 1713)]
	public void PatternTilesStepByTheirGroup(int tile, int refreshes, int shown)
	{
		Play.Boot();
		Field.Init();
		Field.SetIndexList(0, 0, 1, new int[] { tile });
		for (int n = 0; n < 17 * refreshes; n++) {
			Field.UpdatePattern();
		}
		Assert.Equal(TileUV(shown, 0), Get<Mesh>("m_mesh").uv[0]);
		Field.Release();
		Play.Frames(1);
	}

	// The device table's line for the device model overrides the GPU's default UV inset, whatever
	// the device's decimal separator; a scale above 1 uses the larger inset (1/1024 * 0.5) from the
	// next SetIndexList.
	[Theory]
	[InlineData("ADRENO", "Other\t0.25", 1f, 0f)]
	[InlineData("POWERVR SGX", "Other\t0.25", 1f, 0.0005f)]
	[InlineData("POWERVR SGX", "Model A\t0.25", 1f, 0.25f)]
	[InlineData("ADRENO", "Model A\t0.25", 2f, 0.5f / 1024)]
	public void UVAdjustFromDeviceTable(string gpu, string line, float scale, float adjust)
	{
		Play.Boot();
		string folder = EngineHost.AssetsFolder, gpuName = Boot.s_gpuName, model = Boot.s_deviceModel;
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		string temp = Path.Combine(Path.GetTempPath(), "fieldtest");
		Directory.CreateDirectory(Path.Combine(temp, "Resources"));
		File.WriteAllText(Path.Combine(temp, "Resources", "FieldAdjustDeviceModel.txt"), "#model\tuv adjust\n" + line + "\n");
		try {
			EngineHost.AssetsFolder = temp;
			Boot.s_gpuName = gpu;
			Boot.s_deviceModel = "Model A";
			System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
			Field.SystemInit();
		}
		finally {
			System.Globalization.CultureInfo.CurrentCulture = culture;
			EngineHost.AssetsFolder = folder;
			Boot.s_gpuName = gpuName;
			Boot.s_deviceModel = model;
			Directory.Delete(temp, true);
		}
		Field.Init();
		Field.SetScale(scale);
		Field.SetIndexList(0, 0, 1, new int[] { 0 });
		Assert.Equal(new Vector2(adjust, adjust), Get<Mesh>("m_mesh").uv[0]);
		Field.Release();
		Field.SystemInit();
		Play.Frames(1);
	}
}
