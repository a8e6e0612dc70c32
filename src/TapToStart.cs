using UnityEngine;

/// <summary>
/// The title's touch: a button the whole screen hits (id 0, PAD_A), with the "tap to start" sign,
/// cells c_no to c_no+3 of the menu icons, blinking at the bottom centre through its own material's
/// alpha: c_show ticks shown, then until c_cycle hidden. CountReset starts the blink over, shown.
/// </summary>
public class TapToStart : MenuParts
{
	const int c_no = 36;
	const int c_show = 32;
	const int c_cycle = 48;
	int m_count;

	public static TapToStart Create()
	{
		TapToStart p = Create<TapToStart>(ICON_MENU, true);
		p.AddContiguousIcon(4, 0, 4, 0, c_no, 4, 1, true, 1.0f);
		p.Build(4, 7, 0, 4, 160, null);
		// SetButton gives the screen button, SetTouchScreenButton makes every touch hit it.
		p.SetButton(0, MenuPortItemTable.PAD_A);
		p.SetTouchScreenButton(0, MenuPortItemTable.PAD_A);
		return p;
	}

	public void CountReset()
	{
		m_count = 0;
	}

	void Update()
	{
		Color c = renderer.sharedMaterial.color;
		c.a = (m_count % c_cycle < c_show) ? 1 : 0;
		renderer.sharedMaterial.color = c;
		++m_count;
	}
}
