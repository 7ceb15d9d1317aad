/*
 * Holds a new filter solution while it is being created and turns the dialog's buttons into
 * events. The constructor gives the solution a fresh GUID string as its id. OKButton requires a
 * non-null name and then raises CreateCompleted with the name, default flag and id, while
 * CancelButton raises CreateCancel.
 */
using System;
using UFIDA.U8.ViewModel.ComponentModel;
using UFIDA.U8.Edit.Data;
using UFIDA.U8.Silverlight.DataSet;
using UFIDA.U8.Controls;
using UFIDA.U8.UAP.Runtime.Filter.Resource;

namespace UFIDA.U8.UAP.Runtime.Filter
{
    /// <summary>
    /// 过滤方案属性模型
    /// </summary>
    public class FilterSolutionPropertyModel : FoundationViewModel
    {
        /// <summary>
        /// The filter this scheme is created for.
        /// </summary>
        string filterId = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public FilterSolutionPropertyModel(string filterId)
        {
            this.filterId = filterId;
            // Each model gets a new random id, so solutions created under the same name still
            // differ.
            solution = new FilterSolution();
            solution.SolutionId = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// 过滤方案模型
        /// </summary>
        public FilterSolution Solution
        {
            get { return solution; }
            set { solution = value; }
        }

        /// <summary>
        /// 创建过滤方案完毕
        /// </summary>
        public event SolutionEventHandler CreateCompleted;

        /// <summary>
        /// 取消创建的事件
        /// </summary>
        public event EventHandler CreateCancel;

        FilterSolution solution = null;

        /// <summary>
        /// 取消按钮点击
        /// </summary>
        public void CancelButton()
        {
            // The solution is cleared only when CreateCancel has a subscriber. Without one the
            // call does nothing; after a cancel, Solution returns null.
            if (this.CreateCancel != null)
            {
                this.solution = null;
                this.CreateCancel(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 确定按钮点击
        /// </summary>
        public void OKButton()
        {
            // Only a null name is rejected, with a notification; an empty string passes this
            // check.
            if (solution.Name == null)
            {
                MessageDialog.Notify(TextResource.Tips4);
                return;
            }
            // With no subscriber, OK does nothing further once the name check passes.
            if (this.CreateCompleted != null)
            {
                this.CreateCompleted(this, new FilterSolutionEventArgs()
                {
                    SolutionName = Solution.Name,
                    IsDefault = solution.IsDefault,
                    SolutionId = solution.SolutionId
                });
            }
        }
    }
}
