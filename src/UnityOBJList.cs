using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The engine objects a part owns, destroyed together or kept across scene loads.
/// </summary>
public class UnityOBJList
{
	private List<Object> m_list = new List<Object>();

	public void Add(Object obj)
	{
		m_list.Add(obj);
	}

	public void Adds(params Object[] objs)
	{
		m_list.AddRange(objs);
	}

	public void Destroy()
	{
		foreach (Object obj in m_list) {
			if (obj != null) {
				Object.Destroy(obj);
			}
		}
		m_list.Clear();
	}

	public void DontDestroyOnLoad()
	{
		foreach (Object obj in m_list) {
			Object.DontDestroyOnLoad(obj);
		}
	}
}
