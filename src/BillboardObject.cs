using UnityEngine;

/// <summary>
/// ビルボードオブジェクト: the base of the objects that turn to face the camera (Riseup's clouds).
/// The base does nothing; each kind overrides what it has. m_billboard_request asks the owner for a
/// SetBillboard on its next update, and SetBillboard clears it.
/// </summary>
public class BillboardObject {
	public bool m_billboard_request = true;

	public virtual void Release() { }
	public virtual void SetTexture(int no) { }
	public virtual void SetVisible(bool bVisible) { }
	public virtual void SetColor(Color color) { }
	public virtual void SetPosition(Vector3 pos) { }
	// カメラの方を向く.
	public virtual void SetBillboard() {
		m_billboard_request = false;
	}
	// フィールド用に設定.
	public virtual void SetFieldMode() { }
	// ゲーム座標で設定.
	public virtual void SetFieldPosition(Vector3 pos) { }
}
