/*
 * Shows a query form that hosts a UAP filter view and reports the filter the user built.
 * ShowFilter stores the filter id and login, builds the view with CreateFilterView and shows the
 * form. The view model's FilterComplete handler copies the filter string and ForSum flag and sets
 * DialogResult, and LoadFilterSolution rebuilds the view for another solution in the same form. On
 * close, Cancel is derived from DialogResult, FilterString is cleared on cancel and Closed is
 * raised, so callers read the results from that event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using UFIDA.U8.UAP.Services.UAPFacade.UI;
using SelsaRo.U8.Framework.Login.UI;
using UFIDA.U8.Controls;
using UFIDA.U8.ViewModel.ComponentModel;
using UFIDA.U8.ViewModel.Controls;
using UFIDA.U8.UAP.Runtime.Filter.Resource;

namespace UFIDA.U8.UAP.Runtime.Filter
{
    /// <summary>
    ///过滤框窗口
    /// </summary>
    public class FilterWindow
    {
        Form form = null;
        string filterId;
        object u8Login;
        /// <summary>
        /// 显示过滤器窗口
        /// </summary>
        /// <param name="filterId">过滤器ID</param>
        /// <param name="u8Login"></param>
        public void ShowFilter(string filterId,object u8Login)
        {
            // Both fields must be set before CreateFilterView runs, because it reads them here and
            // again on every solution reload.
            this.filterId = filterId;
            this.u8Login = u8Login;
            View view = CreateFilterView(null);
            form = new Form() { Content = view, Title = TextResource.QueryForm, Width = 500, Height = 550 };            
            form.Closed += new EventHandler(form_Closed);
            form.Show();
        }
      
        //创建过滤器视图组件
        private View CreateFilterView(string solutionId)
        {
            // The filter id and solution id are formatted into an XML property string; a null
            // solutionId produces an empty id attribute.
            string prop = string.Format(@"<property voucherid=""{0}"" type=""filter"" serviceconfigpath="""" applicationid=""559EAF8D-A08C-4E9D-8F62-0D679357F354"" voucherxaml=""filterView.xaml"" loadmode=""0""><solution id=""{1}"" /></property>",
                filterId,solutionId);
            UAPMenuParameterParser parser = new UAPMenuParameterParser("", prop);
            UAPUserControl filter = new UAPUserControl(parser);

            // u8Login is converted with as, so a value of any other type reaches CreateControl as
            // null.
            View view = filter.CreateControl(u8Login as SelsaRo.U8.Framework.Login.UI.clsLogin, null, null) as View;
            // The filter view model is taken from the second entry of Models. Handlers are
            // attached to that instance for each view built.
            UAPFilterBaseViewModel model = ((FoundationViewModel)view.ViewModel).Models[1] as UAPFilterBaseViewModel;            
            model.FilterComplete += new FilterEventHandler(model_FilterComplete);
            model.LoadFilterSolution += new SolutionEventHandler(model_LoadFilterSolution);
            return view;
        }

        //完成过滤完毕
        void model_FilterComplete(object sender, FilterEventArgs e)
        {
            this.FilterString = e.FilterString;
            this.ForSum = e.ForSum;
            // DialogResult is true only for a filter that was not cancelled, and form_Closed
            // relies on that value.
            this.form.DialogResult = !e.Cancel;
        }

        void model_LoadFilterSolution(object sender, FilterSolutionEventArgs e)
        {
            // A whole new view replaces the form's content, and its model gets its own handlers.
            View view = CreateFilterView(e.SolutionId);
            form.Content = view;
        }

        void form_Closed(object sender, EventArgs e)
        {
            // Cancel is true unless a filter set DialogResult to true; closing the window without
            // filtering cancels too.
            this.Cancel = this.form.DialogResult != true;            
            if (this.Cancel)
            {
                this.FilterString = null;
            }
            if (this.Closed != null)
            {
                this.Closed(this, EventArgs.Empty);
            }
            // Content is detached only after Closed listeners have run.
            form.Content = null;
        }

        /// <summary>
        /// 是否用户已取消过滤
        /// </summary>
        public bool Cancel
        {
            get;
            private set;
        }

        /// <summary>
        /// 过滤后的条件表达式
        /// </summary>
        public string FilterString
        {
            get;
            private set;
        }

        /// <summary>
        /// 用于统计的过滤
        /// </summary>
        public bool ForSum
        {
            get;
            private set;
        }

        /// <summary>
        /// 窗体关闭
        /// </summary>
        public event EventHandler Closed;
    }
}
