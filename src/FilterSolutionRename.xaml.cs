/*
 * Rename panel for one filter solution. Enter checks the typed name and raises RenameCompleted
 * with that name and the solution passed to the constructor. Cancel raises Canceled. The control
 * only reports through these events, so a subscriber must apply the name.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using UFIDA.U8.Controls;

namespace UFIDA.U8.UAP.Runtime.Filter
{
    public partial class FilterSolutionRename : UserControl
    {
        FilterSolution _solution;

        public FilterSolutionRename(FilterSolution solution)
        {
            this._solution = solution;
            InitializeComponent();
        }

        private void Enter_Click(object sender, RoutedEventArgs e)
        {
            // A name of only whitespace counts as empty: a notice is shown and no event is raised.
            // The name passed on is the untrimmed text.
            if (string.IsNullOrEmpty(this.RenameTxt.Text.Trim()))
            {
                MessageDialog.Notify("InputName");
                return;
            }

            if (this.RenameCompleted != null)
            {
                this.RenameCompleted(this, new FltSluRenameEventArgs { Name = this.RenameTxt.Text, Solution = this._solution });
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            if (this.Canceled != null)
            {
                this.Canceled(this,EventArgs.Empty);
            }
        }

        public event EventHandler Canceled;

        public event FltSluRenameEventHandler RenameCompleted;
    }

    public class FltSluRenameEventArgs : EventArgs
    {
        public string Name { get; set; }
        public FilterSolution Solution { get; set; }
    }

    public delegate void FltSluRenameEventHandler(object sender, FltSluRenameEventArgs e);
}
