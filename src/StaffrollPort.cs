/*
 * Shows a scrolling staff roll on two stacked textured quads. StaffrollPort creates two 512-pixel
 * textures and hands them to a Staffroll component that builds the mesh. It sends the size and the
 * native texture IDs through the port. Later notices only shift both materials' texture offset.
 */
using UnityEngine;

public class Staffroll : MonoBehaviour
{
  public Material[] m_materials = new Material[2];
  private UnityOBJList m_uol = new UnityOBJList();

  /// <summary>
  /// Builds two 450-wide quads in the XZ plane. Vertices 0–3 span z 0 to 450 in submesh 0 with
  /// tex[1]. Vertices 4–7 span z −450 to 0 in submesh 1 with tex[0].
  /// </summary>
  public void Setup(Texture2D[] tex)
  {
    MeshFilter mf = gameObject.AddComponent<MeshFilter>();
    Mesh mesh = mf.mesh;
    MeshRenderer mr = gameObject.AddComponent<MeshRenderer>();
    Vector3[] verts = new Vector3[8];
    Vector2[] uv = new Vector2[8];

    const float w = 225f, h = 450f;

    m_materials[0] = new Material(MenuParts.l_pictureShader);
    m_materials[0].mainTexture = tex[1];
    m_materials[1] = new Material(MenuParts.l_pictureShader);
    m_materials[1].mainTexture = tex[0];

    transform.position =
      eIndent.CalcScreenPosition(4, 0.0f, 0.0f, 0f);
    verts[0].Set(-w, 0, +h);
    verts[1].Set(+w, 0, +h);
    verts[2].Set(+w, 0, 0);
    verts[3].Set(-w, 0, 0);
    verts[4].Set(-w, 0, 0);
    verts[5].Set(+w, 0, 0);
    verts[6].Set(+w, 0, -h);
    verts[7].Set(-w, 0, -h);
    uv[0].Set(0, 0);
    uv[1].Set(1, 0);
    uv[2].Set(1, 1);
    uv[3].Set(0, 1);
    uv[4].Set(0, 0);
    uv[5].Set(1, 0);
    uv[6].Set(1, 1);
    uv[7].Set(0, 1);

    mesh.subMeshCount = 2;
    mesh.vertices = verts;
    mesh.uv = uv;
    mesh.SetTriangles(new int[] { 2, 3, 1, 1, 3, 0 }, 0);
    mesh.SetTriangles(new int[] { 6, 7, 5, 5, 7, 4 }, 1);

    m_uol.Adds(new Object[] { mf, mesh, mr, m_materials[0], m_materials[1] });

    mr.materials = m_materials;
    // Stays hidden until SetVisible enables it.
    mr.enabled = false;
    gameObject.layer = CONST.LAYER_MENU;

    // A zeroed Color32 array clears both textures to transparent black. It is sized from tex[0],
    // so both textures must match.
    Color32[] col = new Color32[tex[0].height * tex[0].width];
    tex[0].SetPixels32(col);
    tex[0].Apply();
    tex[1].SetPixels32(col);
    tex[1].Apply();
    col = null;
  }

  void OnDestroy()
  {
    m_uol.Destroy();
  }
}

public class StaffrollPort : MenuPort
{
  public Texture2D[] m_textures = new Texture2D[2];
  public Staffroll m_drawInstance;
  public const int m_texSize = 512;

  public StaffrollPort(short port):base(port)
  {
    m_textures[0] = new Texture2D(
      m_texSize, m_texSize, TextureFormat.RGBA32, false);
    m_textures[1] = new Texture2D(
      m_texSize, m_texSize, TextureFormat.RGBA32, false);
    m_drawInstance = new GameObject().AddComponent<Staffroll>();
    m_drawInstance.Setup(m_textures);
    // Sends the texture size and both native texture handles through the port.
    SendInts(new int[]{
      m_texSize,
      m_textures[0].GetNativeTextureID(),
      m_textures[1].GetNativeTextureID()});
  }

  public override void Close()
  {
    // Destroying the object runs Staffroll.OnDestroy, which frees the mesh and materials. The
    // textures belong to this port and are destroyed separately.
    Object.Destroy(m_drawInstance.gameObject);
    m_drawInstance = null;
    Object.Destroy(m_textures[1]);
    Object.Destroy(m_textures[0]);
    m_textures = null;
  }

  public override void SetVisible(bool bShow)
  {
    m_drawInstance.renderer.enabled = bShow;
  }

  public override void NoticeReceive(MenuPort.Param prm)
  {
    switch (prm[0])
    {
    case 1:
      prm = base.Receive();
      // Notice 1 carries one float that becomes the vertical texture offset on both materials, so
      // the two quads scroll together.
      Vector2 offset = new Vector2(0f, prm.GetFloat(0));
      m_drawInstance.m_materials[1].SetTextureOffset(
        "_MainTex", offset);
      m_drawInstance.m_materials[0].SetTextureOffset(
        "_MainTex", offset);
      break;
    }
  }
}
