// Stand-in for the Unity engine: textures. Sizes are real (read from PNG/JPEG headers) and
// EncodeToPNG writes a real PNG; there is no renderer, so its pixels are blank.
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's textures without a renderer: Texture2D reads only its size from PNG or JPEG
	/// headers, EncodeToPNG writes a valid PNG of blank pixels at that size, and WebCamTexture
	/// plays one camera whose frames stay blank.
	/// </summary>
	public enum TextureFormat { RGB24 = 3, ARGB32 = 5, RGB565 = 7 }
	public enum RenderTextureFormat { ARGB32 = 0 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width; this.height = height; this.format = format;
		}
		public TextureFormat format { get; private set; }

		// Reads the size from PNG or JPEG data; anything else leaves the 8x8 "missing image" texture.
		public bool LoadImage(byte[] data)
		{
			// JPEG data is also given ARGB32 here, whereas Unity loads JPEG into RGB24.
			if (TryReadSize(data, out int w, out int h)) { width = w; height = h; format = TextureFormat.ARGB32; return true; }
			width = height = 8;
			return false;
		}
		internal static bool TryReadSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null) return false;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				w = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
				h = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
				return w > 0 && h > 0;
			}
			if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
			for (int i = 2; i + 9 < d.Length;)
			{
				if (d[i] != 0xFF) { i++; continue; }
				int marker = d[i + 1];
				if (marker == 0xFF) { i++; continue; }
				if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7)) { i += 2; continue; }
				int len = d[i + 2] << 8 | d[i + 3];
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
				{
					h = d[i + 5] << 8 | d[i + 6];
					w = d[i + 7] << 8 | d[i + 8];
					return w > 0 && h > 0;
				}
				i += 2 + len;
			}
			return false;
		}

		/// <summary>
		/// These do nothing here, whereas Unity uploads changed pixels to the GPU and copies pixels
		/// from the active render target.
		/// </summary>
		public void Apply() { }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }

		public byte[] EncodeToPNG()
		{
			bool alpha = format != TextureFormat.RGB24 && format != TextureFormat.RGB565;
			int bpp = alpha ? 4 : 3;
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
			{
				var row = new byte[1 + width * bpp];
				for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
			var ihdr = new byte[13];
			Put32(ihdr, 0, width); Put32(ihdr, 4, height);
			ihdr[8] = 8; ihdr[9] = (byte)(alpha ? 6 : 2);
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Put32(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			var head = new byte[8];
			Put32(head, 0, data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			s.Write(head);
			s.Write(data);
			uint crc = 0xFFFFFFFF;
			crc = Crc(crc, head, 4, 4);
			crc = Crc(crc, data, 0, data.Length);
			var tail = new byte[4];
			Put32(tail, 0, (int)(crc ^ 0xFFFFFFFF));
			s.Write(tail);
		}
		static uint[] crcTable;
		static uint Crc(uint crc, byte[] b, int off, int len)
		{
			if (crcTable == null)
			{
				var t = new uint[256];
				for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1; t[n] = c; }
				crcTable = t;
			}
			for (int i = off; i < off + len; i++) crc = crcTable[(crc ^ b[i]) & 0xFF] ^ (crc >> 8);
			return crc;
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) { return new RenderTexture { width = width, height = height }; }
		public static void ReleaseTemporary(RenderTexture temp) { }
	}

	public struct WebCamDevice
	{
		public string name { get; internal set; }
		public bool isFrontFacing { get; internal set; }
	}

	// One back-facing camera that plays and stops; frames stay blank. Like a phone's, its size and
	// its rotation (90 degrees, a portrait screen) are known only while it plays.
	public class WebCamTexture : Texture
	{
		public static WebCamDevice[] devices { get { return new[] { new WebCamDevice { name = "Camera 0", isFrontFacing = false } }; } }
		public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
		{
			this.requestedWidth = requestedWidth; this.requestedHeight = requestedHeight;
		}
		public int requestedWidth { get; set; }
		public int requestedHeight { get; set; }
		public bool isPlaying { get; private set; }
		public int videoRotationAngle { get { return isPlaying ? 90 : 0; } }
		public override int width { get { return isPlaying ? requestedWidth : 16; } }
		public override int height { get { return isPlaying ? requestedHeight : 16; } }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
