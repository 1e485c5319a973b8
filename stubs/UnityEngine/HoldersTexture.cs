// Stand-in for Unity's UnityEngine.Texture, Texture2D, Cubemap and TextureFormat (engine not available here).
// A Texture2D keeps an RGBA pixel buffer (row 0 at the bottom, as Unity); EncodeToPNG and LoadImage read and write
// real PNG files.
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		DXT1 = 10,
		ETC_RGB4 = 34
	}

	public class Texture : Object
	{
		protected int m_Width;
		protected int m_Height;

		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
	}

	public class Cubemap : Texture
	{
	}

	public class Texture2D : Texture
	{
		byte[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			format = textureFormat;
			Resize(width, height);
		}

		public TextureFormat format { get; private set; }

		void Resize(int w, int h)
		{
			m_Width = w;
			m_Height = h;
			pixels = new byte[w * h * 4];
		}

		// The pixels as a PNG file (8-bit RGBA, no interlace).
		public byte[] EncodeToPNG()
		{
			int w = m_Width, h = m_Height;
			byte[] raw = new byte[(w * 4 + 1) * h];
			for (int row = 0; row < h; row++)
			{
				// PNG rows go top down; the texture's rows bottom up.
				int src = (h - 1 - row) * w * 4;
				int dst = row * (w * 4 + 1);
				raw[dst] = 0;
				System.Buffer.BlockCopy(pixels, src, raw, dst + 1, w * 4);
			}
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

		// Reads a PNG file into the texture, which takes the image's size (and RGBA32 format). The pixels of 8-bit
		// grey, grey+alpha, RGB, RGBA and palette images without interlace are decoded; of other PNG kinds only the
		// size is taken (pixels left clear). False, and the texture unchanged, when the data is no PNG.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 33 || data[0] != 0x89 || data[1] != 0x50 || data[2] != 0x4E || data[3] != 0x47)
				return false;
			int w = 0, h = 0, depth = 0, colourType = 0, interlace = 0;
			byte[] palette = null, paletteAlpha = null;
			MemoryStream idat = new MemoryStream();
			int pos = 8;
			while (pos + 8 <= data.Length)
			{
				int len = ReadBE(data, pos);
				string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
				int body = pos + 8;
				if (len < 0 || body + len > data.Length)
					break;
				if (type == "IHDR")
				{
					w = ReadBE(data, body);
					h = ReadBE(data, body + 4);
					depth = data[body + 8];
					colourType = data[body + 9];
					interlace = data[body + 12];
				}
				else if (type == "PLTE")
					palette = Slice(data, body, len);
				else if (type == "tRNS")
					paletteAlpha = Slice(data, body, len);
				else if (type == "IDAT")
					idat.Write(data, body, len);
				else if (type == "IEND")
					break;
				pos = body + len + 4;
			}
			if (w <= 0 || h <= 0)
				return false;
			format = TextureFormat.RGBA32;
			Resize(w, h);
			int channels = colourType == 0 ? 1 : colourType == 2 ? 3 : colourType == 3 ? 1 : colourType == 4 ? 2 : colourType == 6 ? 4 : 0;
			if (depth != 8 || interlace != 0 || channels == 0 || (colourType == 3 && palette == null))
				return true;
			byte[] raw;
			try
			{
				MemoryStream output = new MemoryStream();
				idat.Position = 0;
				using (ZLibStream zs = new ZLibStream(idat, CompressionMode.Decompress))
					zs.CopyTo(output);
				raw = output.ToArray();
			}
			catch (InvalidDataException)
			{
				return true;
			}
			int stride = w * channels;
			if (raw.Length < (stride + 1) * h)
				return true;
			byte[] prev = new byte[stride], cur = new byte[stride];
			for (int row = 0; row < h; row++)
			{
				int start = row * (stride + 1);
				Unfilter(raw[start], raw, start + 1, cur, prev, channels);
				int dst = (h - 1 - row) * w * 4;
				for (int x = 0; x < w; x++, dst += 4)
				{
					int s = x * channels;
					switch (colourType)
					{
						case 0: pixels[dst] = pixels[dst + 1] = pixels[dst + 2] = cur[s]; pixels[dst + 3] = 255; break;
						case 4: pixels[dst] = pixels[dst + 1] = pixels[dst + 2] = cur[s]; pixels[dst + 3] = cur[s + 1]; break;
						case 2: pixels[dst] = cur[s]; pixels[dst + 1] = cur[s + 1]; pixels[dst + 2] = cur[s + 2]; pixels[dst + 3] = 255; break;
						case 6: System.Buffer.BlockCopy(cur, s, pixels, dst, 4); break;
						default:
							int i = cur[s];
							if (i * 3 + 2 < palette.Length)
							{
								pixels[dst] = palette[i * 3];
								pixels[dst + 1] = palette[i * 3 + 1];
								pixels[dst + 2] = palette[i * 3 + 2];
							}
							pixels[dst + 3] = paletteAlpha != null && i < paletteAlpha.Length ? paletteAlpha[i] : (byte)255;
							break;
					}
				}
				byte[] t = prev;
				prev = cur;
				cur = t;
			}
			return true;
		}

		// Undoes one PNG scanline filter (none, sub, up, average, Paeth) into cur.
		static void Unfilter(byte filter, byte[] src, int offset, byte[] cur, byte[] prev, int bpp)
		{
			for (int i = 0; i < cur.Length; i++)
			{
				int a = i >= bpp ? cur[i - bpp] : 0;
				int b = prev[i];
				int c = i >= bpp ? prev[i - bpp] : 0;
				int predictor;
				switch (filter)
				{
					case 1: predictor = a; break;
					case 2: predictor = b; break;
					case 3: predictor = (a + b) / 2; break;
					case 4:
						int p = a + b - c, pa = System.Math.Abs(p - a), pb = System.Math.Abs(p - b), pc = System.Math.Abs(p - c);
						predictor = pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
						break;
					default: predictor = 0; break;
				}
				cur[i] = (byte)(src[offset + i] + predictor);
			}
		}

		static byte[] Slice(byte[] data, int start, int len)
		{
			byte[] r = new byte[len];
			System.Buffer.BlockCopy(data, start, r, 0, len);
			return r;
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
