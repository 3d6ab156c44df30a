/*
 * Base for classes that turn one record of type T into a semicolon-separated CSV line. Subclasses
 * implement ErstelleZeileAus and use the protected helpers. Those helpers render null as an empty
 * string, write numbers with a configurable decimal separator, and pass text through
 * AlsStringFuerCsvDateien. _FormatiereCsvZeile builds a composite format template with one
 * placeholder per column.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GlobaleDefinitionen.Extensions;

namespace ElvoNex.Tools.CsvExport
{
	public abstract class CsvExportSatzErstellerBasis<T> : ICsvExportSatzErsteller<T>
	{
		protected const string _Delimiter = ";";
		public abstract string ErstelleZeileAus(T exportCsv);

		/// <summary>
		/// Only "." and "," are accepted; null, empty or anything else falls back to ".". The group
		/// separator is always the other character. Until this is called, ',' is the decimal
		/// separator and '.' the group separator.
		/// </summary>
		public void SetzeDezimaltrennzeichen(string dezimalTrennzeichen)
		{
			if (string.IsNullOrEmpty(dezimalTrennzeichen))
				dezimalTrennzeichen = ".";

			string tausenderTrennzeichen;
			switch (dezimalTrennzeichen)
			{
				case ".":
					tausenderTrennzeichen = ",";
					break;
				case ",":
					tausenderTrennzeichen = ".";
					break;
				default:
					{
						dezimalTrennzeichen = ".";
						tausenderTrennzeichen = ",";
						break;
					}
			}

			this._NumberFormat = new NumberFormatInfo()
			{
				NumberDecimalSeparator = dezimalTrennzeichen,
				NumberGroupSeparator = tausenderTrennzeichen,
			};
		}

		protected string _FormatiereString(string wert)
		{
			return wert.AlsStringFuerCsvDateien();
		}

		/// <summary>
		/// N2 gives two decimals with grouping, e.g. 1234.5 with ',' as decimal separator becomes
		/// 1.234,50.
		/// </summary>
		protected string _FormatiereDecimal(decimal? wert)
		{
			if (wert == null)
				return "";

			return wert?.ToString("N2", this._NumberFormat);
		}

		/// <summary>
		/// The AsString variants format first, then pass the result, including the empty string for
		/// null, through _FormatiereString.
		/// </summary>
		protected string _FormatiereDecimalAsString(decimal? wert)
		{
			return this._FormatiereString(this._FormatiereDecimal(wert));
		}

		protected string _FormatiereByte(byte? wert)
		{
			if (wert == null)
				return "";
			return wert?.ToString("G");
		}

		protected string _FormatiereByteAsString(byte? wert)
		{
			return this._FormatiereString(this._FormatiereByte(wert));
		}

		protected string _FormatiereInt(int? wert)
		{
			if (wert == null)
				return "";
			return wert?.ToString("G");
		}

		protected string _FormatiereIntAsString(int? wert)
		{
			return this._FormatiereString(this._FormatiereInt(wert));
		}

		protected string _FormatiereDateTime(DateTime? datum, string format)
		{
			if (datum == null)
				return "";

			return datum?.ToString(format);
		}

		protected string _FormatiereDateTimeAsString(DateTime? wert, string format)
		{
			return this._FormatiereString(this._FormatiereDateTime(wert, format));
		}

		/// <summary>
		/// Writes 1 or 0, while _FormatiereBoolAsString writes ja or nein; both return an empty
		/// string for null.
		/// </summary>
		protected string _FormatiereBool(bool? wert)
		{
			if (wert == null)
				return "";

			if ((bool)wert)
				return "1";

			return "0";
		}

		protected string _FormatiereBoolAsString(bool? wert)
		{
			if (wert == null)
				return "";

			if ((bool)wert)
				return "ja";
			return "nein";
		}

		/// <summary>
		/// For example, 3 columns give {0};{1};{2}, ready for string.Format with the column values.
		/// </summary>
		protected string _FormatiereCsvZeile(int anzahlSpalten)
		{
			var zeile = new List<string>();
			for (int i = 0; i < anzahlSpalten; i++)
				zeile.Add("{" + i + "}");

			return string.Join(_Delimiter, zeile);
		}

		protected NumberFormatInfo _NumberFormat = new NumberFormatInfo()
		{
			NumberDecimalSeparator = ",",
			NumberGroupSeparator = ".",
		};
	}
}
