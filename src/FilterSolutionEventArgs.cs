/*
 * Carries a filter solution's id, name and default flag as event data.
 */
using System;

namespace UFIDA.U8.UAP.Runtime.Filter
{
    public class FilterSolutionEventArgs : EventArgs
    {
        public string SolutionId { get; set; }

        public string SolutionName { get; set; }

        public bool IsDefault { get; set; }
    }
}
