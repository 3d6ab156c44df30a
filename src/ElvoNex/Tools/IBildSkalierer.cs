/*
 * Declares loading, saving, size-limited shrinking and thumbnail creation over
 * System.Drawing.Image, with each GetThumbnail overload taking either a file name or an Image.
 */
using System.Drawing;

namespace ElvoNex.Tools
{
    public interface IBildSkalierer
    {
        Image HoleBild(string pfad);
        void SpeichereBild(Image bild, string pfad);
        /// <summary>
        /// Shrinks the file to the given pixel and byte limits and writes the result back.
        /// </summary>
        void VerkleinereUndSpeichereBild(string dateiname, int maxWidth, int maxHeight, int maxBytes);
        Image VerkleinereBild(string dateiname, int maxWidth, int maxHeight, int maxBytes);
        Image GetThumbnail(string strFilename, double nScalePercentage);
        Image GetThumbnail(Image imgFullSize, double nScalePercentage);

        /// <summary>
        /// Overload resolution picks this int version for an integer literal such as 50, and the
        /// double version above only for 50.0 or a double variable.
        /// </summary>
        Image GetThumbnail(string strFilename, int nPixelSize);
        Image GetThumbnail(Image imgFullSize, int nPixelSize);

        Image GetThumbnail(string strFilename, int nPixelSize, bool bPortrait);
        Image GetThumbnail(Image imgFullSize, int nPixelSize, bool bPortrait);
    }
}
