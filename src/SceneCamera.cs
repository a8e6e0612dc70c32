using UnityEngine;

public static class SceneCamera {
	public static Vector3 s_angle;
	public static Vector3 s_target;
	public static Vector3 s_position;
	public static Vector3 s_direction;

	public static float s_fov = 15.0f;
	public static float s_nearClip = 0.25f;
	public static float s_farClip = 200.0f;

	public static float s_scaleW = 1.0f / 16.0f;
	public static float s_distance;
	public static Vector3 s_camUp;

	public static bool s_targetCamera = true;

    public static float s_yOffset = 0;

	public static GameObject s_clearPlane = null;
	public static Shader s_clearShader;

	public static float s_lookDownAdjust = 0.2f;
	public static float s_distanceAdjust = 4f;

	public static Quaternion s_yReverse;
	public static Quaternion s_billboardRot = Quaternion.identity;

	//アスペクト比固定しとく
	public const float DEFAULT_DISTANCE = 16.0f;
	public const float ASPECT_DEF = 360.0f/640.0f;
	const float DS_ASPECT = 1.3333334f;

	static Camera	l_camera;
	static bool	s_bFixAdrendo	= false;

	public static void SystemInit() {
		l_camera = MainLoop.m_camera;
		s_yReverse = Quaternion.Euler(new Vector3(0, 180, 0));
		l_bCalcProjection = true;
		s_clearShader = Shader.Find("Custom/BGClear");
		s_bFixAdrendo = Boot.s_gpuName != null && Boot.s_gpuName.IndexOf("ADRENO") != -1;
	}
	public static void SetProjectionFitScreenByWidth() {
		l_bCalcProjection = true;
	}

	public static void Setup() {
		SetTarget( Vector3.zero );
		s_camUp = Vector3.up;
		l_bCalcProjection = true;
	}
	public static void SetTargetCamera(bool bTarget) {
		s_targetCamera = bTarget;
	}

	private static bool l_bCalcProjection = false;

	public static void Update() {
		if(l_bCalcProjection){
			float fovY, ar;
			Matrix4x4 m4x4,sclProj = Matrix4x4.identity;
			fovY = ( (s_fov * DS_ASPECT) );
			ar = 1f / l_camera.aspect;	//幅を固定したアスペクト比
			l_camera.fieldOfView = fovY;     
			l_camera.nearClipPlane = s_nearClip;
			l_camera.farClipPlane = s_farClip;
			m4x4 = Matrix4x4.Perspective( fovY, ar, s_nearClip, s_farClip );
			float a = m4x4[0, 0];
            m4x4[0, 0] = m4x4[1, 1] * s_scaleW;
			m4x4[1, 1] = a * s_scaleW;
			m4x4[3,2] = -s_scaleW;
            m4x4[2, 2] *= s_scaleW;
            m4x4[2, 3] *= s_scaleW;
            sclProj[1, 3] = s_yOffset;
			l_camera.projectionMatrix = sclProj * m4x4 ;
			l_bCalcProjection = false;
		}
		if(s_targetCamera){
			l_camera.transform.position = s_position;
			l_camera.transform.LookAt(s_target,s_camUp);
			Vector3	euler = l_camera.transform.eulerAngles;
			euler.x -= s_lookDownAdjust;
			l_camera.transform.eulerAngles = euler;

			l_camera.transform.position += l_camera.transform.rotation * Vector3.forward * s_distanceAdjust;
		}
		else {
			Vector3 angle = s_angle;
			angle.x = -angle.x;
			angle.y = -(angle.y+180);
			l_camera.transform.position = s_position;
			l_camera.transform.eulerAngles = angle;
		}
		s_camera_pos	= l_camera.transform.position;
		s_billboardRot	= l_camera.transform.rotation * s_yReverse;
		Chara.CalcLieBillboard( l_camera.transform.rotation );
	}
	public static void SetPosition(Vector3 pos) {
		s_position = pos;
	}
	public static void SetTarget(Vector3 target) {
		s_target = target;
	}
	public static void SetAngleDeg(Vector3 angleDeg) {
		s_angle = angleDeg;
	}
	public static void SetAngleYDeg(float y) {
		s_angle.y = y;
	}
	public static void SetDistance(float distance) {
		s_distance = distance;
	}
	public static void AddDistance(float distance) {
		s_distance += distance;
	}
	public static void SubDistance(float distance) {
		s_distance -= distance;
	}
	public static void SetFOV(float sin, float cos) {
		s_fov = (float)(360 * sin / ( cos * System.Math.PI ));
		l_bCalcProjection = true;
	}
	public static void SetFOV2(float fov) {
		s_fov = Utility.Clamp(fov, 0, 78);
		l_bCalcProjection = true;
	}
	public static void SetScaleW(float w) {
		s_scaleW = w;
		l_bCalcProjection = true;
	}
	public static void SetNear(float near) {
		s_nearClip = near;
		l_bCalcProjection = true;
	}
	public static void SetFar(float far) {
		s_farClip = far;
		l_bCalcProjection = true;
	}
	public static void SetViewAndCenterY(Rect view, float yOffset) {
		if(view.height != 1)
        {
            view.y = 1 - (1 - view.y) * l_camera.aspect / ASPECT_DEF;
            view.height = view.height * l_camera.aspect / ASPECT_DEF;
        }
		l_camera.rect = view;
		s_yOffset = yOffset;
		l_bCalcProjection = true;
	}
    public static void SetYOffset(float yOffset)
    {
        s_yOffset = yOffset;
        l_bCalcProjection = true;
    }
	public static void SetLookDownAdjust(float angle) {
		s_lookDownAdjust = angle;
		l_bCalcProjection = true;
	}
	public static Vector3 s_camera_pos;

	public struct InitParam {
		public float fov;
		public float angleX;
		public float angleY;
		public float angleZ;
		public float distance;
		public float near;
		public float far;
		public float scaleW;
		public bool	targetCamera;
		public Rect	view;
		public float	yOffset;
		public bool bBGClear;


		public InitParam(
			float fov,
			float angleX,
			float angleY,
			float angleZ,
			float distance,
			float near,
			float far,
			float scaleW,
			bool targetCamera) {

			this.fov			=fov;
			this.angleX			=angleX;
			this.angleY			=angleY;
			this.angleZ			=angleZ;
			this.distance		=distance;
			this.near			=near;
			this.far			=far;
			this.scaleW			=scaleW;
			this.targetCamera	=targetCamera;
			this.view			=new Rect(0f,0f,1f,1f);
			this.yOffset			=0f ;
			bBGClear		=false ;
		}

		public InitParam(
			float fov,
			float angleX,
			float angleY,
			float angleZ,
			float distance,
			float near,
			float far,
			float scaleW,
			bool targetCamera,
			float viewY,
			float viewH,
			float yOffset,
			bool bBGClear) {

			this.fov			=fov;
			this.angleX			=angleX;
			this.angleY			=angleY;
			this.angleZ			=angleZ;
			this.distance		=distance;
			this.near			=near;
			this.far			=far;
			this.scaleW			=scaleW;
			this.targetCamera	=targetCamera;
			this.view			=new Rect(0f,viewY,1f,viewH);
			this.yOffset			=yOffset;
			this.bBGClear		=bBGClear;
		}

		public Vector3 GetAngleVector() {
			return new Vector3(this.angleX, this.angleY, this.angleZ);
		}

		public void Apply() {
			Setup();
			SetFOV2(fov);
			SetAngleDeg(GetAngleVector());
			SetDistance(distance);
			SetNear(near);
			SetFar(far);
			SetScaleW(scaleW);
			SetTargetCamera(targetCamera);
			SetViewAndCenterY(view, yOffset);
			if(bBGClear)
			{
				if(s_clearPlane == null)
				{
					if(s_bFixAdrendo)
					{
						Mesh mesh = (s_clearPlane = new GameObject()).AddComponent<MeshFilter>().mesh;
						MeshRenderer	rr	= s_clearPlane.AddComponent<MeshRenderer>();

						Vector3[]	vtx		= new Vector3[8];
						Color32[]	col		= new Color32[8];
#if !UNITY_EDITOR
						float	oneDotH		= 1f / Screen.height;
#else
						float	oneDotH		= 1f / 640f;
#endif
						float	upRect		= (l_camera.rect.y + l_camera.rect.height) * 2f - 1f - oneDotH;
						float	downRect	= l_camera.rect.y * 2f - 1f + oneDotH;

						Material	mate	= new Material(Shader.Find("BackColor"));

						vtx[0].Set(-1.05f, 1.05f, 0f);
						vtx[1].Set( 1.05f, 1.05f, 0f);
						vtx[2].Set( 1.05f, upRect, 0f);
						vtx[3].Set(-1.05f, upRect, 0f);

						vtx[4].Set(-1.05f, downRect, 0f);
						vtx[5].Set( 1.05f, downRect, 0f);
						vtx[6].Set( 1.05f, -1.05f, 0f);
						vtx[7].Set(-1.05f, -1.05f, 0f);

						for(int lp = 0;lp < col.Length;lp++) {
							col[lp] = Color.black;
						}
						mesh.vertices = vtx;
						mesh.colors32 = col;
						mesh.triangles = new int[]
						{
							0,1,2,2,3,0,
							4,5,6,6,7,4
						};

						rr.material = mate;
						s_clearPlane.layer = CONST.LAYER_MENU;
					}
					else
					{
						Camera cam = (s_clearPlane = new GameObject())	.AddComponent<Camera>();
						cam.depth	= l_camera.depth - 1f;
						cam.cullingMask	= 0;
						cam.clearFlags	= CameraClearFlags.SolidColor;
						cam.backgroundColor = Color.black;
						s_clearPlane = cam.gameObject;
					}
				}
			}
			else
			{
				if(s_clearPlane != null)
				{
					if(s_bFixAdrendo)
					{
						MeshFilter	rmf	= s_clearPlane.GetComponent<MeshFilter>();
						MeshRenderer	rr	= s_clearPlane.GetComponent<MeshRenderer>();

						Object.Destroy(rmf.mesh);
						Object.Destroy(rmf);
						Object.Destroy(rr.material);
						Object.Destroy(rr);
					}
					Object.Destroy(s_clearPlane);
				}
			}
		}
	}
}
