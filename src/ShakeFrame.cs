using UnityEngine;

/// <summary>
/// A status frame that shakes: m_shake set to n (8 for the damage shake) swings it sideways for n
/// ticks, each swing smaller and the other way (7, -6, 5 ... for 8), then puts it back and calls
/// m_shakeEndCallback.
/// </summary>
public class ShakeFrame : MenuParts
{
	public int m_shake;
	public System.Action m_shakeEndCallback;
	Vector3 m_basePos;
	bool m_bShaking;

	void Update()
	{
		internalUpdate();
	}

	protected void internalUpdate()
	{
		if (m_shake <= 0) {
			return;
		}
		if (!m_bShaking) {
			m_basePos = transform.localPosition;
			m_bShaking = true;
		}
		--m_shake;
		transform.localPosition = m_basePos + new Vector3(((m_shake & 1) != 0) ? m_shake : -m_shake, 0, 0);
		if (m_shake == 0) {
			m_bShaking = false;
			if (m_shakeEndCallback != null) {
				m_shakeEndCallback();
			}
		}
	}
}

/// <summary>
/// FixedなUpdateで実行する場合はこっちを呼び出してください。
/// </summary>
public class ShakeFrameEx : ShakeFrame
{
	void Update()
	{
	}

	void FixedUpdate()
	{
		internalUpdate();
	}
}
