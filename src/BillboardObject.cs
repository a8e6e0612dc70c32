using UnityEngine;
public class BillboardObject {
	public bool m_billboard_request;
	public virtual void Release() { }
	public virtual void SetTexture(int no) { }
	public virtual void SetVisible(bool b) { }
	public virtual void SetColor(Color c) { }
	public virtual void SetPosition(Vector3 p) { }
	public virtual void SetBillboard() { }
	public virtual void SetFieldMode() { }
	public virtual void SetFieldPosition(Vector3 p) { }
}
