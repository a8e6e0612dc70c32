/// <summary>
/// A doubly linked list of nodes, ordered from the top (head) to the tail.
/// A node belongs to one list at a time.
/// </summary>
public class LinkList
{
	public class Node
	{
		public Node m_before;
		public Node m_after;
	}

	private Node m_top;
	private Node m_tail;

	/// <summary>
	/// Gets the first node, or null when the list is empty.
	/// </summary>
	public Node GetTop()
	{
		return m_top;
	}

	/// <summary>
	/// Moves the node to the tail, adding it when it is not in the list yet.
	/// </summary>
	public void SetTail(Node n)
	{
		if (n == null) return;
		Unlink(n);
		n.m_before = m_tail;
		n.m_after = null;
		if (m_tail != null) m_tail.m_after = n;
		else m_top = n;
		m_tail = n;
	}

	/// <summary>
	/// Moves the node to the top, adding it when it is not in the list yet.
	/// </summary>
	public void SetTop(Node n)
	{
		if (n == null) return;
		Unlink(n);
		n.m_before = null;
		n.m_after = m_top;
		if (m_top != null) m_top.m_before = n;
		else m_tail = n;
		m_top = n;
	}

	private bool Contains(Node n)
	{
		for (Node node = m_top; node != null; node = node.m_after)
		{
			if (node == n) return true;
		}
		return false;
	}

	// Takes the node out of the list if it is in it.
	private void Unlink(Node n)
	{
		if (!Contains(n)) return;
		if (n.m_before != null) n.m_before.m_after = n.m_after;
		else m_top = n.m_after;
		if (n.m_after != null) n.m_after.m_before = n.m_before;
		else m_tail = n.m_before;
		n.m_before = null;
		n.m_after = null;
	}
}
