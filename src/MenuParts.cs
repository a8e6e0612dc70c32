/*
 * Builds and drives Unity menu geometry. A one-time static setup loads shaders, a
 * language-dependent font, colored font materials, frame meshes and two menu textures, then
 * divides those textures into grids of square cells described by s_info. The static factories
 * attach a MenuParts to a new GameObject and give it a MeshMaker. Add* calls then append textured
 * quads, nine-slice panels, bars and text children, and Build finalizes the mesh and gives buttons
 * a box collider. Most Add* calls also append an IBase handle to m_list, whose Change(int) or
 * Change(string) later swaps UVs, text, color material, frame mesh, bar fill or button state;
 * SystemInit must run before any factory.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MenuParts : MonoBehaviour
{
    /// <summary>
    /// Font settings for one language; s_langParam holds one per language and SystemInit applies
    /// the entry chosen by GetLangages.m_langagesNumber.
    /// </summary>
    private struct LangParam
    {
        public string fontName;
        public float size;
        public float line;
        public float dif_y;

        public LangParam(string fontName, float size, float line, float dif_y) {
            this.fontName = fontName;
            this.size = size;
            this.line = line;
            this.dif_y = dif_y;
        }

        //言語を適用する
        public void Apply() {
            // Copies into the outer class's static settings, which SystemInit then uses to load
            // the font and the text factories use to scale character size, line spacing and Z
            // offset.
            FONT_NAME = fontName;
            BIAS_FONT_SIZE = size;
            BIAS_FONT_LINE = line;
            BIAS_FONT_Y = dif_y;
        }
    }

    /// <summary>
    /// One menu texture plus the material that draws it; each PartsInfo refers to one of these by
    /// index through m_texNo.
    /// </summary>
    public class TexInfo
    {
        public string m_file;
        public Material m_material;

        public TexInfo(string file) {
            m_file = file;
        }

        public void Init(Shader shader) {
            m_material = new Material(shader);
            // The asset is looked up under the Menu resource folder, and both the material and its
            // texture survive scene loads so every later menu can share them.
            m_material.mainTexture = Resources.Load("Menu/" + m_file) as Texture;
            DontDestroyOnLoad(m_material);
            DontDestroyOnLoad(m_material.mainTexture);
        }
    }

    /// <summary>
    /// Describes a grid of square cells inside one texture: cells are m_pixelSize pixels wide,
    /// numbered row by row from the cell at the start X and Y, and each is drawn m_dps world units
    /// wide by default.
    /// </summary>
    public class PartsInfo
    {
        public int m_texNo;
        public int m_startX, m_startY;
        public int m_pixelSize;
        public int m_dps;
        public Material m_material;
        public float m_uvsize;
        public float m_startV;
        public int m_widthNum;
        public int m_startNo;

        public PartsInfo(int texNo, int startX, int startY, int pixelSize, int dps) {
            m_texNo = texNo;
            m_startX = startX;
            m_startY = startY;
            m_pixelSize = pixelSize;
            m_dps = dps;
        }

        /// <summary>
        /// Must run after the owning TexInfo.Init, because it reads the loaded texture's width.
        /// </summary>
        public void Init(Material material) {
            int width = (material.mainTexture as Texture2D).width;
            m_material = material;
            // Every UV value is a fraction of the texture width, including the V start. Example: a
            // texture 512 wide with pixelSize 32 and startX 192 gives m_uvsize 0.0625, 16 cells
            // per row and m_startNo 6.
            m_uvsize = (float)m_pixelSize / (float)width;
            m_startV = (float)m_startY / (float)width;
            m_widthNum = width / m_pixelSize;
            m_startNo = m_startX / m_pixelSize;
        }

        public Texture2D GetTexture() {
            return m_material.mainTexture as Texture2D;
        }

        /// <summary>
        /// With bClone a separate copy is returned, so shader or color edits made through it leave
        /// the shared material untouched.
        /// </summary>
        public Material GetMaterial(bool bClone) {
            return bClone ? UnityEngine.Object.Instantiate(m_material) as Material : m_material;
        }

        /// <summary>UVを指定して四角形を作成し、配列の指定位置に格納する</summary>
        /// <param name="dst">格納する配列</param>
        /// <param name="no">取り出す部品の番号</param>
        public void SetUV(Vector2[] dst, int no, int offset = 0) {
            // Cell numbers are offset by the start column and then wrapped by the row width, so a
            // number past the end of a row continues on the next texture row. With the numbers
            // above, no 12 becomes 18: column 2 and row 1, so u runs from 0.125 to 0.1875 and v
            // starts at 0.0625 plus m_startV.
            no += m_startNo;
            float u1, v1;
            float u2 = m_uvsize + (u1 = m_uvsize * (no % m_widthNum));
            float v2 = m_uvsize + (v1 = m_uvsize * (no / m_widthNum) + m_startV);
            // Four UVs are written from offset onward, so dst needs at least offset + 4 entries;
            // each V is stored negated, as in every UV this class writes.
            dst[offset++].Set(u1, -v1);
            dst[offset++].Set(u2, -v1);
            dst[offset++].Set(u2, -v2);
            dst[offset++].Set(u1, -v2);
        }

        /// <summary>UVを指定して四角形を作成し、配列の指定位置に格納する</summary>
        /// <param name="dst">格納する配列</param>
        /// <param name="no">取り出す部品の番号</param>
        /// <param name="noWidth">幅の枚数</param>
        /// <param name="noHeight">高さの枚数</param>
        public void SetUV(Vector2[] dst, int no, int noWidth, int noHeight, int offset = 0) {
            // Same cell lookup as above, but the quad spans noWidth by noHeight cells from that
            // cell; for example, 2 by 1 covers the chosen cell and its right-hand neighbour.
            no += m_startNo;
            float u1, v1;
            float u2 = m_uvsize * noWidth + (u1 = m_uvsize * (no % m_widthNum));
            float v2 = m_uvsize * noHeight + (v1 = m_uvsize * (no / m_widthNum) + m_startV);
            dst[offset++].Set(u1, -v1);
            dst[offset++].Set(u2, -v1);
            dst[offset++].Set(u2, -v2);
            dst[offset++].Set(u1, -v2);
        }

        /// <summary>
        /// Goes through MeshMaker's shared static buffers: SetVertex fills the vertices and SetUV
        /// fills MeshMaker.s_uv. Apply is called only after both are filled, so the three calls
        /// must stay in this order.
        /// </summary>
        public void AddParts(MeshMaker maker, Vector3 pos, int no, bool bInBounds) {
            maker.SetVertex(pos, m_dps, m_dps);
            SetUV(MeshMaker.s_uv, no, 0);
            maker.Apply(bInBounds, -1);
        }

        /// <summary>
        /// size is a multiple of the cell's default size; size 2 with m_dps 48 draws a 96-unit
        /// quad.
        /// </summary>
        public void AddParts(MeshMaker maker, Vector3 pos, int no, bool bInBounds, float size) {
            size *= m_dps;
            maker.SetVertex(pos, size, size);
            SetUV(MeshMaker.s_uv, no, 0);
            maker.Apply(bInBounds, -1);
        }

        /// <summary>
        /// Here sizeW and sizeH are raw units, not multiples of m_dps.
        /// </summary>
        public void AddParts(MeshMaker maker, Vector3 pos, int no, bool bInBounds, float sizeW, float sizeH) {
            maker.SetVertex(pos, sizeW, sizeH);
            SetUV(MeshMaker.s_uv, no, 0);
            maker.Apply(bInBounds, -1);
        }

        /// <summary>
        /// The quad covers noWidth by noHeight default cells scaled by size, and its UVs cover the
        /// same block of texture cells.
        /// </summary>
        public void AddContiguousParts(MeshMaker maker, Vector3 pos, int no, int noWidth, int noHeight, bool bInBounds, float size = 1.0f) {
            size *= m_dps;
            maker.SetVertex(pos, size * noWidth, size * noHeight);
            SetUV(MeshMaker.s_uv, no, noWidth, noHeight, 0);
            maker.Apply(bInBounds, -1);
        }

        /// <summary>
        /// Builds a nine-slice panel from a 3x3 block of texture cells starting at no. Corners stay
        /// m_dps square, the top and bottom edges stretch to sizeW, the sides stretch to sizeH, and
        /// the middle becomes sizeW by sizeH. Each next quad starts at s_vtx[1] of the quad just
        /// added, and each new row starts at the original X with Z taken from s_vtx[2] of the last
        /// quad.
        /// </summary>
        public void AddSquare(MeshMaker maker, Vector3 pos, int no, bool bInBounds, float sizeW, float sizeH) {
            //0行目
            AddParts(maker, pos, no, bInBounds);
            AddParts(maker, MeshMaker.s_vtx[1], no + 1, bInBounds, sizeW, m_dps);
            AddParts(maker, MeshMaker.s_vtx[1], no + 2, bInBounds);
            // Adding one row width moves to the cell directly below in the texture, which is the
            // next row of the 3x3 block.
            no += m_widthNum;
            //1行目
            pos.z = MeshMaker.s_vtx[2].z;
            // Side cells keep the border width m_dps but stretch to the inner height.
            AddParts(maker, pos, no, bInBounds, m_dps, sizeH);
            AddParts(maker, MeshMaker.s_vtx[1], no + 1, bInBounds, sizeW, sizeH);
            AddParts(maker, MeshMaker.s_vtx[1], no + 2, bInBounds, m_dps, sizeH);
            no += m_widthNum;
            //2行目
            pos.z = MeshMaker.s_vtx[2].z;
            AddParts(maker, pos, no, bInBounds);
            AddParts(maker, MeshMaker.s_vtx[1], no + 1, bInBounds, sizeW, m_dps);
            AddParts(maker, MeshMaker.s_vtx[1], no + 2, bInBounds);
        }

        /// <summary>
        /// Single-row form of AddSquare: a left cap, a middle cell stretched to sizeW and a right
        /// cap, all m_dps tall.
        /// </summary>
        public void AddBar(MeshMaker maker, Vector3 pos, int no, bool bInBounds, float sizeW) {
            AddParts(maker, pos, no, bInBounds);
            AddParts(maker, MeshMaker.s_vtx[1], no + 1, bInBounds, sizeW, m_dps);
            AddParts(maker, MeshMaker.s_vtx[1], no + 2, bInBounds);
        }

        /// <summary>
        /// Outer size of an AddSquare panel is the inner size plus one border cell on each side,
        /// returned in X and Z; for example, 200 by 100 with m_dps 12 gives 224 by 124.
        /// </summary>
        public Vector3 CalcSquareSize(float sizeW, float sizeH) {
            return new Vector3(sizeW + m_dps * 2, 0, sizeH + m_dps * 2);
        }

        /// <summary>
        /// Points a material at one cell by moving its texture offset to that cell's corner. Tiling
        /// is not changed, so the material's own scale decides how much of the texture shows.
        /// </summary>
        public void SetPartsOffset(Material m, int no) {
            no += m_startNo;
            float u1 = m_uvsize * (no % m_widthNum);
            float v1 = m_uvsize * (no / m_widthNum) + m_startV;
            m.SetTextureOffset("_MainTex", new Vector2(u1, -v1));
        }
    }

    /// <summary>
    /// Base handle for an element that can be updated later: Change(int) and Change(string) forward
    /// to whichever delegates a subclass installed.
    /// </summary>
    public class IBase
    {
        public delegate void IntChanger(int prm);
        public delegate void StringChanger(string prm);

        public IntChanger m_intChanger;
        public StringChanger m_stringChanger;
        public bool m_bEnable;

        /// <summary>
        /// Any delegate a subclass leaves unset logs an error instead of throwing, and every
        /// element starts enabled.
        /// </summary>
        public IBase() {
            m_intChanger = i => Debug.LogError("Unimplemented. int");
            m_stringChanger = s => Debug.LogError("Unimplemented. string");
            m_bEnable = true;
        }

        /// <summary>
        /// Shared placeholder added to m_list for elements with nothing to change, so list
        /// positions stay aligned with the text-color bit mask; calling Change on it only logs an
        /// error.
        /// </summary>
        public static IBase s_dummy = new IBase();

        public void Change(int i) {
            m_intChanger(i);
        }

        public void Change(string s) {
            m_stringChanger(s);
        }
    }

    //ボタン
    public class IButton : IBase
    {
        /// <summary>
        /// Tint that comes back whenever the button leaves the invisible state.
        /// </summary>
        UnityEngine.Color m_baseColor = UnityEngine.Color.white;
        public bool m_enableTextColorChange;
        /// <summary>
        /// Materials that follow the button's shader and color; index 0 is the button's own
        /// material and the only one that gets the pushed texture offset.
        /// </summary>
        Material[] m_shaderMats;

        /// <summary>
        /// State-driven button: Change(BUTTON_STATE_*) sets enablement and picks the picture, gray
        /// or reverse shader, the tint and the texture offset for every tracked material. It can
        /// also recolor the menu's texts through parts.SetTextColor.
        /// </summary>
        public IButton(MenuParts parts, Material material, UnityEngine.Color baseColor) {
            (m_shaderMats = new Material[] { material })[0].color = m_baseColor = baseColor;
            m_intChanger = value => {
                bool useClearColor = false;
                int textColorIndex = TEXT_COLOR_WHITE;
                Shader shader = l_pictureShader;
                bool useParts = false;
                // Unknown state values fall into the normal case.
                switch (value) {
                    case BUTTON_STATE_NORMAL:
                    default:
                        m_bEnable = true;
                        break;
                    case BUTTON_STATE_PUSHED:
                        m_bEnable = true;
                        useParts = true;
                        break;
                    // Invisible keeps the material but paints it Color.clear and turns hit testing
                    // off.
                    case BUTTON_STATE_UNVISIBLE:
                        m_bEnable = false;
                        useClearColor = true;
                        break;
                    case BUTTON_STATE_GRAY:
                        m_bEnable = false;
                        shader = l_grayShader;
                        textColorIndex = TEXT_COLOR_GRAY;
                        break;
                    case BUTTON_STATE_REVERSE:
                        m_bEnable = false;
                        shader = l_reverseShader;
                        useParts = true;
                        textColorIndex = TEXT_COLOR_BLACK;
                        break;
                }
                // Runs only after SetEnableButtonTextColorChange; texts then turn gray for the
                // gray state, black for reverse and white otherwise.
                if (m_enableTextColorChange) {
                    parts.SetTextColor(textColorIndex);
                }
                Color color = useClearColor ? Color.clear : m_baseColor;
                foreach (Material mat in m_shaderMats) {
                    mat.shader = shader;
                    mat.color = color;
                }
                // The pushed and reverse states shift the texture by s_pushedUV, 3/16 of its width
                // along U, to show another area of the texture; every other state resets the
                // offset to zero.
                m_shaderMats[0].SetTextureOffset("_MainTex", useParts ? s_pushedUV : Vector2.zero);
            };
        }

        /// <summary>
        /// Icon button whose Change(i) drives only the material color. A negative value makes every
        /// channel 0 and disables the button, 0 is full white, and any positive value puts 0.75 on
        /// every channel, alpha included.
        /// </summary>
        public IButton(Material material) {
            m_intChanger = i => {
                float c;
                if (i < 0) {
                    c = 0;
                    m_bEnable = false;
                }
                else {
                    m_bEnable = true;
                    c = (i == 0) ? 1.0f : 0.75f;
                }
                material.color = new Color(c, c, c, c);
            };
        }

        //スクリーン用
        public IButton() {
            // Both changers do nothing, so state changes are ignored and m_bEnable keeps the true
            // set by the base constructor.
            m_intChanger = prm => { };
            m_stringChanger = str => { };
        }

        static Vector2 s_pushedUV = new Vector2(3.0f / 16, 0);
        /// <summary>
        /// Appends extra materials so later state changes also swap their shader and color; they
        /// never get the pushed offset, which only index 0 receives.
        /// </summary>
        public void AddChangeGrayMaterials(params Material[] mats) {
            int length = m_shaderMats.Length;
            Array.Resize(ref m_shaderMats, length + mats.Length);
            mats.CopyTo(m_shaderMats, length);
        }
    }

    public class IIcon : IBase
    {
        /// <summary>
        /// Lets one icon quad show a different cell: Change(value) repeats the PartsInfo cell
        /// lookup for cell value and writes the four UVs starting at vertexIndex.
        /// </summary>
        public IIcon(MenuParts parts, int partsNo, int vertexIndex) {
            m_intChanger = value => {
                MeshFilter meshFilter = parts.GetComponent<MeshFilter>();
                // Mesh.uv returns a copy, so the edited array has to be assigned back before the
                // change shows.
                Vector2[] uv = meshFilter.mesh.uv;
                s_info[partsNo].SetUV(uv, value, vertexIndex);
                meshFilter.mesh.uv = uv;
            };
        }
    }

    public class IText : IBase
    {
        /// <summary>
        /// Change(string) replaces the text, and Change(int) swaps in one of the shared colored
        /// font materials, indexed by TEXT_COLOR_* from 0 to 6.
        /// </summary>
        public IText(TextMesh textMesh) {
            m_stringChanger = text => textMesh.text = text;
            m_intChanger = value => textMesh.renderer.sharedMaterial = l_colorFontList[value];
        }

        /// <summary>
        /// Text that can carry a '^' marker. When APPLY_HERO is 1, the character after '^' picks a
        /// horizontal scale and character size, and both marker characters are removed before
        /// display; for example, "^3ABC" shows "ABC" at size 9 with normal scale.
        /// </summary>
        public IText(TextMesh textMesh, Transform transform, float fsize) {
            if (APPLY_HERO == 1) {
                m_stringChanger = str => {
                    int pos = str.IndexOf('^');
                    if (pos != -1) {
                        switch (str[pos + 1]) {
                            //主役の名前
                            case '0':
                                transform.localScale = new Vector3(HIRO_NAME_SCALE, 1.0f, 1.0f);
                                textMesh.characterSize = fsize;
                                break;
                            //主人公のステータス
                            case '1':
                                transform.localScale = Vector3.one;
                                textMesh.characterSize = 8.0f;
                                break;
                            //無し
                            case '2':
                                // Code 2 leaves the current scale and size untouched but still
                                // strips the marker.
                                break;
                            //主役のレベル
                            case '3':
                                transform.localScale = Vector3.one;
                                textMesh.characterSize = 9.0f;
                                break;
                            //お金単位：G
                            case '4':
                                transform.localScale = Vector3.one;
                                textMesh.characterSize = 6.25f;
                                break;
                            //りゅかのステータス文字
                            case '5':
                                //上限値は1.0
                                float scale = 1.4f * HIRO_NAME_SCALE;
                                // Example: HIRO_NAME_SCALE 0.5 gives 0.7, while 0.8 gives 1.12,
                                // which is clamped to 1.0.
                                if(scale > 1.0f) {
                                    scale = 1.0f;
                                }
                                transform.localScale = new Vector3(scale, 1.0f, 1.0f);
                                textMesh.characterSize = fsize;
                                break;
                        }
                        str = str.Remove(pos, 2);
                    }
                    else {
                        // Text without a marker goes back to normal scale and the size given at
                        // construction, undoing any earlier marker.
                        transform.localScale = Vector3.one;
                        textMesh.characterSize = fsize;
                    }
                    textMesh.text = str;
                };
            }
            else {
                // Any APPLY_HERO value other than 1 only strips the '^' and the character after
                // it.
                m_stringChanger = str => {
                    int pos = str.IndexOf('^');
                    if (pos != -1) {
                        str = str.Remove(pos, 2);
                    }
                    textMesh.text = str;
                };
            }
            // The flag is used up here, so it affects only the text created right after it was
            // set; later texts get the plain IText unless the flag is set again.
            APPLY_HERO = 0;
            m_intChanger = value => textMesh.renderer.sharedMaterial = l_colorFontList[value];
        }
    }

    public class ITextColorChanger : IBase
    {
        /// <summary>
        /// Lets Change(int) recolor every text marked in the owning MenuParts'
        /// m_textColorTargetBits.
        /// </summary>
        public ITextColorChanger(MenuParts parts) {
            m_intChanger = parts.SetTextColor;
        }
    }

    public class IFrame : IBase
    {
        /// <summary>
        /// Frame-mesh element: Change(value) rebuilds the mesh from entry value of l_frameData,
        /// which SystemInit loads.
        /// </summary>
        public IFrame(bool bDynamicMesh, MeshFilter meshFilter, MeshCollider collider) {
            // Dynamic mode hands the filter's mesh to MeshList once and lets BuildDynamicMesh
            // update it. Otherwise each change builds a mesh and assigns it to the filter and to
            // the collider, so hit tests match the drawn shape.
            if (bDynamicMesh) {
                MeshList.SetDynamicMesh(meshFilter.mesh);
                m_intChanger = value => l_frameData[value].BuildDynamicMesh(meshFilter, collider);
            }
            else {
                m_intChanger = value => { Mesh mesh = l_frameData[value].Build(meshFilter.mesh); meshFilter.mesh = mesh; collider.sharedMesh = mesh; };
            }
        }

        /// <summary>
        /// Same as above, without a collider.
        /// </summary>
        public IFrame(bool bDynamicMesh, MeshFilter meshFilter) {
            if (bDynamicMesh) {
                MeshList.SetDynamicMesh(meshFilter.mesh);
                m_intChanger = value => l_frameData[value].BuildDynamicMesh(meshFilter);
            }
            else {
                m_intChanger = value => meshFilter.mesh = l_frameData[value].Build(meshFilter.mesh);
            }
        }
    }

    /// <summary>
    /// Fill bar: Change(percent) slides the right edge of a quad between the quad's original left
    /// and right X.
    /// </summary>
    public class IBar : IBase
    {
        MenuParts m_parts;
        int m_vtxIndex;
        float m_zero;
        float m_width;

        public IBar(MenuParts menuParts, int vtxIndex) {
            m_parts = menuParts;
            m_vtxIndex = vtxIndex;
            // The bar's extent is measured on the first change, once the mesh exists, and then the
            // handler is replaced.
            m_intChanger = firstFunc;
        }

        void normalFunc(int value) {
            Mesh mesh = m_parts.GetComponent<MeshFilter>().mesh;
            Vector3[] vtxs = mesh.vertices;
            int index;
            // A negative value targets the quad four vertices earlier and encodes the percent as
            // -(percent + 1), so -1 means 0 and -51 means 50. That quad reuses the zero and width
            // measured from the main quad.
            if (value < 0) {
                value = -(value + 1);
                index = m_vtxIndex - 4;
            }
            else {
                index = m_vtxIndex;
            }
            // Example: zero 10, width 200 and value 50 give X 110; values over 100 extend past the
            // original right edge.
            float newX = m_zero + m_width * value * 0.01f;
            // Only the vertices at index+1 and index+2 move, so the left side stays fixed.
            vtxs[index + 1].x = newX;
            vtxs[index + 2].x = newX;
            // vertices returns a copy, so the array is written back.
            mesh.vertices = vtxs;
        }

        void firstFunc(int value) {
            Vector3[] vtxs = m_parts.GetComponent<MeshFilter>().mesh.vertices;
            // Captures the left X and the full width before any edit, so later percentages are
            // measured against the full-length bar.
            m_zero = vtxs[m_vtxIndex].x;
            m_width = vtxs[m_vtxIndex + 1].x - m_zero;
            m_intChanger = normalFunc;
            m_intChanger(value);
        }
    }

    /// <summary>
    /// Hit test for a ray; m_isHit holds the variant in use.
    /// </summary>
    public delegate bool FuncIsHit(ref Ray ray); 
    /// <summary>
    /// Part kinds; each value indexes s_info.
    /// </summary>
    public const int ICON_ITEM = 0;
    public const int ICON_CHAR = 1;
    public const int ICON_FACE = 2;
    public const int ICON_MENU = 3;
    public const int PARTS_WINDOW0 = 4;
    public const int ICON_CURSOR = 5;
    public const int ICON_FONT = 6;
    public const int PARTS_BUTTON = 7;
    public const int ICON_TRIANGLE = 8;
    public const int ICON_BTL_BAR = 9;
    public const int ICON_ALLOW = 10;
    public const int ICON_HOPNUM = 11;
    public const int ICON_ITEM_NUM = 12;
    public const int ICON_STATUS = 13;

    /// <summary>
    /// Text colors; each value indexes s_colorList and the matching font material.
    /// </summary>
    public const int TEXT_COLOR_WHITE = 0;
    public const int TEXT_COLOR_YELLOW = 1;
    public const int TEXT_COLOR_RED = 2;
    public const int TEXT_COLOR_GRAY = 3;
    public const int TEXT_COLOR_BLACK = 4;
    public const int TEXT_COLOR_CYAN = 5;
    public const int TEXT_COLOR_GREEN = 6;

    /// <summary>
    /// States that IButton's state-driven Change(int) accepts.
    /// </summary>
    public const int BUTTON_STATE_NORMAL = 0;
    public const int BUTTON_STATE_PUSHED = 1;
    public const int BUTTON_STATE_UNVISIBLE = 2;
    public const int BUTTON_STATE_GRAY = 3;
    public const int BUTTON_STATE_REVERSE = 4;
    public static Shader l_fontShader;
    public static Shader l_grayShader;
    public static Shader l_reverseShader;
    public static Shader l_pictureShader;
    public static Shader l_partsShader;
    public UnityOBJList m_uol = new UnityOBJList();
    public static Font l_unityFont;
    /// <summary>
    /// Set by LangParam.Apply; the text factories multiply size and line spacing by the biases and
    /// add BIAS_FONT_Y to Z.
    /// </summary>
    public static string FONT_NAME = string.Empty;
    public static float BIAS_FONT_SIZE = 0.0f;
    public static float BIAS_FONT_LINE = 0.0f;
    public static float BIAS_FONT_Y = 0.0f;
    /// <summary>
    /// Horizontal scale for marker codes 0 and 5 in IText.
    /// </summary>
    public static float HIRO_NAME_SCALE = 1.0f;
    /// <summary>
    /// One-shot flag read when a text is added and cleared by the IText constructor; the value 1
    /// turns on marker-based resizing.
    /// </summary>
    public static int APPLY_HERO = 0;
    /// <summary>
    /// One entry per language, indexed by GetLangages.m_langagesNumber: font resource, size
    /// multiplier, line-spacing multiplier and Z offset.
    /// </summary>
    private static LangParam[] s_langParam = new LangParam[] {
        new LangParam("Menu/GMaruGoPro-M", 1.105f, 0.5f, 0.0f),
        new LangParam("Menu/SE-GARRIR", 1.105f, 0.8013f, 2.5f),
        new LangParam("Menu/FOTK-YDHopeL", 1.105f, 1.0f, 0.0f),
        new LangParam("Menu/FZHTK_TL", 1.105f, 0.895f, 0.0f),
        new LangParam("Menu/FZHTK_SL", 1.105f, 0.895f, 0.0f),
    };
    /// <summary>
    /// SystemInit draws index 0 with the parts shader and index 1 with the picture shader.
    /// </summary>
    static TexInfo[] l_texInfo = new TexInfo[] {
        new TexInfo("MenuTexture"),
        new TexInfo("Button"),
    };
    /// <summary>
    /// Arguments are texture index, start X, start Y, cell pixel size and default world size; entry
    /// order matches the ICON_ and PARTS_ constants 0 to 13.
    /// </summary>
    public static PartsInfo[] s_info = new PartsInfo[] {
        new PartsInfo(0,   0,   0, 32, 48),
        new PartsInfo(0,   0, 192, 32, 48),
        new PartsInfo(0,   0, 576, 96, 96),
        new PartsInfo(0,   0, 224, 32, 48),
        new PartsInfo(0,   0, 480,  8, 12),
        new PartsInfo(0,   0, 288, 16, 18),
        new PartsInfo(1, 192,  64, 32, 48),
        new PartsInfo(1,   0,   0, 32, 16),
        new PartsInfo(1, 192,   0, 48, 64),
        new PartsInfo(1, 352, 104, 16, 8),
        new PartsInfo(0,  96, 288, 48, 64),
        new PartsInfo(0, 576, 288, 16, 16),
        new PartsInfo(1, 192, 192, 32, 48),
        new PartsInfo(0,   0, 304, 16, 18),
    };
    /// <summary>
    /// Frame meshes, indexed by the value passed to IFrame's Change.
    /// </summary>
    static MeshList[] l_frameData;
    /// <summary>
    /// Scratch output for collider raycasts; only the true or false result is used.
    /// </summary>
    static RaycastHit l_hit;
    public static Color[] s_colorList = new Color[] {
        Color.white, Color.yellow, Color.red, Color.gray, Color.black, Color.cyan, new Color(0, 1, 0, 1)
    };
    /// <summary>
    /// One font material per color, filled in SystemInit and shared by every text.
    /// </summary>
    static Material[] l_colorFontList = new Material[s_colorList.Length];
    /// <summary>
    /// s_info index used by the next Add* call.
    /// </summary>
    protected int m_nowParts;
    /// <summary>
    /// Change handles in the order elements were added; bit i of m_textColorTargetBits refers to
    /// entry i.
    /// </summary>
    public List<IBase> m_list = new List<IBase>();
    public MeshMaker m_maker;
    public IButton m_button { get; protected set; }
    public FuncIsHit m_isHit;
    /// <summary>
    /// After Awake, -1 means no button id has been assigned.
    /// </summary>
    public short m_buttonId;
    public short m_gamepad;
    public bool m_externalToggle;
    /// <summary>
    /// A uint has 32 bits, so only list positions 0 to 31 map to distinct bits.
    /// </summary>
    public uint m_textColorTargetBits;

    /// <summary>
    /// One-time global setup. Order matters: the language entry sets FONT_NAME before the font
    /// loads, the font materials need the font's texture, and the TexInfo materials must exist
    /// before each PartsInfo reads its texture width.
    /// </summary>
    public static void SystemInit()
    {
        s_langParam[GetLangages.m_langagesNumber].Apply();
        l_partsShader = Shader.Find("Custom/MenuParts");
        l_fontShader = Shader.Find("Custom/FontAlpha8");
        l_pictureShader = Shader.Find("Custom/Picture");
        l_grayShader = Shader.Find("Custom/ButtonGray");
        l_reverseShader = Shader.Find("Custom/ButtonReverse");
        l_unityFont = Resources.Load(FONT_NAME) as Font;
        // Creates one material per text color, all sharing the font's atlas texture.
        for (int i = 0; i < s_colorList.Length; ++i) {
            l_colorFontList[i] = new Material(l_fontShader);
            l_colorFontList[i].mainTexture = l_unityFont.material.mainTexture;
            l_colorFontList[i].color = s_colorList[i];
            UnityEngine.Object.DontDestroyOnLoad(l_colorFontList[i]);
        }
        TextAsset frameData = Resources.Load("Menu/frameData") as TextAsset;
        l_frameData = MeshList.Load(frameData.bytes);
        // Only the loaded frame meshes are kept; the raw data asset is released.
        Resources.UnloadAsset(frameData);
        UnityEngine.Object.DontDestroyOnLoad(l_unityFont);
        UnityEngine.Object.DontDestroyOnLoad(l_partsShader);
        UnityEngine.Object.DontDestroyOnLoad(l_fontShader);
        UnityEngine.Object.DontDestroyOnLoad(l_grayShader);
        UnityEngine.Object.DontDestroyOnLoad(l_reverseShader);
        UnityEngine.Object.DontDestroyOnLoad(l_pictureShader);
        l_texInfo[0].Init(l_partsShader);
        l_texInfo[1].Init(l_pictureShader);
        foreach (PartsInfo info in s_info) {
            info.Init(l_texInfo[info.m_texNo].m_material);
        }
    }

    /// <summary>
    /// Points any material at one cell of a part's texture by setting its texture and offset.
    /// </summary>
    public static void SetRiseupMaterial(Material m, int partsNo, int no) {
        m.mainTexture = s_info[partsNo].GetTexture();
        s_info[partsNo].SetPartsOffset(m, no);
    }

    /// <summary>
    /// Static form for a renderer that belongs to no MenuParts.
    /// </summary>
    public static void SetTextColor(Renderer textRenderer, int color) {
        textRenderer.sharedMaterial = l_colorFontList[color];
    }

    /// <summary>
    /// Needs m_button to be set; after this call, the button's state changes also recolor the
    /// marked texts.
    /// </summary>
    public void SetEnableButtonTextColorChange() {
        m_button.m_enableTextColorChange = true;
    }

    // テキストの色を変える(汎用
    public void SetTextColor(int color) {
        // Sends the color index to each m_list entry whose bit is set, so the value must be a
        // valid TEXT_COLOR_* index for IText entries; with no bits set nothing happens.
        if (m_textColorTargetBits != 0) {
            for (int i = 0, iLen = m_list.Count; i < iLen; ++i) {
                if ((m_textColorTargetBits & (1 << i)) != 0) {
                    m_list[i].m_intChanger(color);
                }
            }
        }
    }

    /// <summary>
    /// The button must be enabled, and the ray must hit this object's collider at any distance.
    /// </summary>
    public bool defaultIsHit(ref Ray ray) {
        return m_button.m_bEnable && collider.Raycast(ray, out l_hit, float.MaxValue);
    }

    /// <summary>
    /// Defaults set before any factory runs: no button, no id, the default hit test and gamepad 0.
    /// </summary>
    void Awake() {
        m_button = null;
        m_buttonId = -1;
        m_isHit = defaultIsHit;
        m_gamepad = 0;
    }

    /// <summary>
    /// Passes everything recorded in m_uol to its Destroy.
    /// </summary>
    void OnDestroy() {
        m_uol.Destroy();
    }

    public void DontDestroyOnLoad() {
        m_uol.DontDestroyOnLoad();
    }

    /// <summary>
    /// Text children start with their renderers disabled, so this call is what shows them; it
    /// covers this object's renderer and every child renderer.
    /// </summary>
    public void SetVisible(bool bShow) {
        if (renderer != null) { 
            renderer.enabled = bShow;
        }
        foreach (Renderer r in gameObject.GetComponentsInChildren<Renderer>()) {
            r.enabled = bShow;
        }
    }

    /// <summary>
    /// Has no effect unless a button was set.
    /// </summary>
    public void SetPush(bool bPushed) {
        if (m_button != null) {
            m_button.Change(bPushed ? BUTTON_STATE_PUSHED : BUTTON_STATE_NORMAL);
        }
    }

    /// <summary>
    /// Touch-screen buttons report a hit for every ray, whatever the collider or enabled state.
    /// </summary>
    public void SetTouchScreenButton(short buttonId, short gamePad) {
        m_isHit = (ref Ray ray) => true;
        m_buttonId = buttonId;
        m_gamepad = gamePad;
    }

    /// <summary>
    /// Switches the part that later Add* calls use. A new material section starts only when the
    /// texture index changes, or when cloning or forcing: ICON_ITEM to ICON_CHAR (both texture 0)
    /// keeps the section, while ICON_ITEM to ICON_FONT (texture 1) splits it. A cloned material is
    /// recorded in m_uol.
    /// </summary>
    public void ChangeParts(int partsNo, bool bCloneMaterial = false, bool bForceDivTriangles = false) {
        if (s_info[m_nowParts].m_texNo != s_info[partsNo].m_texNo || bCloneMaterial || bForceDivTriangles) {
            m_maker.DivTriangles(s_info[partsNo].GetMaterial(bCloneMaterial));
            if (bCloneMaterial) {
                m_uol.Add(m_maker.GetNowMaterial());
            }
        }
        m_nowParts = partsNo;
    }

    /// <summary>
    /// Reads MeshMaker's shared static buffer, so the result reflects the last quad set through any
    /// MeshMaker.
    /// </summary>
    public Vector3 GetVertex(int index) {
        return MeshMaker.s_vtx[index];
    }


    public Vector3 CalcBoundsPosition(int indent, float x = 0, float y = 0, float z = 0) {
        return m_maker.CalcBoundsPosition(indent, x, y, z);
    }

    /// <summary>
    /// Shifts the bounds position for indent 0 to 8, three columns by three rows, by zero, half or
    /// a whole part size, with dx and dy counted in cells. Example: indent 8 with m_dps 48 and dx =
    /// dy = 1 moves by (-48, 0, +48). Any other indent gets no shift.
    /// </summary>
    public Vector3 CalcPartsCenterPosition(int indent, float dx = 1, float dy = 1) {
        Vector3 center = m_maker.CalcBoundsPosition(indent, 0, 0, 0);
        dx *= s_info[m_nowParts].m_dps;
        dy *= s_info[m_nowParts].m_dps;
        switch (indent) {
            case 0: break;
            case 1: center += new Vector3(-dx * 0.5f, 0, 0); break;
            case 2: center += new Vector3(-dx, 0, 0); break;
            case 3: center += new Vector3(0, 0, dy * 0.5f); break;
            case 4: center += new Vector3(-dx * 0.5f, 0, dy * 0.5f); break;
            case 5: center += new Vector3(-dx, 0, dy * 0.5f); break;
            case 6: center += new Vector3(0, 0, dy); break;
            case 7: center += new Vector3(-dx * 0.5f, 0, dy); break;
            case 8: center += new Vector3(-dx, 0, dy); break;
        }
        return center;
    }

    public Vector3 CalcPartsPosition(int indent, float x, float y, float z, float dx = 1, float dy = 1) {
        // Adds a plain offset after the anchor shift.
        Vector3 center = CalcPartsCenterPosition(indent, dx, dy);
        center.x += x;
        center.y += y;
        center.z += z;
        return center;
    }

    //部品を追加
    public void AddIcon(Vector3 pos, int no, bool bInBounds) {
        // Each AddIcon records the vertex index before its quad is added, so the IIcon handle can
        // later swap that quad's cell.
        m_list.Add(new IIcon(this, m_nowParts, m_maker.GetNowVertexIndex()));
        s_info[m_nowParts].AddParts(m_maker, pos, no, bInBounds);
    }

    public void AddIcon(int indent, int no, bool bInBounds) {
        m_list.Add(new IIcon(this, m_nowParts, m_maker.GetNowVertexIndex()));
        // Anchors using a single cell of the current part.
        s_info[m_nowParts].AddParts(m_maker, CalcPartsCenterPosition(indent, 1.0f, 1.0f), no, bInBounds);
    }

    public void AddIcon(Vector3 pos, int no, bool bInBounds, float size) {
        m_list.Add(new IIcon(this, m_nowParts, m_maker.GetNowVertexIndex()));
        s_info[m_nowParts].AddParts(m_maker, pos, no, bInBounds, size);
    }

    public void AddIcon(int indent, int no, bool bInBounds, float size) {
        m_list.Add(new IIcon(this, m_nowParts, m_maker.GetNowVertexIndex()));
        // size serves both as the cell multiple for anchoring and as the drawn size.
        s_info[m_nowParts].AddParts(m_maker, CalcPartsCenterPosition(indent, size, size), no, bInBounds, size);
    }

    public void AddIcon(Vector3 pos, int no, bool bInBounds, float sizeW, float sizeH) {
        m_list.Add(new IIcon(this, m_nowParts, m_maker.GetNowVertexIndex()));
        s_info[m_nowParts].AddParts(m_maker, pos, no, bInBounds, sizeW, sizeH);
    }

    public void AddIcon(int indent, int no, bool bInBounds, float sizeW, float sizeH) {
        m_list.Add(new IIcon(this, m_nowParts, m_maker.GetNowVertexIndex()));
        // sizeW and sizeH are in units; CalcPartsCenterPosition takes cells.
        float dps = s_info[m_nowParts].m_dps;
        s_info[m_nowParts].AddParts(m_maker, CalcPartsCenterPosition(indent, sizeW / dps, sizeH / dps), no, bInBounds, sizeW, sizeH);
    }

    public void AddIcon(int indent, float x, float y, float z, int no, bool bInBounds, float size = 1.0f) {
        // Both the anchor shift and the drawn size use size cells.
        Vector3 pos = CalcPartsPosition(indent, x, y, z, size, size);
        m_list.Add(new IIcon(this, m_nowParts, m_maker.GetNowVertexIndex()));
        s_info[m_nowParts].AddParts(m_maker, pos, no, bInBounds, size);
    }

    public void AddContiguousIcon(int indent, float x, float y, float z, int no, int noWidth, int noHeight, bool bInBounds, float size) {
        // The anchor shift uses the whole noWidth by noHeight block, and a dummy keeps m_list
        // aligned because the block has no change handle.
        Vector3 pos = CalcPartsPosition(indent, x, y, z, (noWidth * size), (noHeight * size));
        m_list.Add(IBase.s_dummy);
        s_info[m_nowParts].AddContiguousParts(m_maker, pos, no, noWidth, noHeight, bInBounds, size);
    }

    public void AddSquare(Vector3 pos, int no, bool bInBounds, float sizeW, float sizeH) {
        // A dummy handle keeps the list aligned; the panel itself cannot be changed later.
        m_list.Add(IBase.s_dummy);
        s_info[m_nowParts].AddSquare(m_maker, pos, no, bInBounds, sizeW, sizeH);
    }

    /// <summary>
    /// Makes this object a button whose Change dims or hides the current material, as
    /// IButton(Material) does.
    /// </summary>
    public void SetButtonIcon(short buttonId, short gamepad) {
        m_buttonId = buttonId;
        m_gamepad = gamepad;
        m_button = new IButton(m_maker.GetNowMaterial());
        m_list.Add(m_button);
    }

    /// <summary>
    /// Button whose state changes have no visual effect.
    /// </summary>
    public void SetButton(short buttonId, short gamepad) {
        m_buttonId = buttonId;
        m_gamepad = gamepad;
        m_button = new IButton();
        m_list.Add(m_button);
    }

    /// <summary>
    /// This button hits when the ray misses this object's collider, and its handle is not added to
    /// m_list.
    /// </summary>
    public void SetButtonColliderOut(short buttonId, short gamepad) {
        m_buttonId = buttonId;
        m_gamepad = gamepad;
        m_button = new IButton();
        m_isHit = (ref Ray ray) => m_button.m_bEnable && !collider.Raycast(ray, out l_hit, float.MaxValue);
    }

    /// <summary>
    /// The button handle is registered before the panel is added. buttonType is the first cell of
    /// the 3x3 block, and the IButton tints the current material with color.
    /// </summary>
    public void AddButton(Vector3 pos, float sizeW, float sizeH, short buttonId, short gamepad, short buttonType, Color color) {
        m_buttonId = buttonId;
        m_gamepad = gamepad;
        m_button = new IButton(this, m_maker.GetNowMaterial(), color);
        m_list.Add(m_button);
        s_info[m_nowParts].AddSquare(m_maker, pos, buttonType, true, sizeW, sizeH);
    }

    /// <summary>
    /// Icon button sized in cells of the current part.
    /// </summary>
    public void AddButtonIcon(Vector3 pos, int no, float size, short buttonId, short gamepad) {
        m_buttonId = buttonId;
        m_gamepad = gamepad;
        m_button = new IButton(m_maker.GetNowMaterial());
        m_list.Add(m_button);
        s_info[m_nowParts].AddParts(m_maker, pos, no, true, size);
    }

    //テキスト
    public GameObject AddTextMesh(Vector3 pos, float size, TextAlignment alignemt = TextAlignment.Left, TextAnchor anchor = TextAnchor.UpperLeft, float lineSpace = 1.0f) {
        GameObject obj = new GameObject();
        TextMesh textMesh = obj.AddComponent<TextMesh>();
        MeshRenderer meshRenderer = obj.GetComponent<MeshRenderer>();
        textMesh.font = l_unityFont;
        textMesh.alignment = alignemt;
        textMesh.anchor = anchor;
        textMesh.lineSpacing = lineSpace * BIAS_FONT_LINE;
        textMesh.characterSize = size * BIAS_FONT_SIZE;
        textMesh.text = string.Empty;
        pos.z += BIAS_FONT_Y;
        meshRenderer.sharedMaterial = l_colorFontList[TEXT_COLOR_WHITE];
        meshRenderer.enabled = false;
        m_uol.Adds(meshRenderer, textMesh, obj);
        //テキストカラーを変えるフラグを立てる
        m_textColorTargetBits |= (1u << m_list.Count);
        // The bit was set before the add, so it matches the index the new IText receives.
        m_list.Add((APPLY_HERO != 0) ? new IText(textMesh, obj.transform, size * BIAS_FONT_SIZE) : new IText(textMesh));
        obj.transform.parent = transform;
        obj.transform.localPosition = pos;
        // Turns the text into the X-Z plane that the menu geometry uses for width and height.
        obj.transform.Rotate(90.0f, 0.0f, 0.0f);
        obj.layer = CONST.LAYER_MENU;
        obj.name = "Text";
        return obj;
    }

    /// <summary>
    /// Same as above, but placed at a world position from eIndent instead of a local one.
    /// </summary>
    public GameObject AddTextMesh(int indent, float x, float y, float z, float size, TextAlignment alignemt = TextAlignment.Left, TextAnchor anchor = TextAnchor.UpperLeft, float lineSpace = 1.0f) {
        GameObject obj = new GameObject();
        TextMesh textMesh = obj.AddComponent<TextMesh>();
        MeshRenderer meshRenderer = obj.GetComponent<MeshRenderer>();
        textMesh.font = l_unityFont;
        textMesh.alignment = alignemt;
        textMesh.anchor = anchor;
        textMesh.lineSpacing = lineSpace * BIAS_FONT_LINE;
        textMesh.characterSize = size * BIAS_FONT_SIZE;
        textMesh.text = string.Empty;
        z += BIAS_FONT_Y;
        meshRenderer.sharedMaterial = l_colorFontList[TEXT_COLOR_WHITE];
        meshRenderer.enabled = false;
        m_uol.Adds(meshRenderer, textMesh, obj);
        //テキストカラーを変えるフラグを立てる
        m_textColorTargetBits |= (1u << m_list.Count);
        m_list.Add((APPLY_HERO != 0) ? new IText(textMesh, obj.transform, size * BIAS_FONT_SIZE) : new IText(textMesh));
        obj.transform.parent = transform;
        obj.transform.position = eIndent.CalcScreenPosition(indent, x, y, z);
        obj.transform.Rotate(90.0f, 0.0f, 0.0f);
        obj.layer = CONST.LAYER_MENU;
        obj.name = "Text";
        return obj;
    }

    /// <summary>
    /// Finishes construction: the MeshMaker builds the mesh and is then dropped, so no Add* call
    /// may follow. With a parent, pos is local; without one, it is a world position.
    /// </summary>
    public void Build(int indent, Vector3 pos, Transform parent = null) {
        m_maker.Build(m_uol, gameObject, indent);
        m_maker = null;
        if (parent != null) {
            transform.parent = parent;
            transform.localPosition = pos;
        }
        else {
            transform.position = pos;
        }
        // Buttons get a box collider fitted to the built mesh bounds with a Y extent of 1, which
        // gives defaultIsHit's raycast something to hit.
        if (m_button != null) {
            Bounds bounds = gameObject.GetComponent<MeshFilter>().mesh.bounds;
            BoxCollider collider = gameObject.AddComponent<BoxCollider>();
            Vector3 size = bounds.size;
            size.y = 1.0f;
            collider.size = size;
            collider.center = bounds.center;
        }
    }

    public void Build(int indent, int screenIndent, float x, float y, float z, Transform parent = null) {
        Vector3 pos = eIndent.CalcScreenPosition(screenIndent, x, y, z);
        m_maker.Build(m_uol, gameObject, indent);
        m_maker = null;
        if (parent != null) {
            // The parent's Y is added first, and assigning the parent after the position keeps the
            // world position, so the result is offset in Y only.
            pos.y += parent.position.y;
        }
        transform.position = pos;
        transform.parent = parent;
        if (m_button != null) {
            Bounds bounds = gameObject.GetComponent<MeshFilter>().mesh.bounds;
            BoxCollider collider = gameObject.AddComponent<BoxCollider>();
            Vector3 size = bounds.size;
            size.y = 1.0f;
            collider.size = size;
            collider.center = bounds.center;
        }
    }

    /// <summary>
    /// Adds a frame through AddBar, then a fill quad and an optional background quad, each 0.5
    /// lower in Y, and returns an IBar bound to the fill. The fill is widened by both caps minus
    /// adjustX and shifted right by half of adjustX: w 100, m_dps 12 and adjustX 8 give 116 wide,
    /// starting 4 to the right.
    /// </summary>
    public IBar AddBar(int no, int barNo, int backNo, float x, float y, float z, float w, float adjustX) {
        // Vertex index taken before the frame is added; it is passed to Apply for both extra
        // layers.
        int index = m_maker.GetNowVertexIndex();
        Vector3 pos = new Vector3(x, y, z);
        s_info[m_nowParts].AddBar(m_maker, pos, no, true, w);
        w += s_info[m_nowParts].m_dps * 2 - adjustX;
        pos.x += adjustX * 0.5f;
        pos.y -= 0.5f;
        m_maker.SetVertex(pos, w, s_info[m_nowParts].m_dps);
        s_info[m_nowParts].SetUV(MeshMaker.s_uv, barNo, 0);
        m_maker.Apply(false, index);
        if (backNo >= 0) {
            pos.y -= 0.5f;
            m_maker.SetVertex(pos, w, s_info[m_nowParts].m_dps);
            s_info[m_nowParts].SetUV(MeshMaker.s_uv, backNo, 0);
            m_maker.Apply(false, index);
            // With a background the IBar index moves by four, and the IBar's negative values reach
            // m_vtxIndex - 4.
            index += 4;
        }
        IBar bar;
        m_list.Add(bar = new IBar(this, index));
        return bar;
    }

    /// <summary>
    /// Rebuilds the window at a new size in place. It needs m_maker, which Build clears, so it
    /// works on objects from CreateBuildVariableWindow, whose maker is kept.
    /// </summary>
    public void VariableWindow(int no, float sizeW, float sizeH, int indent) {
        m_maker.Clear();
        s_info[m_nowParts].AddSquare(m_maker, Vector3.zero, no, true, sizeW, sizeH);
        m_maker.ReBuild(gameObject, indent);
    }
    //生成して初期化
    public static MenuParts CreateBuildVariableWindow(int no, float sizeW, float sizeH, int indent, bool bCloneMaterial) {
        // Builds through the maker directly instead of Build, so m_maker stays available for
        // VariableWindow.
        MenuParts instance = new GameObject().AddComponent<MenuParts>();
        instance.m_maker = new MeshMaker(s_info[instance.m_nowParts = PARTS_WINDOW0].GetMaterial(bCloneMaterial));
        instance.AddSquare(Vector3.zero, no, true, sizeW, sizeH);
        instance.m_maker.Build(instance.m_uol, instance.gameObject, indent);
        return instance;
    }

    /// <summary>
    /// Static form of PartsInfo.CalcSquareSize for any part.
    /// </summary>
    public static Vector3 CalcSquareSize(int partsNo, float sizeW, float sizeH) {
        return s_info[partsNo].CalcSquareSize(sizeW, sizeH);
    }

    /// <summary>
    /// Common factory: a new object with a MeshMaker for the given part's material, ready for Add*
    /// calls and a final Build.
    /// </summary>
    public static T Create<T>(int partsNo, bool bCloneMaterial = false) where T : MenuParts {
        T instance = new GameObject().AddComponent<T>();
        instance.m_maker = new MeshMaker(s_info[instance.m_nowParts = partsNo].GetMaterial(bCloneMaterial));
        return instance;
    }

    public static MenuParts Create(int partsNo, bool bCloneMaterial = false) {
        return Create<MenuParts>(partsNo, bCloneMaterial);
    }

    /// <summary>
    /// Window panel from cell 0 of the window part; it is not built yet.
    /// </summary>
    public static MenuParts CreateWindow0(float width, float height) {
        MenuParts instance = new GameObject().AddComponent<MenuParts>();
        instance.m_maker = new MeshMaker(s_info[instance.m_nowParts = PARTS_WINDOW0].GetMaterial(false));
        instance.AddSquare(Vector3.zero, 0, true, width, height);
        return instance;
    }

    public static MenuParts CreateButton(float width, float height, short buttonId, short gamepad) {
        return CreateButton(width, height, buttonId, gamepad, 0, UnityEngine.Color.white);
    }

    public static MenuParts CreateButton(float width, float height, short buttonId, short gamepad, short buttonType, Color color) {
        MenuParts instance = new GameObject().AddComponent<MenuParts>();
        // Always clones the material, because IButton changes its shader and color per state and
        // would otherwise change every user of the shared material.
        instance.m_maker = new MeshMaker(s_info[instance.m_nowParts = PARTS_BUTTON].GetMaterial(true));
        instance.AddButton(Vector3.zero, width, height, buttonId, gamepad, buttonType, color);
        return instance;
    }

    public static MenuParts CreateButtonIcon(int partsNo, int no, float size, short buttonId, short gamepad) {
        MenuParts instance = new GameObject().AddComponent<MenuParts>();
        // Also cloned, because IButton(Material) edits the material color.
        instance.m_maker = new MeshMaker(s_info[instance.m_nowParts = partsNo].GetMaterial(true));
        instance.AddButtonIcon(Vector3.zero, no, size, buttonId, gamepad);
        return instance;
    }

    /// <summary>
    /// Standalone text object whose z includes the language Z offset; it stays hidden until
    /// SetVisible. With a parent, the parent's Y is added before parenting, as in Build.
    /// </summary>
    public static MenuParts CreateBuildTextMenu(int indent, float x, float y, float z, Transform parent, float size, TextAlignment alignemt = TextAlignment.Left, TextAnchor anchor = TextAnchor.UpperLeft, float lineSpace = 1.0f) {
        Vector3 pos = eIndent.CalcScreenPosition(indent, x, y, z + BIAS_FONT_Y);
        GameObject obj = new GameObject();
        MenuParts parts = obj.AddComponent<MenuParts>();
        TextMesh textMesh = obj.AddComponent<TextMesh>();
        MeshRenderer meshRenderer = obj.GetComponent<MeshRenderer>();
        textMesh.font = l_unityFont;
        textMesh.alignment = alignemt;
        textMesh.anchor = anchor;
        textMesh.lineSpacing = lineSpace * BIAS_FONT_LINE;
        textMesh.characterSize = size * BIAS_FONT_SIZE;
        textMesh.text = string.Empty;
        meshRenderer.sharedMaterial = l_colorFontList[TEXT_COLOR_WHITE];
        meshRenderer.enabled = false;
        parts.m_uol.Adds(meshRenderer, textMesh, obj);
        //テキストカラーを変えるフラグを立てる
        parts.m_textColorTargetBits |= (1u << parts.m_list.Count);
        parts.m_list.Add((APPLY_HERO != 0) ? new IText(textMesh, obj.transform, size * BIAS_FONT_SIZE) : new IText(textMesh));
        if (parent != null) {
            pos.y += parent.position.y;
        }
        obj.transform.position = pos;
        obj.transform.parent = parent;
        obj.transform.Rotate(90.0f, 0.0f, 0.0f);
        obj.layer = CONST.LAYER_MENU;
        return parts;
    }

    /// <summary>
    /// Frame-mesh object whose m_list[0] is its IFrame. A non-negative frameNo builds that frame at
    /// once, while a negative one leaves the mesh empty until Change is called. The renderer starts
    /// disabled and uses the shared window material.
    /// </summary>
    public static T CreateBuildFrameParts<T>(int frameNo, int indent, float x, float y, float z, bool bUseCollider = false, bool bDynamicMesh = false) where T : MenuParts {
        GameObject obj = new GameObject();
        T parts = obj.AddComponent<T>();
        MeshFilter meshFilter = obj.AddComponent<MeshFilter>();
        if (bUseCollider) {
            MeshCollider meshCollider = obj.AddComponent<MeshCollider>();
            parts.m_uol.Adds(meshCollider, meshFilter, obj.AddComponent<MeshRenderer>(), obj);
            parts.m_list.Add(new IFrame(bDynamicMesh, meshFilter, meshCollider));
        }
        else {
            parts.m_uol.Adds(meshFilter, obj.AddComponent<MeshRenderer>(), obj);
            parts.m_list.Add(new IFrame(bDynamicMesh, meshFilter));
        }
        obj.transform.position = eIndent.CalcScreenPosition(indent, x, y, z);
        obj.layer = CONST.LAYER_MENU;
        obj.renderer.sharedMaterial = s_info[PARTS_WINDOW0].GetMaterial(false);
        obj.renderer.enabled = false;
        if (frameNo >= 0) {
            parts.m_list[0].Change(frameNo);
        }
        return parts;
    }

    public static MenuParts CreateBuildFrameParts(int frameNo, int indent, float x, float y, float z, bool bUseCollider = false, bool bDynamicMesh = false) {
        return CreateBuildFrameParts<MenuParts>(frameNo, indent, x, y, z, bUseCollider, bDynamicMesh);
    }

    /// <summary>
    /// Adds MenuParts to an existing object and records the object in m_uol, so it is included when
    /// OnDestroy calls m_uol.Destroy.
    /// </summary>
    public static MenuParts AttachMenuParts(GameObject target, int indent, float x = 0, float y = 0, float z = 0) {
        MenuParts parts = target.AddComponent<MenuParts>();
        target.transform.position = eIndent.CalcScreenPosition(indent, x, y, z);
        parts.m_uol.Add(target);
        return parts;
    }

    /// <summary>
    /// Positioned empty object carrying a MenuParts.
    /// </summary>
    public static MenuParts CreateBuildDummy(int indent, float x = 0, float y = 0, float z = 0) {
        return AttachMenuParts(new GameObject(), indent, x, y, z);
    }

    /// <summary>
    /// Quad that shows a whole texture file; haspect scales only the height. With bFitWidth the
    /// quad is scaled to 450 units wide keeping its aspect, so 900 by 600 with haspect 1 gives 450
    /// by 300. It is not built, so the caller must call Build.
    /// </summary>
    public static MenuParts CreateFromTexture(string filename, bool bFitWidth, float haspect = 1.0f) {
        GameObject obj = new GameObject();
        MenuParts parts = obj.AddComponent<MenuParts>();
        Texture2D t = Resources.Load(filename) as Texture2D;
        Material m = new Material(l_pictureShader);
        MeshMaker maker = new MeshMaker(m);
        float width = t.width;
        float height = t.height * haspect;
        if (bFitWidth) {
            width = width * 450.0f / t.width;
            height = height * 450.0f / t.width;
        }
        m.mainTexture = t;
        parts.m_maker = maker;
        parts.m_uol.Adds(obj, m);
        maker.SetVertex(Vector3.zero, width, height);
        maker.SetUV(0, 0, 1, 1);
        maker.Apply(true, -1);
        return parts;
    }

    public static MenuParts CreateFromTextureWindow(Texture2D t, int window_w, int window_h) {
        GameObject obj = new GameObject();
        MenuParts parts = obj.AddComponent<MenuParts>();
        Material m = new Material(l_pictureShader);
        MeshMaker maker = new MeshMaker(m);
        // Always 450 units wide, with height window_h * 450 / window_w; for example, 800 by 600
        // gives 337.5.
        float width = window_w * 450.0f / window_w;
        float height = window_h * 450.0f / window_w;
        m.mainTexture = t;
        parts.m_maker = maker;
        parts.m_uol.Adds(obj, m);
        maker.SetVertex(Vector3.zero, width, height);
        maker.SetUV(0, 0, 1, -1);
        maker.Apply(true, -1);
        return parts;
    }
}
