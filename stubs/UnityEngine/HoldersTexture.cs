// Stand-in for Unity's UnityEngine.Texture, Texture2D, Cubemap and TextureFormat (engine not available here).
// A Texture2D keeps only its size: nothing here reads pixels back. EncodeToPNG writes a real (clear) PNG file of that
// size; LoadImage takes a PNG file's size.
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGBA32 = 4,
		DXT1 = 10,
		ETC_RGB4 = 34
	}

	public class Texture : Object
	{
		protected int m_Width;
		protected int m_Height;

		public int width { get { return m_Width; } }
	}

	public class Cubemap : Texture
	{
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			Resize(width, height);
		}

		void Resize(int w, int h)
		{
			m_Width = w;
			m_Height = h;
		}

		// A clear image of the texture's size as a PNG file (8-bit RGBA, no interlace): each row is filter 0 and zeros.
		public byte[] EncodeToPNG()
		{
			int w = m_Width, h = m_Height;
			byte[] raw = new byte[(w * 4 + 1) * h];
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			byte[] ihdr = new byte[13];
			WriteBE(ihdr, 0, w);
			WriteBE(ihdr, 4, h);
			ihdr[8] = 8;	// bit depth
			ihdr[9] = 6;	// colour type RGBA
			WriteChunk(png, "IHDR", ihdr);
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true))
				zs.Write(raw, 0, raw.Length);
			WriteChunk(png, "IDAT", z.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		// Reads a PNG file's size into the texture. False, and the texture unchanged, when the data is no PNG.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 33 || data[0] != 0x89 || data[1] != 0x50 || data[2] != 0x4E || data[3] != 0x47
				|| System.Text.Encoding.ASCII.GetString(data, 12, 4) != "IHDR")
				return false;
			int w = ReadBE(data, 16), h = ReadBE(data, 20);
			if (w <= 0 || h <= 0)
				return false;
			Resize(w, h);
			return true;
		}

		static int ReadBE(byte[] b, int i) { return (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3]; }

		static void WriteBE(byte[] b, int i, int v)
		{
			b[i] = (byte)(v >> 24);
			b[i + 1] = (byte)(v >> 16);
			b[i + 2] = (byte)(v >> 8);
			b[i + 3] = (byte)v;
		}

		static void WriteChunk(Stream s, string type, byte[] body)
		{
			byte[] head = new byte[8];
			WriteBE(head, 0, body.Length);
			System.Text.Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			s.Write(head, 0, 8);
			s.Write(body, 0, body.Length);
			uint crc = Crc32(head, 4, 4, 0xFFFFFFFFu);
			crc = Crc32(body, 0, body.Length, crc) ^ 0xFFFFFFFFu;
			byte[] tail = new byte[4];
			WriteBE(tail, 0, (int)crc);
			s.Write(tail, 0, 4);
		}

		static uint[] crcTable;

		static uint Crc32(byte[] data, int offset, int count, uint crc)
		{
			if (crcTable == null)
			{
				uint[] table = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++)
						c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					table[n] = c;
				}
				crcTable = table;
			}
			for (int i = offset; i < offset + count; i++)
				crc = crcTable[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
			return crc;
		}
	}
}
