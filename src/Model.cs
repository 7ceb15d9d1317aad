/*
 * Declares the filter event delegates and the enum that classifies filter solutions.
 */
using System.Windows;
using System.Windows.Controls;

namespace UFIDA.U8.UAP.Runtime.Filter
{
    public delegate void FilterEventHandler(object sender, FilterEventArgs e);
    public delegate void SolutionEventHandler(object sender, FilterSolutionEventArgs e);

    /// <summary>
    /// 方案类型，公共、个人、高级
    /// </summary>
    public enum SolutionType : int
    {
        Public,
        Customer,
        Advance,
        /// <summary>
        /// GetSolutions gives this type to its placeholder entry.
        /// </summary>
        Null
    }
}
