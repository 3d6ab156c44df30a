namespace ElvoNex
{
    /// <summary>
    /// Writes timestamped entries into a log file.
    /// </summary>
    public interface ILogSchreiberDatei
    {
        void SchreibeLogeintrag(string eintrag);
    }
}
