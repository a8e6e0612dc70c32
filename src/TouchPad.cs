/*
 * Turns one touch into gamepad-style bit flags: an eight-way stick ring, a rotate bar with held
 * ends, flicks and a center tap, four on-screen buttons, and a plain tap reported as PAD_ANY.
 * Awake stores the single instance in l_self for the static helpers. Start builds the bar and
 * buttons and sets l_bInit, and only then does internalUpdate read input; it runs from Update or
 * FixedUpdate as Boot.s_useFixedUpdate selects. Each update steps the ePadState machine and
 * publishes results in the static m_press, m_toggle and m_upToggle.
 */
using UnityEngine;
using System.Collections;

public class TouchPad : MonoBehaviour
{
	/// <summary>
	/// Width in world units that AdjustCameraOrtho fits the camera to; l_orthoImm is half of it.
	/// </summary>
	public const float SCREEN_WIDTH_SIZE = 450;

	public enum ePadState
	{
		NONE		= 0,
		MOVE_BEGIN	= 1,
		MOVE		= 2,
		// カメラ回転とフリック切り替え待ち状態
		ROT_OR_FLICK = 3,
		// メニューボタン入力中
		KEY			= 4,
		// カメラ回転
		ROT_L		= 5,
		ROT_R		= 6,
		PRESS_WAIT	= 7,
		// パッド位置変更
		PPOS		= 8,
		ANY			= 9,
	};

	/// <summary>
	/// Bits OR-ed into m_press and m_toggle. PAD_UDLR is U|D|L|R (0x000f), and PAD_ALL adds both
	/// rotate ends to it.
	/// </summary>
	public const int PAD_NONE	= 0;
	public const int PAD_U		= 0x0001;
	public const int PAD_D		= 0x0002;
	public const int PAD_L		= 0x0004;
	public const int PAD_R		= 0x0008;
	public const int PAD_BL		= 0x0010;
	public const int PAD_BR		= 0x0020;
	public const int PAD_FL		= 0x0040;
	public const int PAD_FR		= 0x0080;
	public const int PAD_ANY	= 0x0100;
	public const int PAD_A		= 0x0200;
	public const int PAD_B		= 0x0400;
	public const int PAD_X		= 0x0800;
	public const int PAD_Y		= 0x1000;
	public const int PAD_START	= 0x2000;
	public const int PAD_SELECT	= 0x4000;
	public const int PAD_DEBUG	= 0x8000;
	public const int PAD_UDLR	= 0x000f;
	public const int PAD_BLR	= 0x0030;
	public const int PAD_ALL	= 0x003f;

	/// <summary>
	/// Pad placements, cycled by the pad-position button. SetPadPos treats the even values as
	/// screen edges and 2 and 3 as the right-hand side.
	/// </summary>
	public const int PAD_POS_LEFT			= 0;
	public const int PAD_POS_CENTER_LEFT	= 1;
	public const int PAD_POS_RIGHT			= 2;
	public const int PAD_POS_CENTER_RIGHT	= 3;

	/// <summary>
	/// m_press holds the bits reported on the latest update and m_toggle only the ones newly set on
	/// it. m_upToggle holds the bits that were held when the finger lifted.
	/// </summary>
	public static int m_press = 0;
	public static int m_toggle = 0;
	public static int m_upToggle = 0;
	// 外部制御用
	public static int m_externalToggle = 0;
	public static Ray m_pressRay = new Ray();

	public static bool m_bVisible = true;
	
	public static bool m_bPressESC = false;
	public static bool m_bToggleESC = false;
	
	public Collider m_siColDebug;
	public Collider m_siColMove;

	public Transform m_siMovePad ;
	public Renderer m_siMoveCurNormal;
	public Transform m_siMoveCurBS;
	public Renderer m_siMoveCurLight;
	
	public Transform m_siMoveDirs ;
	public Renderer m_siMoveDirLight;
	public Renderer m_siMoveDirNormal;

	public static RawPads m_pad = new RawPads(1);
	public static  Camera m_camera = null;								// 現在のカメラキャッシュ

	/// <summary>
	/// Single instance set in Awake; the static helpers dereference it, so they need Awake to have
	/// run.
	/// </summary>
	private static TouchPad l_self = null;

	public ePadState l_state ;

	/// <summary>
	/// Pad scale per size index: 0 is larger, 1 normal, 2 smaller. The size must be 0, 1 or 2.
	/// </summary>
	private static float[] c_PadScaleTBL = new float[]
	{
		1.225f,1.0f,0.775f,
	};
	
	// 各種別の半径制限
	private static float   s_MoveRingLimit		=	56f;
	private static float   s_MoveReversLimit	=   8f;
	private static float   s_MoveBeginLimit		=   16f;
	private static float   s_MoveThreshold		=   10f;
	private static float   s_AnyThreshold		  = 8f;
	private static float   s_moveNakaLimit		  = 36.5f;
	
	/// <summary>
	/// Unscaled base radii. SetPadPos multiplies each one by the size scale into the matching s_
	/// field, so size 0 gives a ring limit of 56 × 1.225 = 68.6.
	/// </summary>
	internal const float	c_MoveRingLimit		= 56f;
	internal const float	c_MoveReversLimit	= 8f;
	internal const float	c_MoveBeginLimit	= 16f;
	internal const float	c_MoveThreshold		= 10f;
	internal const float	c_AnyThreshold		= 8f ;
	internal const float	c_padColRad			= 95f;
	internal const float	c_PadBaseScaleXY	= 0.63f;
	private const float		c_moveNakaLimit		= 36.5f;

	/// <summary>
	/// Stick bits for direction indexes 0–7 as MoveCheck computes them, counter-clockwise from
	/// left: L, LD, D, RD, R, RU, U, LU.
	/// </summary>
	private static int[] c_padDirTable = new int[] { PAD_L,PAD_L|PAD_D,PAD_D,PAD_R|PAD_D,PAD_R,PAD_R|PAD_U,PAD_U,PAD_L|PAD_U};

	internal const float c_RotThreshold = 8f;
	/// <summary>
	/// Rotate-bar hits with x below −160 or above 160 are the held left and right ends; hits
	/// between them start ROT_OR_FLICK.
	/// </summary>
	private const float ROT_PRESS_HIT_X = 160f;

	private	MenuParts	l_RotBar;										// 回転バー
	
	// ボタン表示用
	private	MenuParts	l_btPadPos;										// パッド切り替え	
	private	MenuParts	l_btCommand;									// コマンドボタン
	private	MenuParts	l_btMap;										// マップポタン
	private	MenuParts	l_btTalk;										// トレーナーTALK
	private	MenuParts	l_hitButton;									// ヒットしたボタン

	// その他
	private	bool		l_bHit;											// ヒット矢
	
	// 暗転する前の状態
	private	bool		l_bEnable ;

	// 移動限界状態
	private	const	float	MOVE_WAIT_TIME = 0.5f;
	private	const	float	MOVE_WAIT_PARAM = 2.0f;		// 大きくするほどゆっくりになる
	private	const	float	MOVE_LIMIT_ALPHA = 0.4f;	// 最低透明度
	
	private static bool l_padBlink = false;
	private static float l_padBlinkTime = 0f;
	private static bool l_padBlinkFlip = false;

	/// <summary>
	/// Restarts the blink and swaps the normal cursor for the blinking pair. The renderers switch
	/// at once only while the pad is shown; otherwise SetVisibleColMove applies the flag later.
	/// </summary>
	public static void SetPadBlink(bool bBlink)
	{
		if (l_padBlink != bBlink)
		{
			l_padBlink = bBlink;
			l_padBlinkTime = 0;
			l_padBlinkFlip = false;
			if (l_self.m_siMoveDirs.renderer.enabled)
			{
				l_self.m_siMoveCurNormal.enabled = m_bVisible && !l_padBlink;
				l_self.m_siMoveCurBS.renderer.enabled = m_bVisible && l_padBlink;
				l_self.m_siMoveCurLight.enabled = m_bVisible && l_padBlink;
			}
		}
	}

	/// <summary>
	/// Toggles the whole pad hierarchy and clears held and new bits so no press carries across the
	/// switch.
	/// </summary>
	public static void SetActivity(bool bEnable)
	{
		if (l_self.gameObject.active != bEnable)
		{
			l_self.gameObject.SetActiveRecursively(bEnable);
			m_press = 0;
			m_toggle = 0;
		}
	}

	/// <summary>
	/// Copies m_pressRay into ray and returns true while the first touch is held; otherwise ray is
	/// left unchanged.
	/// </summary>
	public static bool GetPressRay(ref Ray ray)
	{
		if (m_pad.bIsPress)
		{
			ray = m_pressRay;
			return true;
		}
		return false;
	}

	public static bool GetToggleRay(ref Ray ray)
	{
		if (m_pad.bIsToggle)
		{
			ray = m_pressRay;
			return true;
		}
		return false;
	}

	private static float l_menu2dZmulpar = 1.0f;
	public const float l_orthoImm = 225f;

	/// <summary>
	/// For an orthographic camera, projectionMatrix[1,1] is 1/orthographicSize, so reading it
	/// before the resize leaves l_menu2dZmulpar equal to the new size over the old one. A size of
	/// 225/aspect makes the visible width 2 × size × aspect = 450; aspect 1.5 gives size 150.
	/// </summary>
	public static void AdjustCameraOrtho()
	{
		Camera cam = l_self.camera;
		l_menu2dZmulpar = cam.projectionMatrix[1, 1];
		cam.orthographicSize = l_orthoImm * (1 / cam.aspect);
		l_menu2dZmulpar *= cam.orthographicSize;
		AdjustMenuZPos(l_self.m_siColDebug.transform);
	}

	public static bool IsTouchPress()
	{
		return m_pad.bIsPress;
	}

	/// <summary>
	/// Stores the placement in the statics, so Start reuses it, and applies it at once. The buttons
	/// built in Start must already exist.
	/// </summary>
	public static void SetPosPadSize(int pos,int size)
	{
		l_self.SetPadPos(l_padPos = pos,l_padSize = size);
	}

	private void IconVisible(bool b)
	{
		l_btPadPos.renderer.enabled = b;
		l_btCommand.renderer.enabled = b;
		l_btMap.renderer.enabled = b & IsTouchMap();
		l_btTalk.renderer.enabled = b;
	}

	private static bool IsEnable(int bits = 0)
	{
		// True only when, among the masked bits, exactly the given bits are set. The pause,
		// cleaner, fade, screen effect, player lock and GUI lock flags must be clear, so bits=0
		// means "nothing blocking".
		return (Global.Flag & (bits | Global.FLAG_FADE | Global.FLAG_SCREEN_EFFECT | Global.FLAG_PLAYER_LOCK | Global.FLAG_GUI_LOCK | Global.FLAG_CLEANER | Global.FLAG_PAUSE)) == bits;
	}

	private static bool IsTouchRot()
	{
		return IsEnable(Global.FLAG_TOUCH_ROT);
	}

	private static bool IsTouchDir()
	{
		return IsEnable(Global.FLAG_TOUCH_DIR);
	}

	private static bool IsTouchMap()
	{
		return IsEnable(Global.FLAG_TOUCH_MAP);
	}

	public static void AdjustMenuZPos(Transform r)
	{
		Vector3 pos = r.transform.localPosition;
		pos.y *= l_menu2dZmulpar;
		r.transform.localPosition = pos;
	}

	private static int l_padPos = PAD_POS_CENTER_LEFT;
	private static int l_padSize = 1;

	/// <summary>
	/// DontDestroyOnLoad keeps the pad across scene loads. The stick ring starts hidden until
	/// internalUpdate sees direction touch enabled.
	/// </summary>
	void Awake()
	{
		l_self = this;
		m_camera = camera;
		// Initializes unloadabled members
		SetVisibleColMove(false);
		eIndent.Init();
		GameObject.DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Shows or hides the ring, cursor and arrows together. The cursor renderers follow the blink
	/// flag, and the lit arrows show only while a direction bit is held.
	/// </summary>
	void SetVisibleColMove(bool bShow)
	{
		bool bPressRot = (m_press & PAD_UDLR) != 0;
		m_siColMove.renderer.enabled = bShow;
		m_siMoveCurNormal.enabled = bShow && !l_padBlink;
		m_siMoveCurBS.renderer.enabled = bShow && l_padBlink;
		m_siMoveCurLight.enabled = bShow && l_padBlink;
		m_siMoveDirs.renderer.enabled = bShow;
		m_siMoveDirLight.enabled = bShow && bPressRot;
		m_siMoveDirNormal.enabled = bShow && !bPressRot;
	}

	public static MenuParts	CreateMenuButton(short key,int no,int pivotIndent,int posIndent,float x,float y,float z,float size,string name,float iconSize = 0)
	{
		MenuParts	menu = MenuParts.CreateButton(
			40f * size,32f * size,
			-1,key
			);

		if (iconSize == 0) iconSize = 1.2f;

		menu.ChangeParts(MenuParts.ICON_MENU,false,false);
		menu.AddIcon(4,0f,4f,0,no,false,iconSize);
		menu.Build(pivotIndent,eIndent.CalcScreenPosition(posIndent,x,y,z),null);
		menu.transform.parent = l_self.transform;
		menu.name = name;
		return menu;
	}

	const int c_btnUpspc = -12;
	const float c_btnTalkScale = 0.775f;
	const float c_btnSwapScale = 0.55f;
	private const float c_btnCMD_Y = 278f;
	private const float c_btnTalkY = 188f;
	private const float c_btnSwapY = 104.5f;
	private const float c_btnCMD_X = 44f;
	private const float c_btnTalkX = 39.5f;
	private const float c_btnSwapX = 35f;
	private const int	c_btnDepth = -32 ;

	/// <summary>
	/// Nothing is built while the pause flag is set. l_bInit is set last, so internalUpdate never
	/// reaches a button before it exists.
	/// </summary>
	IEnumerator Start()
	{
		while ( (Global.Flag & Global.FLAG_PAUSE) != 0) yield return 0;

		// 回転バー作成
		l_RotBar = MenuParts.CreateButton(SCREEN_WIDTH_SIZE,12f,-1,0);
		l_RotBar.ChangeParts(MenuParts.ICON_MENU,true,false);
		l_RotBar.AddContiguousIcon(4,0f,4f,1f,
			42,
			3,
			1,
			false,0.85f);
		l_RotBar.AddIcon(4,-198f,4f,1f,0,false,0.85f);
		l_RotBar.AddIcon(4,198f,4f,1f,1,false,0.85f);
		l_RotBar.Build(7,eIndent.CalcScreenPosition(7,0f,c_btnDepth,-4.0F),null);
		l_RotBar.transform.parent = transform;

		// マップボタン作成
		l_btMap = CreateMenuButton(PAD_Y,3,
			1,2,
			c_btnCMD_X,c_btnDepth,c_btnUpspc
			,1.0f,"Map Button");
		
		// コマンドボタン作成
		l_btCommand = CreateMenuButton(PAD_X,4,
			4,8,
			c_btnCMD_X,c_btnDepth,c_btnCMD_Y
			,1.0f,"Command Button");

		// トレーナーTALKボタン作成
		l_btTalk = CreateMenuButton(PAD_B,15,
			4,8,
			c_btnTalkX,c_btnDepth,c_btnTalkY
			,c_btnTalkScale,"Talk Button",1f);
		
		// パッドポジション切り替えボタン作成
		l_btPadPos = CreateMenuButton(PAD_NONE,17,
			4,8,
			c_btnSwapX,c_btnDepth,c_btnSwapY
			,c_btnSwapScale,"PadPos Button",1f);

		SetPadPos(l_padPos,l_padSize);

		// マルチタッチ禁止
		Input.multiTouchEnabled = false;

		// 不変な要素の初期化を終える
		l_bInit = true;
	}

	private static bool l_bInit = false;

	const float c_PadPosX = 120f;
	const float c_PadPosY = 134.5f;

	/// <summary>
	/// Places the ring and buttons and rescales every touch radius. For pos RIGHT and size 2: padz
	/// is 0.775 and adj1 = 80 − 62 = 18, so the ring sits at x 120 + 18 = 138 and y 134.5 − 18 =
	/// 116.5.
	/// </summary>
	public void SetPadPos(int pos,int size)
	{
		float posx = (pos == PAD_POS_LEFT) ? -c_PadPosX : (pos == PAD_POS_RIGHT) ? c_PadPosX :  0.0f;
		float posy =  c_PadPosY;
		float padz = c_PadScaleTBL[size];
		float rDirs = (pos == PAD_POS_RIGHT || pos == PAD_POS_CENTER_RIGHT) ? 1.0f : -1.0f;
		// adj1 is −18 for size 0, 0 for size 1 and 18 for size 2. It always shifts y, but shifts x
		// only for LEFT and RIGHT: outward for small pads, inward for large ones.
		float adj1 = 80f - 80f * padz;
		if ((pos & 1) == 0)
			posx += adj1 * rDirs;
		posy -= adj1;

		// Button indents and x signs depend only on the pad side, so both left placements share
		// one button layout and both right ones share the other.
		int btmenu1 = (rDirs > 0) ? 0 : 2;
		int btmenu2 = (rDirs > 0) ? 6 : 8;

		// 各半径再計算
		s_MoveRingLimit = padz * c_MoveRingLimit;
		s_MoveReversLimit = padz * c_MoveReversLimit;
		s_MoveBeginLimit = padz * c_MoveBeginLimit;
		s_MoveThreshold = padz * c_MoveThreshold;
		s_AnyThreshold = padz * c_AnyThreshold;
		s_moveNakaLimit = padz * c_moveNakaLimit;
		(m_siColMove.collider as SphereCollider).radius = padz * c_padColRad;
		// After the radii are set, padz times 0.63 becomes the ring's visual x/y scale, and z gets
		// the inverse of the size scale.
		padz *= c_PadBaseScaleXY;

		// サイズ変更
		m_siColMove.transform.localScale = new Vector3(padz,padz,1.0f/c_PadScaleTBL[size]);
		m_siColMove.transform.position = eIndent.CalcScreenPosition(7,posx,0.0f,posy);

		// ボタン位置変更
		l_btMap.transform.position = eIndent.CalcScreenPosition(btmenu1,c_btnCMD_X * rDirs,c_btnDepth,c_btnUpspc);
		l_btCommand.transform.position = eIndent.CalcScreenPosition(btmenu2,c_btnCMD_X * rDirs,c_btnDepth,c_btnCMD_Y);
		l_btTalk.transform.position = eIndent.CalcScreenPosition(btmenu2,c_btnTalkX * rDirs,c_btnDepth,c_btnTalkY);
		l_btPadPos.transform.position = eIndent.CalcScreenPosition(btmenu2,c_btnSwapX * rDirs,c_btnDepth,c_btnSwapY);
	}

	/// <summary>
	/// True while the press has not moved enough to count as a drag; a release with it still set
	/// reports a tap.
	/// </summary>
	private static bool l_NoMove = false;

	/// <summary>
	/// Has two uses: in MOVE_BEGIN it holds the press's starting distance from the ring center, and
	/// in ROT_OR_FLICK the press x on the rotate bar.
	/// </summary>
	private static float l_rotStart = 0f;
	private static Vector2 l_prsStart = Vector2.zero;

	/// <summary>
	/// With begin set, it decides whether the press has become a drag; if so, it switches to MOVE
	/// and evaluates direction in the same update. Otherwise it moves the knob and ORs one
	/// direction's bits into prs.
	/// </summary>
	private void MoveCheck(bool begin,ref int prs)
	{
		Vector3 vpos = m_pressRay.origin - m_siColMove.transform.position ;

		Vector2 vec = new Vector2(vpos.x,vpos.z);
		float	dist = vec.magnitude;

		if ( begin )
		{
			float rotDiff = dist - l_rotStart;
			vec = new Vector2(m_pressRay.origin.x,m_pressRay.origin.z) - l_prsStart;
			float moved = vec.magnitude;

			// The press becomes a drag when it leaves the ring, or once it has moved past the
			// reverse limit and has also gone outward by that much, sits near the center, or
			// passed the begin limit. At scale 1.0 that means 8 units moved plus 8 outward, or 16
			// moved.
			if ( dist > s_MoveRingLimit || ((moved > s_MoveReversLimit) && ( (rotDiff > s_MoveReversLimit ) || (dist < s_MoveThreshold) || (moved > s_MoveBeginLimit))))
			{
				l_NoMove = false;
				l_RotBar.renderer.enabled = false;
				l_state = ePadState.MOVE;
				IconVisible(false);
				MoveCheck(false,ref prs);
			}
		}
		else
		{
			vpos.y = 0;

			// The knob is drawn clamped inside the ring. The direction below still uses the
			// unclamped distance dist.
			vpos = Vector3.ClampMagnitude(vpos,s_moveNakaLimit);
			vpos.y = c_MoveThreshold;
			m_siMovePad.position = m_siColMove.transform.position + vpos;

			// Within s_MoveThreshold of the center no direction is reported and the arrows show
			// unlit.
			if ( (dist > s_MoveThreshold) || (dist > s_MoveRingLimit) )
			{
				vec = vec.normalized;

				// Angle + 180 spans 0–360 in sixteen 22.5° sectors; adding one and halving merges
				// them into eight 45° directions centered on the axes. A drag toward +x gives 8,
				// then (9 & 15) >> 1 = 4, PAD_R. A drag toward −x gives 16, then 17 & 15 = 1 and 1
				// >> 1 = 0, PAD_L.
				int dir = (int)(
								(Mathf.Atan2(vec.y,vec.x) * Mathf.Rad2Deg + 180f) / 22.5f
							);
	            dir= ( dir + 1 & 15) >> 1;

				prs |= c_padDirTable[dir];

	            m_siMoveDirs.transform.localEulerAngles = new Vector3(0,0,270 - dir * 45);
				m_siMoveDirLight.enabled = m_bVisible;
				m_siMoveDirNormal.enabled= false;
			}
			else
			{
				m_siMoveDirLight.enabled = false;
				m_siMoveDirNormal.enabled= m_bVisible;
			}
		}
	}

	private	void	Update()
	{
		if (!Boot.s_useFixedUpdate) {
			internalUpdate();
		}
	}

	private	void	FixedUpdate()
	{
		if (Boot.s_useFixedUpdate) {
			internalUpdate();
		}
	}

	private void	internalUpdate()
	{

		// 起動前は入力を無視
		if ( !l_bInit ) return;

		m_pad.Update();

		// m_bToggleESC is true only on the update where Escape goes down; both ESC fields keep
		// their values while paused.
		if ((Global.Flag & Global.FLAG_PAUSE) == 0)
		{
		    bool isPressESC = Input.GetKey(KeyCode.Escape);
		    m_bToggleESC = !m_bPressESC && isPressESC;
            m_bPressESC = isPressESC;
		}

	    bool bTouchRot = IsEnable(Global.FLAG_TOUCH_ROT);
	    bool bTouchDir = IsEnable(Global.FLAG_TOUCH_DIR);
	    bool bTouchMap = IsEnable(Global.FLAG_TOUCH_MAP);

	    // l_bEnable follows direction-touch permission, and visuals change only on the update
	    // where it flips. During MOVE the bar and buttons stay hidden.
	    if (l_bEnable != bTouchDir)
		{
			l_bEnable = !l_bEnable;
			if (l_bEnable)
			{
				if (l_state != ePadState.MOVE)
				{	
			    	l_RotBar.renderer.enabled = bTouchRot && m_bVisible;
					IconVisible(m_bVisible);
				}
				SetVisibleColMove(m_bVisible);

				m_siMovePad.localPosition = Vector3.forward * c_MoveThreshold;
			}
			else
			{
				l_RotBar.renderer.enabled = false;
				SetVisibleColMove(false);
				IconVisible(false);
			}
		}

	    // With direction touch disabled, any touch reports PAD_ANY alone and the state machine
	    // below is skipped.
	    if ( !l_bEnable )
	    {
    		// Key input
			if ( m_pad.bIsPress )
			{
				int  pressKey;

				// Convert touch to key toggle
				m_pressRay = m_pad.Ray(camera);

				pressKey = PAD_ANY;	// DEBUG固定

				// With 0 held before, a press gives (0 ^ 0x100) & 0x100 = PAD_ANY in m_toggle;
				// while the touch stays held, later updates give 0.
				m_toggle = (m_press ^ pressKey) & pressKey;
    			m_press = pressKey;
    		}
    		else
    		{
				m_upToggle = m_press;
				m_press = m_toggle = 0;
			}

			// Bits placed in m_externalToggle are reported as new for exactly one update and then
			// cleared.
			m_toggle |= m_externalToggle;
			m_externalToggle = 0;

    		return;
	    }

		// The timer rises with frame time to just over 0.5, then reflects to 1 − t (0.52 becomes
		// 0.48) and falls below 0, where its sign flips. The cursor scale 1 + t therefore swings
		// between about 1.0 and 1.5.
		if ( l_padBlink && m_bVisible)
		{
			if (l_padBlinkFlip)
			{
				l_padBlinkTime-=Time.deltaTime;
				if (l_padBlinkTime < 0)
				{
					l_padBlinkTime = -l_padBlinkTime;
					l_padBlinkFlip = false;
				}
			}
			else
			{
				l_padBlinkTime+=Time.deltaTime;
				if (l_padBlinkTime > MOVE_WAIT_TIME)
				{
					l_padBlinkFlip = true;
					l_padBlinkTime = 1f - l_padBlinkTime;
				}
			}
			float scl = 1.0f + l_padBlinkTime;
			m_siMoveCurBS.localScale = new Vector3(scl,scl,1f);
		}

		// On release, each state decides what to report for this single update before returning to
		// NONE.
		if ( !m_pad.bIsPress )
		{
			m_upToggle = m_press;
			m_press = m_toggle = 0;
			switch (l_state)
			{
			case ePadState.MOVE_BEGIN :
			case ePadState.MOVE :
				l_RotBar.renderer.enabled = bTouchRot && m_bVisible;
				m_siMovePad.localPosition = Vector3.forward * c_MoveThreshold;
				m_siMoveDirLight.enabled = false;
				m_siMoveDirNormal.enabled= m_bVisible;
				m_siMoveDirs.transform.localEulerAngles = Vector3.zero;
				IconVisible( l_bEnable && m_bVisible );
	            // A stick press that never became a drag reports a tap, PAD_ANY.
	            if (l_NoMove)
	            {
	            	// 例外パターン対応でPAD_ANYもセットする
					m_toggle = PAD_ANY;
					m_press  = PAD_ANY;
	            }
				break;

			case ePadState.ROT_R :
			case ePadState.ROT_L :
				SetVisibleColMove(m_bVisible);
				IconVisible( l_bEnable && m_bVisible );
				break;

			case	ePadState.ANY:
	            if (l_NoMove)
	            {
					m_toggle = PAD_ANY;
					m_press  = PAD_ANY;
	            }
				break;
				
			case ePadState.PRESS_WAIT:
				break;

			case	ePadState.ROT_OR_FLICK:
				IconVisible( l_bEnable && m_bVisible );
				// A press that stayed put within 20 units of world x 0 on the bar reports both
				// rotate ends at once.
				if ( l_NoMove && Mathf.Abs(l_rotStart) < 20f)
				{
					m_toggle = PAD_BLR;
					m_press  = PAD_BLR;
	            }
		        break;

			case ePadState.PPOS:
				if ( l_bHit )
				{
					l_bHit = false;
					l_hitButton.SetPush(false);
					// The & 3 cycles the position: CENTER_LEFT (1) → RIGHT (2) → CENTER_RIGHT (3)
					// → LEFT (0).
					SetPadPos(l_padPos = ((l_padPos + 1) & 3),l_padSize);
					MenuPortSystem.Send(MenuPortItemTable.s_yesNoPort, new short[] { 3, (short) l_padPos} );
				}
				break;

			case	ePadState.KEY:
				if ( l_bHit )
				{
					// 離した場合も表示は通常に戻す
					l_hitButton.SetPush(false);
					// Releasing on a button reports its m_gamepad bits as pressed and new for this
					// one update; releasing off it reports nothing, because l_bHit was cleared
					// while pressed.
					m_toggle = l_hitButton.m_gamepad;
					m_press = m_toggle;
					l_hitButton=null;
					l_bHit = false;
				}
		        break;
		    }

			m_toggle |= m_externalToggle;
			m_externalToggle = 0;
			l_state = ePadState.NONE;
		}
		else
		{
			int	rprs = 0;

			m_pressRay = m_pad.Ray(camera);

			switch (l_state)
			{
			case ePadState.PRESS_WAIT :
				break;

			case	ePadState.ANY:
	            if (l_NoMove)
	            {
					Vector2 vec = new Vector2(
						m_pressRay.origin.x, 
						m_pressRay.origin.z) - l_prsStart;
	                if (vec.magnitude > s_AnyThreshold)
	                {
	                    l_NoMove = false;
	                }
	            }
		        break;

			case	ePadState.KEY:
			case	ePadState.PPOS:
				if ( l_hitButton != null)
				{
					l_hitButton.SetPush( l_bHit = l_hitButton.m_isHit(ref m_pressRay) );
				}
				break;

			// Hit tests run in priority order: pad-position, command, map (only with map touch
			// on), talk, rotate bar, stick ring; any other press becomes ANY.
			case	ePadState.NONE:
				RaycastHit	rHit;

				if (l_btPadPos.m_isHit(ref m_pressRay))
				{
					Sound.PlaySE(300);
					l_hitButton = l_btPadPos;
					l_bHit = true;
					l_state = ePadState.PPOS;
				}
				else
				if (l_btCommand.m_isHit(ref m_pressRay))
				{
					Sound.PlaySE(300);
					l_hitButton = l_btCommand;
					l_bHit = true;
					l_state = ePadState.KEY;
				}
				else
				if (bTouchMap && l_btMap.m_isHit(ref m_pressRay))
				{
					Sound.PlaySE(300);
					l_hitButton = l_btMap;
					l_bHit = true;
					l_state = ePadState.KEY;
				}
				else
				if (l_btTalk.m_isHit(ref m_pressRay))
				{
					Sound.PlaySE(300);
					l_hitButton = l_btTalk;
					l_bHit = true;
					l_state = ePadState.KEY;
				}
				else
				// 回転
	            if (bTouchRot && l_RotBar.collider.Raycast(m_pressRay,out rHit,System.Single.MaxValue))
	            {
	                	if (rHit.point.x < -ROT_PRESS_HIT_X)
	                {
	                	l_state = ePadState.ROT_L;
	                	l_NoMove = false;	
	                	SetVisibleColMove(false);
						IconVisible( false );
	                }
	                else
	                if (rHit.point.x > ROT_PRESS_HIT_X)
	                {
	                	l_state = ePadState.ROT_R;
	                	l_NoMove = false;	
	                	SetVisibleColMove(false);
						IconVisible( false );
	                }
	                else
	                {
	                	// Middle of the bar: the press x is kept to measure a flick or a center
	                	// tap on release.
	                	l_rotStart = m_pressRay.origin.x;
	                	l_state = ePadState.ROT_OR_FLICK;
	                	l_NoMove = true;
	                }
	            }
	            else
				if (bTouchDir && m_siColMove.Raycast(m_pressRay,out rHit,System.Single.MaxValue))
	            {
					Vector3 vpos = m_pressRay.origin - m_siColMove.transform.position;

	                l_NoMove = true;
	                l_state = ePadState.MOVE_BEGIN;
					l_prsStart.Set(m_pressRay.origin.x,m_pressRay.origin.z);
					// The starting distance from the ring center, against which MoveCheck measures
					// outward travel.
					l_rotStart = new Vector2(vpos.x,vpos.z).magnitude;
					MoveCheck(true,ref rprs);
	            }
	            else
	            {
	            	// A press outside every target can still report a tap if it moves less than
	            	// s_AnyThreshold.
	            	l_NoMove = true;
	                l_state = ePadState.ANY;
					l_prsStart.Set(m_pressRay.origin.x,m_pressRay.origin.z);
	            }
				break;

			case	ePadState.MOVE_BEGIN:
				MoveCheck(true,ref rprs);
				break;
			case	ePadState.MOVE:
				MoveCheck(false,ref rprs);
				break;

			case ePadState.ROT_L :
				if (l_RotBar.collider.Raycast(m_pressRay,out rHit,System.Single.MaxValue))
				{
					if (rHit.point.x < -ROT_PRESS_HIT_X)
		                rprs |= PAD_BL;
				}
		        break;

			case ePadState.ROT_R :
				if (l_RotBar.collider.Raycast(m_pressRay,out rHit,System.Single.MaxValue))
				{
					if (rHit.point.x > ROT_PRESS_HIT_X)
		                rprs |= PAD_BR;
				}
		        break;

			case	ePadState.ROT_OR_FLICK:
				// A flick fires only while no rotate bit was reported on the previous update. A
				// drag of more than 8 units left reports PAD_FR, right reports PAD_FL, each with
				// PAD_BLR, and PRESS_WAIT then ignores the rest of the press.
				if ( (m_press & PAD_BLR) == 0)
				{
					float flickLen = m_pressRay.origin.x - l_rotStart;
		            if (flickLen < -c_RotThreshold)
		            {
		                rprs |= PAD_FR | PAD_BLR;
	                	l_NoMove = false;	
						l_rotStart = 60f;
		            	l_state = ePadState.PRESS_WAIT;
		            }
		            else
		            if (flickLen > c_RotThreshold)
		            {
		                rprs |= PAD_FL | PAD_BLR;
						l_rotStart = 60f;
	                	l_NoMove = false;	
		            	l_state = ePadState.PRESS_WAIT;
		            }
		        }
	            break;
			}

			// New bits are those absent on the last update: PAD_L (0x4) turning into PAD_L|PAD_D
			// (0x6) gives (0x4 ^ 0x6) & 0x6 = 0x2, PAD_D.
			m_toggle = (m_press ^ rprs) & rprs;
	    	m_press = rprs;

			m_toggle |= m_externalToggle;
			m_externalToggle = 0;
		}
	}
};
