using UnityEngine;

using System.IO;
using System.Collections;
using System.Collections.Generic;

#pragma warning disable 0219
#pragma warning disable 0109
#pragma warning disable 0414

public class ObbDownloadRes : MonoBehaviour {
	//ダウンロード処理で調達するべきapkファイルのサイズ(MB)
	const	int		c_obbFileSize			= 210;
	const	string	c_rebootSaveName		= "Reboot";

	static	float[]	c_langLine				= new float[] {
		1f, 1.6026f, 2f, 1.79f, 1.79f
	};

	static	string[]		s_msg			= null;
	static	GameObject		s_roMsg			= null;
	static	TextMesh		s_rtMsg			= null;
	static	Renderer		s_rrMsgCur		= null;
	static	GameObject		s_roYN			= null;
	static	Collider		s_rcYes			= null;
	static	Collider		s_rcNo			= null;
	static	GameObject		s_roPrg			= null;
	static	MeshFilter		s_rmPrg			= null;

	static	int				s_selectYN		= 0;

	//Bakeで一纏めのメッシュを元に作られたメッシュデータを読む
	static void ReadMeshCaptureData(
		BinaryReader rb,
		Font					font,
		float					biasLine,
		float					dify,
		Material[]				materials,
		List<GameObject>		lst,
		Transform				parent = null) {

		int				kind = rb.ReadInt32();
		switch(kind) {
		case 0: case 1: {
			GameObject	ro = new GameObject();
			MeshFilter	rf = ro.AddComponent<MeshFilter>();
			Renderer	rr = ro.AddComponent<MeshRenderer>();
			Mesh		rm = rf.mesh;
			lst.Add(ro);

			ro.transform.parent = parent;
			ro.transform.localPosition = new Vector3(
				rb.ReadSingle(),
				rb.ReadSingle(),
				rb.ReadSingle() );

			Vector3[]		v		= new Vector3[rb.ReadInt32()];
			Vector2[]		u		= new Vector2[v.Length];

			for(int lp = 0;lp < v.Length;lp++) {
				v[lp].x = rb.ReadSingle();
				v[lp].y = rb.ReadSingle();
				v[lp].z = rb.ReadSingle();
			}
			for(int lp = 0;lp < v.Length;lp++) {
				u[lp].x = rb.ReadSingle();
				u[lp].y = rb.ReadSingle();
			}

			int[]			p		= new int[rb.ReadInt32()];
			for(int lp = 0;lp < p.Length;lp++) {
				p[lp] = rb.ReadInt32();
			}

			rm.subMeshCount = 1;
			rm.vertices = v;
			rm.uv = u;
			rm.triangles = p;
			rm.RecalculateBounds();

			if(kind == 1) {
				ro.AddComponent<MeshCollider>();
				rr.material = Instantiate(materials[1]) as Material;
			}
			else {
				rr.material = materials[0];
			}
			rf.mesh = rm;

			for(int more = rb.ReadInt32();more == 1;more = rb.ReadInt32()) {
				ReadMeshCaptureData(
					rb,
					font,
					biasLine,
					dify,
					materials,
					lst,
					ro.transform );
			}
		} break;
		case 2: {
			GameObject		ro	= new GameObject();
			TextMesh		rt	= ro.AddComponent<TextMesh>();
			MeshRenderer	rmr	= ro.GetComponent<MeshRenderer>();
			lst.Add(ro);

			ro.transform.parent = parent;
			ro.transform.localPosition = new Vector3(
				rb.ReadSingle(),
				rb.ReadSingle(),
				rb.ReadSingle() + dify );
			ro.transform.Rotate(90f, 0f, 0f);

			rt.font = font;
			rt.alignment = (TextAlignment)rb.ReadInt32();
			rt.anchor = (TextAnchor)rb.ReadInt32();
			rt.characterSize = rb.ReadSingle();
			rt.lineSpacing = rb.ReadSingle() * biasLine;
			rmr.material = font.material;
		} break;
		}
	}

	//選択解除待ちタスク
	static IEnumerator SubTask_CurWait() {
		float	time = 0f;

		s_rrMsgCur.enabled = true;

		yield return 0;

		while(TouchPad.m_pad.bIsToggle == false) {
			if((time += Time.deltaTime) > 0.5f) {
				s_rrMsgCur.enabled = !s_rrMsgCur.enabled;
				time = 0f;
			}

			yield return 0;
		}

		s_rrMsgCur.enabled = false;
	}

	//時間待ちタスク
	static IEnumerator SubTask_TimeWait(float time) {
		while(time > 0f) {
			time -= Time.deltaTime;

			yield return 0;
		}
	}

	//YESorNO選択タスク
	static IEnumerator SubTask_YNSelect() {
		bool	bPress	= TouchPad.m_pad.bIsPress;
		Collider tgt	= null;
		bool	bOn		= false;

		s_roYN.SetActiveRecursively(true);

		s_selectYN = 0;

		while(true) {
			//Pressビットの変化待ち
			if(bPress != TouchPad.m_pad.bIsPress) {
				//離した
				if(bPress == false) {
					Ray		ray = TouchPad.m_pad.Ray(Camera.main, 0);

					if(IsHit(ref ray, s_rcYes)) {
						s_selectYN = 1;
						tgt = s_rcYes;
						bOn = true;
					}
					else if(IsHit(ref ray, s_rcNo)) {
						s_selectYN = 2;
						tgt = s_rcNo;
						bOn = true;
					}
					else {
						s_selectYN = 0;
						tgt = null;
						bOn = false;
					}
					bPress = true;
				}
				else {
					if(bOn) {
						tgt.renderer.material.SetTextureOffset("_MainTex", new Vector2(0f, 0f));

						for(IEnumerator i = SubTask_TimeWait(0.2f);i.MoveNext();) yield return 0;

						s_roYN.SetActiveRecursively(false);

						yield break;
					}
					else {
						s_selectYN = 0;
						bPress = false;
					}
				}
			}
			else if(bPress && tgt != null) {
				Ray	ray = TouchPad.m_pad.Ray(Camera.main, 0);
				bOn = IsHit(ref ray, tgt);
			}

			yield return 0;
		}
	}

	//タッチチェック
	static bool IsHit(ref Ray ray, Collider tgt) {
		RaycastHit	hit;
		bool		bHit = tgt.Raycast(ray, out hit, float.MaxValue);

		tgt.renderer.material.SetTextureOffset("_MainTex", new Vector2(bHit ? 192f / 1024f : 0f, 0f));

		return	bHit;
	}

	//メッセージ待ちタスク
	static IEnumerator Task_Message(int mode, params int[] nos) {
		int		ct = 0;
		s_roMsg.SetActiveRecursively(true);

		foreach(int no in nos) {
			s_rtMsg.text = s_msg[1 + no];

			ct++;
			for(IEnumerator i = SubTask_TimeWait(0.2f);i.MoveNext();) yield return 0;

			if(ct < nos.Length || mode == 0) {
				for(IEnumerator i = SubTask_CurWait();i.MoveNext();) yield return 0;
			}
		}
		if(mode == 1) {
			for(IEnumerator i = SubTask_YNSelect();i.MoveNext();) yield return 0;
		}
	}

	static IEnumerator Task_AppQuit() {

		SetVisiblePrograss(false);
		s_roMsg.SetActiveRecursively(false);

		yield return	0;
		yield return	0;

#if UNITY_ANDROID
		Application.Quit();
#endif
		while(true) {
			yield return 0;
		}
	}

	//進捗表示値設定
	static void SetPrograss(int value) {
		Mesh		rmPrg		= s_rmPrg.mesh;
		Vector3[]	vtx			= rmPrg.vertices;

		float		x			= -197f + 394f * value * 0.01f;

		vtx[1].x = x;
		vtx[2].x = x;

		rmPrg.vertices		= vtx;
		vtx					= null;
	}

	static void SetVisiblePrograss(bool bShow) {
		s_roPrg.SetActiveRecursively(bShow);
	}

	void Update() {
		TouchPad.m_pad.Update();
	}

	//OBj受け
	public static void SystemInit(
		byte[]			res,
		Font[]			font,
		Material[]		materials,
		string			msg) {

		int				no	= GetLangages.m_langagesNumber;
		BinaryReader	rb	= new BinaryReader(new MemoryStream(res));

		List<GameObject>	lst = new List<GameObject>();

		//メッセージシート作成
		s_msg			= msg.Split('@')[no].Split('\t');
		s_msg[0]		= s_msg[0].Replace("\n", string.Empty);

		ReadMeshCaptureData(
			rb,
			font[no],
			c_langLine[no],
			no == 1 ? 2.5f : 0f,
			materials,
			lst,
			null );

		s_roMsg		= lst[ 0];
		s_rtMsg		= lst[ 7].GetComponent<TextMesh>();
		s_rrMsgCur	= lst[ 6].renderer;

		s_rrMsgCur.enabled = false;
		s_roMsg.SetActiveRecursively(false);

		s_roYN		= lst[1];
		s_roYN.transform.parent = null;
		s_rcYes = lst[ 2].collider;
		s_rcNo  = lst[ 4].collider;
		lst[ 3].GetComponent<TextMesh>().text = s_msg[0];
		lst[ 5].GetComponent<TextMesh>().text = s_msg[1];
		s_roYN.SetActiveRecursively(false);

		s_roPrg = lst[8];
		s_roPrg.transform.parent = null;
		s_rmPrg = lst[9].GetComponent<MeshFilter>();
		lst[9].renderer.material= Instantiate(materials[1]) as Material;

		rb.Close();

		//update を動かす為に生成
		GameObject		ro	= new GameObject();
		ro.AddComponent<ObbDownloadRes>();
	}

	public static IEnumerator DLFlow() {
		int				nowProgress			= 0;
		ExpansionOperation	service			= null;

		{//リブート判定
			if(PlayerPrefs.HasKey(c_rebootSaveName)) {
				PlayerPrefs.DeleteKey(c_rebootSaveName);
				PlayerPrefs.Save();
			}
			else {
				{//ダウンロードの問い合わせ
					for(IEnumerator i = Task_Message(1, 1, 2);i.MoveNext();) yield return 0;

					if(s_selectYN == 2) {
						for(IEnumerator i = Task_AppQuit();i.MoveNext();) yield return 0;
					}
				}
			}
		}

		if(ExpansionDownloader.IsServiceRunning() == false) {
			//ダウンロード前チェック
			if(ExpansionDownloader.CheckSDCardMount() == false) {//SDあり？
				//表示ダイアログ更新
				for(IEnumerator i = Task_Message(0, 8);i.MoveNext();) yield return 0;

				for(IEnumerator i = Task_AppQuit();i.MoveNext();) yield return 0;
			}
			if(ExpansionDownloader.CheckSDCardCapacity(c_obbFileSize * 1024 * 1024) == false) {//容量
				//表示ダイアログ更新
				for(IEnumerator i = Task_Message(0, 7);i.MoveNext();) yield return 0;

				for(IEnumerator i = Task_AppQuit();i.MoveNext();) yield return 0;
			}
			while(Application.internetReachability == NetworkReachability.NotReachable) {
				{//ネットワークダウン
					for(IEnumerator i = Task_Message(1, 4, 5);i.MoveNext();) yield return 0;

					if(s_selectYN == 2) {
						for(IEnumerator i = Task_AppQuit();i.MoveNext();) yield return 0;
					}
				}
			}
		}
		//できる限りのチェック追加によるダウンロードの未然防止
		else if(ExpansionDownloader.CheckSDCardMount() == false) {//SDあり？
			//表示ダイアログ更新
			for(IEnumerator i = Task_Message(0, 8);i.MoveNext();) yield return 0;

			for(IEnumerator i = Task_AppQuit();i.MoveNext();) yield return 0;
		}

		service = ExpansionDownloader.RequestDownloadOperation();

		SetVisiblePrograss(true);

		SetPrograss(nowProgress = service.progress); {
			for(IEnumerator i = Task_Message(2, 3);i.MoveNext();) yield return 0;
		}

		do {
			int			tmpProgress		= service.progress;
			if(nowProgress < tmpProgress) {
				SetPrograss(nowProgress = tmpProgress);
			}

			//ダウンロード待ち
			yield return	0;
		} while(service.isDone == false);

		switch(service.responseCode) {
		case 0:
			SetPrograss(100); {
				//表示ダイアログ更新
				for(IEnumerator i = Task_Message(0, 6);i.MoveNext();) yield return 0;
			}
			break;
		case 1:
			//表示ダイアログ更新
			for(IEnumerator i = Task_Message(0, 8);i.MoveNext();) yield return 0;

			for(IEnumerator i = Task_AppQuit();i.MoveNext();) yield return 0;
			break;
		case 2:
			//表示ダイアログ更新
			for(IEnumerator i = Task_Message(0, 7);i.MoveNext();) yield return 0;

			for(IEnumerator i = Task_AppQuit();i.MoveNext();) yield return 0;
			break;
		case 4: {
			//表示ダイアログ更新
			for(IEnumerator i = Task_Message(1, 10);i.MoveNext();) yield return 0;

			if(s_selectYN == 2) {
				for(IEnumerator i = Task_AppQuit();i.MoveNext();) yield return 0;
			}
			//ネットワークアクセスFIXメッセージ
			for(IEnumerator i = Task_Message(0, 11);i.MoveNext();) yield return 0;

			PlayerPrefs.SetInt(c_rebootSaveName, 1);
			PlayerPrefs.Save();
		} break;
		case 5:
		default:
			if(Application.internetReachability == NetworkReachability.NotReachable) {
				//ネットワークダウン
				for(IEnumerator i = Task_Message(1, 4, 5);i.MoveNext();) yield return 0;
			}
			else {
				//致命的なエラー
				for(IEnumerator i = Task_Message(1, 9, 5);i.MoveNext();) yield return 0;
			}
			if(s_selectYN == 2) {
				for(IEnumerator i = Task_AppQuit();i.MoveNext();) yield return 0;
			}

			//ネットワークアクセスFIXメッセージ
			for(IEnumerator i = Task_Message(0, 11);i.MoveNext();) yield return 0;

			PlayerPrefs.SetInt(c_rebootSaveName, 1);
			PlayerPrefs.Save();
			break;
		}

		SetVisiblePrograss(false);
		s_roMsg.SetActiveRecursively(false);

		ExpansionDownloader.Reboot();

		while(true) {
			yield return 0;
		}

	}

}
