// Stand-in for the Unity engine: Resources, loading assets from the Assets/Resources folder.
//
// Resources.Load(path) looks in EngineHost.AssetsFolder + "/Resources/" for a file whose name without its
// final extension is the path ("field/ev02.map" finds "field/ev02.map.bytes"); names match ignoring case
// when no exact match exists. By extension:
//   .txt .bytes .csv .xml .json  TextAsset
//   .png                         Texture2D: size from the PNG header, pixels blank, RGBA32 when the PNG
//                                has alpha (colour type 4 or 6, or a tRNS chunk), else RGB24
//   .ttf .otf                    Font
//   .prefab                      GameObject hierarchy, in the text format below
// Each asset is named after its file without the final extension (a prefab's root too) and cached by
// file until Resources.UnloadAsset.
//
// Prefab text format. One statement a line, words separated by spaces; blank lines, leading whitespace
// and lines starting with '#' are ignored; numbers are invariant ('.' decimal point). Objects are numbered
// from 0 in file order, and object 0 is the root. Statements below an object line apply to that object.
//   object <name>                   starts the next object (the name is the rest of the line)
//   parent <index>                  index of an earlier object to parent to (default 0, the root)
//   position <x> <y> <z>            local position (default 0 0 0)
//   rotation <x> <y> <z>            local rotation, Euler angles in degrees (default 0 0 0)
//   scale <x> <y> <z>               local scale (default 1 1 1)
//   layer <n>                       layer (default 0)
//   active <0|1>                    active self (default 1)
//   mesh [<name>]                   adds a MeshFilter whose shared mesh (named <name>, default the object's
//                                   name) is built from the v, uv, vc and tri lines of the object
//   v <x> <y> <z>                   appends a vertex
//   uv <u> <v>                      appends a texture coordinate (none, or one per vertex)
//   vc <r> <g> <b> <a>              appends a vertex colour, components 0 to 1 (none, or one per vertex)
//   tri <i> <i> <i> ...             adds a submesh with these triangle indices (one line per submesh)
//   renderer [<0|1>]                adds a MeshRenderer, enabled unless 0 (a material line adds one too)
//   material [<name>]               appends a material (shader "Diffuse") to the renderer; the lines
//                                   below, up to the next material or object, set it up:
//     shader <name>                 shader, by the name Shader.Find takes (the rest of the line)
//     color <r> <g> <b> <a>         _Color (default white)
//     setcolor <prop> <r> <g> <b> <a>
//     vector <prop> <x> <y> <z> <w>
//     texture <prop> <path>         texture loaded through Resources.Load(<path>) (the rest of the line)
//     offset <prop> <x> <y>         texture offset
//     tiling <prop> <x> <y>         texture scale
//     queue <n>                     render queue (write it after shader: setting a shader resets it)
//   animation [<name>]              adds an Animation whose default clip is <name> (default the first clip)
//   autoplay <0|1>                  Animation.playAutomatically (default 1: Instantiate plays the default clip)
//   clip <length> <wrap> <name>     adds a legacy clip to the Animation: length in seconds, wrap one of
//                                   Default Once Loop PingPong ClampForever, name the rest of the line
// Example:
//   object crate
//   mesh
//   v 0 0 0
//   v 1 0 0
//   v 1 1 0
//   uv 0 0
//   uv 1 0
//   uv 1 1
//   tri 0 2 1
//   material crate
//     shader Custom/fld_trans
//     texture _MainTex fld/crate.tim
//   object lid
//   parent 0
//   position 0 1 0
//   rotation 0 90 0
//   animation
//   clip 1.5 Loop Take 001
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type type)
		{
			if (path == null) return null;
			if (type == null) type = typeof(Object);
			foreach (string file in Candidates(path.Replace('\\', '/'))) {
				Type kind = KindOf(file);
				if (kind == null) continue;
				bool component = kind == typeof(GameObject) && typeof(Component).IsAssignableFrom(type);
				if (!type.IsAssignableFrom(kind) && !component) continue;
				Object asset = LoadFile(file, kind);
				if (asset == null) continue;
				if (!component) return asset;
				GameObject go = (GameObject)asset;
				return type == typeof(Transform) ? go.transform : go.GetComponent(type);
			}
			return null;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (string key in s_cache.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToList())
				s_cache.Remove(key);
		}

		static IEnumerable<string> Candidates(string path)
		{
			int slash = path.LastIndexOf('/');
			string dir = Path.Combine(EngineHost.AssetsFolder, "Resources");
			foreach (string part in path.Substring(0, Math.Max(slash, 0)).Split('/', StringSplitOptions.RemoveEmptyEntries)) {
				string next = Path.Combine(dir, part);
				if (!Directory.Exists(next))
					next = Directory.Exists(dir) ? Directory.EnumerateDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase)) : null;
				if (next == null) return new string[0];
				dir = next;
			}
			if (!Directory.Exists(dir)) return new string[0];
			string baseName = path.Substring(slash + 1);
			return Directory.GetFiles(dir)
				.Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), baseName, StringComparison.OrdinalIgnoreCase))
				.OrderBy(f => Path.GetFileNameWithoutExtension(f) == baseName ? 0 : 1)
				.ThenBy(f => f, StringComparer.Ordinal)
				.ToList();
		}

		static Type KindOf(string file)
		{
			switch (Path.GetExtension(file).ToLowerInvariant()) {
				case ".txt": case ".bytes": case ".csv": case ".xml": case ".json": return typeof(TextAsset);
				case ".png": return typeof(Texture2D);
				case ".ttf": case ".otf": return typeof(Font);
				case ".prefab": return typeof(GameObject);
				default: return null;
			}
		}

		static Object LoadFile(string file, Type kind)
		{
			Object asset;
			if (s_cache.TryGetValue(file, out asset) && asset != null) return asset;
			string name = Path.GetFileNameWithoutExtension(file);
			if (kind == typeof(TextAsset)) asset = new TextAsset(File.ReadAllBytes(file));
			else if (kind == typeof(Texture2D)) asset = LoadPng(file);
			else if (kind == typeof(Font)) asset = new Font(name, File.ReadAllBytes(file));
			else asset = PrefabReader.Load(file, name);
			if (asset == null) return null;
			asset.name = name;
			s_cache[file] = asset;
			return asset;
		}

		static Texture2D LoadPng(string file)
		{
			using (BinaryReader r = new BinaryReader(File.OpenRead(file))) {
				byte[] sig = r.ReadBytes(8);
				if (sig.Length < 8 || sig[0] != 0x89 || sig[1] != (byte)'P' || sig[2] != (byte)'N' || sig[3] != (byte)'G') {
					Debug.LogError("Not a PNG file: " + file);
					return null;
				}
				int width = 0, height = 0, colorType = 0;
				bool alpha = false;
				while (r.BaseStream.Position + 8 <= r.BaseStream.Length) {
					int length = BigEndian(r.ReadBytes(4));
					string type = new string(r.ReadChars(4));
					if (type == "IHDR") {
						byte[] d = r.ReadBytes(length);
						width = BigEndian(d, 0);
						height = BigEndian(d, 4);
						colorType = d[9];
						r.ReadBytes(4);
					}
					else if (type == "tRNS") { alpha = true; break; }
					else if (type == "IDAT" || type == "IEND") break;
					else r.BaseStream.Seek(length + 4, SeekOrigin.Current);
				}
				alpha |= colorType == 4 || colorType == 6;
				return new Texture2D(width, height, alpha ? TextureFormat.RGBA32 : TextureFormat.RGB24, false);
			}
		}

		static int BigEndian(byte[] b, int at = 0)
		{
			return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3];
		}

		static class PrefabReader
		{
			sealed class Node
			{
				public GameObject go;
				public int parent;
				public float[] position = { 0, 0, 0 }, rotation = { 0, 0, 0 }, scale = { 1, 1, 1 };
				public bool active = true;
				public string meshName;
				public List<Vector3> v = new List<Vector3>();
				public List<Vector2> uv = new List<Vector2>();
				public List<Color> vc = new List<Color>();
				public List<int[]> tris = new List<int[]>();
				public MeshRenderer renderer;
				public List<Material> materials = new List<Material>();
				public Animation animation;
				public string defaultClip;
				public AnimationClip firstClip;
			}

			internal static GameObject Load(string file, string prefabName)
			{
				List<Node> nodes = new List<Node>();
				Node node = null;
				Material mat = null;
				int lineNo = 0;
				foreach (string raw in File.ReadLines(file)) {
					lineNo++;
					string line = raw.Trim();
					if (line.Length == 0 || line[0] == '#') continue;
					int sp = line.IndexOf(' ');
					string key = sp < 0 ? line : line.Substring(0, sp);
					string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
					string[] a = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
					try {
						if (key == "object") {
							node = new Node { go = new GameObject(rest) };
							if (nodes.Count == 0) node.go.m_isAsset = true;
							nodes.Add(node);
							mat = null;
							continue;
						}
						if (node == null) throw new FormatException("statement before the first object");
						switch (key) {
							case "parent":
								node.parent = int.Parse(rest, CultureInfo.InvariantCulture);
								if (nodes.Count == 1 || node.parent < 0 || node.parent >= nodes.Count - 1) throw new FormatException("parent must be an earlier object");
								break;
							case "position": node.position = Floats(a, 3); break;
							case "rotation": node.rotation = Floats(a, 3); break;
							case "scale": node.scale = Floats(a, 3); break;
							case "layer": node.go.layer = int.Parse(rest, CultureInfo.InvariantCulture); break;
							case "active": node.active = rest != "0"; break;
							case "mesh": node.meshName = rest.Length > 0 ? rest : node.go.name; break;
							case "v": { float[] f = Floats(a, 3); node.v.Add(new Vector3(f[0], f[1], f[2])); break; }
							case "uv": { float[] f = Floats(a, 2); node.uv.Add(new Vector2(f[0], f[1])); break; }
							case "vc": { float[] f = Floats(a, 4); node.vc.Add(new Color(f[0], f[1], f[2], f[3])); break; }
							case "tri": node.tris.Add(a.Select(s => int.Parse(s, CultureInfo.InvariantCulture)).ToArray()); break;
							case "renderer": GetRenderer(node).enabled = rest != "0"; break;
							case "material":
								mat = new Material(Shader.Find("Diffuse"));
								mat.name = rest;
								GetRenderer(node);
								node.materials.Add(mat);
								break;
							case "animation":
								node.animation = node.go.AddComponent<Animation>();
								node.defaultClip = rest.Length > 0 ? rest : null;
								break;
							case "autoplay": Anim(node).playAutomatically = rest != "0"; break;
							case "clip": {
								string[] c = rest.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
								if (c.Length < 3) throw new FormatException("clip needs a length, a wrap mode and a name");
								AnimationClip clip = new AnimationClip();
								clip.name = c[2];
								clip.length = float.Parse(c[0], CultureInfo.InvariantCulture);
								clip.wrapMode = (WrapMode)Enum.Parse(typeof(WrapMode), c[1], true);
								Anim(node).AddClip(clip, clip.name);
								if (node.firstClip == null) node.firstClip = clip;
								break;
							}
							default:
								if (mat == null) throw new FormatException("unknown statement " + key);
								MaterialLine(mat, key, rest, a);
								break;
						}
					}
					catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException || e is IndexOutOfRangeException) {
						Debug.LogError("Prefab " + file + " line " + lineNo + ": " + e.Message);
					}
				}
				if (nodes.Count == 0) {
					Debug.LogError("Prefab " + file + " has no object");
					return null;
				}
				for (int i = 1; i < nodes.Count; i++) nodes[i].go.transform.parent = nodes[nodes[i].parent].go.transform;
				foreach (Node n in nodes) Finish(n);
				GameObject root = nodes[0].go;
				root.name = prefabName;
				for (int i = nodes.Count - 1; i >= 0; i--)
					if (!nodes[i].active) nodes[i].go.SetActive(false);
				return root;
			}

			static void Finish(Node n)
			{
				Transform t = n.go.transform;
				t.localPosition = new Vector3(n.position[0], n.position[1], n.position[2]);
				t.localRotation = Quaternion.Euler(n.rotation[0], n.rotation[1], n.rotation[2]);
				t.localScale = new Vector3(n.scale[0], n.scale[1], n.scale[2]);
				if (n.meshName != null) {
					Mesh mesh = new Mesh();
					mesh.name = n.meshName;
					mesh.vertices = n.v.ToArray();
					mesh.uv = n.uv.ToArray();
					mesh.colors = n.vc.ToArray();
					mesh.subMeshCount = Math.Max(n.tris.Count, 1);
					for (int i = 0; i < n.tris.Count; i++) mesh.SetTriangles(n.tris[i], i);
					n.go.AddComponent<MeshFilter>().sharedMesh = mesh;
				}
				if (n.renderer != null) n.renderer.sharedMaterials = n.materials.ToArray();
				if (n.animation != null) {
					AnimationState s = n.defaultClip != null ? n.animation[n.defaultClip] : null;
					if (n.defaultClip != null && s == null) Debug.LogError("Prefab default clip " + n.defaultClip + " is not one of its clips");
					n.animation.clip = n.defaultClip != null ? (s != null ? s.clip : null) : n.firstClip;
				}
			}

			static void MaterialLine(Material mat, string key, string rest, string[] a)
			{
				switch (key) {
					case "shader": mat.shader = Shader.Find(rest); break;
					case "color": { float[] f = Floats(a, 4); mat.color = new Color(f[0], f[1], f[2], f[3]); break; }
					case "setcolor": { float[] f = Floats(a, 5, 1); mat.SetColor(a[0], new Color(f[0], f[1], f[2], f[3])); break; }
					case "vector": { float[] f = Floats(a, 5, 1); mat.SetVector(a[0], new Vector4(f[0], f[1], f[2], f[3])); break; }
					case "texture": {
						if (a.Length < 2) throw new FormatException("texture needs a property and a path");
						string path = rest.Substring(rest.IndexOf(' ') + 1).Trim();
						Texture tex = Resources.Load(path, typeof(Texture)) as Texture;
						if (tex == null) Debug.LogWarning("Prefab texture not found: " + path);
						mat.SetTexture(a[0], tex);
						break;
					}
					case "offset": { float[] f = Floats(a, 3, 1); mat.SetTextureOffset(a[0], new Vector2(f[0], f[1])); break; }
					case "tiling": { float[] f = Floats(a, 3, 1); mat.SetTextureScale(a[0], new Vector2(f[0], f[1])); break; }
					case "queue": mat.renderQueue = int.Parse(rest, CultureInfo.InvariantCulture); break;
					default: throw new FormatException("unknown statement " + key);
				}
			}

			static MeshRenderer GetRenderer(Node n)
			{
				return n.renderer ?? (n.renderer = n.go.AddComponent<MeshRenderer>());
			}

			static Animation Anim(Node n)
			{
				if (n.animation == null) throw new FormatException("animation statement before an animation line");
				return n.animation;
			}

			static float[] Floats(string[] a, int count, int skip = 0)
			{
				if (a.Length != count) throw new FormatException("expected " + count + " values");
				return a.Skip(skip).Select(s => float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture)).ToArray();
			}
		}
	}
}
