/*
 * Creates noisy JPEGs with a fixed seed, so the files are the same on each run and their size
 * depends strongly on quality. VerkleinereBild is checked against a reference image built by hand.
 * Its limits on width, height and bytes are also tested, along with the thumbnail overloads, which
 * take a percentage as a double and a pixel count as an int.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ElvoNex.Tools;
using Xunit;

namespace ElvoNex.Tests
{
  public class BildSkaliererTests : TempVerzeichnis
  {
    private readonly IBildSkalierer _Skalierer = new BildSkalierer();

    /// <summary>
    /// Random colours in each pixel keep the JPEG large, so lowering the quality really shrinks the
    /// file.
    /// </summary>
    private string _ErstelleJpeg(string name, int breite, int hoehe)
    {
      var zufall = new Random(1);
      var datei = _Pfad(name);
      using (var bild = new Bitmap(breite, hoehe))
      {
        for (var x = 0; x < breite; x++)
          for (var y = 0; y < hoehe; y++)
            bild.SetPixel(x, y, Color.FromArgb(zufall.Next(256), zufall.Next(256), zufall.Next(256)));
        bild.Save(datei, ImageFormat.Jpeg);
      }
      return datei;
    }

    /// <summary>
    /// Encodes with the JPEG codec at the given quality, to build the expected result independently
    /// of the code under test.
    /// </summary>
    private static byte[] _Jpeg(Image bild, long qualitaet)
    {
      var codec = Array.Find(ImageCodecInfo.GetImageEncoders(), c => c.FormatID == ImageFormat.Jpeg.Guid);
      var parameter = new EncoderParameters(1);
      parameter.Param[0] = new EncoderParameter(Encoder.Quality, qualitaet);
      using (var ms = new MemoryStream())
      {
        bild.Save(ms, codec, parameter);
        return ms.ToArray();
      }
    }

    [Fact]
    public void VerkleinereBild_AufBreiteUndBytebudget()
    {
      // The budget is the byte length of the 200×150 copy encoded at quality 80.
      var datei = _ErstelleJpeg("foto.jpg", 400, 300);
      byte[] qualitaet80;
      using (var original = Image.FromFile(datei))
      using (var verkleinert = new Bitmap(original, 200, 150))
        qualitaet80 = _Jpeg(verkleinert, 80);

      // Quality 100 and 90 exceed the budget, 80 fits it.
      using (var erwartet = (Bitmap)Image.FromStream(new MemoryStream(qualitaet80)))
      using (var bild = (Bitmap)_Skalierer.VerkleinereBild(datei, 200, 500, qualitaet80.Length))
      {
        Assert.Equal(new Size(200, 150), bild.Size);
        Assert.Equal(ImageFormat.Jpeg.Guid, bild.RawFormat.Guid);
        for (var x = 0; x < 200; x += 7)
          for (var y = 0; y < 150; y += 7)
            Assert.Equal(erwartet.GetPixel(x, y), bild.GetPixel(x, y));
      }

      // A budget that no quality reaches ends once the size stops shrinking.
      using (var bild = _Skalierer.VerkleinereBild(datei, 500, 500, 1))
        Assert.Equal(new Size(400, 300), bild.Size);

      // A portrait image is fitted to the height as well, and a narrow one is not enlarged.
      using (var bild = _Skalierer.VerkleinereBild(_ErstelleJpeg("hoch.jpg", 30, 120), 100, 60, 100000))
        Assert.Equal(new Size(15, 60), bild.Size);

      File.Copy(datei, _Pfad("foto.png"));
      // The file keeps its JPEG content, but the .png extension alone makes the call throw
      // NotImplementedException.
      Assert.Throws<NotImplementedException>(() => _Skalierer.VerkleinereBild(_Pfad("foto.png"), 100, 100, 1000));
    }

    [Fact]
    public void VerkleinereUndSpeichereBild_HoleUndSpeichereBild()
    {
      var datei = _ErstelleJpeg("foto.jpg", 400, 300);

      // The file is overwritten in place: 400×300 into 100×100 gives 100×75.
      _Skalierer.VerkleinereUndSpeichereBild(datei, 100, 100, 100000);

      using (var bild = _Skalierer.HoleBild(datei))
      {
        Assert.Equal(new Size(100, 75), bild.Size);
        _Skalierer.SpeichereBild(bild, _Pfad("kopie.jpg"));
      }
      using (var kopie = _Skalierer.HoleBild(_Pfad("kopie.jpg")))
        Assert.Equal(ImageFormat.Jpeg.Guid, kopie.RawFormat.Guid);
    }

    [Fact]
    public void GetThumbnail_ProzentPixelHochUndQuer()
    {
      var datei = _ErstelleJpeg("foto.jpg", 80, 60);

      using (var bild = _Skalierer.HoleBild(datei))
      {
        // As a double, 25 is a percentage: 25% of 80×60 is 20×15.
        Assert.Equal(new Size(20, 15), _Skalierer.GetThumbnail(bild, 25.0).Size);
        // 25 pixels are 41.66 % of the height, truncated to 41 % for the width.
        Assert.Equal(new Size(32, 25), _Skalierer.GetThumbnail(bild, 25).Size);
        // Passing true gives the same result as the default, so the height is the target.
        Assert.Equal(new Size(32, 25), _Skalierer.GetThumbnail(bild, 25, true).Size);
        // Passing false targets the width: 25/80 is 31.25%, truncated to 31%, and 31% of the
        // height of 60 is 18.6, truncated to 18.
        Assert.Equal(new Size(25, 18), _Skalierer.GetThumbnail(bild, 25, false).Size);
        // A percentage of 100 is rejected.
        Assert.Throws<ArgumentException>(() => _Skalierer.GetThumbnail(bild, 100.0));
      }

      Assert.Equal(new Size(40, 30), _Skalierer.GetThumbnail(datei, 50.0).Size);
      // 30 pixels of the height of 60 is 50%, giving 40×30. With false, 30/80 is 37.5%, truncated
      // to 37%, and 37% of 60 is 22.2, truncated to 22.
      Assert.Equal(new Size(40, 30), _Skalierer.GetThumbnail(datei, 30).Size);
      Assert.Equal(new Size(30, 22), _Skalierer.GetThumbnail(datei, 30, false).Size);
    }
  }
}
