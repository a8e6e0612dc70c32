// PLACEHOLDER: signatures only, to be written.
public class MenuPort
{
	public class Param {
		public short this[int i] { get { throw new System.NotImplementedException(); } }
		public float GetFloat(int n) { throw new System.NotImplementedException(); }
		public string ConvertString() { throw new System.NotImplementedException(); }
	}
	public MenuPort(short port) { }
	public void SendInts(int[] data) { }
	public Param Receive() { throw new System.NotImplementedException(); }
	public virtual void Close() { }
	public virtual void SetVisible(bool bShow) { }
	public virtual void NoticeReceive(Param prm) { }
}
