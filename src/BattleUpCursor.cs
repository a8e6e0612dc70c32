using UnityEngine;

/// <summary>
/// The cursor over the chosen battle status column. It blinks through its own material's alpha,
/// c_period ticks shown and c_period hidden; ForceUpdate starts the blink over, shown.
/// </summary>
public class BattleUpCursor : MenuParts
{
	const int c_period = 16;
	int m_count;

	void Update()
	{
		++m_count;
		Apply();
	}

	public void ForceUpdate()
	{
		m_count = 0;
		Apply();
	}

	void Apply()
	{
		Color c = renderer.sharedMaterial.color;
		c.a = ((m_count / c_period) & 1) == 0 ? 1 : 0;
		renderer.sharedMaterial.color = c;
	}
}
