// Stand-in for Managed DirectX's Microsoft.DirectX.Direct3D: a renderer that draws nothing, with only
// the members that the library calls. What the library reads back is real: a Texture keeps its
// pixels (one A8R8G8B8 int each), fonts measure text with System.Drawing, and TextureLoader reads
// uncompressed 32-bit TGA files.
using System;
using System.Drawing;
using System.IO;

namespace Microsoft.DirectX.Direct3D
{
	public enum Cull { None }
	public enum ColorSource { Color1 }
	public enum Blend { SourceAlpha, InvSourceAlpha }
	[Flags] public enum VertexFormats { Transformed = 0x4, Diffuse = 0x40 }
	public enum PrimitiveType { LineList, LineStrip, TriangleStrip }
	public enum Format { A8R8G8B8 }
	public enum Pool { Managed }
	public enum Usage { }
	public enum SpriteFlags { AlphaBlend }
	[Flags] public enum LockFlags { ReadOnly = 0x10 }
	[Flags] public enum DrawTextFormat { WordBreak = 0x10, NoClip = 0x100 }

	public class RenderStates
	{
		public Cull CullMode { get; set; }
		public bool ZBufferWriteEnable { get; set; }
		public ColorSource DiffuseMaterialSource { get; set; }
		public bool AlphaBlendEnable { get; set; }
		public Blend SourceBlend { get; set; }
		public Blend DestinationBlend { get; set; }
	}

	public class Device
	{
		private readonly RenderStates render_state = new RenderStates();

		public RenderStates RenderState { get { return render_state; } }

		public VertexFormats VertexFormat { get; set; }

		/// <summary>
		/// The cursor calls do nothing here; on a real Managed DirectX Device they set up and show
		/// the hardware cursor.
		/// </summary>
		public void ShowCursor(bool show) { }

		public void SetCursorProperties(int hotspot_x, int hotspot_y, Surface image) { }

		public void DrawUserPrimitives(PrimitiveType type, int count, object vertices)
		{
			// Draws nothing, but refuses a count that needs more vertices than the array holds.
			int needed = type == PrimitiveType.LineList ? count * 2 : type == PrimitiveType.LineStrip ? count + 1 : count + 2;
			if (count > 0 && needed > ((Array)vertices).Length)
				throw new ArgumentException("primitive count exceeds the vertex data");
		}
	}

	public class CustomVertex
	{
		public struct TransformedColored
		{
			public const VertexFormats Format = VertexFormats.Transformed | VertexFormats.Diffuse;

			public Vector4 Position;
			public int Color;
		}
	}

	public struct SurfaceDescription
	{
		public int Width;
		public int Height;
	}

	public class Surface : IDisposable
	{
		private readonly SurfaceDescription description;

		internal Surface(SurfaceDescription description)
		{
			this.description = description;
		}

		public SurfaceDescription Description { get { return description; } }

		public void Dispose() { }
	}

	public class Texture
	{
		private readonly SurfaceDescription description;
		private readonly int[] pixels;

		/// <summary>
		/// The mip level count, usage, format and pool are ignored and there is one level, so every
		/// level argument below gets the full size; a real mipmapped texture's lower levels are
		/// smaller.
		/// </summary>
		public Texture(Device device, int width, int height, int levels, Usage usage, Format format, Pool pool)
			: this(width, height, new int[width * height])
		{
		}

		internal Texture(int width, int height, int[] pixels)
		{
			description.Width = width;
			description.Height = height;
			this.pixels = pixels;
		}

		public Surface GetSurfaceLevel(int level)
		{
			return new Surface(description);
		}

		public SurfaceDescription GetLevelDescription(int level)
		{
			return description;
		}

		// Hands out the texture's own pixel array, so what is written stays.
		public Array LockRectangle(Type type, int level, LockFlags flags, params int[] ranks)
		{
			return pixels;
		}

		public void UnlockRectangle(int level) { }
	}

	public static class TextureLoader
	{
		// Reads an uncompressed 32-bit TGA (image type 2); BGRA bytes are one little-endian
		// A8R8G8B8 int. Rows run bottom-up unless bit 5 of the descriptor marks a top-left origin.
		public static Texture FromFile(Device device, string path)
		{
			// Only this TGA case is read, at the file's own size; the D3DX loader also reads BMP,
			// PNG, JPG and DDS, and by default rounds sizes up to powers of two.
			byte[] data = File.ReadAllBytes(path);
			if (data.Length < 18 || data[1] != 0 || data[2] != 2 || data[16] != 32)
				throw new InvalidDataException(path + " is not an uncompressed 32-bit TGA file.");
			int width = BitConverter.ToUInt16(data, 12);
			int height = BitConverter.ToUInt16(data, 14);
			int start = 18 + data[0];
			if (data.Length < start + width * height * 4)
				throw new InvalidDataException(path + " is truncated.");
			bool top_down = (data[17] & 0x20) != 0;
			int[] pixels = new int[width * height];
			for (int row = 0; row < height; row++)
			{
				int y = top_down ? row : height - 1 - row;
				Buffer.BlockCopy(data, start + row * width * 4, pixels, y * width * 4, width * 4);
			}
			return new Texture(width, height, pixels);
		}
	}

	public class Sprite
	{
		public Sprite(Device device)
		{
			Transform = Matrix.Identity;
		}

		public Matrix Transform { get; set; }

		public void Begin(SpriteFlags flags) { }

		public void Draw(Texture texture, Rectangle source, Vector3 center, Vector3 position, int color) { }

		public void End() { }
	}

	public struct FontDescription
	{
		public int Height;
	}

	public class Font
	{
		private static readonly Graphics measure = Graphics.FromImage(new Bitmap(1, 1));

		private readonly System.Drawing.Font font;

		public Font(Device device, System.Drawing.Font font)
		{
			this.font = font;
		}

		public FontDescription Description
		{
			get
			{
				FontDescription d;
				d.Height = (int)Math.Ceiling(font.GetHeight(measure));
				return d;
			}
		}

		public Rectangle MeasureString(Sprite sprite, string text, DrawTextFormat format, Color color)
		{
			SizeF size = measure.MeasureString(text, font);
			return new Rectangle(0, 0, (int)Math.Ceiling(size.Width), (int)Math.Ceiling(size.Height));
		}

		public void DrawText(Sprite sprite, string text, Rectangle rect, DrawTextFormat format, Color color) { }
	}
}
