/*
 * Draws a number as a mesh of digit quads that hop one after another and then vanish. Create picks
 * the FixedUpdate subclass when Boot.s_useFixedUpdate is set. Setup builds the quads and keeps
 * their base vertices and UVs. Each tick, internalUpdate advances a counter for every digit and
 * lifts the quad of each active digit by a hop offset. It sets the UV y of waiting or finished
 * quads to zero. The object destroys itself once all digits are done.
 */
using UnityEngine;

public class HoppingNumber : MenuParts {

	private const int c_firstColom = 1000;
	private const int c_maxColom = 4;
	
	private const float c_scale = 0.8f;

	private static float[] c_hopOffsets =
	{   0.0f,  0.0f, -4.0f,-4.0f, -6.0f, -6.0f, -6.0f, -6.0f,
	 -4.0f, -4.0f, -2.0f, -2.0f,  0.0f, 0.0f, -2.0f, -2.0f,
	  0.0f,  0.0f,  0.0f,  0.0f,  0.0f, 0.0f,  0.0f,  0.0f,
	  0.0f,  0.0f,  0.0f,  0.0f,  0.0f, 0.0f,  0.0f,  0.0f,
	  0.0f,  0.0f , 0.0f , 0.0f , 0.0f , 0.0f };

	private int m_num;

	// メッシュ
	private MeshFilter m_meshFilter;
	private Mesh m_mesh;
	private Vector3[] m_vertices;
	private Vector2[] m_uv;
	
	private int[] m_waits = new int[c_maxColom];

	public static void Create( Vector3 dispPos , int number ) {
		if ( Boot.s_useFixedUpdate ) {
			(new GameObject()).AddComponent<HoppingNumberEx>().Setup(dispPos,number);
		}
		else {
			(new GameObject()).AddComponent<HoppingNumber>().Setup(dispPos,number);
		}
	}

	/// <summary>
	/// Digits are read from the thousands place down, and leading zeros are skipped. For 305,
	/// digits 3, 0 and 5 get waits -1, -5 and -9, so they start hopping after 1, 3 and 5 ticks.
	/// Only the lowest four digits show, and 0 draws nothing.
	/// </summary>
	private void Setup( Vector3 dispPos , int number ) {
		int div = c_firstColom;
		Vector3 pos = Vector3.zero;
		
		float dx = s_info[ID.PARTS_NUMBER_018].m_dps;	
		int wait = 1;
		
		m_maker = new MeshMaker(s_info[m_nowParts=ID.PARTS_NUMBER_018].GetMaterial(false));
		
		bool first = false;
		while ( div != 0 ) {
			int n = (number/div)%10;
			if ( ( n != 0 ) || first) {
				AddIcon( pos , n , true ,2.0f );
				pos.x += dx;
				m_waits[m_num] = -wait;
				m_num++;
				wait += c_maxColom;
				first = true;
			}
			div /= 10;
		}
		Build( c_maxColom , Vector3.zero , null );


		m_meshFilter = gameObject.GetComponent<MeshFilter>();
		// メッシュ取得
		m_mesh = Instantiate(m_meshFilter.mesh) as Mesh;
		m_vertices = m_mesh.vertices;
		m_uv = m_mesh.uv;
		Vector2[] uv = m_meshFilter.mesh.uv;
		// Each digit uses four vertices, so m_num<<2 UVs get y 0 and every quad starts collapsed.
		for ( int i = 0 , max = ( m_num << 2 ) ; i < max ; i++ ) {
			uv[i].y = 0.0f;
		}
		m_meshFilter.mesh.uv = uv;
		SetVisible(true);
		transform.position = dispPos;
		transform.localScale = new Vector3( c_scale , 1.0f , c_scale );
	}
	
	void Update () {
		internalUpdate();
	}
	
	protected void internalUpdate () {
		// uv変更
		int finished = 0;
		Vector2[] uv = m_mesh.uv;
		Vector3[] vertices = m_mesh.vertices;
		Mesh mymesh = m_meshFilter.mesh;
		int ptr = 0;
		for ( int i = 0 ; i < m_num ; i++ ) {

			// The counter rises by 2 per tick, so the hop table is sampled at every other entry. A
			// digit ends when its counter reaches the table length, 38.
			m_waits[i] += 2;  

			if ( m_waits[i] >= 0 ) {
				if ( m_waits[i] < c_hopOffsets.Length) {
					float v = c_hopOffsets[m_waits[i]];
					for ( int j = 0 ; j < 4 ; j++ ) {
						vertices[ptr].z = m_vertices[ptr].z-v;
						uv[ptr] = m_uv[ptr];
						ptr++;
					}
				}
				else {
					finished++;
					for ( int j = 0 ; j < 4 ; j++ ) {
						uv[ptr].y = 0.0f;
						ptr++;
					}


				}
				
			}
			else {
				for ( int j = 0 ; j < 4 ; j++ ) {
					uv[ptr].y = 0.0f;
					ptr++;
				}
			}
		}
		// When every digit is finished, both meshes and the object are destroyed. Otherwise the
		// two meshes alternate: the edited copy goes to the filter, and the mesh it replaces
		// becomes next tick's buffer.
		if ( finished == m_num ) {
			Destroy(m_mesh);
			Destroy(m_meshFilter.mesh);
			Destroy(m_meshFilter);
			Destroy(gameObject);
		}
		else {
			m_mesh.uv = uv;
			m_mesh.vertices = vertices;
			m_meshFilter.mesh = m_mesh;
			m_mesh = mymesh;
		}
	}


		
}

/// <summary>
/// FixedなUpdateで実行する場合はこっちを呼び出してください。
/// </summary>
public class HoppingNumberEx : HoppingNumber {	

	/// <summary>
	/// Left empty so that digits advance only from FixedUpdate.
	/// </summary>
	void Update () {
	}
	
	void FixedUpdate () {
		internalUpdate();
	}
}
