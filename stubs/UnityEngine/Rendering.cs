// Stand-in for UnityEngine's Renderer kinds, Material, Shader, Texture, Texture2D and Light:
// plain state (materials, shader properties, pixels); nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true, castShadows = true, receiveShadows = true;
		public int sortingOrder, lightmapIndex = -1;
		public string sortingLayerName = "Default";
		Material[] mats = new Material[0];

		public Material sharedMaterial { get { return mats.Length > 0 ? mats[0] : null; } set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; } }
		public Material[] sharedMaterials { get { return (Material[])mats.Clone(); } set { mats = (Material[])(value ?? new Material[0]).Clone(); } }
		// The first read of material(s) gives this renderer its own copies, named "X (Instance)", as Unity does.
		public Material material
		{
			get { if (mats.Length == 0) mats = new[] { new Material(Shader.Find("Diffuse")) { name = "Default-Diffuse" } }; Own(0); return mats[0]; }
			set { sharedMaterial = value; }
		}
		public Material[] materials { get { for (int i = 0; i < mats.Length; i++) Own(i); return (Material[])mats.Clone(); } set { sharedMaterials = value; } }
		void Own(int i)
		{
			Material m = mats[i];
			if (m != null && m.owner != this) mats[i] = new Material(m) { name = m.name + " (Instance)", owner = this };
		}
		/// <summary>
		/// Unity's isVisible is true only while some camera renders the object. Here it only
		/// reflects enabled and whether the GameObject is active, with no camera or culling test.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public Bounds bounds
		{
			// These bounds are always the unit cube placed by the transform. Unity uses the bounds
			// of the rendered mesh.
			get { return Bounds.ToWorld(transform, new Bounds(Vector3.zero, Vector3.one)); }
		}
		public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale); } }
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer
	{
		public Transform[] bones = new Transform[0];
		public Transform rootBone;
		public bool updateWhenOffscreen;
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		public int maximumLOD = -1;
		public bool isSupported { get { return true; } }
		public static Shader Find(string name)
		{
			Shader s;
			// An unknown name still yields a new, empty shader here. Unity's Shader.Find returns
			// null when no shader has that name.
			if (!found.TryGetValue(name, out s) || !s) found[name] = s = new Shader { name = name };
			return s;
		}
		public static int PropertyToID(string name) { return name.GetHashCode(); }
	}

	public class Material : Object
	{
		public Shader shader;
		public int renderQueue = 2000;
		internal Renderer owner;
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; name = shader ? shader.name : ""; }
		public Material(Material source)
		{
			shader = source.shader; name = source.name; renderQueue = source.renderQueue;
			CopyPropertiesFromMaterial(source);
		}
		/// <summary>
		/// Unity's constructor treats contents as shader source code. This stub uses the string
		/// only as a shader name for Shader.Find.
		/// </summary>
		public Material(string contents) { shader = Shader.Find(contents); }
		public void CopyPropertiesFromMaterial(Material m) { foreach (var kv in m.props) props[kv.Key] = kv.Value; }

		T Get<T>(string p, T def) { object o; return props.TryGetValue(p, out o) && o is T ? (T)o : def; }
		/// <summary>
		/// _Color and _MainTex are reported for every material regardless of its shader. In Unity
		/// the answer depends on the properties the shader declares.
		/// </summary>
		public bool HasProperty(string p) { return props.ContainsKey(p) || p == "_Color" || p == "_MainTex"; }
		public void SetColor(string p, Color c) { props[p] = c; }
		public Color GetColor(string p) { return Get(p, p == "_Color" ? Color.white : Color.clear); }
		public void SetFloat(string p, float f) { props[p] = f; }
		public float GetFloat(string p) { return Get(p, 0f); }
		public void SetInt(string p, int i) { props[p] = (float)i; }
		public int GetInt(string p) { return (int)GetFloat(p); }
		public void SetVector(string p, Vector4 v) { props[p] = v; }
		public Vector4 GetVector(string p) { return Get(p, Vector4.zero); }
		public void SetTexture(string p, Texture t) { props[p] = t; }
		public Texture GetTexture(string p) { Texture t = Get<Texture>(p, null); return t ? t : null; }
		public void SetTextureOffset(string p, Vector2 o) { props[p + "_ST.offset"] = o; }
		public Vector2 GetTextureOffset(string p) { return Get(p + "_ST.offset", Vector2.zero); }
		public void SetTextureScale(string p, Vector2 s) { props[p + "_ST.scale"] = s; }
		public Vector2 GetTextureScale(string p) { return Get(p + "_ST.scale", Vector2.one); }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
	}

	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14 }

	public class Texture : Object
	{
		protected int w, h;
		public virtual int width { get { return w; } set { w = value; } }
		public virtual int height { get { return h; } set { h = value; } }
		public TextureWrapMode wrapMode;
		public FilterMode filterMode = FilterMode.Bilinear;
		public int anisoLevel = 1;
		public float mipMapBias;
		public Vector2 texelSize { get { return new Vector2(1f / w, 1f / h); } }
	}

	public class Texture2D : Texture
	{
		Color[] px;
		public TextureFormat format;
		public bool mipmap;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { Resize(width, height, format, mipmap); }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap) { }
		/// <summary>
		/// Always 1 here, and the miplevel arguments of GetPixels and SetPixels are ignored. Unity
		/// reports and keeps a full mip chain when mipmap is true.
		/// </summary>
		public int mipmapCount { get { return 1; } }
		public bool Resize(int width, int height) { return Resize(width, height, format, mipmap); }
		public bool Resize(int width, int height, TextureFormat f, bool mip) { w = Math.Max(0, width); h = Math.Max(0, height); format = f; mipmap = mip; px = new Color[w * h]; return true; }
		int Wrap(int i, int n) { return wrapMode == TextureWrapMode.Clamp ? Mathf.Clamp(i, 0, n - 1) : ((i % n) + n) % n; }
		public Color GetPixel(int x, int y) { return w == 0 || h == 0 ? Color.clear : px[Wrap(y, h) * w + Wrap(x, w)]; }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < w && y < h) px[y * w + x] = c; }
		public Color GetPixelBilinear(float u, float v)
		{
			float fx = u * w - 0.5f, fy = v * h - 0.5f; int x = Mathf.FloorToInt(fx), y = Mathf.FloorToInt(fy); fx -= x; fy -= y;
			return Color.Lerp(Color.Lerp(GetPixel(x, y), GetPixel(x + 1, y), fx), Color.Lerp(GetPixel(x, y + 1), GetPixel(x + 1, y + 1), fx), fy);
		}
		public Color[] GetPixels() { return (Color[])px.Clone(); }
		public Color[] GetPixels(int miplevel) { return GetPixels(); }
		public Color[] GetPixels(int x, int y, int bw, int bh)
		{
			Color[] r = new Color[bw * bh];
			for (int j = 0; j < bh; j++) for (int i = 0; i < bw; i++) r[j * bw + i] = GetPixel(x + i, y + j);
			return r;
		}
		public void SetPixels(Color[] c) { SetPixels(0, 0, w, h, c); }
		public void SetPixels(Color[] c, int miplevel) { SetPixels(c); }
		public void SetPixels(int x, int y, int bw, int bh, Color[] c) { for (int j = 0; j < bh; j++) for (int i = 0; i < bw; i++) SetPixel(x + i, y + j, c[j * bw + i]); }
		public Color32[] GetPixels32() { return Array.ConvertAll(px, c => (Color32)c); }
		public void SetPixels32(Color32[] c) { SetPixels(Array.ConvertAll(c, k => (Color)k)); }
		public void Apply() { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
		// A real 8-bit RGBA PNG of the pixels (rows top first).
		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
				for (int y = h - 1; y >= 0; y--)
				{
					z.WriteByte(0);
					for (int x = 0; x < w; x++) { Color32 c = px[y * w + x]; z.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4); }
				}
			var o = new MemoryStream();
			o.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] ihdr = new byte[13]; BE(ihdr, 0, (uint)w); BE(ihdr, 4, (uint)h); ihdr[8] = 8; ihdr[9] = 6;
			Chunk(o, "IHDR", ihdr); Chunk(o, "IDAT", raw.ToArray()); Chunk(o, "IEND", new byte[0]);
			return o.ToArray();
		}
		static void BE(byte[] b, int i, uint v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }
		static void Chunk(Stream o, string type, byte[] data)
		{
			byte[] b = new byte[data.Length + 12]; BE(b, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
			Array.Copy(data, 0, b, 8, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < data.Length + 8; i++) { crc ^= b[i]; for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1)); }
			BE(b, data.Length + 8, ~crc); o.Write(b, 0, b.Length);
		}
	}

	public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
	public class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public Color color = Color.white;
		public float intensity = 1, range = 10, spotAngle = 30;
		public int cullingMask = -1;
	}
}
