/*
 * Draws a flat, backward-leaning textured quad that can face the camera. SystemInit must run
 * before any instance is built, because each instance's field initializer makes its material from
 * s_shader, and every instance shares the static mesh that SystemInit fills. Each instance owns
 * its own GameObject and material, and Release destroys them.
 */
using UnityEngine;

public class Riseup : BillboardObject {

	const float s_defScale = 1f;
	const string s_shaderName = "Custom/Riseup";
	static Mesh s_mesh = new Mesh();
	static Shader s_shader = null;
	const float s_vtxSize = 0.96f;
	/// <summary>
	/// Half the height, so the quad spans x from -0.48 to 0.48 and rises 0.96 while its top leans
	/// back 0.48 in z.
	/// </summary>
	const float s_vtxDepth = s_vtxSize / 2f;
	const float s_uvSize = 1f/32f;

	//雲のtransform
	public Transform	m_riseup;

	//雲のマテリアル(本当はシェーダねえ)
	public Material		m_material = new Material(s_shader);

	//雲を作る
	public Riseup(int no) {

		m_riseup = new GameObject().transform;			//何もないとこから作ります
		m_riseup.localScale = Vector3.one * s_defScale;

		m_riseup.gameObject.AddComponent<MeshFilter>().sharedMesh = s_mesh;	//MeshFilterを作って
		SetTexture( no );									//テクスチャ作ったりして
		m_riseup.gameObject.AddComponent<MeshRenderer>().material = m_material;	//MeshRendererを作ったりして
	}

	//雲を消す
	public override void Release() {
		// Only the MeshFilter component is destroyed here. The shared mesh it points to stays
		// alive for the other instances.
		Object.Destroy( m_riseup.GetComponent<MeshFilter>() );	//MeshFilterを消したりして
		Object.Destroy( m_material );							//マテリアルを消して
		Object.Destroy( m_riseup.gameObject );					//あとはいつもの消しかた
		m_riseup = null;
		m_material = null;
	}

	//雲のテキスムを設定
	public override void SetTexture(int no) {
		MenuParts.SetRiseupMaterial( m_material, 0, no );
	}

	//雲見えますか
	public override void SetVisible(bool bVisible) {
		m_riseup.renderer.enabled = bVisible;
	}

	//色の設定
	public override void SetColor(Color color) {
		m_material.color = color;
	}
	//位置の設定
	public override void SetPosition(Vector3 pos) {
		m_riseup.position = pos;
	}
	//自動回転
	public override void SetBillboard() {
		m_riseup.rotation = SceneCamera.s_billboardRot;
		m_billboard_request = false;
	}
	//フィールド用に設定
	public override void SetFieldMode() {
		m_riseup.gameObject.layer = CONST.LAYER_FIELD;
		// At this scale the quad stands 0.96 × 28.8 ≈ 27.6 units tall.
		m_riseup.localScale = Vector3.one * 28.8f;
	}

	//ゲームの場所で設定
	public override void SetFieldPosition(Vector3 pos) {
		// Game coordinates map to world ones as (x, z, -y). For example, (1, 2, 3) becomes (1, 3,
		// -2).
		m_riseup.position = new Vector3(pos.x,pos.z,-pos.y);
	}

	//起動時にやること
	public static void SystemInit() {
		// Two triangles, (0,1,3) and (3,1,2), cover the quad.
		int[] indices = {
			0, 1, 3, 3, 1, 2
		};
		s_shader = Shader.Find( s_shaderName );	//シェーダ見つけて

		//メッシュの作成
		Vector3[] vertex = {
			new Vector3(-s_vtxDepth, 0 ,0 ),
			new Vector3( s_vtxDepth, 0 ,0 ),
			new Vector3( s_vtxDepth, s_vtxSize, s_vtxDepth ),
			new Vector3(-s_vtxDepth, s_vtxSize, s_vtxDepth ),
		};
		// The UVs cover a single 1/32-wide cell of the texture, and vertex 0 maps to u = 1/32.
		Vector2[] uvs = {
			new Vector2( s_uvSize, -s_uvSize ),
			new Vector2( 0	     , -s_uvSize ),
			new Vector2( 0	     , 0   ),
			new Vector2( s_uvSize, 0   )
		};
		s_mesh.vertices = vertex;	//雲の頂点
		s_mesh.uv = uvs;			//雲のテクスチャ座標
		s_mesh.subMeshCount = 1;
		s_mesh.SetTriangles( indices , 0 );		//雲の頂点の結ぶ順序
		// The statics outlive scene loads, so their objects are kept alive across them too.
		Object.DontDestroyOnLoad( s_shader );	//消さないでおく
		Object.DontDestroyOnLoad( s_mesh );	//消さないでおく
	}
}
