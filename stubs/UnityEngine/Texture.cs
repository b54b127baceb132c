// Stand-in for the Unity engine's Texture and Texture2D: size, sampling modes and a plain pixel store.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureWrapMode { Repeat, Clamp }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
		public TextureWrapMode wrapMode { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>
		/// The format and mipChain arguments are ignored here, whereas Unity uses them to choose
		/// how the texture's pixel data is stored and whether mipmap levels are built.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

		Color[] Pixels { get { return pixels ?? (pixels = new Color[width * height]); } }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			var block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++) block[j * blockWidth + i] = GetPixel(x + i, y + j);
			return block;
		}
		/// <summary>
		/// An out-of-range coordinate gives Color.clear in this stub, while Unity clamps or repeats
		/// it according to the texture's wrapMode.
		/// </summary>
		public Color GetPixel(int x, int y) { return x < 0 || y < 0 || x >= width || y >= height ? Color.clear : Pixels[y * width + x]; }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) Pixels[y * width + x] = c; }
		public bool Resize(int w, int h) { width = w; height = h; pixels = null; return true; }
		/// <summary>
		/// The body is empty: Unity uploads the changed pixels to the GPU here, while this stub
		/// keeps them only in its own array.
		/// </summary>
		public void Apply() { }
		// there is no screen to read from: the pixels stay as they are
		public void ReadPixels(Rect source, int destX, int destY) { }

		// real size from a PNG IHDR or a JPEG SOF header; false (and 8x8, as Unity's error image) when neither
		internal bool LoadHeader(byte[] data)
		{
			pixels = null;
			if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = BigEndian(data, 16, 4); height = BigEndian(data, 20, 4);
				return true;
			}
			for (int i = 2; data != null && data.Length > 3 && data[0] == 0xFF && data[1] == 0xD8 && i + 9 < data.Length;)
			{
				if (data[i] != 0xFF) break;
				byte m = data[i + 1];
				if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
				{
					height = BigEndian(data, i + 5, 2); width = BigEndian(data, i + 7, 2);
					return true;
				}
				i += 2 + BigEndian(data, i + 2, 2);
			}
			width = 8; height = 8;
			return false;
		}
		static int BigEndian(byte[] d, int at, int n) { int v = 0; for (int k = 0; k < n; k++) v = (v << 8) | d[at + k]; return v; }

		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color32 c = GetPixel(x, y);
					raw.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4);
				}
			}
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			Chunk(png, "IHDR", new byte[] { (byte)(width >> 24), (byte)(width >> 16), (byte)(width >> 8), (byte)width,
				(byte)(height >> 24), (byte)(height >> 16), (byte)(height >> 8), (byte)height, 8, 6, 0, 0, 0 });
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] body = new byte[4 + data.Length];
			for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
			Array.Copy(data, 0, body, 4, data.Length);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1)); }
			crc = ~crc;
			int n = data.Length;
			s.Write(new[] { (byte)(n >> 24), (byte)(n >> 16), (byte)(n >> 8), (byte)n }, 0, 4);
			s.Write(body, 0, body.Length);
			s.Write(new[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc }, 0, 4);
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		Vector2 pivot = new Vector2(0.5f, 0.5f);

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture == null ? "" : texture.name };
		}
		public Bounds bounds
		{
			get
			{
				float w = rect.width / pixelsPerUnit, h = rect.height / pixelsPerUnit;
				return new Bounds(new Vector3((0.5f - pivot.x) * w, (0.5f - pivot.y) * h, 0f), new Vector3(w, h, 0.2f));
			}
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; } = "";
		public byte[] bytes { get; internal set; } = new byte[0];
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// The type is only constructed here, while Unity's CreateInstance also calls the new
		/// object's Awake and OnEnable.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
	}
}
