using UnityEngine;
using System.Collections;

public class RawPad
{
	/// <summary>
	/// フィンガー識別子
	/// </summary>
	public int				fingerId;
	
	/// <summary>
	/// 指の現在位置（ドット)
	/// </summary>
	public Vector2			position;
	
	/// <summary>
	/// 指の前フレームからの移動量
	/// </summary>
	public Vector2			deltaPosition;
	
	/// <summary>
	/// 経過時間
	/// </summary>
	public float			deltaTime;

	/// <summary>
	/// タップ回数
	/// </summary>
	public int				tapCount;

	/// <summary>
	/// 押下中か？
	/// </summary>
	public bool				bPress;
	
	/// <summary>
	/// 押下切り替え直後か?
	/// </summary>
	public bool				bToggle;
	
	/// <summary>
	/// 押下開始位置
	/// </summary>
	public Vector2 			beginPosition;

	/// <summary>
	/// 押下ステート
	/// </summary>
	public TouchPhase phase = TouchPhase.Ended;


	/// <summary>
	/// コンストラクタ
	/// </summary>
	public RawPad() {}
	public RawPad(Touch t) { touch = t; }

	/// <summary>
	/// タッチ情報書き込み
	/// </summary>
	public Touch touch
	{
		set
		{
			fingerId=value.fingerId;
			position = value.position;
			deltaPosition = value.deltaPosition;
			deltaTime = value.deltaTime;
			tapCount = value.tapCount;
			phase = value.phase;
			bToggle = false;
			// Ended or Canceled releases the press. Any other phase starts a press if none was
			// held, and records the start position.
			if ( phase == TouchPhase.Ended || phase == TouchPhase.Canceled)
			{
				bPress = false;
			}
			else
			{
				if (!bPress)
				{
					beginPosition = position;
					bToggle = bPress = true;
				}
			}
		}
	}
	
	public void Set(int id,Vector2 pos,Vector2 dpos,float dtime,int tc,TouchPhase s)
	{
		fingerId = id;
		position = pos;
		deltaPosition = dpos;
		deltaTime = dtime;
		tapCount = tc;
		phase = s;
		bToggle = false;
		if ( !bPress )
		{
			if (phase != TouchPhase.Ended && phase != TouchPhase.Canceled)
			{
				beginPosition = position;
				bToggle = bPress = true;
			}
		}
		else
		{
			// Ended or Canceled releases the press, as in the touch setter.
			if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled)
				bPress = false;
		}
	}
	
	public override string ToString ()
	{
		return "finger=" + fingerId + " tapCount=" + tapCount + " " + phase;
	}
}


public class RawPads : System.Collections.IEnumerable
{
	RawPad[]	pads;

	/// <summary>
	/// 上限値
	/// </summary>
	public int	Count { get; private set; }

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public RawPads(int maxim)
	{
		Count = 0;
		pads = new RawPad[maxim];
		for ( int n = 0 ; n<maxim ; n++ )
			pads[n] = new RawPad();
	}
	
	public RawPad this[int index]
	{
		get {return pads[index];}
	}
	
	/// <summary>
	/// Enumerator
	/// </summary>
	public System.Collections.IEnumerator GetEnumerator()
	{	return new RawPadsEnumerator(this);	}

	private class RawPadsEnumerator : System.Collections.IEnumerator
	{
		private int n;
		private RawPads pads; 

		public RawPadsEnumerator(RawPads pads)
		{
			this.pads = pads;
			Reset();
		}

		public void Reset()
		{	n = -1; }

		public bool MoveNext()
		{ return ++n < pads.Count; }

		public object Current
		{ get { return pads[n]; } }
	}
	

	/// <summary>
	/// 押下情報
	/// </summary>
	public bool bIsPress
	{
		get { return pads[0].bPress;}
	}

	/// <summary>
	/// 押下切り替えフレーム
	/// </summary>
	public bool bIsToggle
	{
		get { return pads[0].bToggle;}
	}

	public Ray Ray(Camera cam,int idx = 0)
	{
		Vector3	pos = pads[idx].position;

		pos.z = cam.transform.position.z;

		return cam.ScreenPointToRay(pos);
	}


	public Vector3 WorldDelta(Camera cam,int idx = 0)
	{
		Vector3 realPos = pads[idx].position;
		Vector3 deltaPos = pads[idx].deltaPosition;

		// This gives the screen position of the previous frame. The result is the world movement
		// since that frame.
		deltaPos = realPos - deltaPos ;

		Vector3 camPos = cam.transform.position;
		realPos.z = deltaPos.z = camPos.z;

		realPos = cam.ScreenPointToRay(realPos).origin;
		deltaPos = cam.ScreenPointToRay(deltaPos).origin;

		return realPos - deltaPos;
	}

	public Vector3 BeginWorldDelta(Camera cam,int idx = 0)
	{
		Vector3 realPos = pads[idx].position;
		Vector3 deltaPos = pads[idx].beginPosition;

		Vector3 camPos = cam.transform.position;
		realPos.z = deltaPos.z = camPos.z;

		realPos = cam.ScreenPointToRay(realPos).origin;
		deltaPos = cam.ScreenPointToRay(deltaPos).origin;

		// The sign is the opposite of WorldDelta: begin minus current.
		return deltaPos - realPos;
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	public	void	Update()
	{
		// Only up to pads.Length touches are tracked. Extra fingers are ignored.
		Count = Input.touchCount < pads.Length ? Input.touchCount : pads.Length;
		
		for ( int n = 0,cnt = pads.Length ; n < cnt ; n++ )
		{
			// bToggle lasts one frame; bPress stays while the finger is down, so the touch sets
			// bToggle only on the frame it comes down. A pad without a touch this frame is released.
			pads[n].bToggle = false;
			pads[n].bPress &= n < Count;
		}

		for ( int n = 0 ; n< Count ; n++ )
		{
			pads[n].touch = Input.touches[n];
		}
	}
}
