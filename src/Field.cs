/*
 * Draws a scrolling tile field as one 25x40 grid of 16-unit quads, seen from above by its own
 * orthographic camera that renders only layer 9, with optional symbol quads laid over it.
 * SystemInit must run first because it creates m_material, which Init, SetColor and Release use.
 * Init then builds the camera, mesh and symbol slots and disables the main camera. SetIndexList
 * writes tile UVs from texture cell indices, UpdatePattern cycles the UVs of animated tiles, and
 * Release tears everything down except m_material and re-enables the main camera.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Field {
    public const int c_viewWidth = 16;

    public const int c_keepW = 9;
    public const int c_sizeH = 40;
    public const int c_patternRefresh = 16;

    public const float c_fieldDispY = 0f;
    public const float c_far = 400f;
    public const float c_cameraZ = 200f;
    public const float c_symbolZ = -45f;
    public const float c_fieldZ = -50f;
    public const int c_symbolsMax = 114;
    public const int c_partsSize = 16;
    public const int c_layer = 9;
    public const int c_vtxOne = 16;
    public const float c_symbolSize = 1024f;
    public const float c_objScaleBase = 1.8f;
    public const float c_oneGridSize = 0.0156f;
    public const int c_sizeW = 25;
    public const int c_quadNum = 1000;
    public const int c_vtxsNum = 4000;
    public const int c_trisNum = 6000;
    public const float c_vtxOneF = (float)c_vtxOne;
    public const float c_vtxOneIVF = (float)(1.0/c_vtxOne);
    public const float c_objScale = c_objScaleBase*c_viewWidth;
    /// <summary>
    /// c_quadNum, c_vtxsNum and c_trisNum equal 25*40 quads, 4 vertices per quad and 6 indices per
    /// quad, so the mesh arrays must change together with c_sizeW or c_sizeH.
    /// </summary>
    static GameObject m_field,m_border;
    static Texture2D m_texture;
    static Material m_material;
    static Vector2[] m_uv;
    static Mesh m_mesh;
    static int m_texGrid;
    static float m_uvone;
    public static float c_uvAdjustZero=0f;

    public static float m_uvAdjustBase;
    public static float m_uvAdjust;
	
    public static Camera m_camera = null;
    static float m_orthoOriginalSize,m_orthoSize;

    static FieldSymbol[] m_symbols;
    static Material m_symbolsMaterial;

    public static Quaternion m_objRot = Quaternion.identity;
    public static Color m_color = Color.white;
    static int[] m_indexList = new int[c_quadNum];
    static byte[] m_patternTarget = new byte[c_quadNum];
    static int[] m_patternAcc = new int[5];
    /// <summary>
    /// Pattern 0 never advances, because UpdatePattern starts at 1. Pattern 1 steps 0, 76, …, 532
    /// and then wraps at 608, which makes 8 frames, and pattern 2 makes 24 frames of 4.
    /// </summary>
    static PatternInfo[] m_patternInfo =
	{
	    new PatternInfo(0,0),
	    new PatternInfo(76,608),
	    new PatternInfo(4,96),
	    new PatternInfo(64,512),
	    new PatternInfo(4,96),
	};
    public struct PatternInfo {
	public int acc;
	public int limit;
	public PatternInfo(int acc,int limit) {
	    this.acc = acc; this.limit = limit;
	}
    }
    public struct PatternCheck {public int end; public byte index;
	public PatternCheck(int end,byte index){this.end=end;this.index=index;}
    }
    /// <summary>
    /// Each entry ends a range of tile indices, checked in order: 326 maps to pattern 1 and 1195
    /// maps to pattern 3.
    /// </summary>
    static PatternCheck[] m_patternCheck =
	{
	    new PatternCheck(326,0),
	    new PatternCheck(403,1),
	    new PatternCheck(940,2),
	    new PatternCheck(1195,0),
	    new PatternCheck(1260,3),
	    new PatternCheck(1713,4),
	};

    static int m_patternCounter;

    /// <summary>
    /// Matching is an exact comparison on the tab-separated first column, and a matching row's
    /// second column overrides the value chosen from the GPU name.
    /// </summary>
    public static void SystemInit() {
	TextAsset ta= Resources.Load("FieldAdjustDeviceModel") as TextAsset;
	string[] lines = ta.text.Split('\n');
	c_uvAdjustZero = 0f;
	if(Boot.s_gpuName!=null) {
	    if(Boot.s_gpuName.IndexOf("POWERVR") != -1 || Boot.s_gpuName.IndexOf("SGX") != -1) {
		c_uvAdjustZero = 0.0005f;
	    }
	}
	if(Boot.s_deviceModel != null) {
	    foreach(string l in lines) {
		if(l != null && l != string.Empty) {
		    string[] cell = l.Split('\t');
		    if(cell != null && cell[0]!=null && cell[0] != string.Empty) {
			if(cell[0].CompareTo(Boot.s_deviceModel) == 0) {
			    // uv補正値.
			    c_uvAdjustZero = float.Parse(cell[1], System.Globalization.CultureInfo.InvariantCulture);
			    break;
			}
		    }
		}
	    }
	}
	lines = null;
	Resources.UnloadAsset(ta);
	m_material = new Material(Shader.Find("Custom/Field"));
	Object.DontDestroyOnLoad(m_material);
	m_material.color = m_color;
    }

    public static void Init() {
	Vector3[] v = new Vector3[c_vtxsNum]; 
	int[] t = new int[c_trisNum];
	
	m_objRot.eulerAngles = new Vector3(90f,0,0);
	m_uv = new Vector2[c_vtxsNum];
	// メインカメラを止めておく.
	MainLoop.m_camera.enabled = false;
	// カメラ.
	m_camera = new GameObject().AddComponent<Camera>();
	m_camera.orthographic = true;
	// The orthographic size is half the view height, so half the width becomes 128 and the view
	// spans 256 units, which is c_viewWidth tiles of 16.
	m_orthoOriginalSize = (float)(128f/m_camera.aspect);
	m_camera.orthographicSize = m_orthoOriginalSize;
	// 512 is 1<<9, the bit for c_layer, so the camera draws only the field and its symbols.
	m_camera.cullingMask = 512;
	m_camera.nearClipPlane = 1.0f;
	m_camera.farClipPlane = c_far;
	m_camera.depth = 0.0f;
	m_camera.clearFlags = CameraClearFlags.Depth;
	m_camera.name = "FieldCamera";
	m_camera.transform.Rotate(90.0f, 0, 0);
	m_camera.gameObject.layer = c_layer;
	m_texture = Resources.Load("Field/field",typeof(Texture2D)) as Texture2D;
	// For a 1024-pixel-wide texture, one cell is 0.015625 in UV and a row holds 64 cells.
	m_uvone = c_vtxOneF / m_texture.width;
	m_texGrid = m_texture.width / c_partsSize;

	m_uvAdjust = c_uvAdjustZero;
	// 0.125*4 is 0.5, which makes this half a texel.
	m_uvAdjustBase = 1f/m_texture.height * 0.125f*4;

	m_field = new GameObject();
	m_field.name = "Field";
	m_field.layer = c_layer;
	m_field.transform.localScale = Vector3.one;
	// メッシュ作成.
	MeshFilter mf = m_field.AddComponent<MeshFilter>(); 
	m_mesh = mf.mesh;
	{
	    int vtx=0,tri=0,h,w,y=0,x;
	    for (h=0;h<c_sizeH; h++) {
		for(w=0,x=0;w<c_sizeW;w++) {
		    // Quad k owns vertices 4k to 4k+3, ordered top-left, top-right, bottom-right,
		    // bottom-left. Rows step toward negative z so that they run down the screen.
		    t[tri++]=vtx;
		    t[tri++]=vtx+1;
		    t[tri++]=vtx+3;
		    t[tri++]=vtx+3;
		    t[tri++]=vtx+1;
		    t[tri++]=vtx+2;
		    v[vtx++].Set(x,0,y);
		    v[vtx++].Set(x+c_vtxOne,0,y);
		    v[vtx++].Set(x+c_vtxOne,0,y-c_vtxOne);
		    v[vtx++].Set(x,0,y-c_vtxOne);
		    x+=c_vtxOne;
		}
		y-=c_vtxOne;
	    }
	}
	m_mesh.vertices = v;
	m_mesh.uv = m_uv;
	m_mesh.subMeshCount = 1;
	m_mesh.SetTriangles(t, 0);
	m_mesh.Optimize();
	// レンダラーも作成.
	m_color = new Color(1f,1f,1f,1);
	m_material.color = m_color;

	m_material.mainTexture = m_texture;
	
	MeshRenderer mr = m_field.AddComponent<MeshRenderer>();
	mr.material = m_material;

	// シンボル管理オブジェクトを作成.
	m_symbols = new FieldSymbol[c_symbolsMax];
	m_symbolsMaterial = new Material(Shader.Find("Custom/FieldSymbol"));
	m_symbolsMaterial.mainTexture = m_texture;

	// パターン用カウンター.
	m_patternCounter = 0;
	for(int i=0;i < c_quadNum;++i) {
	    m_patternTarget[i] = 0;
	}
	for(int i=0;i<m_patternAcc.Length;++i) {
	    m_patternAcc[i] = 0;
	}
    }
	
    /// <summary>
    /// A symbol is created only on the first call for ctrl. Later calls ignore picid, x and y and
    /// only update the alpha.
    /// </summary>
    public static void SetSymbol(int ctrl,int picid,float x,float y,float alpha) {
	if(m_symbols[ctrl] == null) {
	    m_symbols[ctrl] = new FieldSymbol(picid,x,y,m_symbolsMaterial);
	}
	m_symbols[ctrl].SetAlpha(alpha);
    }

    public static void SetSymbolVisible(int ctrl,bool bShow) {
	if(m_symbols[ctrl] != null) {
	    m_symbols[ctrl].m_symbol.active = bShow;
	}
    }

    /// <summary>
    /// These two calls assume SetSymbol has already created ctrl. The priority is the height toward
    /// the camera, which decides which overlapping quad draws on top.
    /// </summary>
    public static void SetSymbolScale(int ctrl,float scale) {
	m_symbols[ctrl].m_symbol.transform.localScale = new Vector3(scale,1,scale);
    }
    public static void SetSymbolPrio(int ctrl,float prio) {
	Vector3 pos = m_symbols[ctrl].m_symbol.transform.position;
	pos.y = prio;
	m_symbols[ctrl].m_symbol.transform.position = pos;
    }
	
    public static void Release() {
	// シンボル解放.
	foreach(FieldSymbol s in m_symbols) {
	    if(s != null) {
		s.Release();
	    }
	}
	m_symbols = null;
	Object.Destroy(m_symbolsMaterial);
	m_symbolsMaterial = null;

	Object.Destroy(m_field.GetComponent<MeshRenderer>());
	// m_material is kept, since SystemInit created it once and marked it DontDestroyOnLoad; only
	// its texture is detached.
	m_material.mainTexture = null;
	Object.Destroy(m_mesh);m_mesh = null;
	Object.Destroy(m_field.GetComponent<MeshFilter>());
	Resources.UnloadAsset(m_texture);m_texture = null;
	Object.Destroy(m_field);m_field = null;
	
	Object.Destroy(m_camera.gameObject);m_camera = null;

	m_floating.Clear();
	m_uv = null;

	// メインカメラをもとに戻しておく.
	MainLoop.m_camera.enabled = true;
    }

    static Vector2 m_cpos = Vector2.zero;

    /// <summary>
    /// Screen y maps to negative world z, matching the layout of the mesh rows.
    /// </summary>
    public static void SetPosition(float x,float y) {
	m_cpos.Set(x,y);
	m_camera.transform.position = new Vector3(x,c_cameraZ,-y);
    }

    public static void SetColor(Color color) {
	m_material.color = m_color = color;
	foreach(FieldSymbol s in m_symbols) {
	    if(s != null) {
		s.SetColor(color);
	    }
	}
    }

    /// <summary>
    /// Scale 2 doubles the orthographic size so that 32 cells show across. Registered objects scale
    /// by the same factor, and above 1 the UV inset widens to half a texel.
    /// </summary>
    public static void SetScale(float scale) {
	// UV補正を大きく.
	if(scale > 1) {
	    m_uvAdjust = m_uvAdjustBase;
	} else {
	    m_uvAdjust = c_uvAdjustZero;
	}
	// カメラ調整.
	m_camera.orthographicSize = m_orthoOriginalSize * scale;

	foreach(FloatingObject f in m_floating) {
	    f.SetScale(scale);
	}
    }

    class FloatingObject {
	public Transform m_transform;
	public Vector3 m_scale;
	public FloatingObject(Transform t) {
	    // The scale at registration becomes the base, and later scaling multiplies it.
	    m_scale = (m_transform = t).localScale;
	}
	public void SetScale(float scale) {
	    m_transform.localScale = m_scale*scale;
	}
	public bool IsEQU(Transform t) {
	    return m_transform == t;
	}
    }
    static List<FloatingObject> m_floating = new List<FloatingObject>();

    public static void SetFloatingObject(Transform target) {
	m_floating.Add(new FloatingObject(target));
    }
    /// <summary>
    /// The scale is restored to its base before removal. The break is needed because changing the
    /// list ends the enumeration.
    /// </summary>
    public static void RemoveFloatingObject(Transform target) {
	foreach(FloatingObject f in m_floating) {
	    if(f.IsEQU(target)) {
		f.SetScale(1);
		m_floating.Remove(f);
		break;
	    }
	}
    }

    /// <summary>
    /// Rows land at stride c_sizeW, so width must be at most 25 and rows at most 40; trailing
    /// entries past a whole row are ignored. Cells not written are cleared as after Init: index 0,
    /// zero UVs, unanimated.
    /// </summary>
    public static void SetIndexList(int startX,int startY,int width,int[] index1d) {
	// Integer division drops the partial row. A width of 0 would divide by zero.
	int height = index1d.Length / width;
	m_field.transform.position = new Vector3(startX*c_vtxOne,c_fieldZ,startY*-c_vtxOne);

	System.Array.Clear(m_indexList,0,m_indexList.Length);
	System.Array.Clear(m_patternTarget,0,m_patternTarget.Length);
	System.Array.Clear(m_uv,0,m_uv.Length);

	// k walks across a row while p jumps to the next row start. l reads index1d sequentially.
	for(int h=height,p=0,l=0; h>0; h--) {
	    for(int w=width,k=p; w>0; w--) {
		int index = index1d[l];
		++l;
		int put = k*4;

		// UVパタ操作.
		byte pat = GetPatternIndex(index);
		// The raw index is stored so that UpdatePattern can re-add the current offset. New tiles
		// start at the offset's present phase.
		m_indexList[k] = index;
		m_patternTarget[k] = pat;
		index += m_patternAcc[pat];
		// With a 64-cell row, index 70 gives s = 6 cells and t = 1 cell. The inset is added only
		// to the near edges, while the far edges sit a fixed c_oneGridSize away.
		float s = m_uvone*(index%m_texGrid);
		float t = m_uvone*(index/m_texGrid);
		float u = c_oneGridSize+s;
		float v = c_oneGridSize+t;
		s += m_uvAdjust;
		t += m_uvAdjust;
		m_uv[put+0].x =	m_uv[put+3].x = s;
		m_uv[put+0].y =	m_uv[put+1].y = t;
		m_uv[put+1].x =	m_uv[put+2].x = u;
		m_uv[put+2].y =	m_uv[put+3].y = v;
		++k;
	    }
	    p+=c_sizeW;
	}
	m_mesh.uv = m_uv;
    }

    public static void UpdatePattern() {
	++m_patternCounter;
	// The counter must exceed 16, so the UVs refresh on every 17th call, and only while the camera
	// exists between Init and Release.
	if(m_camera != null && m_patternCounter >
	   c_patternRefresh) {
	    m_patternCounter = 0;
	    for(int i=1;i < m_patternInfo.Length;++i) {
		int acc = m_patternAcc[i];
		acc += m_patternInfo[i].acc;
		if(acc >= m_patternInfo[i].limit) {
		    acc = 0;
		}
		m_patternAcc[i] = acc;
	    }
	    // 適用.
	    for(int i=0;i < c_quadNum;++i) {
		int pat = m_patternTarget[i];
		if(pat != 0) {
		    int index = m_indexList[i] + m_patternAcc[pat];
		    int put = i*4;
		    float s = m_uvone*(index%m_texGrid);
		    float t = m_uvone*(index/m_texGrid);
		    float u = c_oneGridSize+s;
		    float v = c_oneGridSize+t;
		    s += m_uvAdjust;
		    t += m_uvAdjust;
		    m_uv[put+0].x =	m_uv[put+3].x = s;
		    m_uv[put+0].y =	m_uv[put+1].y = t;
		    m_uv[put+1].x =	m_uv[put+2].x = u;
		    m_uv[put+2].y =	m_uv[put+3].y = v;
		}
	    }
	    m_mesh.uv = m_uv;
	}
    }
    /// <summary>
    /// The first range whose end exceeds the index decides the result. For example, 350 is not
    /// below 326 but is below 403, which gives pattern 1, and an index of 1713 or more gives 0.
    /// </summary>
    static byte GetPatternIndex(int index) {
	for(int n=0;n < m_patternCheck.Length;++n) {
	    if(index < m_patternCheck[n].end) {
		return m_patternCheck[n].index;
	    }
	}
	return 0;
    }
    /// <summary>
    /// This uses the same search but reports only whether the pattern is non-zero.
    /// </summary>
    static bool IsPattern(int index) {
	for(int n=0;n < m_patternCheck.Length;++n) {
	    if(index < m_patternCheck[n].end) {
		return m_patternCheck[n].index != 0;
	    }
	}
	return false;
    }
}
