using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace ElvoNex.Tools.CsvExport
{
    #region openFENNEBEX
    /// <summary>
    /// Wandelt ein T-Export in ein T2-Export-Tabellen-Objekt um.
    ///
    /// </summary>
    /// <typeparam name="T1">Stammdaten-Export-Objekt</typeparam>
    /// <typeparam name="T2">CSV-Import-Objekt</typeparam>
    public abstract class CsvWandlerBasis<T1, T2> : ICsvWandler<T1, T2>
    {
        #region ICsvWandler-Member

        /// <summary>
        /// Wandelt das T1-Export-Objekt in CSV-Import-Objekt (T2) um.
        ///
        /// </summary>
        /// <param name="export"></param>
        /// <returns>CSV-Import-Objekt (T2)</returns>
        public T2 Wandle(T1 export)
        {
            // The public entry point only forwards, so derived classes change behaviour through
            // _Wandle.
            return _Wandle(export);
        }

        /// <summary>
        /// Wandelt das die T1-Export-Liste in CSV-Import-Objekte (T2) um.
        ///
        /// </summary>
        /// <param name="liste"></param>
        /// <returns>CSV-Import-Objekt-Liste (T2)</returns>
        public List<T2> Wandle(ObservableCollection<T1> liste)
        {
            // The whole converted list is held in memory, unlike the row-by-row path of the export
            // writer.
            return _Wandle(liste);
        }

        #endregion ICsvWandler-Member

        #region Basis-Methoden

        /// <summary>
        /// Wandelt das einzelne Stammdaten-Export-Objekt in ein CSV-Import-Objekt um.
        ///
        /// Eine von dieser Klasse erbende Klasse muss diese Methode ueberschreiben und
        /// implementieren.
        /// </summary>
        /// <param name="export"></param>
        /// <returns></returns>
        protected abstract T2 _Wandle(T1 export);

        /// <summary>
        /// Wandelt die Stammdaten-Export-Liste in CSV-Import-Objekt-Liste um.
        ///
        /// Die Basis-Methode kann bei Bedarf ueberschrieben werden.
        /// </summary>
        /// <param name="liste"></param>
        /// <returns></returns>
        protected virtual List<T2> _Wandle(ObservableCollection<T1> liste)
        {
            // Entries are converted in the order of the collection, and the result has the same
            // length.
            return liste
                .Select(_Wandle)
                .ToList();
        }

        #endregion Basis-Methoden

        #region Helfer-Methoden

        /// <summary>
        /// Erstellt aus einem Stringwert den decimal-Wert.
        ///
        /// Hintergrund: Die Tabellenspalten im Stammdaten-Export können den String nicht zu decimal konvertieren, da ein Double-Wert
        /// im Format "2,0E-03" folgende Zeichen erhält. Darüber hinaus weiß die Convert-Klasse nicht,
        /// in welchem Format die Zahl erstellt wurde.
        /// </summary>
        /// <param name="stringWert"></param>
        /// <returns></returns>
        protected decimal? _ErmittleDecimalAus(string stringWert)
        {
            // An empty or null string gives null, not zero, so the caller can tell a missing value
            // from 0.
            if (string.IsNullOrEmpty(stringWert))
            {
                return null;
            }

            decimal wert;

            // TryParse uses the current culture, so "2,5" reads as 2.5 under German settings, and
            // accepts an exponent such as "2,0E-03"; a value it cannot parse gives null instead of
            // an exception.
            return decimal.TryParse(stringWert, NumberStyles.Number | NumberStyles.AllowExponent, CultureInfo.CurrentCulture, out wert) == false
                ? (decimal?)null
                : wert;
        }

        /// <summary>
        /// Erstellt aus einem Stringwert den int-Wert.
        ///
        /// Hintergrund: Die Tabellenspalten im Stammdaten-Export können den String nicht zu decimal konvertieren, da ein Double-Wert
        /// im Format "2,0E-03" folgende Zeichen erhält. Darüber hinaus weiß die Convert-Klasse nicht,
        /// in welchem Format die Zahl erstellt wurde.
        /// </summary>
        /// <param name="stringWert"></param>
        /// <returns></returns>
        protected int? _ErmittleIntAus(string stringWert)
        {
            // An empty input gives null, like the decimal variant.
            if (string.IsNullOrEmpty(stringWert))
            {
                return null;
            }

            int wert;

            // A value with decimals or beyond the int range gives null.
            return int.TryParse(stringWert, out wert) == false
                ? (int?)null
                : wert;
        }

        #endregion Helfer-Methoden
    }
    #endregion openFENNEBEX
}
