/*
 * Tests for the two solution dialogs: creating a named solution and renaming one. They check that
 * a missing or blank name is refused with a printed message and no event. They also check that
 * each dialog's buttons raise its completion or cancel event.
 */
using System.Windows.Controls;
using UFIDA.U8.UAP.Runtime.Filter.Resource;
using Xunit;

namespace UFIDA.U8.UAP.Runtime.Filter.Tests
{
    public class DialogModelTests
    {
        [Fact]
        public void NewSolutionDialogNeedsAName()
        {
            // The filter id is passed only to the model, so this test needs no database rows.
            FilterSolutionPropertyModel model = new FilterSolutionPropertyModel("F1");
            FilterSolutionEventArgs created = null;
            bool canceled = false;
            model.CreateCompleted += (sender, e) => created = e;
            model.CreateCancel += (sender, e) => canceled = true;

            // OK without a name prints the Tips4 message and raises no completion event.
            Assert.Contains(TextResource.Tips4, Db.Output(model.OKButton));
            Assert.Null(created);

            // The id is assigned when the model is built and is carried unchanged into the event.
            string id = model.Solution.SolutionId;
            model.Solution.Name = "月报";
            model.Solution.IsDefault = true;
            model.OKButton();
            Assert.Equal("月报", created.SolutionName);
            Assert.True(created.IsDefault);
            Assert.Equal(id, created.SolutionId);

            // Cancel also drops the solution being edited.
            model.CancelButton();
            Assert.True(canceled);
            Assert.Null(model.Solution);
        }

        [Fact]
        public void RenameDialogButtons()
        {
            FilterSolution solution = new FilterSolution() { SolutionId = "S1", Name = "旧名" };
            FilterSolutionRename rename = new FilterSolutionRename(solution);
            FltSluRenameEventArgs renamed = null;
            bool canceled = false;
            rename.RenameCompleted += (sender, e) => renamed = e;
            rename.Canceled += (sender, e) => canceled = true;
            // The dialog's controls are reached by name, as the form lays them out.
            TextBox name = (TextBox)rename.FindName("RenameTxt");
            Button enter = (Button)rename.FindName("Enter");
            Assert.Equal("确定", enter.Content);

            // A name of only spaces counts as empty.
            name.Text = "  ";
            Assert.Contains("InputName", Db.Output(enter.PerformClick));
            Assert.Null(renamed);

            name.Text = "新名";
            enter.PerformClick();
            Assert.Equal("新名", renamed.Name);
            // The event hands back the same solution object, not a copy, with the new name beside
            // it.
            Assert.Same(solution, renamed.Solution);
            Assert.False(canceled);

            ((Button)rename.FindName("Cancel")).PerformClick();
            Assert.True(canceled);
        }
    }
}
