/*
 * Prepares image bytes either as BMP bytes (KonvertiereBildFuerBondrucker) or as a Base64 PNG
 * string for a preview. Both paths decode the bytes and scale the image down to fit 250×250 when
 * it is larger. Unless it is already 8- or 4-bit indexed, they then convert it to an 8-bit
 * gray-palette bitmap. That conversion runs through GDI: the source becomes an HBITMAP and is
 * blitted into a DIB section that carries a 256-entry gray palette. Each intermediate Image is
 * disposed as soon as its replacement exists.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace ElvoNex.Tools
{
	public class BildKonverter : IBildKonverter
	{
		[DllImport("gdi32.dll")]
		public static extern bool DeleteObject(IntPtr hObject);

		[DllImport("user32.dll")]
		public static extern IntPtr GetDC(IntPtr hwnd);

		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

		[DllImport("user32.dll")]
		public static extern int ReleaseDC(IntPtr hwnd, IntPtr hdc);

		[DllImport("gdi32.dll")]
		public static extern int DeleteDC(IntPtr hdc);

		[DllImport("gdi32.dll")]
		public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

		[DllImport("gdi32.dll")]
		public static extern int BitBlt(IntPtr hdcDst, int xDst, int yDst, int w, int h, IntPtr hdcSrc, int xSrc, int ySrc, int rop);
		/// <summary>
		/// BitBlt raster operation that copies source pixels unchanged.
		/// </summary>
		private static int SRCCOPY = 13369376;
		private static uint BI_RGB = 0;
		private static uint DIB_RGB_COLORS = 0;

		[DllImport("gdi32.dll")]
		private static extern IntPtr CreateDIBSection(IntPtr hdc, ref BITMAPINFO bmi, uint Usage, out IntPtr bits, IntPtr hSection, uint dwOffset);

		/// <summary>
		/// A BITMAPINFOHEADER followed by a fixed 256-entry color table, laid out sequentially so
		/// CreateDIBSection can read it directly.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct BITMAPINFO
		{
			public uint biSize;
			public int biWidth, biHeight;
			public short biPlanes, biBitCount;
			public uint biCompression, biSizeImage;
			public int biXPelsPerMeter, biYPelsPerMeter;
			public uint biClrUsed, biClrImportant;

			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
			public uint[] cols;
		}

		/// <summary>
		/// Packs the three components into one uint with b in the lowest byte. The code only passes
		/// equal values, which give a gray entry, e.g. 128 gives 0x808080.
		/// </summary>
		static uint MAKERGB(int r, int g, int b)
		{
			return ((uint)(b & 255)) | ((uint)((r & 255) << 8)) | ((uint)((g & 255) << 16));
		}

		/// <summary>
		/// Scaling comes before the palette conversion, so GDI blits at most 250×250 pixels; the
		/// dateityp argument is not read.
		/// </summary>
		public byte[] KonvertiereBildFuerBondrucker(byte[] bildArray, string dateityp)
		{
			Image bild = this._ByteArrayToImage(bildArray);
			if (bild.Height > 250 || bild.Width > 250)
				using (var original = bild)
					bild = this._ReduziereBildGroesse(original, 250, 250);
			// Indexed 8- and 4-bit images pass through unchanged; any other format is reduced to
			// the gray palette.
			if (bild.PixelFormat != PixelFormat.Format8bppIndexed && bild.PixelFormat != PixelFormat.Format4bppIndexed)
				using (var original = bild)
					bild = this._CopyToBpp(original, 8);
			using (bild)
				return this._ImageToByteArray(bild);
		}

		public string KonvertiereBildFuerVorschau(byte[] bildArray)
		{
			Image bild = this._ByteArrayToImage(bildArray);
			if (bild.Height > 250 || bild.Width > 250)
				using (var original = bild)
					bild = this._ReduziereBildGroesse(original, 250, 250);
			if (bild.PixelFormat != PixelFormat.Format8bppIndexed && bild.PixelFormat != PixelFormat.Format4bppIndexed)
				using (var original = bild)
					bild = this._CopyToBpp(original, 8);
			using (bild)
				return this._ByteArrayToBase64String(this._ImageToByteArrayPng(bild));
		}

		private string _ByteArrayToBase64String(byte[] bild)
		{
			return Convert.ToBase64String(bild);
		}

		/// <summary>
		/// The stream is left open because GDI+ reads from it for the whole lifetime of the
		/// returned Image.
		/// </summary>
		private Image _ByteArrayToImage(byte[] bildArray)
		{
			var bildStream = new MemoryStream(bildArray);
			return Image.FromStream(bildStream);
		}

		/// <summary>
		/// Scales by the smaller ratio so both sides fit while keeping proportions. For example,
		/// 1000×500 into 250×250 gives ratioX 0.25 and ratioY 0.5, so the result is 250×125.
		/// </summary>
		private Image _ReduziereBildGroesse(Image image, double maxWidth, double maxHeight)
		{
			double ratioX = 1;
			double ratioY = 1;
			if (image.Height > maxHeight)
				ratioY = maxHeight / image.Height;
			if (image.Width > maxWidth)
				ratioX = maxWidth / image.Width;
			double ratio = Math.Min(ratioX, ratioY);
			var height = Convert.ToInt32(image.Height * ratio);
			var width = Convert.ToInt32(image.Width * ratio);

			Bitmap bitmap = new Bitmap(width, height);
			bitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
			using (Graphics graphic = Graphics.FromImage(bitmap))
			{
				graphic.Clear(Color.Transparent);
				graphic.InterpolationMode = InterpolationMode.HighQualityBicubic;
				graphic.DrawImage(image, new Rectangle(0, 0, width, height));
			}
			return bitmap;
		}

		/// <summary>
		/// Re-encodes as GIF, an indexed format, and decodes from a fresh stream that stays open
		/// for the returned Image.
		/// </summary>
		private Image _KonvertiereImageto8Bit(Image image)
		{
			using (var ms = new MemoryStream())
			{
				image.Save(ms, ImageFormat.Gif);
				return Image.FromStream(new MemoryStream(ms.ToArray()));
			}
		}

		/// <summary>
		/// Each output channel receives 0.3 of red, 0.59 of green and 0.11 of blue, which gives
		/// luminance-weighted gray; alpha is copied unchanged.
		/// </summary>
		private Image _InGraustufenWandeln(Image image)
		{
			Bitmap bitmap = new Bitmap(image.Width, image.Height);
			Graphics g = Graphics.FromImage(bitmap);

			ColorMatrix colorMatrix = new ColorMatrix(new float[][]{
				new float[] {.3f, .3f, .3f, 0, 0},
				new float[] {.59f, .59f, .59f, 0, 0},
				new float[] {.11f, .11f, .11f, 0, 0},
				new float[] {0, 0, 0, 1, 0},
				new float[] {0, 0, 0, 0, 1}
				});

			ImageAttributes attributes = new ImageAttributes();
			attributes.SetColorMatrix(colorMatrix);

			g.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
			g.Dispose();
			return bitmap;
		}

		private byte[] _ImageToByteArray(Image image)
		{
			using (var ms = new MemoryStream())
			{
				image.Save(ms, ImageFormat.Bmp);
				return ms.ToArray();
			}
		}

		private byte[] _ImageToByteArrayPng(Image image)
		{
			using (var ms = new MemoryStream())
			{
				image.Save(ms, ImageFormat.Png);
				return ms.ToArray();
			}
		}

		/// <summary>
		/// Only 1 or 8 bits are accepted, and the cast requires the Image to be a Bitmap. The
		/// source and a new DIB section with the target depth are selected into screen-compatible
		/// memory DCs. BitBlt then copies the pixels, and GDI maps each color onto the palette.
		/// </summary>
		private Bitmap _CopyToBpp(Image image, int bpp)
		{
			Bitmap source = (Bitmap)image;
			if (bpp != 1 && bpp != 8)
				throw new ArgumentException("1 or 8", "bpp");

			int w = source.Width;
			int h = source.Height;
			IntPtr hbm = source.GetHbitmap(); // this is the ORIGINAL

			BITMAPINFO bi = new BITMAPINFO();
			bi.biSize = 40; // BITMAPINFOHEADER
			bi.biWidth = w;
			bi.biHeight = h;
			bi.biPlanes = 1;
			bi.biBitCount = (short)bpp;
			bi.biCompression = BI_RGB;

			// Rounds the width up to a multiple of 8, then divides by 8. For example, w=250 and
			// h=100 give 256*100/8 = 3200.
			bi.biSizeImage = (uint)(((w + 7) & 0xFFFFFFF8) * h / 8);
			bi.biXPelsPerMeter = 1000000;
			bi.biYPelsPerMeter = 1000000;

			// 1 bpp yields 2 entries, black and white; 8 bpp yields 256, a gray ramp filling the
			// whole table.
			uint ncols = (uint)1 << bpp;
			bi.biClrUsed = ncols;
			bi.biClrImportant = ncols;
			bi.cols = new uint[256];

			if (bpp == 1)
			{
				bi.cols[0] = MAKERGB(0, 0, 0);
				bi.cols[1] = MAKERGB(255, 255, 255);
			}
			else
			{
				for (int i = 0; i < ncols; ++i)
				{
					bi.cols[i] = MAKERGB(i, i, i);
				}
			}

			IntPtr pBits;

			IntPtr hbm2 = CreateDIBSection(IntPtr.Zero, ref bi, DIB_RGB_COLORS, out pBits, IntPtr.Zero, 0);

			IntPtr sdc = GetDC(IntPtr.Zero); // this is the SCREEN
			IntPtr hdc = CreateCompatibleDC(sdc);
			SelectObject(hdc, hbm);
			IntPtr hdc2 = CreateCompatibleDC(sdc);
			SelectObject(hdc2, hbm2);
			BitBlt(hdc2, 0, 0, w, h, hdc, 0, 0, SRCCOPY);

			// The managed Bitmap is built first; only after that are both memory DCs, the screen
			// DC and both GDI bitmaps released.
			Bitmap bitmap = Bitmap.FromHbitmap(hbm2);

			DeleteDC(hdc);
			DeleteDC(hdc2);
			ReleaseDC(IntPtr.Zero, sdc);
			DeleteObject(hbm);
			DeleteObject(hbm2);
			return bitmap;
		}
	}
}
