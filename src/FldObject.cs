/*
 * Loads a field map from a chunked resource and clones one Unity model per map object under a
 * single root. Each Update then steps the keyframed tracks: camera motions (EMV), per-object
 * transform motions (PMV), mesh-shape sequences (SEQ), palette texture swaps and material color
 * tracks (SRA). Load first calls Term, then parses every chunk into the arrays below, then calls
 * init_fld to build clones, shaders, priorities and sequence meshes. State shared across methods
 * includes m_obj_tbl, which maps each slot to an object index or -1 to hide it. It also includes
 * the per-object dirty bits that push pos, rot and scl onto Transforms, and s_seq_frame_rate_step,
 * which advances every counter. Public setters take slot indices, change data only, and leave
 * Update to apply it.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;

/// <summary>
/// Holds the whole state of one loaded field. Load must have run before the other public members
/// are used, since most of them read m_map, m_map_objs or m_obj_tbl without a null check.
/// </summary>
public class FldObject
{

	/// <summary>
	/// One placed object as read from the FMAP chunk, plus its runtime clone. pos, rot and scl form
	/// the base transform that PMV and SRT sequence keys are added to. The org_ ids keep the set
	/// that SetCommonAnimation restores for animation 0.
	/// </summary>
	public class FLD_MAP_OBJ
	{
		public Vector3 pos;
		public int id;
		public Vector3 rot;
		/// <summary>
		/// Index of the child of m_fld_model that init_fld and SetCommonAnimation clone for this
		/// object.
		/// </summary>
		public short mdl_id;
		public short common_id;
		public Vector3 scl;
		public int uid;
		public int flag;
		public int priority;
		/// <summary>
		/// seq_obj_id indexes m_seq_obj and pmv_id indexes m_pmv_mot; either one is -1 when the
		/// object has no such animation.
		/// </summary>
		public short seq_obj_id;
		public short pmv_id;
		public short org_mdl_id;
		public short org_seq_id;
		public short org_pmv_id;
		/// <summary>
		/// canim_id picks the table in m_canim for this object, and canim_no is the entry last
		/// applied, where 0 means the original set.
		/// </summary>
		public short canim_id;
		public short canim_no;
		public short btest;
		public Transform model;
		/// <summary>
		/// Two writable mesh copies that seq_build_mesh fills in turn, chosen by m_frame_flip_flop,
		/// so the mesh being written is never the one assigned in the previous update.
		/// </summary>
		public Mesh seq_mesh1;
		public Mesh seq_mesh2;
		/// <summary>
		/// Per-object clone of a PMV motion. It is played instead of the shared entry when that
		/// entry carries FLD_MOTION_COMMON.
		/// </summary>
		public FLD_MOTION m_motion;
		/// <summary>
		/// FLD_OBJ_MODEL_DIRTY_* bits. A non-zero value makes Update call fld_set_obj_matrix, which
		/// clears it.
		/// </summary>
		public int dirty;
		/// <summary>
		/// Opacity on a 0..31 scale. Load sets 31, which is fully opaque.
		/// </summary>
		public int alpha;
	};

	/// <summary>
	/// Environment settings from the FETC chunk. The initializers stay in effect when no FETC chunk
	/// is read.
	/// </summary>
	public class FLD_MAP_ETC
	{
		public Color bg_color = new Color(0f, 0f, 0f, 1f);
		public float fov = 20.0f;
		public float height = 10.0f;
		public float dist = 20.0f;

		public float limit_r;
		public float limit_l;
		public float limit_u;
		public float limit_d;

		public int[] reserve = new int[2];
	}

	/// <summary>
	/// nobj counts the objects shown in the normal layout and mobj counts all slots. The slots
	/// after nobj only become visible through event animations. tbl maps each slot to an object
	/// index, or to -1 for an empty slot.
	/// </summary>
	public class FLD_MAP
	{
		public int nobj;
		public int mobj;
		public int flag;
		public bool merge_flg;
		public FLD_MAP_OBJ[] obj;
		public short[] tbl;
	};

	/// <summary>
	/// One palette-animation step: how many frame units it lasts and the texture swapped in while
	/// it is current.
	/// </summary>
	class FLD_PAM
	{
		public short frame;
		public Texture	texture;
	};

	/// <summary>
	/// Playback state of one palette animation. _cur_key indexes clut, and _cur_frame counts up to
	/// that key's frame length.
	/// </summary>
	class FLD_PAM_DATA
	{
		public short _cur_frame;
		public short _cur_key;
		public short nclut;
		public short flag;
		public FLD_PAM[] clut;
	};

	/// <summary>
	/// Links palette animation pam_id to object obj_id, whose textures are matched by pal_name. An
	/// event_id above 0 ties the entry to that event animation number.
	/// </summary>
	class FLD_PLP_DATA
	{
		public string pal_name;
		public short pam_id;
		public short event_id;
		public short obj_id;
	};

	/// <summary>
	/// Per-object sequence playback state. update_seq_one copies it into the shared FLD_MOTION
	/// before stepping and back afterwards, so many objects can play one motion at different times.
	/// </summary>
	public class FLD_SEQ_OBJ
	{
		public short obj_id;
		public short seq_id;		//シーケンスID
		public short grp_id;		//グループID
		public short start_delay;		//始動遅延カウント
		public short repeat_delay;		//リピート遅延カウント
		public short repeat_num;	//リピートカウンター
		public short _start_delay;		//始動遅延カウント
		public short _repeat_num;	//リピートカウンター
		public short cur_frame;	//リピートカウンター
	};

	public class FLD_MDL_EXT
	{
		public int vanish_max;
		public int vanish_range;
		public int vanish_alpha;
		public int mdl_id;
	};

	public class FLD_MDL_DATA
	{
		public int size;
		public int flag;
		public FLD_MDL_EXT ext;
		public int common_id;
		public string name;
		public int display_size;
		public int shape_id1;
		public int shape_id2;
		public float time;
	};

	/// <summary>
	/// One alternative animation set for a common object. seq_obj_id and pmv_id can each be -1 when
	/// that part is absent.
	/// </summary>
	public class FLD_COMMON_ANIM_DATA
	{
		public short mdl_id;
		public short seq_obj_id;
		public short pmv_id;
		public short pad;
	};

	public class FLD_COMMON_ANIM_TBL
	{
		public int ndata;
		public FLD_COMMON_ANIM_DATA[] data;
	}

	public class FLD_EFF_ALPHA
	{
		public short start_alpha;
		public short end_alpha;
		public short start_time;
		public short end_time;
	};

	/// <summary>
	/// Base keyframe. frame is the time at which the subclass values apply, and the keys of a
	/// motion must be in ascending frame order for the binary search in fld_motion_update.
	/// </summary>
	public class FLD_KEY
	{
		public int frame;
		/// <summary>
		/// Member-wise copy. Vector3, Color and int fields are values, so the copy's numbers are
		/// independent of the source.
		/// </summary>
		public FLD_KEY Clone() { return (FLD_KEY)MemberwiseClone(); }
	};
	/// <summary>
	/// Camera key holding the position, the look-at target and the up vector.
	/// </summary>
	public class FLD_EMV_KEY :  FLD_KEY
	{
		public Vector3 pos;
		public Vector3 tag;
		public Vector3 vec;
	};
	/// <summary>
	/// Offsets relative to the object's base transform: pos and rot are added, and scl multiplies
	/// per axis.
	/// </summary>
	public class FLD_PMV_KEY : FLD_KEY
	{
		public Vector3 pos;
		public Vector3 rot;
		public Vector3 scl;
	};
	/// <summary>
	/// shape_id names a child of the object's model whose mesh is one shape of the sequence.
	/// </summary>
	public class FLD_SEQ_KEY : FLD_KEY
	{
		public int	shape_id;
	};
	public class FLD_SEQ_KEY_SRT : FLD_SEQ_KEY
	{
		public Vector3 pos;
		public Vector3 rot;
		public Vector3 scl;
	};
	/// <summary>
	/// sra_func reads only diffuse from this key.
	/// </summary>
	public class FLD_SRA_KEY : FLD_KEY
	{
		public Color	amb;		// アンビエント
		public Color	diffuse;		// ディフューズ
		public Color	spec;		// スペキュラ
		public Color	emissive;		// エミッシブ
	};

	/// <summary>
	/// A keyframed track used by every animation kind. If _repeat_num is 0 or there are no keys,
	/// the track never plays. repeat_num counts down at each wrap past end_frame and stops the
	/// track at 0, so a negative value loops without end. start_delay holds the first key before
	/// playback and again after each wrap.
	/// </summary>
	public class FLD_MOTION
	{
		public string mtl_name;
		public ArrayList mtl_list;
		public short flag;		//フラグ
		public short nkey;		//キーデータ数
		public short repeat_num;		//リピート回数
		public short start_delay;		//始動遅延値
		public short repeat_delay;		//リピート遅延値
		public short key_size;		//キーデータ１個のサイズ
		public int cur_frame;		//始動カウンター
		public int end_frame;		//終了フレーム
		public int obj_id;			//t_Report用のid
		public int _start_delay;		//initで使用
		public int _repeat_num;		//initで使用
		public FLD_KEY[] key;			//キーデータ

		/// <summary>
		/// Copies flags and counters but shares the same key array with the source. mtl_name and
		/// mtl_list are not copied.
		/// </summary>
		public FLD_MOTION Clone()
		{
			FLD_MOTION mot = new FLD_MOTION();
			mot.flag = flag;
			mot.nkey = nkey;
			mot.repeat_num = repeat_num;
			mot.start_delay = start_delay;
			mot.repeat_delay = repeat_delay;
			mot.key_size = key_size;
			mot.cur_frame = cur_frame;
			mot.end_frame = end_frame;
			mot.obj_id = obj_id;
			mot._start_delay = _start_delay;
			mot._repeat_num = _repeat_num;
			mot.key = key;

			return mot;
		}

	}

	/// <summary>
	/// One FSQD chunk with ngrp motion groups, selected by FLD_SEQ_OBJ.grp_id.
	/// </summary>
	public class FLD_SEQ_DATA
	{
		public int ngrp;
		public FLD_MOTION[] grp;
	}

	/// <summary>
	/// Slot range [start, end) that SetEventAnimation(no) switches on for entry no-1.
	/// </summary>
	struct FLD_EVENT_ANIM_DATA
	{
		public short start;
		public short end;
	}

	/// <summary>
	/// Chooses the interpolation function in fld_motion_update and the key layout in ReadMotion.
	/// CPMV uses PMV keys, and SEQ_SRT keys are parsed under SEQ when FLD_MOTION_EX_SEQ is set.
	/// </summary>
	enum KEY_TYPE
	{
		EMV,
		PMV,
		SEQ,
		SEQ_SRT,
		CPMV,
		SRA,
	}

	/// <summary>
	/// ORG bits mean the data fields changed and must be written to the Transform. FX32 bits mean
	/// the Transform is the source and is read back into the fields. For each component,
	/// fld_set_obj_matrix gives the FX32 bit priority.
	/// </summary>
	public const int FLD_OBJ_MODEL_DIRTY_POS_ORG = (0x1 << 0);
	public const int FLD_OBJ_MODEL_DIRTY_SCL_ORG = (0x1 << 1);
	public const int FLD_OBJ_MODEL_DIRTY_ROT_ORG = (0x1 << 2);
	public const int FLD_OBJ_MODEL_DIRTY_ALL_ORG = (FLD_OBJ_MODEL_DIRTY_POS_ORG + FLD_OBJ_MODEL_DIRTY_SCL_ORG + FLD_OBJ_MODEL_DIRTY_ROT_ORG);
	public const int FLD_OBJ_MODEL_DIRTY_POS_FX32 = (0x1 << 3);
	public const int FLD_OBJ_MODEL_DIRTY_SCL_FX32 = (0x1 << 4);
	public const int FLD_OBJ_MODEL_DIRTY_ROT_FX32 = (0x1 << 5);
	public const int FLD_OBJ_MODEL_DIRTY_ALL_FX32 = (FLD_OBJ_MODEL_DIRTY_POS_FX32 + FLD_OBJ_MODEL_DIRTY_SCL_FX32 + FLD_OBJ_MODEL_DIRTY_ROT_FX32);


	public const int FLD_LIGHT_MAX = 8;
	public const int FLG_FLD_INIT = (0x00000001);
	public const int FLG_FLD_HIDE = (0x00000002);
	public const int FLG_FLD_PAUSE = (0x00000004);
	public const int FLG_FLD_HAS_LIGHT = (0x00000008);
	public const int FLG_FLD_HAS_FOG = (0x00000010);
	public const int FLG_FLD_SUB = (0x00000020);	//サブ風景かどうか

	public const int FLG_FLD_CALC_PALETTE = (0x00000040);	// パレットアニメ計算中
	public const int FLG_FLD_NEED_PALETTE_SEND = (0x00000080);	// パレットを3Dに送る必要あり
	public const int FLG_FLD_DISABLE_PALETTE_SEND = (0x00000100);	// パレットを3Dに送る必要なし

	public const int FLD_OBJ_FLAG_GROUND = (0x00000001);	// 地面としてレイを飛ばす
	public const int FLD_OBJ_FLAG_LOOP = (0x00000002);	// ループ草（テレコつながり）
	public const int FLD_OBJ_FLAG_BILLBOARD_Y = (0x00000004);	// 看板Y軸あわせ（地形正方向固定）
	public const int FLD_OBJ_FLAG_BILLBOARD_XYZ = (0x00000020);	// 看板XYZ軸あわせ（カメラ位置から地形の方向）
	public const int FLD_OBJ_FLAG_BILLBOARD = (FLD_OBJ_FLAG_BILLBOARD_Y + FLD_OBJ_FLAG_BILLBOARD_XYZ);
	public const int FLD_OBJ_FLAG_FARM = (0x00010000);	// 草のトラップ形状（真ん中しか見えない）
	public const int FLD_OBJ_FLAG_HIDE = (0x00020000);	// オブジェクトを消す
	public const int FLD_OBJ_FLAG_COMMON = (0x00040000);	// 汎用オブジェ
	public const int FLD_OBJ_FLAG_UV_ANIME = (0x00080000);	// uvアニメフラグ
	public const int FLD_OBJ_FLAG_VANISH = (0x00100000);	// 距離で消すフラグ
	public const int FLD_OBJ_FLAG_VANISH_C = (0x00200000);	// 距離で消すフラグ（２値問わず）
	public const int FLD_OBJ_FLAG_PAUSE = (0x00400000);	// アニメ＆ｓｑｂパウズ
	public const int FLD_OBJ_FLAG_DOOR_PAIR = (0x00800000);	// アニメ＆パウズ
	public const int FLD_OBJ_FLAG_SKIP = (0x01000000);	// パレットスキップフラグ
	public const int FLD_OBJ_FLAG_ONOFF = (0x02000000);	// 裏画面描画スキップフラグ
	public const int FLD_OBJ_FLAG_KEEP_PRIORITY = (0x04000000);	//プライオリティを固定(アルファ処理の場合は別処理をするため)
	public const int FLD_OBJ_FLAG_ALPHA_DRAW = (0x08000000);	//2枚取りせず優先度で半透明を描画する
	public const int FLD_OBJ_FLAG_SEQ_COLOR = (0x10000000);	// Seqで頂点カラーをアニメさせているフラグ
	public const int FLD_OBJ_FLAG_SEQ_VTX = (0x20000000);
	public const int FLD_OBJ_FLAG_SEQ_ST = (0x40000000);

	public const int FLG_PAM_256 = (0x00000001);
	public const int FLG_PAM_CALC_END = (0x00000002);

	public const int FLD_MOTION_LOOP = (0x0001);	// 終了したら最初に戻して繰り返す 
	public const int FLD_MOTION_PAUSE = (0x0002);	// ポーズさせる（キー増減の時に使用）
	public const int FLD_MOTION_COMMON = (0x0004);	// 汎用オブジェのEMVアニメ
	public const int FLD_MOTION_EX_SEQ = (0x0008);	// メッシュを補	

	/// <summary>
	/// Instantiated template whose children are the per-model prefabs. It is kept inactive, and map
	/// objects are clones of its children.
	/// </summary>
	Transform m_fld_model;

	GameObject m_root_obj;		//全フィールドオブジェクトのルートオブジェクト

	public FLD_MAP_OBJ[] m_map_objs;

	int m_flags;
	int m_vanish_flag;
	/// <summary>
	/// Toggled once per Update. It selects which of seq_mesh1 and seq_mesh2 receives this frame's
	/// blend.
	/// </summary>
	int m_frame_flip_flop;

	/// <summary>
	/// Frame units added to every animation counter per call. Update sets it to 2 before stepping
	/// anything.
	/// </summary>
	int s_seq_frame_rate_step;

	/// <summary>
	/// Active event animation number. 0 is the normal layout.
	/// </summary>
	int m_event_anim_id = 0;

	/// <summary>
	/// Camera slot that emv_func writes into. It is set right before each EMV evaluation.
	/// </summary>
	public int s_camera_idx = 0;
	/// <summary>
	/// Camera motion number for slots 0 and 1. It counts from 1, and 0 means no motion.
	/// </summary>
	int[] m_camera_no = new int[2];

	FLD_MAP m_map;

	FLD_MOTION[] m_emv_mot;
	FLD_MOTION[] m_pmv_mot;
	FLD_MOTION[] m_sra_mot;

	FLD_MDL_DATA[] m_model_data;

	FLD_SEQ_OBJ[] m_seq_obj;
	FLD_PLP_DATA[] m_plp_data;
	FLD_PAM_DATA[] m_pam_data;
	FLD_COMMON_ANIM_TBL[] m_canim;
	/// <summary>
	/// FLD_SEQ_DATA entries in the order the FSQD chunks were read, indexed by FLD_SEQ_OBJ.seq_id.
	/// </summary>
	ArrayList		m_seq_data;

	FLD_EVENT_ANIM_DATA[] m_ean;

	FLD_MAP_ETC m_etc = new FLD_MAP_ETC();

	/// <summary>
	/// Tint that update_material_color multiplies into the original colors of textured materials.
	/// </summary>
	Color m_color;

	/// <summary>
	/// Slot-to-object table. Load assigns this same array to m_map.tbl, so ChangeMapTable changes
	/// both views at once.
	/// </summary>
	short[] m_obj_tbl;			//使用テーブル対応表

	int m_model_num;

	/// <summary>
	/// Scale applied to the root each Update while the field is not hidden.
	/// </summary>
	Vector3 m_scale;

	/// <summary>
	/// Number of EMV motions, so valid camera numbers run from 0 to this value.
	/// </summary>
	public int GetCameraNoLength()
	{
		return (m_emv_mot != null) ? m_emv_mot.Length : 0;
	}

	public static bool btst(int x, int mask)
	{
		return (x & mask) != 0;
	}

	public static void bset(ref int x, int mask)
	{
		x |= mask;
	}

	/// <summary>
	/// The mask is truncated to 16 bits before the OR, so higher bits of mask have no effect.
	/// </summary>
	public static void bset(ref short x, int mask)
	{
		x |= (short)mask;
	}

	public static void bclr(ref int x, int mask)
	{
		x &= ~mask;
	}

	public static void bclr(ref short x, int mask)
	{
		x &= (short)(~mask);
	}

	public static float FX_Mul(float a, float b)
	{
		return a * b;
	}

	//回転軸をとりあえず反転
	private Quaternion rotateXZY(Vector3 rot)
	{
		// Angles are in degrees, and X and Z are negated. In the product Y*Z*X, X is applied to a
		// vector first, then Z, then Y. For rot (0, 90, 0) only the Y term is left, a 90-degree
		// turn about up.
		Quaternion rotateX = Quaternion.AngleAxis(-rot.x, Vector3.right);
		Quaternion rotateY = Quaternion.AngleAxis(rot.y, Vector3.up);
		Quaternion rotateZ = Quaternion.AngleAxis(-rot.z, Vector3.forward);
		return rotateY * rotateZ * rotateX;
	}

	/// <summary>
	/// Resource path given to Load. init_fld checks it for a substring to decide on per-map
	/// settings.
	/// </summary>
	private string m_data_path;

	// アルファ量設定
	private void set_obj_material_alpha(FLD_MAP_OBJ obj , float alpha)
	{
		// Below full opacity every material switches to a transparent shader, the fld_transz one
		// for FLD_OBJ_FLAG_ALPHA_DRAW objects. At full opacity, set_shader restores the
		// texture-based choice.
		Shader shader = Shader.Find("Custom/fld_trans");
		if(btst(obj.flag, FLD_OBJ_FLAG_ALPHA_DRAW))
		{
			shader = Shader.Find("Custom/fld_transz");
		}

		var mtl_list = obj.model.GetComponent<Renderer>().materials;
		foreach (Material mtl in mtl_list) {
			// The alpha is stored in _OrgColor because update_material_color rebuilds mtl.color
			// from _OrgColor every frame. A value written only to mtl.color would be lost on the
			// next Update.
			Color color = mtl.GetColor("_OrgColor");
			color.a = alpha;
			if (alpha < 1f)
			{
				mtl.shader = shader;
			}
			else
			{
				mtl.color = color;
				if (mtl.mainTexture != null)
				{
					set_shader(mtl);
				}
			}
			mtl.SetColor("_OrgColor", color);
		}

	}

	/// <summary>
	/// Alpha outside 0..31 is ignored. 31 maps to 1.0, so 16 gives 16/31, about 0.516.
	/// keep_priority can set FLD_OBJ_FLAG_KEEP_PRIORITY but never clears it.
	/// </summary>
	public void SetMapObjAlpha(int obj_id, int alpha , int keep_priority=0)
	{
		FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
		if(obj == null) {
			return ;
		}

		if (alpha < 0 || alpha > 31)
		{
			return;
		}

		obj.alpha = alpha;
		set_obj_material_alpha(obj, (alpha / (float)31));
		if(keep_priority!=0)
		{
			bset(ref obj.flag, FLD_OBJ_FLAG_KEEP_PRIORITY);
		}
	}

	/// <summary>
	/// A non-zero flag hides the object. Update also forces ONOFF objects off after rebuilding
	/// visibility from the table, so the hide lasts across frames.
	/// </summary>
	public void SetMapObjOnOff(int obj_id , int flag)
	{
		FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
		if(obj != null) {
			if(flag == 0) {
				bclr(ref obj.flag, FLD_OBJ_FLAG_ONOFF);
				obj_visible(obj, true);
			} else {
				bset(ref obj.flag, FLD_OBJ_FLAG_ONOFF);
				obj_visible(obj, false);
			}
		}
	}

	public void SetMapObjPos(int obj_id , Vector3 pos)
	{
		FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
		if (obj != null)
		{
			// These setters only store the value and mark it dirty. The Transform changes at the
			// next Update, unless a PMV or SRT sequence clears dirty first by writing the pose
			// itself from the new base.
			obj.pos = pos;
			obj.dirty |= FLD_OBJ_MODEL_DIRTY_POS_ORG;
		}
	}

	public void SetMapObjRot(int obj_id , Vector3 rot)
	{
		FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
		if (obj != null)
		{
			obj.rot = rot;
			obj.dirty |= FLD_OBJ_MODEL_DIRTY_ROT_ORG;
		}
	}

	public void SetMapObjScl(int obj_id , Vector3 scl)
	{
		FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
		if (obj != null)
		{
			obj.scl = scl;
			obj.dirty |= FLD_OBJ_MODEL_DIRTY_SCL_ORG;
		}
	}

	public Vector3 GetMapObjPos(int obj_id)
	{
		FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
		if (obj != null)
		{
			return obj.pos;
		}

		return Vector3.zero;
	}

	public Vector3 GetMapObjRot(int obj_id)
	{
		FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
		if (obj != null)
		{
			return obj.rot;
		}

		return Vector3.zero;
	}

	public Vector3 GetMapObjScl(int obj_id)
	{
		FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
		if (obj != null)
		{
			return obj.scl;
		}

		return Vector3.zero;
	}

	/// <summary>
	/// World-space values of the clone, so animation offsets and the root scale are included,
	/// unlike GetMapObjPos.
	/// </summary>
	public Vector3 GetMapObjDispPos(int obj_id)
	{
		FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
		if (obj != null)
		{
			return obj.model.position;
		}

		return Vector3.zero;
	}

	public Vector3 GetMapObjDispRot(int obj_id)
	{
		FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
		if (obj != null)
		{
			// Returns Unity's own Euler decomposition, which need not equal the rot that was
			// passed through rotateXZY.
			return obj.model.rotation.eulerAngles;
		}

		return Vector3.zero;
	}

	public Vector3 GetMapObjDispScl(int obj_id)
	{
		FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
		if (obj != null)
		{
			//それらしい返し
			return obj.model.localScale;
		}

		return Vector3.zero;
	}

	/// <summary>
	/// When an object has both tracks, PMV is reported over the sequence. The shared m_pmv_mot
	/// entry is read, not the object's m_motion copy.
	/// </summary>
	public int GetMapObjFrame(int obj_id)
	{
		FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
		int cur_frame = 0;

		if (obj != null)
		{
			if(m_pmv_mot!=null && obj.pmv_id != -1)
			{
				FLD_MOTION mot = m_pmv_mot[obj.pmv_id];
				cur_frame = mot.cur_frame;

			}else if(m_seq_obj!=null  && obj.seq_obj_id != -1)
			{
				FLD_SEQ_OBJ seq_obj = m_seq_obj[obj.seq_obj_id];
				cur_frame = seq_obj.cur_frame;
			}
		}
		return cur_frame;
	}

	public int GetMapObjEndFrame(int obj_id)
	{
		FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
		int end_frame = 0;

		if (obj != null)
		{
			if (m_pmv_mot != null && obj.pmv_id != -1)
			{
				FLD_MOTION mot = m_pmv_mot[obj.pmv_id];
				end_frame = mot.end_frame;

			}
			else if (m_seq_obj != null && obj.seq_obj_id != -1)
			{
				FLD_SEQ_OBJ seq_obj = m_seq_obj[obj.seq_obj_id];
			    FLD_MOTION mot;
				// For sequences, cur_frame lives in FLD_SEQ_OBJ, but end_frame exists only on the
				// motion group named by seq_id and grp_id.
				mot = ((FLD_SEQ_DATA)m_seq_data[seq_obj.seq_id]).grp[seq_obj.grp_id];
				end_frame = mot.end_frame;
			}
		}
		return end_frame;
	}

	public void AddMapObjPos(int obj_id , Vector3 pos)
	{
		FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
		if (obj != null)
		{
			// Adds to the stored base, so repeated calls accumulate.
			obj.pos += pos;
			obj.dirty |= FLD_OBJ_MODEL_DIRTY_POS_ORG;
		}
	}

	public void AddMapObjRot(int obj_id , Vector3 rot)
	{
		FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
		if (obj != null)
		{
			obj.rot += rot;
			obj.dirty |= FLD_OBJ_MODEL_DIRTY_ROT_ORG;
		}
	}

	public void AddMapObjScl(int obj_id , Vector3 scl)
	{
		FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
		if (obj != null)
		{
			obj.scl += scl;
			obj.dirty |= FLD_OBJ_MODEL_DIRTY_SCL_ORG;
		}
	}

	//マップ配置オブジェクトのUIDを指定して面倒くさいのからさせる
	public void SetMapUidAlpha(int uid_id , int alpha , int keep_priority=0)
	{
		// Scans every slot, skips empty ones and applies the per-slot setter wherever the slot's
		// object has this uid, so one uid can change several objects. The other Uid methods below
		// use the same scan.
		for (int n = 0; n < m_map.mobj; n++)
		{
			if (m_map.tbl[n] == -1)
			{
				continue;
			}

			if (m_map.obj[m_map.tbl[n]].uid == uid_id)
			{
				// Passes the slot n, which the per-slot method resolves through the table again.
				SetMapObjAlpha(n, alpha, keep_priority);
			}
		}
	}

	public void SetMapUidOnOff(int uid_id , int flag)
	{
		for (int n = 0; n < m_map.mobj; n++)
		{
			if (m_map.tbl[n] == -1)
			{
				continue;
			}

			if (m_map.obj[m_map.tbl[n]].uid == uid_id)
			{
				SetMapObjOnOff(n, flag);
			}
		}
	}

	public void SetMapUidPos(int uid_id , Vector3 pos)
	{
		for (int n = 0; n < m_map.mobj; n++)
		{
			if (m_map.tbl[n] == -1)
			{
				continue;
			}

			if (m_map.obj[m_map.tbl[n]].uid == uid_id)
			{
				SetMapObjPos(n, pos);
			}
		}
	}

	public void SetMapUidRot(int uid_id , Vector3 rot)
	{
		for (int n = 0; n < m_map.mobj; n++)
		{
			if (m_map.tbl[n] == -1)
			{
				continue;
			}

			if (m_map.obj[m_map.tbl[n]].uid == uid_id)
			{
				SetMapObjRot(n, rot);
			}
		}
	}

	public void SetMapUidScl(int uid_id , Vector3 scl)
	{
		for (int n = 0; n < m_map.mobj; n++)
		{
			if (m_map.tbl[n] == -1)
			{
				continue;
			}

			if (m_map.obj[m_map.tbl[n]].uid == uid_id)
			{
				SetMapObjScl(n, scl);
			}
		}
	}

	public void AddMapUidPos(int uid_id , Vector3 pos)
	{
		for (int n = 0; n < m_map.mobj; n++)
		{
			if (m_map.tbl[n] == -1)
			{
				continue;
			}

			if (m_map.obj[m_map.tbl[n]].uid == uid_id)
			{
				AddMapObjPos(n, pos);
			}
		}
	}

	public void AddMapUidRot(int uid_id , Vector3 rot)
	{
		for (int n = 0; n < m_map.mobj; n++)
		{
			if (m_map.tbl[n] == -1)
			{
				continue;
			}

			if (m_map.obj[m_map.tbl[n]].uid == uid_id)
			{
				AddMapObjRot(n, rot);
			}
		}
	}

	public void AddMapUidScl(int uid_id , Vector3 scl)
	{
		for (int n = 0; n < m_map.mobj; n++)
		{
			if (m_map.tbl[n] == -1)
			{
				continue;
			}

			if (m_map.obj[m_map.tbl[n]].uid == uid_id)
			{
				AddMapObjScl(n, scl);
			}
		}
	}

	public void SetVanishFlag(int flag)
	{
		m_vanish_flag = flag;
	}

	// イベントアニメの切り替え
	public int SetEventAnimation(int no)
	{
		// no runs from 0 to m_ean.Length: 0 restores the normal layout, and k selects m_ean[k-1].
		// Returns 0 when rejected and 1 otherwise.
		if (m_ean == null || no < 0 || no > m_ean.Length)
		{
			return 0;
		}

		m_event_anim_id = no;

		int n, k;

		// Normal layout: slots below nobj show their own object, and later slots are emptied. With
		// merge_flg, slot nobj-1 is emptied and slot mobj-1 is shown. For example, nobj 10 and
		// mobj 14 leave slots 0..8 and 13 visible.
		if (no == 0)
		{
			for (n = 0; n < m_map.nobj; n++)
			{
				ChangeMapTable((short)n, (short)n);
			}

			if (m_map.merge_flg)
			{
				ChangeMapTable((short)(n - 1), -1);
			}

			for (; n < m_map.mobj; n++)
			{
				ChangeMapTable((short)n, -1);
			}

			if (m_map.merge_flg)
			{
				ChangeMapTable((short)(n - 1), (short)(m_map.mobj - 1));
			}
		}
		else
		{
			// Each slot in the event range shows its own object, rewinds its animations and gets
			// its PMV pose at once.
			int start = m_ean[no - 1].start;
			int end = m_ean[no - 1].end;
			int nobj = m_map.nobj;

			if (m_map.merge_flg)
			{
				nobj--;
			}

			for (n = start; n < end; n++)
			{
				ChangeMapTable((short)n, (short)n);
				MapObjAnimReset(n);

				if (m_pmv_mot != null)
				{
					update_pmv_one(n);
				}

				// 同じUIDの通常オブジェを消す
				for (k = 0; k < nobj; k++)
				{
					if (m_map_objs[n].uid != 0 && m_map_objs[n].uid == m_map_objs[k].uid)
					{
						ChangeMapTable((short)k, -1);
					}
				}
			}

			// SRA tracks tied to this event restart with their loaded repeat count and delay, and
			// are evaluated once right away.
			if (m_sra_mot != null)
			{
				for (n = 0; n < m_sra_mot.Length; n++)
				{
					FLD_MOTION mot = m_sra_mot[n];

					if (mot.obj_id > 0 && mot.obj_id == m_event_anim_id)
					{
						mot.repeat_num = (short)mot._repeat_num;
						mot.start_delay = (short)mot._start_delay;
						mot.cur_frame = 0;
						fld_motion_update(mot, KEY_TYPE.SRA, null);
					}
				}
			}

			// Palette animations tied to this event rewind to their first key and frame.
			if (m_plp_data != null && m_pam_data != null)
			{
				for (n = 0; n < m_plp_data.Length; n++)
				{
					FLD_PLP_DATA plp_data = m_plp_data[n];
					FLD_PAM_DATA pam_data = m_pam_data[plp_data.pam_id];

					if (plp_data.event_id > 0 && plp_data.event_id == m_event_anim_id)
					{
						pam_data._cur_key = 0;
						pam_data._cur_frame = 0;
					}
				}
			}
		}

		return 1;
	}

	// 汎用オブジェアニメの切り替え
	public int SetCommonAnimation(int obj_id, int no)
	{
		// Returns 0 and changes nothing when FCAN is absent, no is negative or above the table
		// size, the slot is empty, or the object has no sequence object.
		if (m_canim == null)
		{
			return 0;
		}

		if (no < 0)
		{
			return 0;
		}

		if (obj_id <= -1 || obj_id >= m_map_objs.Length)
		{
			return 0;
		}

		// obj_id is a slot index and is resolved through m_obj_tbl to the object.
		int tbl_id = m_obj_tbl[obj_id];
		if (tbl_id <= -1 || tbl_id >= m_map_objs.Length)
		{
			return 0;
		}

		FLD_MAP_OBJ obj = m_map_objs[tbl_id];
		if (obj.seq_obj_id == -1)
		{
			return 0;
		}

		// Entry 0 restores the org_ model, PMV motion and sequence id.
		if (no == 0)
		{
			if (obj.mdl_id != obj.org_mdl_id)
			{
				// A different model needs a new clone of that model's template, which takes over
				// the old Transform's parent and name. Its children are turned off because they
				// only serve as shape sources, and fresh sequence mesh copies are taken from it.
				Transform src = m_fld_model.GetChild(obj.org_mdl_id);
				Quaternion q = rotateXZY(obj.rot);
				Transform model = (Transform)UnityEngine.Object.Instantiate(src, obj.pos, q);

				model.parent = obj.model.parent;
				model.name = obj.model.name;
				GameObject.Destroy(obj.model.gameObject);
				obj.model = model;

				foreach (Transform child in obj.model)
				{
					child.gameObject.SetActive(false);
				}

				Mesh mesh = obj.model.GetComponent<MeshFilter>().mesh;
				obj.seq_mesh1 = (Mesh)GameObject.Instantiate(mesh);
				obj.seq_mesh2 = (Mesh)GameObject.Instantiate(mesh);
			}

			obj.mdl_id = obj.org_mdl_id;
			obj.pmv_id = obj.org_pmv_id;
			// Setting every ORG bit and calling fld_set_obj_matrix puts pos, scale and rotation
			// onto the current Transform at once.
			obj.dirty = FLD_OBJ_MODEL_DIRTY_ALL_ORG;
			fld_set_obj_matrix(obj);

			// Alpha below 31 is applied again, because a replaced clone takes its materials from
			// the template.
			if (obj.alpha != 31)
			{
				set_obj_material_alpha(obj, (obj.alpha / (float)31));
			}
			update_material_color(obj.model.gameObject);

			m_seq_obj[obj.seq_obj_id].seq_id = obj.org_seq_id;
		}
		else
		{
			// Entries count from 1 to ndata and select data[no-1].
			if (no > m_canim[obj.canim_id].ndata)
			{
				return 0;
			}

			FLD_COMMON_ANIM_DATA anim_data = m_canim[obj.canim_id].data[no - 1];

			if (obj.mdl_id != anim_data.mdl_id)
			{
				Transform src = m_fld_model.GetChild(anim_data.mdl_id);
				Quaternion q = rotateXZY(obj.rot);
				Transform model = (Transform)UnityEngine.Object.Instantiate(src, obj.pos, q);

				model.parent = obj.model.parent;
				model.name = obj.model.name;
				GameObject.Destroy(obj.model.gameObject);
				obj.model = model;

				foreach (Transform child in obj.model)
				{
					child.gameObject.SetActive(false);
				}

				obj.dirty = FLD_OBJ_MODEL_DIRTY_ALL_ORG;
				fld_set_obj_matrix(obj);

				Mesh mesh = obj.model.GetComponent<MeshFilter>().mesh;
				obj.seq_mesh1 = (Mesh)GameObject.Instantiate(mesh);
				obj.seq_mesh2 = (Mesh)GameObject.Instantiate(mesh);
			}

			obj.mdl_id = anim_data.mdl_id;
			obj.pmv_id = anim_data.pmv_id;

			if (obj.alpha != 31)
			{
				set_obj_material_alpha(obj, (obj.alpha / (float)31));
			}
			update_material_color(obj.model.gameObject);

			// The motion is cloned so that a track flagged FLD_MOTION_COMMON runs per object. The
			// clone still shares the key array.
			if (obj.pmv_id != -1)
			{
				FLD_MOTION mot = m_pmv_mot[obj.pmv_id];
				obj.m_motion = mot.Clone();
			}

			FLD_SEQ_OBJ seq_obj = m_seq_obj[obj.seq_obj_id];
			// -1 turns the sequence off. Otherwise the playback values are copied into this
			// object's own FLD_SEQ_OBJ, and playback restarts at frame 0.
			if (anim_data.seq_obj_id == -1)
			{
				seq_obj.seq_id = -1;
			}
			else
			{
				FLD_SEQ_OBJ src_seq = m_seq_obj[anim_data.seq_obj_id];
				seq_obj.seq_id = src_seq.seq_id;
				seq_obj.grp_id = src_seq.grp_id;
				seq_obj.start_delay = src_seq.start_delay;
				seq_obj.repeat_delay = src_seq.repeat_delay;
				seq_obj.repeat_num = src_seq.repeat_num;
				seq_obj._repeat_num = src_seq._repeat_num;
				seq_obj.cur_frame = 0;
			}
		}

		obj.canim_no = (short)no;
		return 1;
	}

	public int GetEventAnimationNum()
	{
		if (m_ean == null)
		{
			return 0;
		}
		return m_ean.Length;
	}

	public int GetCommonAnimationNo(int obj_id)
	{
		FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
		if (obj != null)
		{
			return obj.canim_no;
		}
		return -1;
	}

	/// <summary>
	/// Returns 1 (finished) when there is nothing to play, and 0 while the object's PMV copy or its
	/// sequence still has repeats left. A negative repeat count never reaches 0, so such animations
	/// never report finished.
	/// </summary>
	public int IsCommonAnimationEnd(int obj_id)
	{
		FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);

		if (m_canim == null)
		{
			return 1;
		}

		if (obj == null)
		{
			return 1;
		}

		if (obj.canim_id == -1)
		{
			return 1;
		}

		if (obj.pmv_id != -1)
		{
			FLD_MOTION mot = obj.m_motion;
			if (mot != null && mot.repeat_num != 0)
			{
				return 0;
			}
		}

		if (obj.seq_obj_id != -1)
		{
			FLD_SEQ_OBJ seq_obj = m_seq_obj[obj.seq_obj_id];
			if (seq_obj.seq_id != -1 && seq_obj.repeat_num != 0)
			{
				return 0;
			}
		}

		return 1;
	}

	/// <summary>
	/// Rewinds the object's sequence and PMV track to their loaded repeat count and delay. Common
	/// PMV tracks are skipped here because update_pmv_one plays the object's m_motion for them
	/// instead.
	/// </summary>
	public void MapObjAnimReset(int obj_id)
	{
		if (obj_id <= -1 || obj_id >= m_map.mobj)
		{
			return;
		}

		// The slot maps to an object index, which is then checked against mobj.
		int tbl_id = m_obj_tbl[obj_id];
		if (tbl_id <= -1 || tbl_id >= m_map.mobj)
		{
			return;
		}

		FLD_MAP_OBJ obj = m_map_objs[tbl_id];

		if (m_seq_obj != null && obj.seq_obj_id != -1)
		{
			FLD_SEQ_OBJ seq_obj = m_seq_obj[obj.seq_obj_id];
			if (seq_obj.seq_id != -1)
			{
				seq_obj.repeat_num = seq_obj._repeat_num;
				seq_obj.start_delay = seq_obj._start_delay;
				seq_obj.cur_frame = 0;
			}
		}

		if (m_pmv_mot != null && obj.pmv_id != -1)
		{
			FLD_MOTION mot = m_pmv_mot[obj.pmv_id];
			if (!btst(mot.flag, FLD_MOTION_COMMON))
			{
				mot.repeat_num = (short)mot._repeat_num;
				mot.start_delay = (short)mot._start_delay;
				mot.cur_frame = 0;
			}
		}
	}

	public int GetMapObjCommonId(int obj_id)
	{
		FLD_MAP_OBJ obj = GetMapObjPtr(obj_id);
		if (obj != null)
		{
			return obj.common_id;
		}
		return -1;
	}

	/// <summary>
	/// A number out of range resets slot idx to the origin, looking along +Z with +Y up, and
	/// returns false without storing the number. Number 0, or a motion with no keys or with a
	/// current repeat_num of 0, gets the same reset but is stored. Otherwise the motion restarts
	/// and its first key is applied at once.
	/// </summary>
	public bool SetCameraNo(int no , int idx)
	{
		FLD_MOTION mot = null;

		if (m_emv_mot == null || no > m_emv_mot.Length || no < 0 )
		{
			SetCameraPos(0.0f, 0.0f, 0.0f , idx);
			SetCameraCent(0.0f, 0.0f, 1.0f , idx);
			SetCameraUp(0.0f, 1.0f, 0.0f , idx);
			return false;
		}

		m_camera_no[idx] = no;

		if (no != 0)
		{
			mot = m_emv_mot[no - 1];
		}

		if (mot != null && mot.repeat_num != 0 && mot.nkey != 0)
		{
			mot.repeat_num = (short)mot._repeat_num;
			mot.start_delay = (short)mot._start_delay;
			mot.cur_frame = 0;
			s_camera_idx = idx;
			emv_func(mot.key[0], mot.key[0], 0.0f);
		}
		else
		{
			SetCameraPos(0.0f, 0.0f, 0.0f , idx);
			SetCameraCent(0.0f, 0.0f, 1.0f , idx);
			SetCameraUp(0.0f, 1.0f, 0.0f , idx);
		}
		return true;
	}

	/// <summary>
	/// Position, look-at target and up vector for camera slots 0 and 1, written by emv_func and the
	/// SetCamera methods. idx must be 0 or 1 throughout.
	/// </summary>
	Vector3[] m_x32_camera_pos = new Vector3[2];
	Vector3[] m_x32_camera_tag = new Vector3[2];
	Vector3[] m_x32_camera_vec = new Vector3[2];

	public void SetCameraPos(float x, float y, float z,int idx)
	{
		m_x32_camera_pos[idx].x = x;
		m_x32_camera_pos[idx].y = y;
		m_x32_camera_pos[idx].z = z;
	}

	public void SetCameraCent(float x, float y, float z , int idx)
	{
		m_x32_camera_tag[idx].x = x;
		m_x32_camera_tag[idx].y = y;
		m_x32_camera_tag[idx].z = z;
	}

	public void SetCameraUp(float x, float y , float z , int idx)
	{
		m_x32_camera_vec[idx].x = x;
		m_x32_camera_vec[idx].y = y;
		m_x32_camera_vec[idx].z = z;
	}

	public void SetCameraPos(Vector3 pos , int idx)
	{
		m_x32_camera_pos[idx] = pos;
	}

	public void SetCameraCent(Vector3 cent , int idx)
	{
		m_x32_camera_tag[idx] = cent;
	}

	public void SetCameraUp(Vector3 up , int idx)
	{
		m_x32_camera_vec[idx] = up;
	}

	public Vector3 GetCameraPos(int idx = 0)
	{
		return m_x32_camera_pos[idx];
	}

	public Vector3 GetCameraCent(int idx = 0)
	{
		return m_x32_camera_tag[idx];
	}

	public Vector3 GetCameraUp(int idx = 0)
	{
		return m_x32_camera_vec[idx];
	}

	public int GetCameraNo(int idx = 0)
	{
		return m_camera_no[idx];
	}

	public FLD_MAP_ETC GetMapEtc()
	{
		return m_etc;
	}

	public FLD_MAP GetMap()
	{
		return m_map;
	}

	/// <summary>
	/// Equals mobj after Load, because one object record is read per slot.
	/// </summary>
	public int GetMapObjNum()
	{
		return m_map_objs.Length;
	}

	/// <summary>
	/// Resolves a slot to its object. Returns null for a slot out of range or mapped below 0.
	/// </summary>
	public FLD_MAP_OBJ GetMapObjPtr(int obj_id)
	{
		if (obj_id < 0 || obj_id >= m_map.mobj)
		{
			return null;
		}

		if (m_map.tbl[obj_id] < 0)
		{
			return null;
		}
		return m_map.obj[m_map.tbl[obj_id]];

	}

	public int GetMapObjUid(int obj_id)
	{
		FLD_MAP_OBJ ptr = GetMapObjPtr(obj_id);
		if (ptr != null)
		{
			return ptr.uid;
		}
		return 0;
	}

	/// <summary>
	/// Gathers every material, across all objects, whose name contains name, and switches each one
	/// to a transparent shader, fld_transz for ALPHA_DRAW objects. Renderer.materials yields
	/// per-renderer instances, so later color writes reach these objects.
	/// </summary>
	private System.Collections.ArrayList get_material_list(string name)
	{
		ArrayList mtl_list = new ArrayList();

		for (int k = 0; k < m_map_objs.Length ; k++)
		{
			FLD_MAP_OBJ p_map_obj = m_map_objs[k];
			var mtl_array = p_map_obj.model.GetComponent<Renderer>().materials;

			foreach (Material mtl in mtl_array) {
				if (mtl.name.IndexOf(name) != -1)
				{
					mtl_list.Add(mtl);

					if (btst(p_map_obj.flag, FLD_OBJ_FLAG_ALPHA_DRAW))
					{
						mtl.shader = Shader.Find("Custom/fld_transz");
					}
					else
					{
						mtl.shader = Shader.Find("Custom/fld_trans");
					}
				}
			}
		}

		return mtl_list;
	}

	/// <summary>
	/// Stores white with each material's current alpha as _OrgColor. From then on,
	/// update_material_color sets colors to m_color times that white, so the material's own RGB is
	/// replaced while its alpha is kept.
	/// </summary>
	private void save_org_color()
	{
		var renderer_list = m_root_obj.GetComponentsInChildren<Renderer>() ;
		Color c = Color.white;

		foreach(Renderer renderer in renderer_list){
			Material[] mtl_list = renderer.materials;
			foreach (Material mtl in mtl_list) {
				c.a = mtl.color.a;
				mtl.SetColor("_OrgColor", c);
			}
		}
	}

	/// <summary>
	/// Texture names containing .tim get fld_trans when the material alpha is not exactly 1,
	/// fld_normal with a unit _TexScale when the format is not RGBA32, and fld_atest otherwise.
	/// Every other texture gets fld_trans. The mainTexture must be a non-null Texture2D.
	/// </summary>
	private void set_shader(Material mtl)
	{
		Texture2D tex = (Texture2D)mtl.mainTexture;

		//shaderの設定（通常/加算/半透明A/D temp
		if (tex.name.IndexOf(".tim") != -1)
		{
			if (mtl.color.a != 1.0f)
			{
				mtl.shader = Shader.Find("Custom/fld_trans");
			}
			else if (tex.format != TextureFormat.RGBA32)
			{
				mtl.shader = Shader.Find("Custom/fld_normal");
				mtl.SetVector("_TexScale", new Vector4(1.0f, 1.0f));
			}
			else
			{
				mtl.shader = Shader.Find("Custom/fld_atest");
			}
		}
		else
		{
			mtl.shader = Shader.Find("Custom/fld_trans");
		}
	}

	//オブジェのShaderを変更(definline
	private void init_model(Transform model)
	{
		// Applied to the template before any clone is made, so clones start with these shaders and
		// with point, clamped sampling.
		var mesh_list = model.GetComponentsInChildren<Renderer>();
		foreach(Renderer mesh in mesh_list){
			Material[] mtl_list = mesh.materials;
			foreach (Material mtl in mtl_list) {
				if (mtl.mainTexture != null)
				{
					set_shader(mtl);
					mtl.mainTexture.filterMode = FilterMode.Point;
					mtl.mainTexture.wrapMode = TextureWrapMode.Clamp;
				}
			}
		}
	}

	// モデルを非表示
	private void disable_game_object(Transform obj, bool sw)
	{
		// Sets the whole subtree, not just the root, so the children's own active flags change as
		// well.
		obj.gameObject.SetActive(sw);

		foreach (Transform child in obj)
		{
			disable_game_object(child, sw);
		}
	}

	/// <summary>
	/// While the flag is set, Update returns at once and no counter moves.
	/// </summary>
	public void Pause( int sw)
	{
		if (sw != 0)
		{
			m_flags |= (FLG_FLD_PAUSE);
		}
		else
		{
			m_flags &= ~(FLG_FLD_PAUSE);
		}
	}

	/// <summary>
	/// Read by Update, which applies it as the root's localScale unless the field is hidden.
	/// </summary>
	public void SetDispScale(float sx , float sy , float sz)
	{
		m_scale.x = sx;
		m_scale.y = sy;
		m_scale.z = sz;
	}

	// プライオリティの明示的な再設定（マテリアルアニメで問題出さないように
	//obj_materialの元をスライド。マテリアルアニメ後でもtrans判定されるの
	void set_priority(FLD_MAP_OBJ obj , int priority)
	{
		// Only materials at queue 3000, Unity's Transparent queue, are offset by the object
		// priority, so priority 5 gives 3005. Other queues are left as they are.
		Renderer renderer = obj.model.GetComponent<Renderer>();

		Material[] mtl_list = renderer.materials;
		foreach (Material mtl in mtl_list) {
			if (mtl.renderQueue == 3000)
			{
				mtl.renderQueue = (3000 + priority);
			}
		}
	}

	/// <summary>
	/// Sets an absolute render queue on every material of the object.
	/// </summary>
	void set_priority2(FLD_MAP_OBJ obj , int priority)
	{
		Renderer renderer = obj.model.GetComponent<Renderer>();

		Material[] mtl_list = renderer.materials;
		foreach (Material mtl in mtl_list) {
			//送銀メタテキスチャの場合は、プライオリティを固定する。
			mtl.renderQueue = priority;
		}
	}

	//////////////////////////////////////////////////////
	//マネージャが呼び出す初期化とかだよ
	///////////////////////////////////////////////////

	private void init_fld()
	{
		// m_scale and m_color are reset here because Term does not reset them.
		m_scale = Vector3.one;
		m_color = Color.white;

		// The template is deactivated so that only the clones render.
		disable_game_object(m_fld_model, false);

		m_root_obj = new GameObject("fld_root");

		//モデルの参照
		for (int k = 0; k < m_map_objs.Length; k++)
		{
			FLD_MAP_OBJ obj = m_map_objs[k];

			// The three-digit mdl_id is used in the clone's name, so 7 becomes "007".
			string model_name = obj.mdl_id.ToString("000");

			Transform model = m_fld_model;

			// A template without children is itself cloned for every object. Otherwise the child
			// at mdl_id is cloned.
			if (m_fld_model.GetChildCount() > 0)
			{
				model = m_fld_model.GetChild(obj.mdl_id);
			}

			if (model != null)
			{
				Quaternion q = rotateXZY(obj.rot);
				// Clone placed at pos with rotateXZY(rot), scaled by scl, parented under the root
				// and named slot_model, for example "012_007".
				obj.model = (Transform)UnityEngine.Object.Instantiate(model, obj.pos, q);

				obj.model.localScale = obj.scl;
				obj.model.parent = m_root_obj.transform;
				obj.model.name = k.ToString("000") + "_" + model_name;

				// Every descendant is turned off and then only the clone's root turned back on, so
				// the child shape meshes stay hidden as sources for seq_build_mesh.
				disable_game_object(obj.model, false);
				obj.model.gameObject.SetActive(true);
				// Clones that have shape children and vertex colors get FLD_OBJ_FLAG_SEQ_COLOR, so
				// sequence blending also blends their colors.
				if (obj.model.GetChildCount() > 0 && obj.model.GetComponent<MeshFilter>().mesh.colors.Length > 0)
				{
					bset(ref obj.flag, FLD_OBJ_FLAG_SEQ_COLOR);
				}

			}
			else
			{
				Debug.Log("model not found " + model_name);
			}
		}

		//パレットの設定はここ
		if (m_plp_data != null && m_pam_data != null)
		{
			// Each palette step loads its texture from pam/<pal_name>.<n>, with n as three digits,
			// and only when it is not yet loaded, because several entries can share one pam.
			string pam_path = "pam/";
			for (int k = 0; k < m_plp_data.Length; k++)
			{
				FLD_PLP_DATA plp_data = m_plp_data[k];
				FLD_PAM_DATA pam_data = m_pam_data[plp_data.pam_id];

				for (int n = 0; n < pam_data.clut.Length; n++)
				{
					FLD_PAM pam = pam_data.clut[n];

					if (pam.texture == null)
					{
						string path = pam_path + plp_data.pal_name + "." + n.ToString("000");
						pam.texture = (Texture)Resources.Load(path);

						pam.texture.filterMode = FilterMode.Point;
						pam.texture.wrapMode = TextureWrapMode.Clamp;
					}
				}
			}
		}

		//img_cut対応
		if (m_data_path.IndexOf("ev02") != -1)
		{
			//優先度で半透明する物
			bset(ref m_map_objs[1].flag, FLD_OBJ_FLAG_ALPHA_DRAW);
			bset(ref m_map_objs[4].flag, FLD_OBJ_FLAG_ALPHA_DRAW);
			bset(ref m_map_objs[37].flag, FLD_OBJ_FLAG_ALPHA_DRAW);
			// For this data set, these fixed object indices get priority-sorted translucency, and
			// object 4's materials are pinned to queue 2999, below the 3000 queue that
			// set_priority offsets.
			set_priority2(m_map_objs[4], 3000 - 1);
		}

		//魔法陣のアニメーションは先に取っておきましょう
		if (m_sra_mot != null)
		{
			for (int k = 0; k < m_sra_mot.Length; k++)
			{
				FLD_MOTION sra = m_sra_mot[k];

				// Materials are gathered after the ALPHA_DRAW flags above are set, because
				// get_material_list picks the shader from that flag.
				sra.mtl_list = get_material_list(sra.mtl_name);
			}
		}

		//プライオリティの設定
		for (int k = 0; k < m_map_objs.Length ; k++)
		{
			FLD_MAP_OBJ obj = m_map_objs[k];
			// Priorities are applied after the shader changes above, because set_priority only
			// offsets materials that already sit at queue 3000.
			set_priority(obj, obj.priority);
		}
		// The _OrgColor snapshot must exist before the first Update, because update_material_color
		// rebuilds colors from it.
		save_org_color();

		// Sequence meshes are copied last, once every clone exists.
		init_seq();

	}

	~FldObject()
	{
	}

	/// <summary>
	/// Destroys the template and all clones and drops the loaded tables so Load can start afresh.
	/// m_map, m_obj_tbl, m_etc and the camera values are not reset.
	/// </summary>
	public void Term()
	{
		if (m_fld_model != null)
		{
			GameObject.Destroy(m_fld_model.gameObject);
			m_fld_model = null;
		}

		if (m_root_obj != null)
		{
			GameObject.Destroy(m_root_obj);
			m_root_obj = null;
		}

		m_flags = 0;

		m_map_objs = null;

		m_model_data = null;

		m_seq_data = null;
		m_seq_obj = null;

		m_emv_mot = null;
		m_pmv_mot = null;
		m_sra_mot = null;

		m_pam_data = null;
		m_plp_data = null;
		m_canim = null;

		m_ean = null;
		m_event_anim_id = 0;

	}


	//////////////////////////////////////
	//シーケンスアニメ関連の処理
	////////////////////////////////////////////

	private void init_seq_one(int idx)
	{
		// Objects with an active sequence get two mesh copies. Instantiate makes independent
		// meshes, so per-object vertex writes do not touch the clone's original mesh.
		FLD_MAP_OBJ p_map_obj = m_map_objs[idx];

		if (p_map_obj.seq_obj_id < 0)
		{
			return;
		}

		FLD_SEQ_OBJ p_seq_obj = m_seq_obj[p_map_obj.seq_obj_id];

		if (p_seq_obj.seq_id < 0)
		{
			return;
		}

		// The mesh is read from the clone's own MeshFilter, so the copies start with the clone's
		// vertex count, which seq_build_mesh checks against.
		Mesh mesh = p_map_obj.model.GetComponent<MeshFilter>().mesh;
		p_map_obj.seq_mesh1 = (Mesh)GameObject.Instantiate(mesh);
		p_map_obj.seq_mesh2 = (Mesh)GameObject.Instantiate(mesh);
	}

	private void init_seq()
	{
		if (m_seq_obj == null)
		{
			return;
		}

		for (int n = 0; n < m_map.mobj; n++)
		{
			init_seq_one(n);
		}
	}

	/// <summary>
	/// Evaluates one track at cur_frame and then advances it. Returns the interpolation function's
	/// result, or -1 when the track has no keys or _repeat_num is 0.
	/// </summary>
	int fld_motion_update(FLD_MOTION mot, KEY_TYPE key_type, FLD_MAP_OBJ obj)
	{
		FLD_KEY key1, key2;
		int end = -1;
		FLD_KEY[] key_data = mot.key;

		// Common tracks read their keys from the object's clone, so obj must be non-null for them.
		if (btst(mot.flag, FLD_MOTION_COMMON))
		{
			key_data = obj.m_motion.key;
		}

		if (mot.nkey == 0 || mot._repeat_num == 0)
		{
			return end;
		}

		// While start_delay is positive, the first key is held and the delay drops by the step
		// while cur_frame stays put. A delay of 5 with step 2 holds for three updates (5, 3, 1).
		if (mot.start_delay > 0)
		{
			switch (key_type)
			{
				case KEY_TYPE.EMV:
					end = emv_func(key_data[0], key_data[0], 0);
					break;
				case KEY_TYPE.PMV:
					end = pmv_func(key_data[0], key_data[0], 0, obj);
					break;
				case KEY_TYPE.CPMV:
					end = c_pmv_func(key_data[0], key_data[0], 0, obj);
					break;
				case KEY_TYPE.SEQ:
					end = seq_func(key_data[0], key_data[0], 0, obj);
					break;
				case KEY_TYPE.SEQ_SRT:
					end = seq_srt_func(key_data[0], key_data[0], 0, obj);
					break;
				case KEY_TYPE.SRA:
					end = sra_func(key_data[0], key_data[0], 0, mot);
					break;
				default:
					end = 0;
					break;
			}
			mot.start_delay -= (short)s_seq_frame_rate_step;
			return end;
		}

		// foundフレーム番号をもつキーを２つフレームを保持
		if (mot.cur_frame == mot.end_frame)
		{
			// Exactly at end_frame, only the last key is used.
			key1 = key2 = key_data[mot.nkey - 1];
		}
		else
		{
			// Binary search for the first key whose frame is at least cur_frame. With key frames
			// 0, 10, 20 and cur_frame 14, low ends at 2 (frame 20), which is later, so key1
			// becomes frame 10 and key2 frame 20.
			int low = 0;
			int high = mot.nkey;
			while (low < high)
			{
				int mid = (low + high) >> 1;
				if (key_data[mid].frame < mot.cur_frame)
				{
					low = mid + 1;
				}
				else
				{
					high = mid;
				}
			}
			key1 = key2 = key_data[low];
			if (key1.frame > mot.cur_frame)
			{
				key1 = key_data[low - 1];
			}
			else if (key1.frame < mot.cur_frame)
			{
				key2 = key_data[low + 1];
			}
		}

		float t;

		if (key1 == key2)
		{
			t = 0.0f;
		}
		else
		{
			// In that example, t is (14 - 10) / (20 - 10) = 0.4. A t of exactly 0 or 1 collapses
			// the pair to one key.
			t = (float)(mot.cur_frame - key1.frame) / (float)(key2.frame - key1.frame);

			if (t == 1.0f)
			{
				t = 0.0f;
				key1 = key2;
			}
			else if (t == 0.0f)
			{
				key2 = key1;
			}
		}

		switch (key_type)
		{
			case KEY_TYPE.EMV:
				end = emv_func(key1, key2, t);
				break;
			case KEY_TYPE.PMV:
				end = pmv_func(key1, key2, t, obj);
				break;
			case KEY_TYPE.CPMV:
				end = c_pmv_func(key1, key2, t, obj);
				break;
			case KEY_TYPE.SEQ:
				end = seq_func(key1, key2, t, obj);
				break;
			case KEY_TYPE.SEQ_SRT:
				end = seq_srt_func(key1, key2, t, obj);
				break;
			case KEY_TYPE.SRA:
				end = sra_func(key1, key2, t, mot);
				break;
			default:
				end = 0;
				break;
		}
		// FLD_MOTION_PAUSE still applies the pose but keeps cur_frame where it is.
		if (!btst(mot.flag, FLD_MOTION_PAUSE))
		{
			mot.cur_frame += s_seq_frame_rate_step;
		}

		// Past end_frame, a positive repeat count drops by one. At 0 the track clamps to
		// end_frame, and otherwise it wraps, so end 30 and cur 31 become 1. Each wrap or finish
		// reloads start_delay from repeat_delay.
		if (mot.cur_frame > mot.end_frame)
		{
			if (mot.repeat_num > 0)
			{
				mot.repeat_num--;
			}

			if (mot.repeat_num == 0)
			{
				mot.cur_frame = mot.end_frame;
			}
			else
			{
				mot.cur_frame -= mot.end_frame;
			}
			mot.start_delay = mot.repeat_delay;
		}
		return end;
	}

	/////////////////////////////////////////////////////////
	//関数バッファ
	int emv_func(FLD_KEY _key1, FLD_KEY _key2, float t)
	{
		// Blends the camera position, target and up vector into slot s_camera_idx. Always returns
		// 0.
		FLD_EMV_KEY key1 = (FLD_EMV_KEY)_key1;
		FLD_EMV_KEY key2 = (FLD_EMV_KEY)_key2;

		int idx = s_camera_idx;

		SetCameraPos( Vector3.Lerp(key1.pos, key2.pos, t), idx );
		SetCameraCent( Vector3.Lerp(key1.tag, key2.tag, t), idx );
		SetCameraUp( Vector3.Lerp(key1.vec, key2.vec, t), idx );

		return 0;

	}

	//////////////////////////////////////
	//SEQアニメ：内部ヘルパー
	private void seq_build_mesh(FLD_KEY _key1, FLD_KEY _key2, float t, FLD_MAP_OBJ obj)
	{
		// Blends the vertices and UVs of the two shape children named by the keys into this
		// frame's spare mesh, then assigns that mesh to the object.
		FLD_SEQ_KEY key1 = (FLD_SEQ_KEY)_key1;
		FLD_SEQ_KEY key2 = (FLD_SEQ_KEY)_key2;

		Transform model = obj.model;
		// Alternating between the two copies means the mesh being rewritten is not the one
		// assigned in the previous update.
		Mesh dst_mesh = (m_frame_flip_flop == 0) ? obj.seq_mesh1 : obj.seq_mesh2;
		Mesh src_mesh1 = model.GetChild(key1.shape_id).GetComponent<MeshFilter>().mesh;
		Mesh src_mesh2 = model.GetChild(key2.shape_id).GetComponent<MeshFilter>().mesh;

		Vector3[] dst_vtx = dst_mesh.vertices;
		Vector3[] vtx1 = src_mesh1.vertices;
		Vector3[] vtx2 = src_mesh2.vertices;

		// If either shape's vertex count differs from the target mesh, the mesh is left as it is
		// for this frame.
		if (vtx1.Length != dst_vtx.Length || vtx2.Length != dst_vtx.Length)
		{
			return;
		}
		for (int n = 0; n < dst_vtx.Length; n++)
		{
			dst_vtx[n] = Vector3.Lerp(vtx1[n], vtx2[n], t);
		}
		dst_mesh.vertices = dst_vtx;

		Vector2[] dst_uv = dst_mesh.uv;
		Vector2[] uv1 = src_mesh1.uv;
		Vector2[] uv2 = src_mesh2.uv;

		for (int n = 0; n < dst_uv.Length; n++)
		{
			dst_uv[n] = Vector2.Lerp(uv1[n], uv2[n], t);
		}
		dst_mesh.uv = dst_uv;

		// Vertex colors are blended only for objects that init_fld flagged as carrying them.
		if (btst(obj.flag, FLD_OBJ_FLAG_SEQ_COLOR))
		{
			Color[] dst_col = dst_mesh.colors;
			Color[] col1 = src_mesh1.colors;
			Color[] col2 = src_mesh2.colors;
			for (int n = 0; n < dst_col.Length; n++)
			{
				dst_col[n] = Color.Lerp(col1[n], col2[n], t);
			}
			dst_mesh.colors = dst_col;
		}

		obj.model.GetComponent<MeshFilter>().mesh = dst_mesh;
	}

	//////////////////////////////////////
	//シーケンスアニメ：シーケンス用
	int seq_func(FLD_KEY _key1, FLD_KEY _key2, float t, FLD_MAP_OBJ obj)
	{
		FLD_SEQ_KEY key1 = (FLD_SEQ_KEY)_key1;
		FLD_SEQ_KEY key2 = (FLD_SEQ_KEY)_key2;

		seq_build_mesh(key1, key2, t, obj);
		return 0;
	}

	//////////////////////////////////////
	//シーケンスアニメ：シーケンス用＋SRT補間
	int seq_srt_func(FLD_KEY _key1, FLD_KEY _key2, float t, FLD_MAP_OBJ obj)
	{
		// Adds the key offsets to the base transform as pmv_func does, then blends the mesh
		// shapes.
		FLD_SEQ_KEY_SRT key1 = (FLD_SEQ_KEY_SRT)_key1;
		FLD_SEQ_KEY_SRT key2 = (FLD_SEQ_KEY_SRT)_key2;

		obj.model.transform.localPosition = obj.pos + Vector3.Lerp(key1.pos, key2.pos, t);
		obj.model.transform.localScale = Vector3.Scale(obj.scl, Vector3.Lerp(key1.scl, key2.scl, t));
		obj.model.transform.localRotation = rotateXZY(obj.rot + Vector3.Lerp(key1.rot, key2.rot, t));
		seq_build_mesh(key1, key2, t, obj);
		// Clearing dirty stops fld_set_obj_matrix from writing the plain base transform over this
		// pose later in the same Update.
		obj.dirty = 0;

		return 0;
	}
	//////////////////////////////////////
	//マテリアルアニメ
	int sra_func(FLD_KEY _key1, FLD_KEY _key2, float t, FLD_MOTION mot)
	{
		// Only diffuse is blended. Textured materials whose texture name lacks tz_ get the color
		// tinted by m_color, and all others, untextured ones included, get the raw color.
		FLD_SRA_KEY key1 = (FLD_SRA_KEY)_key1;
		FLD_SRA_KEY key2 = (FLD_SRA_KEY)_key2;

		// イメージカットは頂点カラー与えとるんじゃー！
		Color c = Color.Lerp(key1.diffuse, key2.diffuse, t);
		Color c2 =  c * m_color;

		// mtl_list is filled by init_fld, so this runs correctly only after Load.
		for (int i = 0; i < mot.mtl_list.Count; i++)
		{
			Material mtl = (Material)mot.mtl_list[i];
			if (mtl.mainTexture != null && mtl.mainTexture.name.IndexOf("tz_") == -1)
			{
				mtl.color = c2;
			}
			else
			{
				mtl.color = c;
			}
		}

		return 0;
	}

	//////////////////////////////////////
	//汎用オブジェアニメ：プライマリ用
	int pmv_func(FLD_KEY _key1, FLD_KEY _key2, float t, FLD_MAP_OBJ obj)
	{
		// Key pos is added to obj.pos, key rot to obj.rot before conversion, and key scl
		// multiplies obj.scl per axis. For example, base (2,2,2) times key (1,0.5,1) gives
		// (2,1,2).
		FLD_PMV_KEY key1 = (FLD_PMV_KEY)_key1;
		FLD_PMV_KEY key2 = (FLD_PMV_KEY)_key2;

		obj.model.transform.localPosition = obj.pos + Vector3.Lerp(key1.pos, key2.pos, t);
		obj.model.transform.localScale = Vector3.Scale( obj.scl, Vector3.Lerp(key1.scl, key2.scl, t) );
		obj.model.transform.localRotation = rotateXZY( obj.rot + Vector3.Lerp(key1.rot, key2.rot, t) );

		// Clearing dirty keeps fld_set_obj_matrix from resetting this pose in the same Update.
		obj.dirty = 0;

		return 0;
	}

	//////////////////////////////////////
	//汎用オブジェアニメ：コモン用
	int c_pmv_func(FLD_KEY _key1, FLD_KEY _key2, float t, FLD_MAP_OBJ obj)
	{
		FLD_PMV_KEY key1 = (FLD_PMV_KEY)_key1;
		FLD_PMV_KEY key2 = (FLD_PMV_KEY)_key2;

		// Key pos is treated as a point in the object's own space and carried through its base
		// position, rotation and scale. So key pos (1,0,0) on an object scaled by 2 lands 2 units
		// along its rotated X from pos.
		Matrix4x4 m = Matrix4x4.TRS(obj.pos, rotateXZY(obj.rot), obj.scl) ;

		Transform model = obj.model;
		model.transform.localPosition = m.MultiplyPoint( Vector3.Lerp(key1.pos, key2.pos, t) );
		model.transform.localScale = Vector3.Scale(obj.scl, Vector3.Lerp(key1.scl, key2.scl, t));
		model.transform.localRotation = rotateXZY( (obj.rot + Vector3.Lerp(key1.rot, key2.rot, t)) );
		obj.dirty = 0;

		return 0;
	}


	// emv_controle_proc的な関数。
	private void update_pmv_one(int no)
	{
		// no indexes both m_map_objs and m_obj_tbl. Empty slots, FLD_OBJ_FLAG_SKIP objects and
		// objects without PMV are passed over.
		FLD_MAP_OBJ obj = m_map_objs[no];
		if (m_obj_tbl[no] == -1)
		{
			return;
		}

		if (btst(obj.flag, FLD_OBJ_FLAG_SKIP))
		{
			return;
		}

		if (obj.pmv_id < 0)
		{
			return;
		}

		FLD_MOTION mot = m_pmv_mot[obj.pmv_id];
		if (btst(mot.flag, FLD_MOTION_COMMON))
		{
			mot = obj.m_motion;
		}
		// FLD_OBJ_FLAG_PAUSE evaluates with FLD_MOTION_PAUSE set, so the pose is applied without
		// moving cur_frame. The flag is cleared afterwards, leaving the track's flags as they
		// were.
		if (btst(obj.flag, FLD_OBJ_FLAG_PAUSE))
		{
			bset(ref mot.flag, FLD_MOTION_PAUSE);

			if (btst(mot.flag, FLD_MOTION_COMMON))
			{
				fld_motion_update(mot, KEY_TYPE.CPMV, obj);
			}
			else
			{
				fld_motion_update(mot, KEY_TYPE.PMV, obj);
			}
			bclr(ref mot.flag, FLD_MOTION_PAUSE);
		}
		else
		{
			if (btst(mot.flag, FLD_MOTION_COMMON))
			{
				fld_motion_update(mot, KEY_TYPE.CPMV, obj);
			}
			else
			{
				fld_motion_update(mot, KEY_TYPE.PMV, obj);
			}
		}
	}

	void update_emv(int idx)
	{
		// Camera number 0 or one above the motion count leaves the slot untouched.
		int no = m_camera_no[idx];

		if (m_emv_mot == null || no == 0)
		{
			return;
		}

		if (no > m_emv_mot.Length)
		{
			return;
		}

		FLD_MOTION mot = m_emv_mot[no - 1];

		// The main camera is placed from slot 0 even when idx is 1. Slot 1's values are only
		// stored.
		s_camera_idx = idx;

		//フレーム動かす系がpauseって来てるとうまいこと動かないので切り分けました。
		fld_motion_update(mot, KEY_TYPE.EMV, null);

		//****** ここからFLmaincameraの処理 ********
		Camera.main.transform.position = m_x32_camera_pos[0];
		Camera.main.transform.LookAt(m_x32_camera_tag[0], m_x32_camera_vec[0]);

	}

	void update_pmv()
	{
		if (m_pmv_mot == null)
		{
			return;
		}
		for (int n = 0; n < m_map.mobj; n++)
		{
			update_pmv_one(n);
		}
	}

	void update_seq_one(int idx)
	{
		FLD_MAP_OBJ obj = m_map_objs[idx];
		if (obj.seq_obj_id < 0)
		{
			return;
		}

		FLD_SEQ_OBJ seq_obj = m_seq_obj[obj.seq_obj_id];

		if (seq_obj.seq_id < 0)
		{
			return;
		}

		if (m_obj_tbl[idx] == -1)
		{
			return;
		}

		// The motion is shared by every object with the same seq_id and grp_id. This object's
		// counters are loaded into it, stepped, and saved back below.
		FLD_MOTION mot = ((FLD_SEQ_DATA)m_seq_data[seq_obj.seq_id]).grp[seq_obj.grp_id];

		mot.start_delay = seq_obj.start_delay;
		mot.repeat_delay = seq_obj.repeat_delay;
		mot.repeat_num = seq_obj.repeat_num;
		mot.cur_frame = seq_obj.cur_frame;
		mot._repeat_num = seq_obj._repeat_num;

		// nkey is saved because the non-looping branch shortens it for this evaluation.
		int bak = mot.nkey;

		// Looping tracks rewrite the shared last key on every call: to the first key's shape for
		// FLD_OBJ_FLAG_LOOP objects, and otherwise to the second-to-last key's shape. SRT keys are
		// cloned whole, and the original last frame is kept.
		if (btst(mot.flag, FLD_MOTION_LOOP))
		{
			if (btst(mot.flag, FLD_MOTION_EX_SEQ))
			{
				int frame = ((FLD_SEQ_KEY_SRT)mot.key[mot.nkey - 1]).frame;
				if (btst(obj.flag, FLD_OBJ_FLAG_LOOP))
				{
					mot.key[mot.nkey - 1] = mot.key[0].Clone();
				}
				else
				{
					mot.key[mot.nkey - 1] = mot.key[mot.nkey - 2].Clone();
				}

				((FLD_SEQ_KEY_SRT)mot.key[mot.nkey - 1]).frame = frame;
			}
			else
			{
				int shape_id;

				if (btst(obj.flag, FLD_OBJ_FLAG_LOOP))
				{
					shape_id = ((FLD_SEQ_KEY)mot.key[0]).shape_id;
				}
				else
				{
					shape_id = ((FLD_SEQ_KEY)mot.key[mot.nkey - 2]).shape_id;
				}
				((FLD_SEQ_KEY)mot.key[mot.nkey - 1]).shape_id = shape_id;
			}

		}
		else
		{
			// Non-looping tracks leave out the last key here, so nkey 5 plays keys 0..3.
			mot.nkey--;
		}


		//キーとシェイプが違うやんけ！別に分けるぞ！
		KEY_TYPE key_type = btst(mot.flag, FLD_MOTION_EX_SEQ) ? KEY_TYPE.SEQ_SRT : KEY_TYPE.SEQ;


		if (btst(obj.flag, FLD_OBJ_FLAG_PAUSE))
		{
			bset(ref mot.flag, FLD_MOTION_PAUSE);
			fld_motion_update(mot, key_type, obj);
			bclr(ref mot.flag, FLD_MOTION_PAUSE);
		}
		else
		{
			fld_motion_update(mot, key_type, obj);
		}

		// Counters go back to the object's state, with cur_frame narrowed to short.
		seq_obj.start_delay = mot.start_delay;
		seq_obj.repeat_delay = mot.repeat_delay;
		seq_obj.repeat_num = mot.repeat_num;
		seq_obj.cur_frame = (short)mot.cur_frame;
		seq_obj._repeat_num = (short)mot._repeat_num;

		// Restores the key count for the next object that shares this motion.
		mot.nkey = (short)bak;
	}

	void update_seq()
	{
		if (m_seq_obj == null)
		{
			return;
		}

		for (int n = 0; n < m_map.mobj; n++)
		{
			update_seq_one(n);
		}
	}

	void set_palette_data(FLD_PLP_DATA plp_data , FLD_PAM_DATA pam_data , int key)
	{
		//plpに書いてあるエントリーをさがして…
		FLD_MAP_OBJ obj = m_map_objs[plp_data.obj_id];

		Renderer rd = obj.model.GetComponent<Renderer>();

		var mtl_array = rd.materials;

		// Swaps the texture on every material of object obj_id whose texture name, without its
		// last extension, contains pal_name. A name with no dot, or whose only dot comes first, is
		// compared whole.
		foreach (Material mtl in mtl_array) {
			if (mtl.mainTexture != null)
			{
				string str = mtl.mainTexture.name;
				int p = str.LastIndexOf('.');
				if (p > 0)
				{
					str = str.Substring(0, p);
				}

				if (str.IndexOf(plp_data.pal_name) != -1)
				{
					mtl.mainTexture = pam_data.clut[key].texture;
				}
			}
		}
	}

	void update_plp()
	{
		if (m_plp_data == null || m_pam_data == null)
		{
			return;
		}

		//パレットを入れ替え
		//イベント中判定
		for (int n = 0; n < m_plp_data.Length; n++)
		{
			FLD_PLP_DATA plp_data = m_plp_data[n];
			FLD_PAM_DATA pam_data = m_pam_data[plp_data.pam_id];
			// First pass: ordinary entries show their current key, and entries tied to an inactive
			// event show key 0. Entries for the active event are skipped here and set in the next
			// pass.
			int key = pam_data._cur_key;

			if (plp_data.event_id > 0)
			{
				if (plp_data.event_id != m_event_anim_id)
				{
					key = 0;
				}
				else
				{
					continue;//何もしないで抜ける
				}
			}

			set_palette_data(plp_data, pam_data, key);
		}

		//イベント中アニメ
		if (m_event_anim_id > 0)
		{
			for (int n = 0; n < m_plp_data.Length; n++)
			{
				FLD_PLP_DATA plp_data = m_plp_data[n];

				if (plp_data.event_id == m_event_anim_id)
				{
					FLD_PAM_DATA pam_data = m_pam_data[plp_data.pam_id];
					set_palette_data(plp_data, pam_data, pam_data._cur_key);
				}
			}
		}

		//パレットアニメカウント
		for (int n = 0; n < m_pam_data.Length; n++)
		{
			// Every palette animation advances, whether or not it is shown. With a key length of 4
			// and step 2, each key lasts two updates, and the key wraps to 0 after nclut.
			FLD_PAM_DATA ad = m_pam_data[n];
			short key_frames = ad.clut[ad._cur_key].frame;
			ad._cur_frame += (short)s_seq_frame_rate_step;

			if (ad._cur_frame >= key_frames)
			{
				ad._cur_frame -= key_frames;
				ad._cur_key++;
				if (ad._cur_key >= ad.nclut)
				{
					ad._cur_key = 0;
				}
			}
		}

		bset(ref m_flags, FLG_FLD_NEED_PALETTE_SEND);
	}
	/////////////////////////////////////////////////////
	//マテリアルアニメカウント
	void update_sra()
	{
		if (m_sra_mot == null)
		{
			return;
		}

		for (int n = 0; n < m_sra_mot.Length; n++)
		{
			FLD_MOTION mot = m_sra_mot[n];

			// Tracks with obj_id of 0 or less always run. Others run only while obj_id equals the
			// active event.
			if (mot.obj_id <= 0 || mot.obj_id == m_event_anim_id)
			{
				fld_motion_update(mot, KEY_TYPE.SRA, null);
			}
		}
	}

	//トーンマップ変更テスト
	void update_material_color(GameObject obj)
	{
		// Rebuilds every material color from _OrgColor. Textured materials whose texture name
		// lacks tz_ get it times m_color, and the rest get it unchanged, so direct color writes
		// last only until the next call.
		var array = obj.GetComponentsInChildren<Renderer>();
		foreach(Renderer render in array){
			foreach (Material mtl in render.materials)
			{
				Color org = mtl.GetColor("_OrgColor");

				//w0mainは頂点カラー判定
				if (mtl.mainTexture != null && mtl.mainTexture.name.IndexOf("tz_") == -1)
				{
					mtl.color = org * m_color;
				}
				else
				{
					mtl.color = org;
				}
			}
		}
	}

	void obj_visible(FLD_MAP_OBJ obj, bool sw)
	{
		obj.model.gameObject.SetActive(sw);
	}

	/// <summary>
	/// Per-frame driver, and the order matters. Cameras come first, then PMV and sequence poses
	/// (which clear dirty), then pending dirty transforms and billboards, then the color rebuild.
	/// Palettes and SRA colors come last so they win over the rebuild.
	/// </summary>
	public void Update()
	{
		Camera camera = Camera.main;

		//pause時
		if (camera == null || btst(m_flags, FLG_FLD_PAUSE))
		{
			return;
		}

		// Flips which sequence mesh copy is written this frame.
		m_frame_flip_flop ^= 1;

		//FLG_FLD_HIDEと可視性のブジーによるオブジェ処理はどちらもm_root_obj.transform.localScaleでやっています。
		if (btst(m_flags, FLG_FLD_HIDE))
		{
			// Hiding scales the root to zero rather than deactivating it, so the rest of Update
			// still runs.
			m_root_obj.transform.localScale = Vector3.zero;
		}
		else
		{
			m_root_obj.transform.localScale = m_scale;
		}

		// Every animation counter moves 2 frame units per Update.
		s_seq_frame_rate_step = 2;

		update_emv(0);
		// Slot 1 is evaluated only when it uses a different camera number. Otherwise it copies
		// slot 0.
		if (m_camera_no[0] != m_camera_no[1])
		{
			update_emv(1);
		}
		else
		{
			m_x32_camera_pos[1] = m_x32_camera_pos[0];
			m_x32_camera_tag[1] = m_x32_camera_tag[0];
			m_x32_camera_vec[1] = m_x32_camera_vec[0];
		}
		update_pmv();
		update_seq();

		//オブジェクトの設定
		for (int n = 0; n < m_map_objs.Length; n++)
		{
			FLD_MAP_OBJ obj = m_map_objs[n];

			// Visibility is rebuilt from the table every frame, so ChangeMapTable takes effect
			// here.
			obj_visible(obj, (m_obj_tbl[n] == -1) ? false : true);
			if (btst(obj.flag, FLD_OBJ_FLAG_ONOFF))
			{
				obj_visible(obj, false);
			}

			//行列更新
			if (obj.dirty != 0)
			{
				// Only objects not posed by an animation this frame still carry dirty bits.
				fld_set_obj_matrix(obj);
			}

			// XYZ billboards face the camera's position, with a 180-degree Y turn so their front
			// faces it. Y billboards copy only the camera's yaw. Either one replaces any animated
			// rotation.
			if (btst(obj.flag, FLD_OBJ_FLAG_BILLBOARD_XYZ))
			{
				obj.model.transform.LookAt(camera.transform.position);
				obj.model.transform.Rotate(0, 180, 0);
			}
			else if (btst(obj.flag, FLD_OBJ_FLAG_BILLBOARD_Y))
			{
				obj.model.transform.localRotation = Quaternion.AngleAxis(camera.transform.eulerAngles.y, Vector3.up);
			}
		}

		update_material_color(m_root_obj);
		update_plp();
		update_sra();
	}

	private FLD_MOTION[] ReadMotion(ChunkFile file, int n, KEY_TYPE key_type)
	{
		// Reads n positions first and then seeks to each one, so every motion header and its nkey
		// keys are parsed in the layout for key_type. In SEQ chunks, each motion picks SRT keys
		// through FLD_MOTION_EX_SEQ.
		FLD_MOTION[] mot_list = new FLD_MOTION[n];

		int[] tmpptr = new int[n];

		for(int k = 0; k < n ; k++ ){
			tmpptr[k] = file.ReadInt32();
			mot_list[k] = new FLD_MOTION();
		}
		for (int k = 0; k < n; k++)
		{
			file.fseek(tmpptr[k]);

			FLD_MOTION mot = mot_list[k];

			if (key_type == KEY_TYPE.SRA)
			{
				// SRA motions begin with a material name, followed by 32 skipped bytes.
				mot.mtl_name = file.getString(-1);
				file.skip(32);
			}

			mot.flag = file.ReadInt16();
			mot.nkey = file.ReadInt16();
			mot.repeat_num = file.ReadInt16();
			mot.start_delay = file.ReadInt16();
			mot.repeat_delay = file.ReadInt16();
			mot.key_size = file.ReadInt16();
			mot.cur_frame = file.ReadInt32();
			mot.end_frame = file.ReadInt32();
			mot.obj_id = file.ReadInt32();
			mot._start_delay = file.ReadInt32();
			mot._repeat_num = file.ReadInt32();

			// The key array length comes from the header's nkey, so key_size is read but not used
			// to step through keys.
			mot.key = new FLD_KEY[mot.nkey];

			switch (key_type)
			{
				case KEY_TYPE.EMV:
					for (int n1 = 0; n1 < mot.key.Length; n1++)
					{
						FLD_EMV_KEY emv_key = new FLD_EMV_KEY();

						emv_key.frame = file.ReadInt32();

						emv_key.pos = file.readPosition();

						emv_key.tag = file.readPosition();

						emv_key.vec = file.readPosition();

						mot.key[n1] = emv_key;
					}
					break;

				case KEY_TYPE.PMV:
					for (int n1 = 0; n1 < mot.key.Length; n1++)
					{
						FLD_PMV_KEY	pmv_key = new FLD_PMV_KEY();

						pmv_key.frame = file.ReadInt32();

						pmv_key.pos = file.readPosition();

						pmv_key.rot = file.readRotation();

						pmv_key.scl = file.readVector3();

						mot.key[n1] = pmv_key;
					}
					break;

				case KEY_TYPE.SEQ:
					if (btst(mot.flag, FLD_MOTION_EX_SEQ))
					{
						for (int n1 = 0; n1 < mot.key.Length; n1++)
						{
							FLD_SEQ_KEY_SRT seq_key = new FLD_SEQ_KEY_SRT();

							seq_key.frame = file.ReadInt32();

							seq_key.shape_id = file.ReadInt32();

							seq_key.pos = file.readPosition();

							seq_key.rot = file.readRotation();

							seq_key.scl = file.readVector3();

							mot.key[n1] = seq_key;
						}
					}
					else
					{
						for (int n1 = 0; n1 < mot.key.Length; n1++)
						{
							FLD_SEQ_KEY seq_key = new FLD_SEQ_KEY();

							seq_key.frame = file.ReadInt32();

							seq_key.shape_id = file.ReadInt32();

							mot.key[n1] = seq_key;
						}
					}
					break;

				case KEY_TYPE.SRA:
					for (int n1 = 0; n1 < mot.key.Length; n1++)
					{
						FLD_SRA_KEY	sra_key = new FLD_SRA_KEY();

						sra_key.frame = file.ReadInt32();

						sra_key.amb = file.readColorf();

						sra_key.diffuse = file.readColorf();

						sra_key.spec = file.readColorf();

						sra_key.emissive = file.readColorf();

						mot.key[n1] = sra_key;
					}

					break;
			}

		}

		return mot_list;
	}

	public void SetBilinearFilter(bool sw)
	{
		// Changes the filter on each textured material of every object and on every loaded palette
		// texture. Because filterMode belongs to the texture, every material using that texture is
		// affected.
		FilterMode mode = (sw==true) ? FilterMode.Bilinear : FilterMode.Point;

		//モデルの参照
		for (int k = 0; k < m_map_objs.Length; k++)
		{
			FLD_MAP_OBJ obj = m_map_objs[k];
			Renderer rd = obj.model.GetComponent<Renderer>();

			var mtl_array = rd.materials;
			foreach (Material mtl in mtl_array) {
				if (mtl.mainTexture != null)
				{

					mtl.mainTexture.filterMode = mode;
				}
			}
		}

		//パレットの設定はここ
		if (m_plp_data != null && m_pam_data != null)
		{
			for (int k = 0; k < m_plp_data.Length; k++)
			{
				FLD_PLP_DATA plp_data = m_plp_data[k];
				FLD_PAM_DATA pam_data = m_pam_data[plp_data.pam_id];

				for (int n = 0; n < pam_data.clut.Length; n++)
				{
					FLD_PAM pam = pam_data.clut[n];

					if (pam.texture != null)
					{
						pam.texture.filterMode = mode;
					}
				}
			}
		}
	}

	public bool Load(string fname)
	{
		//初期化
		Term();

		// Kept so init_fld can check the path for per-map settings.
		m_data_path = fname;

		// The .fld prefab is instantiated before the .map check, and a missing .map returns false
		// after that instantiation.
		m_fld_model = (Transform)UnityEngine.Object.Instantiate( Resources.Load(fname + ".fld", typeof(Transform)) );
		init_model(m_fld_model);

		TextAsset t =  Resources.Load(fname + ".map") as TextAsset;
		if(t == null)
		{
			Debug.LogError(fname + "not found");
			return false;
		}
		Stream fin = new MemoryStream(t.bytes);

		ChunkFile file = new ChunkFile(fin);
		// Chunks are handled in file order. Unknown ids are logged and skipped, and several known
		// ids are deliberately read as no-ops.
		while (file.nextChunk())
		{
			switch (file.getIDString())
			{
				case "FHDR":
					break;

				case "FMAP":
					m_map = new FLD_MAP();
					// Header: nobj, mobj and flag, then 8 skipped bytes and the merge flag. Then
					// come mobj object records, a block of 4*mobj skipped bytes, and mobj short
					// slot entries.
					m_map.nobj = file.ReadInt32();
					m_map.mobj = file.ReadInt32();
					m_map.flag = file.ReadInt32();

					file.skip(8);

					m_map.merge_flg = ( file.ReadInt32() != 0 );

					m_map_objs = new FLD_MAP_OBJ[m_map.mobj];

					for (int n = 0; n < m_map.mobj; n++)
					{
						FLD_MAP_OBJ obj = new FLD_MAP_OBJ();
						m_map_objs[n] = obj;

						obj.pos = file.readPosition();
						obj.id = file.ReadInt32();
						obj.rot = file.readRotation();
						obj.mdl_id = file.ReadInt16();
						obj.common_id = file.ReadInt16();
						obj.scl = file.readVector3();
						obj.uid = file.ReadInt32();
						obj.flag = file.ReadInt32();
						obj.priority = file.ReadInt32();
						file.skip(4);	//pad
						file.skip(4);
						obj.seq_obj_id = file.ReadInt16();
						obj.pmv_id = file.ReadInt16();
						obj.org_mdl_id = file.ReadInt16();
						obj.org_seq_id = file.ReadInt16();
						obj.org_pmv_id = file.ReadInt16();
						obj.canim_id = file.ReadInt16();
						obj.canim_no = file.ReadInt16();
						obj.btest = file.ReadInt16();
						obj.alpha = 31;

					}

					// The 4*mobj skipped bytes sit between the object records and the slot table.
					file.skip(4 * m_map.mobj);

					m_obj_tbl = new short[m_map.mobj];
					for (int k = 0; k < m_obj_tbl.Length; k++)
					{
						m_obj_tbl[k] = file.ReadInt16();
					}
					// The slot table and the object array are shared by reference between m_map
					// and the class fields.
					m_map.tbl = m_obj_tbl;
					m_map.obj = m_map_objs;

					break;


				case "FMDL":	//フィールドモデルデータ
					m_model_num = file.ReadInt32();

					file.skip(4);

					m_model_data = new FLD_MDL_DATA[m_model_num];

					for (int k = 0; k < m_model_num; k++)
					{
						FLD_MDL_DATA mdl_data = new FLD_MDL_DATA();
						m_model_data[k] = mdl_data;

						file.skip(12);
						mdl_data.flag = file.ReadInt32();

						file.skip(4);

						mdl_data.common_id = file.ReadInt32();

						int len = file.ReadInt32();
						mdl_data.name = file.getString(len);

						file.skip(4);
						mdl_data.display_size = file.ReadInt32();
						mdl_data.shape_id1 = file.ReadInt32();
						mdl_data.shape_id2 = file.ReadInt32();
						mdl_data.time = file.ReadSingle();
					}
					break;

				case "FETC":	//環境設定データ
					m_etc = new FLD_MAP_ETC();
					m_etc.bg_color = file.readColor();

					// fov, height, dist and the four limits are read as FX32 values, while the
					// background color is read separately.
					m_etc.fov = file.readFX32();
					m_etc.height = file.readFX32();
					m_etc.dist = file.readFX32();

					m_etc.limit_r = file.readFX32();
					m_etc.limit_l = file.readFX32();
					m_etc.limit_u = file.readFX32();
					m_etc.limit_d = file.readFX32();

					break;

				case "FLGT":
					break;

				case "FFOG":
					break;

				case "FSEQ":
                    int seq_obj_num = file.ReadInt32();
					m_seq_obj = new FLD_SEQ_OBJ[seq_obj_num];

					for (int j = 0; j < seq_obj_num; j++)
					{
						FLD_SEQ_OBJ seq_obj = new FLD_SEQ_OBJ();
						m_seq_obj[j] = seq_obj;

						seq_obj.obj_id = file.ReadInt16();
						seq_obj.seq_id = file.ReadInt16();
						seq_obj.grp_id = file.ReadInt16();
						seq_obj.start_delay = file.ReadInt16();
						seq_obj.repeat_delay = file.ReadInt16();
						seq_obj.repeat_num = file.ReadInt16();
						seq_obj._start_delay = file.ReadInt16();
						seq_obj._repeat_num = file.ReadInt16();
						seq_obj.cur_frame = file.ReadInt16();
						file.skip(2);
					}
					break;

				case "FSQD":	//シーケンスデータ
                    // Each FSQD chunk appends one entry, so seq_id counts FSQD chunks in the order
                    // they appear.
                    if (m_seq_data == null)
					{
						m_seq_data = new ArrayList();
					}

					FLD_SEQ_DATA seq = new FLD_SEQ_DATA();
					seq.ngrp = file.ReadInt32();
					seq.grp = ReadMotion(file, seq.ngrp, KEY_TYPE.SEQ);

					m_seq_data.Add(seq);
					break;

				case "FPMV":
					int nmv = file.ReadInt32();
					m_pmv_mot = ReadMotion(file, nmv, KEY_TYPE.PMV);

					break;

				case "FEMV":
					int nemv = file.ReadInt32();
					m_emv_mot = ReadMotion(file, nemv, KEY_TYPE.EMV);
					break;


				case "FPAM":
					// Positions are read first and then each one is sought. Per palette step, only
					// the frame length is kept and the palette bytes are skipped: 512 with
					// FLG_PAM_256, 32 otherwise.
					int npalette = file.ReadInt32();
					int[] tmpptr = new int[npalette];
					m_pam_data = new FLD_PAM_DATA[npalette];

					//ad->clutポインタをここで保存
					for (int i = 0; i < npalette; i++)
					{
						tmpptr[i] = file.ReadInt32();
						m_pam_data[i] = new FLD_PAM_DATA();
					}

					for(int i = 0; i < npalette ; i++)
					{
						file.fseek(tmpptr[i]);
						FLD_PAM_DATA ad = m_pam_data[i];

						ad._cur_frame = file.ReadInt16();
						ad._cur_key = file.ReadInt16();
						ad.nclut = file.ReadInt16();
						ad.flag = file.ReadInt16();
						ad.clut = new FLD_PAM[ad.nclut];

						for (int k = 0; k < ad.nclut; k++)
						{
							ad.clut[k] = new FLD_PAM();
							ad.clut[k].frame = file.ReadInt16();
							if (btst(ad.flag, FLG_PAM_256))
							{
								file.skip(512);
							}
							else
							{
								file.skip(32);
							}
						}
					}
					break;

				case "FPLP":
					int npal = file.ReadInt32();
					m_plp_data = new FLD_PLP_DATA[npal];

					for (int n = 0; n < npal; n++)
					{
						FLD_PLP_DATA plp_data = new FLD_PLP_DATA();
						m_plp_data[n] = plp_data;

						plp_data.pal_name = file.getString(-1);
						file.skip(16);

						// pam_id and event_id are single bytes in the record.
						plp_data.pam_id = file.ReadByte();
						plp_data.event_id = file.ReadByte();
						plp_data.obj_id = file.ReadInt16();
						file.skip(4);
					}
					break;

				case "FPTX":
					//ファイル名書いてます
					break;

				case "FCRT":
					break;

				case "FCRS":
					break;

				case "FTEX":
					break;

				case "FTTL":
					// パルス読込なのでpass
					break;

				case "FEAN":
					int ean_num = file.ReadInt32();
					file.skip(4);
					m_ean = new FLD_EVENT_ANIM_DATA[ean_num];
					for (int k = 0; k < ean_num; k++)
					{
						m_ean[k].start = file.ReadInt16();
						m_ean[k].end = file.ReadInt16();
					}
					break;

				case "FATB":
					//使用なしpass
					break;

				case "FNAM":
					break;

				case "FCAN":
					// The first loop reads each table's ndata and 4 skipped bytes. The data
					// records for all tables follow and are read in the second loop.
					int canim_num = file.ReadInt32();
					m_canim = new FLD_COMMON_ANIM_TBL[canim_num];

					for (int k = 0; k < canim_num; k++)
					{
						FLD_COMMON_ANIM_TBL anim_tbl = new FLD_COMMON_ANIM_TBL();
						m_canim[k] = anim_tbl;

						anim_tbl.ndata = file.ReadInt32();
						file.skip(4);	//　コンテント？
						anim_tbl.data = new FLD_COMMON_ANIM_DATA[anim_tbl.ndata];
					}

					for (int k = 0; k < canim_num; k++)
					{
						FLD_COMMON_ANIM_TBL anim_tbl = m_canim[k];
						anim_tbl.data = new FLD_COMMON_ANIM_DATA[anim_tbl.ndata];
						for (int j = 0; j < anim_tbl.ndata; j++)
						{
							FLD_COMMON_ANIM_DATA anim_data = new FLD_COMMON_ANIM_DATA();
							anim_tbl.data[j] = anim_data;

							anim_data.mdl_id = file.ReadInt16();
							anim_data.seq_obj_id = file.ReadInt16();
							anim_data.pmv_id = file.ReadInt16();
							anim_data.pad = file.ReadInt16();
						}
					}
					break;

				case "FSRA":	//マテリアルアニメーションのデータのチャンクだ。
					int nsra = file.ReadInt32();
					m_sra_mot = ReadMotion(file, nsra, KEY_TYPE.SRA);
					break;
				default:
					Debug.LogError("ChunkError:" + file.getIDString());
					break;
			}
		}

		// init_fld runs only after every chunk is read, so it sees all tables whatever their order
		// in the file.
		init_fld();

		return true;
	}

	//
	// 描画データ(ms)とテーブル参照(ms)の解決
	//

	void ChangeMapTable(short tbl_id, short obj_id)
	{
		// tbl_id is a slot, and obj_id -1 empties it. Slots out of range are ignored, and obj_id
		// is not checked.
		if (tbl_id < 0 || tbl_id >= m_map_objs.Length)
		{
			return;
		}
		m_obj_tbl[tbl_id] = obj_id;

	}

	///////////////////////////
	void fld_set_obj_matrix(FLD_MAP_OBJ obj)
	{
		// Per component, an FX32 bit reads the Transform back into the data, taking position and
		// rotation in world space. Otherwise an ORG bit writes the data onto the local Transform.
		// dirty is then cleared.
		Transform model = obj.model;

		if ((obj.dirty & FLD_OBJ_MODEL_DIRTY_POS_FX32) != 0)
		{
			obj.pos = model.position;
		}
		else if ((obj.dirty & FLD_OBJ_MODEL_DIRTY_POS_ORG) != 0)
		{
			model.localPosition = obj.pos;
		}

		if ((obj.dirty & FLD_OBJ_MODEL_DIRTY_SCL_FX32) != 0)
		{
			obj.scl = model.localScale;
		}
		else if ((obj.dirty & FLD_OBJ_MODEL_DIRTY_SCL_ORG) != 0)
		{
			model.localScale = obj.scl;
		}

		if ((obj.dirty & FLD_OBJ_MODEL_DIRTY_ROT_FX32) != 0)
		{
			obj.rot = model.rotation.eulerAngles;
		}
		else if ((obj.dirty & FLD_OBJ_MODEL_DIRTY_ROT_ORG) != 0)
		{
			model.localRotation = rotateXZY(obj.rot);
		}

		obj.dirty = 0;

	}

	public void SetMaterialColor(Color color)
	{
		// Takes effect at the next update_material_color, which multiplies it into textured
		// material colors.
		m_color = color;
	}


	public void SetVertexColor(Color color)
	{
		// Overwrites every vertex color of every mesh under the root. Sequence objects flagged for
		// color get their colors re-blended from the shape meshes on each update.
		var mesh_list = m_root_obj.GetComponentsInChildren<MeshFilter>();
		foreach(MeshFilter mesh in mesh_list){

			var cArray = mesh.mesh.colors;
			for(int i = 0; i < cArray.Length;i++)
			{
				cArray[i] = color;
			}
			mesh.mesh.colors = cArray;

		}
	}

	public void calculateExecSepia()
	{
		// Each material switches to the shader named by adding _sepia to its current shader's
		// name. Then _OrgColor is taken again, so the color rebuild keeps the current alpha.
		for (int n = 0; n < m_map_objs.Length; n++)
		{
			FLD_MAP_OBJ obj = m_map_objs[n];

			var mtl_list = obj.model.GetComponent<Renderer>().materials;
			foreach (Material mtl in mtl_list ) {
				string name = mtl.shader.name;
				name = name + "_sepia";
				mtl.shader = Shader.Find(name);
			}
		}
		save_org_color();
	}

	public void SetRootVisible(bool sw)
	{
		// Deactivating the root stops rendering of all clones. FLG_FLD_HIDE gives a similar result
		// by scaling the root to zero.
		m_root_obj.SetActive(sw);
	}

	///////////////////
	void test()
	{
	}

}
