namespace ElvoNex.Tools.Basis
{
    /// <summary>
    /// Ermittelt den Namen des Computers.
    /// </summary>
    public interface IPcNameErsteller
    {
        /// <returns>
        /// Der Name des Computers
        /// </returns>
        string Erstelle(short editor);
    }
}
