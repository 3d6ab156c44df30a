/*
 * Declares generic creation of reference types, optionally with one object parameter.
 */
using System;

namespace GlobaleDefinitionen
{
    public interface IFabrik
    {
        T Erzeuge<T>() where T : class;
        T Erzeuge<T>(Object parameter) where T : class;
    }
}
