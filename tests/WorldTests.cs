/*
 * Exercises world objects and the scene camera on a booted player: a model loaded from a temporary
 * asset, a sprite cut from the menu sheet and placed in the field, and the camera in target, angle
 * and preset modes. Each test calls Play.Boot first. Tests use Play.Frames where results only
 * appear after an update. Camera state is static, so the camera tests return to the town preset
 * before finishing.
 */
using UnityEngine;
using Xunit;

public class WorldTests
{
	// Model 10: "Take 001" and "Take 003" loop (1 s), "Take 002" plays once (0.2 s); two renderers.
	const string c_fbx = "object c0010\nmaterial a\nanimation\nautoplay 0\nclip 1 Loop Take 001\nclip 0.2 Once Take 002\nclip 1 Loop Take 003\nobject part\nmaterial b\n";

	[Fact]
	public void ModelShowsAndPlays()
	{
		Play.Boot();
		FbxObject f;
		// The asset text only has to exist while the constructor loads it; the object is still
		// used after the temporary assets are disposed.
		using (new TempAssets(("fbx/c0010.prefab", c_fbx))) {
			f = new FbxObject(10);
		}
		Assert.False(f.m_obj.gameObject.active);
		f.SetVisible(true);
		f.SetScale(new Vector3(1, 2, 1));
		f.SetPosition(new Vector3(1, 2, 3));
		f.SetColor(Color.red);
		Assert.True(f.m_obj.GetChild(0).gameObject.active);
		// Scale (1, 2, 1) is expected back multiplied by 0.4 on each axis.
		Assert.Equal(new Vector3(0.4f, 0.8f, 0.4f), f.m_obj.localScale);
		Assert.Equal(new Vector3(1, 2, 3), f.m_obj.position);
		Assert.Equal(Color.red, f.m_obj.GetChild(0).renderer.material.color);
		// Index 1 is the 0.2 s clip that plays once, so it can reach its end; the test expects
		// that within seven frames.
		f.PlayAnimation(1);
		Assert.False(f.IsEndAnimation());
		Play.Frames(7);
		Assert.True(f.IsEndAnimation());
		GameObject obj = f.m_obj.gameObject;
		f.Release();
		// Unity destroys objects at the end of the frame, so one frame must pass before the
		// destroyed object compares equal to null.
		Play.Frames(1);
		Assert.True(obj == null);
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		// Compares axis by axis within 0.001, which absorbs float rounding from rotations.
		Assert.Equal(new[] { expected.x, expected.y, expected.z }, new[] { actual.x, actual.y, actual.z }, (a, b) => System.Math.Abs(a - b) < 1e-3f);
	}

	[Fact]
	public void CloudsFaceTheCamera()
	{
		Play.Boot();
		Riseup r = new Riseup(33);
		// Cell 33 of the menu sheet's 32-pixel parts: the second column of the second row.
		Assert.Same(MenuParts.s_info[0].GetTexture(), r.m_material.mainTexture);
		Assert.Equal(new Vector2(1 / 32f, -1 / 32f), r.m_material.GetTextureOffset("_MainTex"));
		r.SetVisible(false);
		Assert.False(r.m_riseup.renderer.enabled);
		r.SetFieldMode();
		r.SetFieldPosition(new Vector3(1, 2, 3));
		Assert.Equal(Field.c_layer, r.m_riseup.gameObject.layer);
		// (1, 2, 3) becomes (1, 3, -2): the input's z becomes height and its y becomes negated
		// depth.
		Assert.Equal(new Vector3(1, 3, -2), r.m_riseup.position);
		r.SetBillboard();
		// Facing the camera: the camera's forward reversed.
		Near(Vector3.zero, MainLoop.m_camera.transform.forward + r.m_riseup.forward);
		GameObject obj = r.m_riseup.gameObject;
		r.Release();
		Play.Frames(1);
		Assert.True(obj == null);
	}

	[Fact]
	public void CameraFollowsTargetOrAngle()
	{
		Play.Boot();
		Transform cam = MainLoop.m_camera.transform;
		SceneCamera.SetPosition(new Vector3(0, 10, -10));
		SceneCamera.SetTarget(Vector3.zero);
		Play.Frames(1);
		// Looking at the target 0.2 degrees less steeply, moved 4 units forward.
		Assert.Equal(45 - 0.2f, cam.eulerAngles.x, 3);
		Near(new Vector3(0, 10, -10) + cam.forward * 4, cam.position);
		Near(Vector3.zero, cam.forward + SceneCamera.s_billboardRot * Vector3.forward);

		SceneCamera.SetTargetCamera(false);
		SceneCamera.SetAngleDeg(new Vector3(30, 40, 0));
		Play.Frames(1);
		Near(new Vector3(330, 140, 0), cam.eulerAngles);
		Near(new Vector3(0, 10, -10), cam.position);
		// Restores the town preset so target mode and angles don't carry into other tests.
		Global.InitCamera(Global.INIT_CAMRA_TOWN);
		Play.Frames(1);
	}

	// Field of view (scaled by 4/3 for the fixed width), clip planes, view rect, and the black
	// clear behind the battle's letterboxed view.
	[Theory]
	[InlineData(Global.INIT_CAMRA_TOWN, 9.5f, 5f, 100f, 0f, 1f, false)]
	[InlineData(Global.INIT_CAMRA_BATTLE, 48f, 0.25f, 500f, 0.275f, 0.42f, true)]
	public void CameraPresets(int mode, float fov, float near, float far, float viewY, float viewH, bool clear)
	{
		Play.Boot();
		Global.InitCamera(mode);
		Play.Frames(1);
		Camera cam = MainLoop.m_camera;
		// Values are read before the reset below and asserted after it, so a failing check still
		// leaves the camera in town mode.
		float[] got = { cam.fieldOfView, cam.nearClipPlane, cam.farClipPlane, cam.rect.y, cam.rect.height };
		Camera back = SceneCamera.s_clearPlane != null ? SceneCamera.s_clearPlane.GetComponent<Camera>() : null;
		Assert.Equal(clear, back != null);
		if (clear) {
			Assert.Equal(CameraClearFlags.SolidColor, back.clearFlags);
			Assert.Equal(Color.black, back.backgroundColor);
			Assert.Equal(cam.depth - 1, back.depth);
		}
		Global.InitCamera(Global.INIT_CAMRA_TOWN);
		Play.Frames(1);
		// The field of view is compared after scaling, so the battle row's 48 is expected as 64.
		Assert.Equal(new[] { fov * 4 / 3, near, far, viewY, viewH }, got, (a, b) => System.Math.Abs(a - b) < 1e-3f);
		Assert.True(SceneCamera.s_clearPlane == null);
	}

	[Fact]
	public void AdrenoClearMeshIsBlackAtEveryCorner()
	{
		Play.Boot();
		string gpu = Boot.s_gpuName;
		// This GPU name makes SystemInit build the clear plane with a mesh. The saved name is
		// restored and SystemInit is rerun before the assertion.
		Boot.s_gpuName = "ADRENO (TM) 330";
		SceneCamera.SystemInit();
		Global.InitCamera(Global.INIT_CAMRA_BATTLE);
		Color32[] col = SceneCamera.s_clearPlane.GetComponent<MeshFilter>().mesh.colors32;
		Global.InitCamera(Global.INIT_CAMRA_TOWN);
		Play.Frames(1);
		Boot.s_gpuName = gpu;
		SceneCamera.SystemInit();
		// Every vertex colour must be opaque black.
		Assert.All(col, c => Assert.Equal(new byte[] { 0, 0, 0, 255 }, new[] { c.r, c.g, c.b, c.a }));
	}
}
