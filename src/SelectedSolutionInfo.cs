/*
 * Holds a chosen filter solution's ID, name and default flag.
 */
namespace UFIDA.U8.UAP.Runtime.Filter
{
    public class SelectedSolutionInfo
    {
        public bool IsDefault { get; set; }
        public string SolutionID { get; set; }
        public string SolutionName { get; set; }
    }
}
