/*
 * Feeds touches to the menu camera's TouchPad through EngineHost at the screen points of world
 * positions, running one frame per touch. It checks the pad bits: m_press while held, m_toggle on
 * the frame a press begins and m_upToggle on the frame it ends. Most tests run inside WithPad,
 * which sets the touch flags and then, whatever happens, lifts the finger and clears them, so each
 * test starts with no touch down.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The virtual pad on the menu camera, as the start builds it, fed touches at the screen points
/// of world points; and the raw touches under it.
/// </summary>
public class TouchPadTests
{
	/// <summary>
	/// Touch movement, rotation and the map; with none of them, any touch is only PAD_ANY.
	/// </summary>
	const int c_touchFlags = Global.FLAG_TOUCH_DIR | Global.FLAG_TOUCH_ROT | Global.FLAG_TOUCH_MAP;

	static TouchPad Pad { get { return TouchPad.m_camera.GetComponent<TouchPad>(); } }

	/// <summary>
	/// The move ring's world centre: offsets from it choose a direction.
	/// </summary>
	static Vector3 Ring { get { return Pad.m_siColMove.transform.position; } }

	static Vector3 ButtonCentre(string name)
	{
		foreach (Transform t in Pad.transform) {
			if (t.name == name) {
				return t.collider.bounds.center;
			}
		}
		return Vector3.zero;
	}

	static void Touch(Vector3 world, bool bMove = false)
	{
		Vector3 s = TouchPad.m_camera.WorldToScreenPoint(world);
		if (bMove) {
			EngineHost.TouchMove(s.x, s.y);
		}
		else {
			EngineHost.TouchDown(s.x, s.y);
		}
		Play.Frames(1);
	}

	static void Release()
	{
		EngineHost.TouchUp();
		Play.Frames(1);
	}

	// Runs body with touch movement, rotation and the map enabled, then lifts the finger and
	// restores the flags.
	static void WithPad(int flags, System.Action body)
	{
		Play.Boot();
		Global.Flag |= flags;
		Play.Frames(1);
		try {
			body();
		}
		finally {
			Global.Flag &= ~flags;
			// The lift and extra frame run even when an assert failed, so no touch carries into
			// the next test.
			Release();
			Play.Frames(1);
		}
	}

	[Fact]
	public void MoveRingTouchBecomesPadBits()
	{
		WithPad(c_touchFlags, () => {
			Touch(Ring + new Vector3(-80, 0, 0));
			Assert.Equal(TouchPad.PAD_L, TouchPad.m_press);
			Assert.Equal(TouchPad.PAD_L, TouchPad.m_toggle);
			Play.Frames(1);
			Assert.Equal(TouchPad.PAD_L, TouchPad.m_press);
			// A held finger toggles on its first frame only.
			Assert.Equal(0, TouchPad.m_toggle);
			Release();
			Assert.Equal(0, TouchPad.m_press);
			// Release clears m_press and reports the direction once in m_upToggle.
			Assert.Equal(TouchPad.PAD_L, TouchPad.m_upToggle);
		});
	}

	[Fact]
	public void RawPadTogglesOnlyOnTheFrameTheFingerComesDown()
	{
		Play.Boot();
		bool[] press = new bool[4], toggle = new bool[4];
		for (int f = 0; f < 4; f++) {
			if (f == 0) {
				EngineHost.TouchDown(100, 300);
			}
			if (f == 2) {
				EngineHost.TouchUp();
			}
			Play.Frames(1);
			press[f] = TouchPad.m_pad.bIsPress;
			toggle[f] = TouchPad.m_pad.bIsToggle;
		}
		// Down before frame 0 and up before frame 2: pressed on two frames, toggled on the first
		// only.
		Assert.Equal(new[] { true, true, false, false }, press);
		Assert.Equal(new[] { true, false, false, false }, toggle);
		// A canceled touch ends a press as an ended one does.
		RawPad pad = new RawPad();
		pad.Set(0, Vector2.zero, Vector2.zero, 0, 1, TouchPhase.Began);
		pad.Set(0, Vector2.zero, Vector2.zero, 0, 1, TouchPhase.Canceled);
		Assert.False(pad.bPress);
	}

	// A diagonal of the eight directions (a straight one: above).
	[Fact]
	public void MoveRingMapsTheAngleToEightDirections()
	{
		WithPad(c_touchFlags, () => {
			// At 45 degrees both right and up are held.
			Touch(Ring + new Vector3(56, 0, 56));
			Assert.Equal(TouchPad.PAD_R | TouchPad.PAD_U, TouchPad.m_press);
		});
	}

	[Theory]
	[InlineData(-200, -200, TouchPad.PAD_BL, 0)]
	[InlineData(200, 200, TouchPad.PAD_BR, 0)]
	[InlineData(0, -20, TouchPad.PAD_FR | TouchPad.PAD_BLR, 0)]
	[InlineData(0, 20, TouchPad.PAD_FL | TouchPad.PAD_BLR, 0)]
	[InlineData(0, 0, 0, TouchPad.PAD_BLR)]
	public void RotateBarHoldsFlicksAndTaps(float x, float toX, int held, int released)
	{
		WithPad(c_touchFlags, () => {
			// A touch on the bar at z -380, then a drag: ends far apart give PAD_BL or PAD_BR, a
			// 20 drag either way gives a turn with PAD_BLR, and no drag gives PAD_BLR only as a
			// tap on release.
			Touch(new Vector3(x, 0, -380));
			Touch(new Vector3(toX, 0, -380), true);
			Assert.Equal(held, TouchPad.m_press);
			Release();
			Assert.Equal(released, TouchPad.m_toggle);
		});
	}

	[Theory]
	[InlineData("Talk Button", TouchPad.PAD_B, false)]
	[InlineData("Talk Button", 0, true)]
	public void MenuButtonsSendTheirGamepadOnRelease(string name, int gamepad, bool bSlideOff)
	{
		WithPad(c_touchFlags, () => {
			Touch(ButtonCentre(name));
			// A menu button sets nothing while held; its pad bit arrives as a toggle on release
			// over it, and sliding off to the origin first sends nothing.
			Assert.Equal(0, TouchPad.m_press);
			if (bSlideOff) {
				Touch(Vector3.zero, true);
			}
			Release();
			Assert.Equal(gamepad, TouchPad.m_toggle);
		});
	}

	[Fact]
	public void PadPositionButtonMovesThePadToTheNextPosition()
	{
		System.Action<short, short[]> toNative = MenuPortSystem.s_toNative;
		short[] sent = null;
		WithPad(c_touchFlags, () => {
			try {
				// Captures the data sent to native; finally restores the hook and the centre left
				// pad position with size 1.
				MenuPortSystem.s_toNative = (port, data) => sent = data;
				Touch(ButtonCentre("PadPos Button"));
				Release();
				// Centre left (1) becomes right (2): the ring goes right, the buttons left.
				Assert.Equal(120, Ring.x);
				Assert.True(ButtonCentre("Command Button").x < 0);
				// The new position goes out as the pair 3, PAD_POS_RIGHT.
				Assert.Equal(new short[] { 3, TouchPad.PAD_POS_RIGHT }, sent);
			}
			finally {
				MenuPortSystem.s_toNative = toNative;
				TouchPad.SetPosPadSize(TouchPad.PAD_POS_CENTER_LEFT, 1);
			}
		});
	}

	[Fact]
	public void AnyTouchIsPadAnyWhileTouchMovementIsOff()
	{
		WithPad(0, () => {
			Touch(Ring);
			Assert.Equal(TouchPad.PAD_ANY, TouchPad.m_press);
			Assert.Equal(TouchPad.PAD_ANY, TouchPad.m_toggle);
			Release();
			Assert.Equal(TouchPad.PAD_ANY, TouchPad.m_upToggle);
		});
	}

	[Fact]
	public void EscapeTogglesForOneFrame()
	{
		Play.Boot();
		EngineHost.PressKey(KeyCode.Escape);
		Play.Frames(1);
		// The key shows as pressed and toggled on one frame and is cleared on the next.
		Assert.True(TouchPad.m_bPressESC && TouchPad.m_bToggleESC);
		Play.Frames(1);
		Assert.False(TouchPad.m_bPressESC || TouchPad.m_bToggleESC);
	}
}
