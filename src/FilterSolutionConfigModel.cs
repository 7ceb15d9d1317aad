/*
 * Loads a filter's saved solutions into an observable list for a selection window. When the caller
 * picks one, it reports the choice through an event that carries the solution's id, name and
 * default flag.
 */
using System.Collections.ObjectModel;
using UFIDA.U8.ViewModel.ComponentModel;

namespace UFIDA.U8.UAP.Runtime.Filter
{
    /// <summary>
    /// 方案窗口模型：列出过滤器的全部方案，选择方案后通知
    /// </summary>
    public class FilterSolutionConfigModel : FoundationViewModel
    {
        /// <summary>
        /// 过滤器的全部方案，第0项为“请选择方案”
        /// </summary>
        public ObservableCollection<FilterSolution> Solutions { get; private set; }

        /// <summary>
        /// 是否为方案配置模式
        /// </summary>
        public bool IsConfigMode { get; set; }

        /// <summary>
        /// 选择方案完毕
        /// </summary>
        public event SolutionEventHandler SelectSolutionCompleted;

        /// <summary>
        /// 加载过滤器的方案
        /// </summary>
        public void Init(string filterId, string language)
        {
            this.Solutions = GetAllSolutionInfo.GetSolutions(filterId);
        }

        /// <summary>
        /// 选择方案
        /// </summary>
        public void SelectSolution(FilterSolution solution)
        {
            // With no subscriber the choice is dropped silently. The solution argument must not be
            // null, because its members are read to fill the event arguments.
            if (this.SelectSolutionCompleted != null)
            {
                this.SelectSolutionCompleted(this, new FilterSolutionEventArgs()
                {
                    SolutionId = solution.SolutionId,
                    SolutionName = solution.Name,
                    IsDefault = solution.IsDefault
                });
            }
        }
    }
}
