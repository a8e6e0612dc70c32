/*
 * Builds one symbol as a single quad textured with a sub-rectangle of the field texture through
 * its own copy of the base material. It sits on the field layer at c_symbolZ, between the field
 * and the camera, and remembers its alpha so that tint changes keep it.
 */
using UnityEngine;

public class FieldSymbol {
    public GameObject m_symbol;
    public Material m_material;
    public float m_alpha = 1f;
	
    public FieldSymbol(int picid,float x,float y,Material baseMaterial) {
	Mesh msh;
	float width,height;
	Rect r = s_symbols[picid];

	// The Rect's width and height fields hold the right and bottom UV edges, so the first entry
	// gives (0.0625-0)*1024 = 64 units wide and (0.53125-0.5)*1024 = 32 high.
	width = (r.width - r.x) * Field.c_symbolSize;
	height = (r.height - r.y) * Field.c_symbolSize;

	m_material = new Material(baseMaterial);
	m_symbol = new GameObject();
	m_material.color = Field.m_color;
	
	MeshFilter mf = m_symbol.AddComponent<MeshFilter>();
	msh = mf.mesh;
	MeshRenderer mr = m_symbol.AddComponent<MeshRenderer>();
	mr.material = m_material;
	
	msh.vertices = new Vector3[] {
	    new Vector3(0,0,0),
	    new Vector3(width,0,0),
	    new Vector3(width,0,-height),
	    new Vector3(0,0,-height),
	};
	msh.uv = new Vector2[] {
	    new Vector2(r.x,r.y),
	    new Vector2(r.width,r.y),
	    new Vector2(r.width,r.height),
	    new Vector2(r.x,r.height),
	};
	msh.subMeshCount = 1;
	msh.SetTriangles(new int[] {
	    0,1,3,
	    1,2,3,
	},0);

	// レイヤー設定.
	m_symbol.layer = Field.c_layer;
	m_symbol.transform.position = new Vector3(x,Field.c_symbolZ,-y);
    }
    
    /// <summary>
    /// Entries hold left, top, right and bottom UV edges, indexed by picid.
    /// </summary>
    public static Rect[] s_symbols = {
	new Rect(0.0000f,0.5000f,0.0625f,0.53125f),
	new Rect(0.09375f,0.5000f,0.15625f,0.53125f),
	new Rect(0.1875f,0.5000f,0.25f,0.56250f),
	new Rect(0.28125f,0.5000f,0.34375f,0.53125f),
	new Rect(0.3750f,0.5000f,0.4375f,0.53125f),
	new Rect(0.46875f,0.5000f,0.5000f,0.53125f),
	new Rect(0.53125f,0.5000f,0.5625f,0.53125f),
	new Rect(0.59375f,0.5000f,0.65625f,0.53125f),
	new Rect(0.6875f,0.5000f,0.71875f,0.53125f),
	new Rect(0.7500f,0.5000f,0.78125f,0.53125f),
	new Rect(0.8125f,0.5000f,0.8750f,0.53125f),
	new Rect(0.90625f,0.5000f,0.9375f,0.56250f),

	new Rect(0.0000f,0.5625f,0.03125f,0.625f),
	new Rect(0.0625f,0.5625f,0.09375f,0.59375f),
	new Rect(0.1250f,0.5625f,0.1875f,0.625f),
	new Rect(0.21875f,0.5625f,0.25f,0.625f),
	new Rect(0.28125f,0.5625f,0.34375f,0.625f),
	new Rect(0.3750f,0.5625f,0.4375f,0.59375f),
	new Rect(0.46875f,0.5625f,0.5000f,0.59375f),
	new Rect(0.53125f,0.5625f,0.59375f,0.625f),
	new Rect(0.6250f,0.5625f,0.6875f,0.625f),
    };

    /// <summary>
    /// The stored alpha replaces the alpha of the incoming color.
    /// </summary>
    public void SetColor(Color color) {
	color.a = m_alpha;
	m_material.color = color;
    }
		
    public void SetAlpha(float alpha) {
	Color c = m_material.color;
	c.a = m_alpha = alpha;
	m_material.color = c;
    }
		
    /// <summary>
    /// The material copy, the mesh instance and both components are destroyed before the object
    /// itself. m_symbol is null afterwards.
    /// </summary>
    public void Release() {
	MeshFilter mf = m_symbol.GetComponent<MeshFilter>();
	m_material.mainTexture = null;
	Object.Destroy(m_material);m_material = null;
	Object.Destroy(mf.mesh);
	Object.Destroy(mf);
	Object.Destroy(m_symbol.GetComponent<MeshRenderer>());
	Object.Destroy(m_symbol);m_symbol = null;
    }
}
