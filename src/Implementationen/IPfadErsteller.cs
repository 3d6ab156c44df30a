/*
 * Declares creating a path unless it already exists.
 */
namespace Implementationen
{
    public interface IPfadErsteller
    {
        void ErstellePfadWennErNichtExistiert(string pfad);
    }
}
