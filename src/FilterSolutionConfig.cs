/*
 * Shows the filter solution view in one shared window, either for picking a solution or, through
 * ConfigSolution, for configuring solutions. When a pick completes, SolutionSelected is raised and
 * the window closes. Closing the window raises ConfigCompleted and clears its content.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Controls;
using UFIDA.U8.ViewModel;
using UFIDA.U8.ViewModel.Controls;
using UFIDA.U8.Controls;
using UFIDA.U8.UAP.Runtime.Filter;
using UFIDA.U8.UAP.Runtime.Filter.Resource;
namespace UFIDA.U8.UAP.Runtime.Filter
{
    public class FilterSolutionConfig
    {

        /// <summary>
        /// 选择方案成功事件。
        /// </summary>
        internal event SolutionEventHandler SolutionSelected;

        /// <summary>
        /// 方案配置完成事件。
        /// </summary>
        public event EventHandler ConfigCompleted;

        /// <summary>
        /// A single window instance is reused for each call to ShowView, which keeps one Closed
        /// handler on it, so ConfigCompleted fires once per close.
        /// </summary>
        internal Form configWindow = new Form();
        /// <summary>
        /// ShowView always shows this instance; LoadSolutionConfig copies it into configWindow, so
        /// a selection closes this same window.
        /// </summary>
        Form window = new Form();

        internal void LoadSolutionConfig(string FilterId, string Language)
        {
            View view = CreateView();
            FilterSolutionConfigModel model = CreateModel(FilterId, Language);
            view.ViewModel = model;
            var form = ShowView(view);
            // The handler is attached to each new model, so every load subscribes once.
            // ConfigSolution never attaches it and so never raises SolutionSelected.
            model.SelectSolutionCompleted += model_SelectSolutionCompleted;
            configWindow = form;
        }

        public void ConfigSolution(string FilterId, string Language)
        {

            View view = CreateView();
            FilterSolutionConfigModel model = CreateModel(FilterId, Language);
            // Config mode is set before the model is bound to the view.
            model.IsConfigMode = true;
            view.ViewModel = model;
            ShowView(view);
        }

        void model_SelectSolutionCompleted(object sender, FilterSolutionEventArgs e)
        {
            if (SolutionSelected != null)
            {
                SolutionSelected(this, e);
            }
            // SolutionSelected is raised before the window closes, and the content is cleared only
            // after closing.
            configWindow.Close();
            configWindow.Content = null;
        }

        private Form ShowView(View view)
        {
            window.Title = TextResource.FltSluConfigForm;
            window.Content = view;
            window.Width = 640;
            window.Height = 480;
            window.Closed -= window_Closed;
            window.Closed += window_Closed;
            window.Show();
            return window;
        }

        void window_Closed(object sender, EventArgs e)
        {
            if (ConfigCompleted != null)
            {
                ConfigCompleted(this, EventArgs.Empty);
            }
            // Clearing the content drops the old view, so the next ShowView starts from a freshly
            // created one.
            window.Content = null;
        }


        private static FilterSolutionConfigModel CreateModel(string FilterId, string Language)
        {
            FilterSolutionConfigModel model = new FilterSolutionConfigModel();
            model.Init(FilterId, Language);
            return model;
        }

        private static View CreateView()
        {
            string viewXaml = ResourceLoader.GetViewXaml("FilterSolution/FilterSolutionConfigView.xaml");
            // The as cast yields null when the created object is not a View, and the callers'
            // ViewModel assignment would then throw.
            return Foundation.CreateView(viewXaml) as View;
        }
    }
}
