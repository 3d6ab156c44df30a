/*
 * Stand-in for the parts of Windows' gdi32.dll and user32.dll that BildKonverter calls
 * (CreateDIBSection, CreateCompatibleDC, SelectObject, BitBlt, DeleteDC, DeleteObject, GetDC,
 * ReleaseDC), for Mono on Linux. Bitmap handles are libgdiplus GpBitmap pointers, as Mono's
 * Bitmap.GetHbitmap returns and Bitmap.FromHbitmap takes. ElvoNex.dll.config maps gdi32.dll and
 * user32.dll to this library.
 */
#include <stdlib.h>
#include <string.h>

typedef int GpStatus;
typedef void GpBitmap;

typedef struct { int X, Y, Width, Height; } GpRect;

/* Six public fields; libgdiplus writes private ones after them, hence the reserve. */
typedef struct {
	unsigned int Width, Height;
	int Stride;
	int PixelFormat;
	unsigned char *Scan0;
	void *Reserved;
	unsigned char privat[256];
} BitmapData;

typedef struct {
	unsigned int Flags, Count;
	unsigned int Entries[256];
} ColorPalette;

typedef struct {
	unsigned int biSize;
	int biWidth, biHeight;
	short biPlanes, biBitCount;
	unsigned int biCompression, biSizeImage;
	int biXPelsPerMeter, biYPelsPerMeter;
	unsigned int biClrUsed, biClrImportant;
	unsigned int cols[256];
} BITMAPINFO;

typedef struct { GpBitmap *bitmap; } DC;

GpStatus GdipCreateBitmapFromScan0(int width, int height, int stride, int format, unsigned char *scan0, GpBitmap **bitmap);
GpStatus GdipSetImagePalette(GpBitmap *image, const ColorPalette *palette);
GpStatus GdipGetImagePalette(GpBitmap *image, ColorPalette *palette, int size);
GpStatus GdipGetImagePixelFormat(GpBitmap *image, int *format);
GpStatus GdipGetImageWidth(GpBitmap *image, unsigned int *width);
GpStatus GdipGetImageHeight(GpBitmap *image, unsigned int *height);
GpStatus GdipBitmapLockBits(GpBitmap *bitmap, const GpRect *rect, unsigned int flags, int format, BitmapData *data);
GpStatus GdipBitmapUnlockBits(GpBitmap *bitmap, BitmapData *data);
GpStatus GdipDisposeImage(GpBitmap *image);

#define PixelFormat1bppIndexed 0x00030101
#define PixelFormat4bppIndexed 0x00030402
#define PixelFormat8bppIndexed 0x00030803
#define PixelFormat32bppARGB 0x0026200A
#define ImageLockModeRead 1
#define ImageLockModeWrite 2
#define SRCCOPY 0x00CC0020

void *GetDC(void *hwnd)
{
	return calloc(1, sizeof(DC));
}

int ReleaseDC(void *hwnd, void *hdc)
{
	free(hdc);
	return 1;
}

void *CreateCompatibleDC(void *hdc)
{
	return calloc(1, sizeof(DC));
}

int DeleteDC(void *hdc)
{
	free(hdc);
	return 1;
}

void *SelectObject(void *hdc, void *hgdiobj)
{
	DC *dc = hdc;
	void *vorher = dc->bitmap;
	dc->bitmap = hgdiobj;
	return vorher;
}

int DeleteObject(void *hObject)
{
	return hObject != NULL && GdipDisposeImage(hObject) == 0;
}

void *CreateDIBSection(void *hdc, const BITMAPINFO *bmi, unsigned int usage, void **bits, void *hSection, unsigned int offset)
{
	GpBitmap *bitmap = NULL;
	ColorPalette palette;
	unsigned int i;
	int format;

	switch (bmi->biBitCount) {
	case 1: format = PixelFormat1bppIndexed; break;
	case 4: format = PixelFormat4bppIndexed; break;
	case 8: format = PixelFormat8bppIndexed; break;
	default: return NULL;
	}

	if (GdipCreateBitmapFromScan0(bmi->biWidth, abs(bmi->biHeight), 0, format, NULL, &bitmap) != 0)
		return NULL;

	/* RGBQUAD holds blue in the low byte, as ARGB does; GDI ignores the reserved byte. */
	palette.Flags = 0;
	palette.Count = bmi->biClrUsed > 0 && bmi->biClrUsed <= 256 ? bmi->biClrUsed : 1u << bmi->biBitCount;
	for (i = 0; i < palette.Count; i++)
		palette.Entries[i] = 0xFF000000u | (bmi->cols[i] & 0x00FFFFFFu);
	GdipSetImagePalette(bitmap, &palette);

	if (bits != NULL)
		*bits = NULL;
	return bitmap;
}

static unsigned int _NaechsteFarbe(const ColorPalette *palette, unsigned int argb)
{
	unsigned int i, beste = 0;
	long besterAbstand = -1;
	int r = (argb >> 16) & 255, g = (argb >> 8) & 255, b = argb & 255;

	for (i = 0; i < palette->Count; i++) {
		int dr = r - (int)((palette->Entries[i] >> 16) & 255);
		int dg = g - (int)((palette->Entries[i] >> 8) & 255);
		int db = b - (int)(palette->Entries[i] & 255);
		long abstand = (long)dr * dr + (long)dg * dg + (long)db * db;
		if (besterAbstand < 0 || abstand < besterAbstand) {
			besterAbstand = abstand;
			beste = i;
		}
	}
	return beste;
}

int BitBlt(void *hdcDst, int xDst, int yDst, int w, int h, void *hdcSrc, int xSrc, int ySrc, int rop)
{
	GpBitmap *ziel = ((DC *)hdcDst)->bitmap, *quelle = ((DC *)hdcSrc)->bitmap;
	unsigned int zielBreite, zielHoehe, quellBreite, quellHoehe;
	int format, bpp, x, y, ok;
	ColorPalette palette;
	BitmapData zielDaten, quellDaten;
	GpRect zielRechteck, quellRechteck;

	if (rop != SRCCOPY || ziel == NULL || quelle == NULL)
		return 0;

	GdipGetImageWidth(ziel, &zielBreite);
	GdipGetImageHeight(ziel, &zielHoehe);
	GdipGetImageWidth(quelle, &quellBreite);
	GdipGetImageHeight(quelle, &quellHoehe);
	GdipGetImagePixelFormat(ziel, &format);

	switch (format) {
	case PixelFormat1bppIndexed: bpp = 1; break;
	case PixelFormat4bppIndexed: bpp = 4; break;
	case PixelFormat8bppIndexed: bpp = 8; break;
	default: return 0;
	}

	/* Clip the block to both bitmaps. */
	if (w > (int)zielBreite - xDst) w = (int)zielBreite - xDst;
	if (w > (int)quellBreite - xSrc) w = (int)quellBreite - xSrc;
	if (h > (int)zielHoehe - yDst) h = (int)zielHoehe - yDst;
	if (h > (int)quellHoehe - ySrc) h = (int)quellHoehe - ySrc;
	if (w <= 0 || h <= 0)
		return 1;

	memset(&palette, 0, sizeof(palette));
	if (GdipGetImagePalette(ziel, &palette, sizeof(palette)) != 0 || palette.Count == 0)
		return 0;

	zielRechteck = (GpRect){ xDst, yDst, w, h };
	quellRechteck = (GpRect){ xSrc, ySrc, w, h };
	memset(&zielDaten, 0, sizeof(zielDaten));
	memset(&quellDaten, 0, sizeof(quellDaten));

	if (GdipBitmapLockBits(quelle, &quellRechteck, ImageLockModeRead, PixelFormat32bppARGB, &quellDaten) != 0)
		return 0;
	ok = GdipBitmapLockBits(ziel, &zielRechteck, ImageLockModeRead | ImageLockModeWrite, format, &zielDaten) == 0;

	for (y = 0; ok && y < h; y++) {
		const unsigned int *quellZeile = (const unsigned int *)(quellDaten.Scan0 + (long)y * quellDaten.Stride);
		unsigned char *zielZeile = zielDaten.Scan0 + (long)y * zielDaten.Stride;
		for (x = 0; x < w; x++) {
			unsigned int index = _NaechsteFarbe(&palette, quellZeile[x]);
			int bit = x * bpp, schiebe = 8 - bpp - bit % 8;
			unsigned char maske = (unsigned char)(((1 << bpp) - 1) << schiebe);
			zielZeile[bit / 8] = (unsigned char)((zielZeile[bit / 8] & ~maske) | ((index << schiebe) & maske));
		}
	}

	if (ok)
		GdipBitmapUnlockBits(ziel, &zielDaten);
	GdipBitmapUnlockBits(quelle, &quellDaten);
	return ok;
}
