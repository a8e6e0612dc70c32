// Stand-in for the Unity engine: Camera, with the real projection maths between world and screen.
namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3 }

	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public float depth;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		bool m_customProjection;
		Matrix4x4 m_projection;

		// The enabled camera tagged MainCamera.
		public static Camera main
		{
			get {
				foreach (Camera c in EngineHost.Cameras()) {
					if (c.tag == "MainCamera") return c;
				}
				return null;
			}
		}

		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
		}

		/// <summary>
		/// Always pixel width over height here, with no setter; in Unity a script may also set
		/// aspect.
		/// </summary>
		public float aspect { get { Rect r = pixelRect; return r.width / r.height; } }

		/// <summary>
		/// Once set, the custom matrix stays for good in this stub, which has no
		/// ResetProjectionMatrix as Unity does.
		/// </summary>
		public Matrix4x4 projectionMatrix
		{
			get {
				if (m_customProjection) return m_projection;
				if (!orthographic) return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
				Matrix4x4 m = Matrix4x4.identity;
				m[0, 0] = 1f / (orthographicSize * aspect);
				m[1, 1] = 1f / orthographicSize;
				m[2, 2] = -2f / (farClipPlane - nearClipPlane);
				m[2, 3] = -(farClipPlane + nearClipPlane) / (farClipPlane - nearClipPlane);
				return m;
			}
			set { m_projection = value; m_customProjection = true; }
		}

		// Camera space looks down -z, as in OpenGL.
		public Matrix4x4 worldToCameraMatrix
		{
			// Only a getter here, built from the transform; Unity also lets this matrix be set.
			get {
				Matrix4x4 flip = Matrix4x4.identity;
				flip[2, 2] = -1f;
				return flip * transform.worldToLocalMatrix;
			}
		}

		float Depth(Vector3 p) { return Vector3.Dot(p - transform.position, transform.forward); }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector4 clip = (projectionMatrix * worldToCameraMatrix) * new Vector4(position.x, position.y, position.z, 1f);
			return new Vector3((clip.x / clip.w + 1f) * 0.5f, (clip.y / clip.w + 1f) * 0.5f, Depth(position));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}

		Vector3 Unproject(Vector3 screen, float ndcZ)
		{
			Rect r = pixelRect;
			Vector4 ndc = new Vector4((screen.x - r.x) / r.width * 2f - 1f, (screen.y - r.y) / r.height * 2f - 1f, ndcZ, 1f);
			Vector4 w = (projectionMatrix * worldToCameraMatrix).inverse * ndc;
			return new Vector3(w.x / w.w, w.y / w.w, w.z / w.w);
		}

		// screen.z is the distance from the camera along its view direction.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 near = Unproject(position, -1f), far = Unproject(position, 1f);
			float dn = Depth(near), df = Depth(far);
			return near + (far - near) * ((position.z - dn) / (df - dn));
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = Unproject(position, -1f);
			return new Ray(near, Unproject(position, 1f) - near);
		}
	}
}
