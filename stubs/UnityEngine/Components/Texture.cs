// Stand-in for UnityEngine.Texture, Texture2D and Sprite (not the real engine): textures are pixel arrays in
// memory (row 0 at the bottom, as the engine's), quantized to 8 bits a channel for the 8-bit formats;
// EncodeToPNG writes a real PNG (RGBA, zlib-compressed, CRC-checked chunks).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGBAHalf = 17, RGBAFloat = 20 }

	public class Texture : Object
	{
		protected int m_Width;
		protected int m_Height;

		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
	}

	public class Texture2D : Texture
	{
		Color[] m_Pixels;
		TextureFormat m_Format;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true, false) { }
		/// <summary>
		/// mipChain and linear are ignored in this stub, which keeps a single level of pixels,
		/// unlike Unity, which builds a mip chain when mipChain is true.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
		{
			if (width <= 0 || height <= 0) throw new ArgumentException("Texture dimensions must be positive");
			m_Width = width;
			m_Height = height;
			m_Format = textureFormat;
			m_Pixels = new Color[width * height];
		}

		Color Store(Color c)
		{
			switch (m_Format)
			{
				case TextureFormat.RGBAFloat: case TextureFormat.RGBAHalf: return c;
				case TextureFormat.Alpha8: c = new Color(1f, 1f, 1f, c.a); break;
				case TextureFormat.RGB24: c.a = 1f; break;
			}
			return (Color32)c;
		}

		public void SetPixel(int x, int y, Color color)
		{
			// A coordinate outside the texture is dropped here, unlike Unity, which clamps or
			// repeats it by the texture's wrap mode.
			if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
			m_Pixels[y * m_Width + x] = Store(color);
		}
		public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > m_Width || y + blockHeight > m_Height)
				throw new ArgumentException("Texture rectangle is out of bounds (" + x + "," + y + "," + blockWidth + "," + blockHeight + ")");
			Color[] r = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				Array.Copy(m_Pixels, (y + j) * m_Width + x, r, j * blockWidth, blockWidth);
			return r;
		}
		public void SetPixels(Color[] colors) { SetPixels(0, 0, m_Width, m_Height, colors); }
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (colors == null || colors.Length < blockWidth * blockHeight)
				throw new ArgumentException("Array size must be at least width*height");
			if (x < 0 || y < 0 || x + blockWidth > m_Width || y + blockHeight > m_Height)
				throw new ArgumentException("Texture rectangle is out of bounds");
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					m_Pixels[(y + j) * m_Width + x + i] = Store(colors[j * blockWidth + i]);
		}
		/// <summary>
		/// Apply does nothing here, since pixels are read straight from memory, while Unity uploads
		/// the changed pixels to the GPU.
		/// </summary>
		public void Apply() { }

		// PNG: signature, IHDR (8-bit RGBA), one zlib IDAT (each row prefixed by filter 0, top row first), IEND.
		public byte[] EncodeToPNG()
		{
			byte[] raw = new byte[m_Height * (m_Width * 4 + 1)];
			int p = 0;
			for (int y = m_Height - 1; y >= 0; y--)
			{
				raw[p++] = 0;
				for (int x = 0; x < m_Width; x++)
				{
					Color32 c = m_Pixels[y * m_Width + x];
					raw[p++] = c.r; raw[p++] = c.g; raw[p++] = c.b; raw[p++] = c.a;
				}
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] ihdr = new byte[13];
			PutBE(ihdr, 0, (uint)m_Width); PutBE(ihdr, 4, (uint)m_Height);
			ihdr[8] = 8; ihdr[9] = 6;
			WriteChunk(png, "IHDR", ihdr);
			WriteChunk(png, "IDAT", z.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void PutBE(byte[] b, int o, uint v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
		static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			PutBE(head, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = Crc(0xFFFFFFFFu, head, 4, 4);
			crc = Crc(crc, data, 0, data.Length) ^ 0xFFFFFFFFu;
			byte[] c = new byte[4];
			PutBE(c, 0, crc);
			s.Write(c, 0, 4);
		}
		static uint[] s_CrcTable;
		static uint Crc(uint crc, byte[] b, int o, int n)
		{
			if (s_CrcTable == null)
			{
				uint[] t = new uint[256];
				for (uint i = 0; i < 256; i++) { uint c = i; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; t[i] = c; }
				s_CrcTable = t;
			}
			for (int i = o; i < o + n; i++) crc = s_CrcTable[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
			return crc;
		}
	}

	public class Sprite : Object
	{
		Texture2D m_Texture;

		public Texture2D texture { get { return m_Texture; } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		/// <summary>
		/// This stub keeps only the texture and ignores pivot and pixelsPerUnit, unlike Unity,
		/// whose sprite keeps its rect, pivot and pixelsPerUnit.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			if (texture == null) throw new ArgumentNullException("texture");
			if (rect.x < 0 || rect.y < 0 || rect.xMax > texture.width || rect.yMax > texture.height)
				throw new ArgumentException("Could not create sprite: rect is outside the texture");
			Sprite s = new Sprite();
			s.m_Texture = texture;
			return s;
		}
	}
}
