using UnityEngine;

/// <summary>
/// 起動処理: the first script the engine loads. Reads the device, starts the systems in the order
/// their users need them, builds what the scene holds (the 3D camera with MainLoop, the menu camera
/// with TouchPad and its move ring, the message window), then either runs the expansion-file
/// download or lets the game start.
/// </summary>
public class Boot : MonoBehaviour
{
	public static string s_gpuName;
	public static string s_deviceModel;
	public static bool s_useFixedUpdate = false;
	const int c_languageCount = 5;

	void Awake()
	{
		s_gpuName = (SystemInfo.graphicsDeviceName != null) ? SystemInfo.graphicsDeviceName.ToUpper() : null;
		s_deviceModel = SystemInfo.deviceModel;
		GetLangages.Init();

		// メインカメラ
		GameObject main = new GameObject("Main Camera");
		main.tag = "MainCamera";
		MainLoop.m_camera = main.AddComponent<Camera>();
		MainLoop.m_camera.depth = -1;
		MainLoop.m_camera.cullingMask = ~((1 << CONST.LAYER_MENU) | (1 << CONST.LAYER_FIELD) | (1 << CONST.LAYER_INPUT_NAME));

		Sound.SystemInit();
		MenuParts.SystemInit();
		Riseup.SystemInit();
		SceneCamera.SystemInit();
		Global.InitCamera(Global.INIT_CAMRA_TOWN);
		Field.SystemInit();

		CreateTouchPad();
		MenuMessage.Create();

		MainLoop loop = main.AddComponent<MainLoop>();
		if (ExpansionDownloader.GetExpansionFilePath() == null) {
			// ダウンロード画面: seen by the main camera, from above like the menus; only the font of
			// the language is read.
			LookDown(MainLoop.m_camera);
			Font[] fonts = new Font[c_languageCount];
			fonts[GetLangages.m_langagesNumber] = MenuParts.l_unityFont;
			Material[] materials = new Material[] { new Material(MenuParts.l_partsShader), new Material(MenuParts.l_pictureShader) };
			materials[0].mainTexture = MenuParts.s_info[MenuParts.PARTS_WINDOW0].GetTexture();
			materials[1].mainTexture = MenuParts.s_info[MenuParts.PARTS_BUTTON].GetTexture();
			ObbDownloadRes.SystemInit(
				(Resources.Load("Obb/DownloadMesh") as TextAsset).bytes,
				fonts,
				materials,
				(Resources.Load("Obb/DownloadMessage") as TextAsset).text);
			loop.m_task.Push(ObbDownloadRes.DLFlow());
		}
		else {
			Global.Flag &= ~Global.FLAG_PAUSE;
		}
	}

	// メニュー用カメラと移動パッド: the scene's menu camera, looking down on the XZ plane where
	// the menus lie, with the parts of the move ring that TouchPad's fields name.
	static void CreateTouchPad()
	{
		GameObject obj = new GameObject("Menu Camera");
		obj.SetActive(false);
		obj.layer = CONST.LAYER_MENU;
		Camera cam = obj.AddComponent<Camera>();
		LookDown(cam);
		cam.nearClipPlane = 1;
		cam.farClipPlane = 300;
		cam.depth = 1;
		cam.clearFlags = CameraClearFlags.Depth;
		cam.cullingMask = 1 << CONST.LAYER_MENU;
		TouchPad pad = obj.AddComponent<TouchPad>();

		pad.m_siColDebug = CreatePadPart("ColDebug", obj.transform).AddComponent<BoxCollider>();
		GameObject move = CreatePadPart("ColMove", obj.transform);
		move.transform.rotation = Quaternion.Euler(-90, 0, 0);
		pad.m_siColMove = move.AddComponent<SphereCollider>();
		pad.m_siMoveDirs = CreatePadPart("MoveDirs", move.transform).transform;
		pad.m_siMoveDirLight = CreatePadPart("MoveDirLight", pad.m_siMoveDirs).renderer;
		pad.m_siMoveDirNormal = CreatePadPart("MoveDirNormal", pad.m_siMoveDirs).renderer;
		pad.m_siMovePad = CreatePadPart("MovePad", move.transform).transform;
		pad.m_siMoveCurNormal = CreatePadPart("MoveCurNormal", pad.m_siMovePad).renderer;
		pad.m_siMoveCurBS = CreatePadPart("MoveCurBS", pad.m_siMovePad).transform;
		pad.m_siMoveCurLight = CreatePadPart("MoveCurLight", pad.m_siMovePad).renderer;

		obj.SetActive(true);
		TouchPad.AdjustCameraOrtho();
	}

	// Above the XZ plane where the menus lie, looking down -Y, 450 units wide.
	static void LookDown(Camera cam)
	{
		cam.transform.position = new Vector3(0, 100, 0);
		cam.transform.Rotate(90, 0, 0);
		cam.orthographic = true;
		cam.orthographicSize = TouchPad.l_orthoImm / cam.aspect;
	}

	static GameObject CreatePadPart(string name, Transform parent)
	{
		GameObject obj = new GameObject(name);
		obj.AddComponent<MeshFilter>();
		obj.AddComponent<MeshRenderer>().sharedMaterial = new Material(MenuParts.l_partsShader);
		obj.layer = CONST.LAYER_MENU;
		obj.transform.parent = parent;
		obj.transform.localPosition = Vector3.zero;
		return obj;
	}
}

/// <summary>
/// 言語番号: 0 Japanese, 1 English, 2 Korean, 3 traditional Chinese, 4 simplified Chinese.
/// </summary>
public static class GetLangages
{
	public static int m_langagesNumber = 0;

	public static void Init()
	{
		switch (Application.systemLanguage) {
		case SystemLanguage.Japanese:			m_langagesNumber = 0; break;
		case SystemLanguage.Korean:				m_langagesNumber = 2; break;
		case SystemLanguage.ChineseTraditional:	m_langagesNumber = 3; break;
		case SystemLanguage.Chinese:
		case SystemLanguage.ChineseSimplified:	m_langagesNumber = 4; break;
		default:								m_langagesNumber = 1; break;
		}
	}
}
