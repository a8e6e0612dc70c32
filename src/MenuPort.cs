using System.Collections.Generic;

/// <summary>
/// One port of the native core's menu system: a number the native side names it by, the data
/// blocks the native side queued for it, and the way back (see MenuPortSystem for the messages).
/// </summary>
public class MenuPort
{
	/// <summary>
	/// A block of shorts from the native side: integral values by index, floats as two shorts each
	/// (low half first, the bits of the float), strings as UTF-16 chars.
	/// </summary>
	public class Param
	{
		short[] m_data;

		public Param(short[] data)
		{
			m_data = data;
		}

		public short this[int i] {
			get { return m_data[i]; }
		}

		/// <summary>
		/// The n-th float of the block, read from shorts 2n and 2n+1.
		/// </summary>
		public float GetFloat(int n)
		{
			return System.BitConverter.ToSingle(System.BitConverter.GetBytes((ushort)m_data[n * 2] | (m_data[n * 2 + 1] << 16)), 0);
		}

		/// <summary>
		/// The block as a string, one char a short.
		/// </summary>
		public string ConvertString()
		{
			return new string(System.Array.ConvertAll(m_data, s => (char)s));
		}
	}

	public short m_port;
	Queue<Param> m_receiveQueue = new Queue<Param>();

	public MenuPort(short port)
	{
		m_port = port;
	}

	/// <summary>
	/// Sends ints to the native side, each as two shorts, low half first.
	/// </summary>
	public void SendInts(int[] data)
	{
		short[] shorts = new short[data.Length * 2];
		for (int i = 0; i < data.Length; ++i) {
			shorts[i * 2] = (short)data[i];
			shorts[i * 2 + 1] = (short)(data[i] >> 16);
		}
		MenuPortSystem.Send(m_port, shorts);
	}

	/// <summary>
	/// Takes the oldest data block the native side queued for this port; throws when none is left.
	/// </summary>
	public Param Receive()
	{
		return m_receiveQueue.Dequeue();
	}

	public void Queue(Param prm)
	{
		m_receiveQueue.Enqueue(prm);
	}

	public virtual void Close() { }
	public virtual void SetVisible(bool bShow) { }

	/// <summary>
	/// A code from the native side: prm[0] is the code, prm[1] its value.
	/// </summary>
	public virtual void NoticeReceive(Param prm) { }
}
