/*
 * Declares converting T1 to T2, either singly or from an ObservableCollection into a List.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ElvoNex.Tools.CsvExport
{
    public interface ICsvWandler<T1, T2>
    {
        T2 Wandle(T1 export);
        List<T2> Wandle(ObservableCollection<T1> liste);
    }
}
