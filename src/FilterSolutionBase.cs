/*
 * Groups a set of filter solutions under a title and key in an observable collection.
 */
using System.Collections.ObjectModel;

namespace UFIDA.U8.UAP.Runtime.Filter
{
    public class FilterSolutionBase
    {
        public string Title { get; set; }
        public string Key { get; set; }
        public ObservableCollection<FilterSolution> Solutions { get; set; }
    }
}
