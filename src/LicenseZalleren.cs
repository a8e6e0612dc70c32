using UnityEngine;

/// <summary>
/// The licence text scroller: while the screen is touched, the finger's vertical drag scrolls the
/// text m_target up or down, its z kept between m_textS and m_textS + m_textH; this part is the
/// knob on the scroll bar, at the bar's top for the text's start and at its bottom (where Build
/// puts it) for the end.
/// </summary>
public class LicenseZalleren : MenuParts
{
	// The knob, 24.5 by 48 with the frame; the bar is 600 * heightRate + 24 high and the knob keeps
	// 6.25 from its ends.
	const float c_w = 0.5f;
	const float c_h = 24;
	const float c_margin = 36.5f;

	public Transform m_target;
	public float m_textS;
	public float m_textH;
	float m_scroll;
	float m_travel;
	Vector3 m_bottom;
	bool m_bInit;

	public static LicenseZalleren Create(float heightRate)
	{
		LicenseZalleren p = Create<LicenseZalleren>(PARTS_WINDOW0);
		p.AddSquare(Vector3.zero, 0, true, c_w, c_h);
		p.m_travel = 600 * heightRate - c_margin;
		return p;
	}

	void Update()
	{
		if (!m_bInit) {
			m_bottom = transform.localPosition;
			m_bInit = true;
		}
		if (TouchPad.m_pad.bIsPress) {
			m_scroll = Mathf.Clamp(m_scroll + TouchPad.m_pad.WorldDelta(TouchPad.m_camera).z, 0, m_textH);
		}
		Vector3 pos = m_target.position;
		pos.z = m_textS + m_scroll;
		m_target.position = pos;
		transform.localPosition = m_bottom + new Vector3(0, 0, m_travel * (1 - m_scroll / m_textH));
	}
}
