namespace ElvoNex.Tools
{
    /// <summary>
    /// Prepares logos for the receipt printer and its preview.
    /// </summary>
    public interface IBildKonverter
    {
        /// <summary>
        /// Returns the prepared image as BMP bytes.
        /// </summary>
        byte[] KonvertiereBildFuerBondrucker(byte[] bildArray, string dateityp);
        /// <summary>
        /// Returns the prepared image as a Base64 PNG.
        /// </summary>
        string KonvertiereBildFuerVorschau(byte[] bildArray);
    }
}
