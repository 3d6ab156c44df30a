/*
 * Resolves a requested interface type to a fresh instance by comparing typeof(T) with three known
 * interfaces and calling the matching static delegate. The delegates are internal and replaceable,
 * and Reset puts the default creators back. Any other type, and every call of the parameterized
 * overload, returns null.
 */
using System;
using Implementationen;
using GlobaleDefinitionen;

namespace ElvoNex
{
	public class BasisFabrik : IFabrik
	{
		public T Erzeuge<T>()
			where T : class
		{
			if (typeof(T) == typeof(IDateiSchreiber))
				return (T)(object)_DateiSchreiber();
			if (typeof(T) == typeof(IDateiZipper))
				return (T)(object)_DateiZipper();
			if (typeof(T) == typeof(IVerzeichnisBasisOperationen))
				return (T)(object)_VerzeichnisBasisOperationen();

			return default(T);
		}

		public T Erzeuge<T>(object parameter)
			where T : class
		{
			return default(T);
		}

		internal static Func<IDateiSchreiber> _DateiSchreiber = () => new DateiSchreiber();
		internal static Func<IDateiZipper> _DateiZipper = () => new DateiZipper();
		internal static Func<IVerzeichnisBasisOperationen> _VerzeichnisBasisOperationen = () => new VerzeichnisBasisOperationen();

		public static void Reset()
		{
			_DateiSchreiber = () => new DateiSchreiber();
			_DateiZipper = () => new DateiZipper();
			_VerzeichnisBasisOperationen = () => new VerzeichnisBasisOperationen();
		}

		public static IVerzeichnisBasisOperationen VerzeichnisBasisOperationen
		{
			get { return _VerzeichnisBasisOperationen(); }
		}
	}
}
