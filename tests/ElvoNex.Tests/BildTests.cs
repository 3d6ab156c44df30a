/*
 * Builds a two-coloured PNG and checks both outputs of BildKonverter. The printer output is an
 * 8-bit indexed BMP in grey, and the preview is a Base64 PNG. Both scale 300×200 down to 250
 * pixels wide. A GIF that is already indexed is checked separately, because it keeps its own
 * palette colours.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ElvoNex.Tools;
using Xunit;

namespace ElvoNex.Tests
{
  public class BildTests
  {
    /// <summary>
    /// The left half gets the colour (200, 40, 90) and the right half blue; breite - breite / 2
    /// also covers odd widths.
    /// </summary>
    private static byte[] _ErstellePng(int breite, int hoehe)
    {
      using (var bild = new Bitmap(breite, hoehe))
      using (var g = Graphics.FromImage(bild))
      using (var ms = new MemoryStream())
      {
        g.Clear(Color.FromArgb(200, 40, 90));
        g.FillRectangle(Brushes.Blue, breite / 2, 0, breite - breite / 2, hoehe);
        bild.Save(ms, ImageFormat.Png);
        return ms.ToArray();
      }
    }

    [Fact]
    public void Bondrucker()
    {
      // The type is passed without a dot.
      var bmp = new BildKonverter().KonvertiereBildFuerBondrucker(_ErstellePng(300, 200), "png");
      using (var bild = (Bitmap)Image.FromStream(new MemoryStream(bmp)))
      {
        Assert.Equal(ImageFormat.Bmp.Guid, bild.RawFormat.Guid);
        Assert.Equal(PixelFormat.Format8bppIndexed, bild.PixelFormat);
        // 200 × 250 / 300 = 166.67, which gives a height of 167.
        Assert.Equal(new Size(250, 167), bild.Size);
        // The colours become grey: the left area comes out at 110, the blue area at 85.
        Assert.Equal(Color.FromArgb(110, 110, 110).ToArgb(), bild.GetPixel(40, 80).ToArgb());
        Assert.Equal(Color.FromArgb(85, 85, 85).ToArgb(), bild.GetPixel(200, 80).ToArgb());
      }
    }

    [Fact]
    public void Vorschau()
    {
      // The Base64 text decodes to PNG bytes of the same 250×167 size.
      var png = Convert.FromBase64String(new BildKonverter().KonvertiereBildFuerVorschau(_ErstellePng(300, 200)));
      using (var bild = Image.FromStream(new MemoryStream(png)))
      {
        Assert.Equal(ImageFormat.Png.Guid, bild.RawFormat.Guid);
        Assert.Equal(new Size(250, 167), bild.Size);
      }
    }

    [Fact]
    public void Bondrucker_IndiziertesBildBehaeltSeinePalette()
    {
      byte[] gif;
      using (var quelle = new Bitmap(200, 50))
      using (var ms = new MemoryStream())
      {
        // The colour varies with both x and y, so the GIF encoder has to build a palette.
        for (var x = 0; x < 200; x++)
          for (var y = 0; y < 50; y++)
            quelle.SetPixel(x, y, Color.FromArgb(x, y * 5, 255 - x));
        quelle.Save(ms, ImageFormat.Gif);
        gif = ms.ToArray();
      }

      var bmp = new BildKonverter().KonvertiereBildFuerBondrucker(gif, "gif");
      using (var vorher = (Bitmap)Image.FromStream(new MemoryStream(gif)))
      using (var bild = (Bitmap)Image.FromStream(new MemoryStream(bmp)))
      {
        Assert.Equal(PixelFormat.Format8bppIndexed, bild.PixelFormat);
        // At 200 pixels the width stays below 250, so the image is not scaled.
        Assert.Equal(new Size(200, 50), bild.Size);
        Assert.Equal(vorher.GetPixel(150, 20), bild.GetPixel(150, 20));
        // Different red and green values show that this colour was not turned into grey.
        Assert.NotEqual(bild.GetPixel(150, 20).R, bild.GetPixel(150, 20).G);
      }
    }
  }
}
