/*
 * Joins the editor number, zero-padded to four characters (7 gives 0007), a hyphen, and the
 * current time formatted as yyMMddHHmmssfff.
 */
using Implementationen;
using GlobaleDefinitionen.Extensions;

namespace ElvoNex.Tools.Basis
{
	public class PcNameErsteller : IPcNameErsteller
	{
		public string Erstelle(short editor)
		{
			string editorFeld = editor.ToString().KuerzeAuf(4).PadLeft(4, '0');
			string datum = DatumsBereitsteller.Jetzt().ToString("yyMMddHHmmssfff");
			return editorFeld + "-" + datum;
		}
	}
}
