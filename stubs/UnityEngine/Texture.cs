// Stand-in for the Unity engine (UnityEngine): plain behaviour for the game's calls; not Unity's code.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get { return 0; } }
		public virtual int height { get { return 0; } }
	}

	// A real RGBA pixel buffer, rows from the bottom. A blank texture (new Texture2D()) is 8×8 white.
	// EncodeToPNG writes a real 8-bit RGBA PNG; LoadImage reads 8-bit RGB/RGBA/grey PNGs (such as those).
	public sealed class Texture2D : Texture
	{
		int w, h;
		Color[] px;

		public Texture2D() : this(8, 8) { }
		public Texture2D(int width, int height)
		{
			w = Math.Max(1, width);
			h = Math.Max(1, height);
			px = new Color[w * h];
			for (int i = 0; i < px.Length; i++) px[i] = Color.white;
		}

		public override int width { get { return w; } }
		public override int height { get { return h; } }

		int Index(int x, int y) { return Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1); }

		/// <summary>
		/// Out-of-range coordinates always clamp to the edge here, as there is no wrap mode; Unity
		/// clamps or repeats them according to the texture's wrap mode.
		/// </summary>
		public Color GetPixel(int x, int y) { return px[Index(x, y)]; }
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < w && y < h) px[y * w + x] = color; }

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > w || y + blockHeight > h)
				throw new ArgumentException("Texture rectangle is out of bounds (" + x + " + " + blockWidth + " > " + w + " or " + y + " + " + blockHeight + " > " + h + ")");
			Color[] r = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++) Array.Copy(px, (y + j) * w + x, r, j * blockWidth, blockWidth);
			return r;
		}
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > w || y + blockHeight > h)
				throw new ArgumentException("Texture rectangle is out of bounds");
			if (colors == null || colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
			for (int j = 0; j < blockHeight; j++) Array.Copy(colors, j * blockWidth, px, (y + j) * w + x, blockWidth);
		}
		/// <summary>
		/// Does nothing, since the pixels live only in this array; Unity's Apply uploads changes
		/// made with SetPixel or SetPixels to the GPU.
		/// </summary>
		public void Apply() { }

		static byte B(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255f); }

		public byte[] EncodeToPNG()
		{
			MemoryStream raw = new MemoryStream();
			for (int row = h - 1; row >= 0; row--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < w; x++)
				{
					Color c = px[row * w + x];
					raw.WriteByte(B(c.r)); raw.WriteByte(B(c.g)); raw.WriteByte(B(c.b)); raw.WriteByte(B(c.a));
				}
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] ihdr = new byte[13];
			Be(ihdr, 0, w); Be(ihdr, 4, h);
			ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		// Replaces size and pixels with the image's; false (texture unchanged) when the bytes aren't a readable PNG.
		public bool LoadImage(byte[] data)
		{
			try
			{
				// Only PNG bytes are read here. JPG data fails this signature check and gives
				// false, though Unity's LoadImage also decodes JPG.
				if (data == null || data.Length < 8 || data[0] != 137 || data[1] != 80 || data[2] != 78 || data[3] != 71) return false;
				int pos = 8, iw = 0, ih = 0, depth = 0, type = 0, interlace = 0;
				MemoryStream idat = new MemoryStream();
				while (pos + 8 <= data.Length)
				{
					int len = (data[pos] << 24) | (data[pos + 1] << 16) | (data[pos + 2] << 8) | data[pos + 3];
					string kind = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
					int at = pos + 8;
					if (kind == "IHDR")
					{
						iw = (data[at] << 24) | (data[at + 1] << 16) | (data[at + 2] << 8) | data[at + 3];
						ih = (data[at + 4] << 24) | (data[at + 5] << 16) | (data[at + 6] << 8) | data[at + 7];
						depth = data[at + 8]; type = data[at + 9]; interlace = data[at + 12];
					}
					else if (kind == "IDAT") idat.Write(data, at, len);
					else if (kind == "IEND") break;
					pos = at + len + 4;
				}
				int ch = type == 6 ? 4 : type == 2 ? 3 : type == 4 ? 2 : type == 0 ? 1 : 0;
				if (iw <= 0 || ih <= 0 || depth != 8 || ch == 0 || interlace != 0) return false;
				idat.Position = 0;
				MemoryStream raw = new MemoryStream();
				using (ZLibStream zs = new ZLibStream(idat, CompressionMode.Decompress)) zs.CopyTo(raw);
				byte[] b = raw.ToArray();
				int stride = iw * ch;
				if (b.Length < (stride + 1) * ih) return false;
				byte[] prev = new byte[stride], cur = new byte[stride];
				Color[] np = new Color[iw * ih];
				for (int row = 0; row < ih; row++)
				{
					int f = b[row * (stride + 1)];
					for (int i = 0; i < stride; i++)
					{
						int x = b[row * (stride + 1) + 1 + i];
						int a = i >= ch ? cur[i - ch] : 0, up = prev[i], c = i >= ch ? prev[i - ch] : 0;
						switch (f)
						{
							case 1: x += a; break;
							case 2: x += up; break;
							case 3: x += (a + up) / 2; break;
							case 4: x += Paeth(a, up, c); break;
						}
						cur[i] = (byte)x;
					}
					int y = ih - 1 - row;
					for (int xi = 0; xi < iw; xi++)
					{
						int o = xi * ch;
						float r = cur[o] / 255f, g = ch >= 3 ? cur[o + 1] / 255f : r, bl = ch >= 3 ? cur[o + 2] / 255f : r;
						float al = ch == 4 ? cur[o + 3] / 255f : ch == 2 ? cur[o + 1] / 255f : 1f;
						np[y * iw + xi] = new Color(r, g, bl, al);
					}
					byte[] t = prev; prev = cur; cur = t;
				}
				w = iw; h = ih; px = np;
				return true;
			}
			catch (Exception) { return false; }
		}

		static int Paeth(int a, int b, int c)
		{
			int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
			return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
		}

		static void Be(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

		static void Chunk(Stream s, string kind, byte[] body)
		{
			byte[] head = new byte[8];
			Be(head, 0, body.Length);
			System.Text.Encoding.ASCII.GetBytes(kind, 0, 4, head, 4);
			s.Write(head, 0, 8);
			s.Write(body, 0, body.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8; i++) crc = Crc(crc, head[i]);
			foreach (byte x in body) crc = Crc(crc, x);
			byte[] tail = new byte[4];
			Be(tail, 0, (int)~crc);
			s.Write(tail, 0, 4);
		}

		static uint Crc(uint crc, byte b)
		{
			crc ^= b;
			for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			return crc;
		}
	}
}
