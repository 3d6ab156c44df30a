/*
 * Loads, scales and saves images. The size-and-byte-limit path fits a file's image into a maximum
 * box while keeping proportions. It then re-encodes the image as JPEG at falling quality until it
 * meets the byte limit or stops getting smaller; only .jpg files are accepted. The GetThumbnail
 * overloads derive a target size from a percentage, a fixed height, or a fixed height or width,
 * and all of them end in Image.GetThumbnailImage. Each file-path overload loads the image,
 * delegates to its Image counterpart and disposes what it loaded.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System;
using System.IO;
using System.Linq;

namespace ElvoNex.Tools
{
	public class BildSkalierer : IBildSkalierer
	{
		public Image HoleBild(string pfad)
		{
			return Image.FromFile(pfad);
		}

		public void SpeichereBild(Image bild, string pfad)
		{
			bild.Save(pfad);
		}

		/// <summary>
		/// Overwrites the source file. This works because the original loaded by Image.FromFile,
		/// which locks the file, is already disposed inside _ReduziereBildGroesse before Save runs.
		/// </summary>
		public void VerkleinereUndSpeichereBild(string dateiname, int maxWidth, int maxHeight, int maxBytes)
		{
			using (var bild = _ReduziereBildGroesse(dateiname, maxWidth, maxHeight, maxBytes))
				this.SpeichereBild(bild, dateiname);
		}

		public Image VerkleinereBild(string dateiname, int maxWidth, int maxHeight, int maxBytes)
		{
			return _ReduziereBildGroesse(dateiname, maxWidth, maxHeight, maxBytes);
		}

		private Image _ReduziereBildGroesse(string dateiname, int maxWidth, int maxHeight, int maxBytes)
		{
			using (var originalImage = Image.FromFile(dateiname))
			{
				var size = originalImage.Size;
				if (size.Width > maxWidth || size.Height > maxHeight)
					size = _PasseGroesseAn(size, maxWidth, maxHeight);

				using (Image resizedImage = new Bitmap(originalImage, size))
				{
					// Case-insensitive, but only .jpg is handled; .jpeg and every other extension
					// throw NotImplementedException.
					var format = System.IO.Path.GetExtension(dateiname).ToLower();
					EncoderParameters encoderParameters;
					ImageCodecInfo imageCodecInfo;
					switch (format)
					{
						case ".jpg":
							encoderParameters = new EncoderParameters(1);
							imageCodecInfo = this._EncoderInfo(ImageFormat.Jpeg);
							break;
						default:
							throw new NotImplementedException("Nicht-Unterstütztes Bildformat");
					}

					// Quality starts at 100 and drops by 10 per pass. The loop stops when the
					// output fits maxBytes or is no smaller than the previous pass. For example,
					// 900 KB at 100, then 600 KB at 90, then 610 KB at 80 returns the 610 KB
					// result.
					var quality = 100;
					long vorherigeLaenge = 0;
					while (true)
					{
						encoderParameters.Param[0] = new EncoderParameter(Encoder.Quality, quality);
						using (var neuesBild = new MemoryStream())
						{
							resizedImage.Save(neuesBild, imageCodecInfo, encoderParameters);
							if (neuesBild.Length <= maxBytes || (vorherigeLaenge > 0 && vorherigeLaenge <= neuesBild.Length))
							{
								// Decodes from a new stream holding a copy of the bytes, because
								// neuesBild is disposed on leaving its using block while the
								// returned Image still needs a stream.
								return Image.FromStream(new MemoryStream(neuesBild.ToArray()));
							}
							else
								vorherigeLaenge = neuesBild.Length;
						}
						quality -= 10;
					}
				}
			}
		}

		private static Size _PasseGroesseAn(Size size, int width, int height)
		{
			// Keeps the aspect ratio within the given width and height, e.g. 4000x3000 within
			// 800x800 gives 800x600.
			float verhaeltnis = Math.Min((float)width / size.Width, (float)height / size.Height);
			return new Size(Convert.ToInt32(size.Width * verhaeltnis), Convert.ToInt32(size.Height * verhaeltnis));
		}

		/// <summary>
		/// Yields null when no installed encoder matches the format.
		/// </summary>
		private ImageCodecInfo _EncoderInfo(ImageFormat format)
		{
			return ImageCodecInfo.GetImageEncoders()
				.FirstOrDefault(x => x.FormatID == format.Guid);
		}

		// Methods for Thumbnails:
		public Image GetThumbnail(string strFilename, double nScalePercentage)
		{
			Image imgPhoto = Image.FromFile(strFilename);
			Image imgOut = this.GetThumbnail(imgPhoto, nScalePercentage);
			imgPhoto.Dispose();
			return imgOut;
		}

		public Image GetThumbnail(Image imgFullSize, double nScalePercentage)
		{
			// A percentage outside 0.01 to 99.99 throws an exception
			if (nScalePercentage < 0.01 || nScalePercentage > 99.99)
				throw new ArgumentException("Scale percentage must be between 0.01 and 99.99");

			// Get Width, Height of Fullsize Image:
			int nW = imgFullSize.Width;
			int nH = imgFullSize.Height;

			// Calculate new Width, Height
			nW = (int)(nW * (nScalePercentage / 100));
			// The cast truncates, e.g. 401×301 at 25 % gives 100×75.
			nH = (int)(nH * (nScalePercentage / 100));

			// Return our ThumbNailImage
			return this.GetThumbnail(imgFullSize, nW, nH);
		}

		public Image GetThumbnail(string strFilename, int nWidth, int nHeight)
		{
			Image imgPhoto = Image.FromFile(strFilename);
			Image imgOut = this.GetThumbnail(imgPhoto, nWidth, nHeight);
			imgPhoto.Dispose();
			return imgOut;
		}

		public Image GetThumbnail(Image imgFullSize, int nWidth, int nHeight)
		{
			// The abort callback returns false, so thumbnail generation is never cancelled.
			Image.GetThumbnailImageAbort dummyCallBack =
				new Image.GetThumbnailImageAbort(_AbortThumbnailGeneration);
			return imgFullSize.GetThumbnailImage(nWidth, nHeight,
				dummyCallBack, IntPtr.Zero);
		}

		private static bool _AbortThumbnailGeneration()
		{
			return false;
		}

		public Image GetThumbnail(string strFilename, int nPixelSize)
		{
			Image imgPhoto = Image.FromFile(strFilename);
			Image imgOut = this.GetThumbnail(imgPhoto, nPixelSize);
			imgPhoto.Dispose();
			return imgOut;
		}

		/// <summary>
		/// Fixes the height at nPixelSize and scales the width by a whole-number percentage that is
		/// truncated first. For example, 1000×600 at 100 px gives 100*100/600 = 16.67, truncated to
		/// 16 %, so the width is 160 rather than 166.
		/// </summary>
		public Image GetThumbnail(Image imgFullSize, int nPixelSize)
		{
			// Calculate the new AbsoluteSizePercentage
			int nNewAbsoluteSizePercentage = (int)((nPixelSize * 100.0) / imgFullSize.Height);

			int nTempWidth = (int)(imgFullSize.Width *
				(nNewAbsoluteSizePercentage / 100.00));

			return this.GetThumbnail(imgFullSize, nTempWidth, nPixelSize);
		}

		public Image GetThumbnail(string strFilename, int nPixelSize,
			bool bPortrait)
		{
			Image imgPhoto = Image.FromFile(strFilename);
			Image imgOut = this.GetThumbnail(imgPhoto, nPixelSize, bPortrait);
			imgPhoto.Dispose();
			return imgOut;
		}

		public Image GetThumbnail(Image imgFullSize, int nPixelSize,
			bool bPortrait)
		{
			int nTempWidth = imgFullSize.Width;
			int nTempHeight = imgFullSize.Height;

			int nNewAbsoluteSizePercentage;
			// Portrait fixes the height at nPixelSize, landscape fixes the width; the other side
			// uses the same truncated percentage.
			if (bPortrait)
			{
				// Calculate the new AbsoluteSizePercentage
				nNewAbsoluteSizePercentage = (int)((nPixelSize * 100.0) / nTempHeight);
				nTempWidth = (int)(nTempWidth * (nNewAbsoluteSizePercentage / 100.00));
				nTempHeight = nPixelSize;
			}
			else
			{
				// Calculate the new AbsoluteSizePercentage
				nNewAbsoluteSizePercentage = (int)((nPixelSize * 100.0) / nTempWidth);
				nTempHeight = (int)(nTempHeight * (nNewAbsoluteSizePercentage / 100.00));
				nTempWidth = nPixelSize;
			}

			return this.GetThumbnail(imgFullSize, nTempWidth, nTempHeight);
		}
	}
}
