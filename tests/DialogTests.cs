/*
 * Tests for the filter dialog from end to end, against the databases Db fills.
 * FilterWindow.ShowFilter opens a form, and the tests find it as the last open form. They take its
 * filter model and fill cells, then press Filter or Cancel and read the outcome back from the
 * window. Each test closes or cancels the forms it opens, because the list of open forms is
 * shared. Later tests load a plug-in class by name through the menu-parameter control. They check
 * which hooks run, in what order, and how report choices reach the service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SelsaRo.U8.Framework.Login.UI;
using UFIDA.U8.Controls;
using UFIDA.U8.Edit.Data;
using UFIDA.U8.UAP.Runtime.Filter.Resource;
using UFIDA.U8.UAP.Services.UAPFacade.UI;
using UFIDA.U8.ViewModel.ComponentModel;
using UFIDA.U8.ViewModel.Controls;
using Xunit;

namespace UFIDA.U8.UAP.Runtime.Filter.Tests
{
    public class DialogTests
    {
        /// <summary>
        /// Index 1 relies on the parser being added to Models before the filter model, as
        /// UAPUserControl.CreateControl does.
        /// </summary>
        static UAPFilterBaseViewModel Model(object view)
        {
            return (UAPFilterBaseViewModel)((FoundationViewModel)((View)view).ViewModel).Models[1];
        }

        static void Enter(UAPFilterBaseViewModel model, string column, string value, string hiddenValue)
        {
            FilterDataSource source = model.DataSource;
            // SetData takes a row key, so the key of row 0 (the panel's only row) is looked up
            // first.
            source.SetData(source.GetData(0, source.RowKeyField, 0), column, new EditDataItem() { NewValue = value, NewHiddenValue = hiddenValue });
        }

        [Fact]
        public void FilterDialogGivesTheCondition()
        {
            clsLogin login = Db.SignIn();
            string filterId = Db.NewFilter();
            // The level-2 "Or" item makes a nested group inside the advanced part.
            Db.Solution(filterId, "高级", true, false, true, @"<root><item key=""k1"" editname=""cMemo"" level=""1"" comparesymbol=""like"" logicsymbol=""first"" displayvalue=""x"" />
                  <item key=""k2"" editname=""iMoney"" level=""2"" comparesymbol=""&lt;"" logicsymbol=""Or"" displayvalue=""3"" /></root>");
            FilterWindow window = new FilterWindow();
            int closed = 0;
            window.Closed += (sender, e) => closed++;
            window.ShowFilter(filterId, login);
            Form form = Form.OpenForms.Last();
            Assert.Equal(TextResource.QueryForm, form.Title);

            UAPFilterBaseViewModel model = Model(form.Content);
            // The display text and the hidden code are both set; the condition uses the code.
            Enter(model, "cDep", "销售部", "01");
            model.ForSum = true;
            model.FilterButton();

            Assert.Equal(1, closed);
            Assert.DoesNotContain(form, Form.OpenForms);
            Assert.False(window.Cancel);
            Assert.True(window.ForSum);
            // The common items are joined with "and", and then the advanced condition is appended
            // in parentheses. The date follows the current culture's short format.
            Assert.Equal("cCode = '001' and iMoney >= 10 and iMoney <= 20 and cDepCode = '01' and dDate = '" + DateTime.Parse("2026-01-01").ToShortDateString() + "' and (cMemo like '%x%' or (iMoney < 3))",
                window.FilterString);
        }

        [Fact]
        public void CancelAndRequiredItem()
        {
            clsLogin login = Db.SignIn();
            FilterWindow window = new FilterWindow();
            window.ShowFilter(Db.NewFilter(), login);
            Form form = Form.OpenForms.Last();
            UAPFilterBaseViewModel model = Model(form.Content);
            bool filtered = false;
            model.FilterComplete += (sender, e) => filtered = true;

            // cDep is marked mustinput in the base definition. Filtering without it prints its
            // caption plus NotEmpty, raises nothing and keeps the form open.
            Assert.Contains("部门" + TextResource.NotEmpty, Db.Output(model.FilterButton));
            Assert.False(filtered);
            Assert.Contains(form, Form.OpenForms);

            model.CancelButton();
            Assert.True(window.Cancel);
            Assert.Null(window.FilterString);
            Assert.DoesNotContain(form, Form.OpenForms);

            FilterWindow closedWindow = new FilterWindow();
            closedWindow.ShowFilter(Db.NewFilter(), login);
            // Closing the form directly counts as a cancel, just as the Cancel button does.
            Form.OpenForms.Last().Close();
            Assert.True(closedWindow.Cancel);
        }

        [Fact]
        public void ChoosingASolutionReloadsTheDialog()
        {
            clsLogin login = Db.SignIn();
            string filterId = Db.NewFilter();
            Db.Solution(filterId, "默认", true, true, false, "<root />");
            // This solution is neither default nor public. Its cCode default 009 and its cDep
            // caption should replace the base ones once it is chosen.
            string chosen = Db.Solution(filterId, "月度", false, false, false,
                @"<root><item name=""cCode"" caption=""单号"" position=""1"" iscommon=""1"" descvalue=""009"" commonlogic=""="" multselect=""0"" />
                  <item name=""cDep"" caption=""部门编码"" position=""2"" iscommon=""1"" commonlogic=""="" multselect=""0"" /></root>");
            FilterWindow window = new FilterWindow();
            window.ShowFilter(filterId, login);
            Form form = Form.OpenForms.Last();
            UAPFilterBaseViewModel model = Model(form.Content);

            model.SolutionButton();
            Form solutionForm = Form.OpenForms.Last();
            Assert.Equal(TextResource.FltSluConfigForm, solutionForm.Title);
            FilterSolutionConfigModel solutions = (FilterSolutionConfigModel)((View)solutionForm.Content).ViewModel;
            // Three entries are expected although only two rows are inserted for this filter.
            Assert.Equal(3, solutions.Solutions.Count);
            solutions.SelectSolution(solutions.Solutions.Single(s => s.SolutionId == chosen));

            Assert.DoesNotContain(solutionForm, Form.OpenForms);
            // Choosing a solution closes the list and replaces the dialog's model with a new
            // instance, so the old reference is stale.
            UAPFilterBaseViewModel reloaded = Model(form.Content);
            Assert.NotSame(model, reloaded);
            Assert.Equal("009", reloaded.DataSource.GetData(0, "cCode", 0));
            string message;
            Assert.False(reloaded.DataSource.IsOk(out message));
            // The caption comes from the chosen solution, while the item stays required even
            // though the solution does not say so.
            Assert.Equal("部门编码" + TextResource.NotEmpty, message);

            FilterSolutionConfig config = new FilterSolutionConfig();
            int completed = 0;
            config.ConfigCompleted += (sender, e) => completed++;
            config.ConfigSolution(filterId, "zh-CN");
            Form configForm = Form.OpenForms.Last();
            Assert.True(((FilterSolutionConfigModel)((View)configForm.Content).ViewModel).IsConfigMode);
            configForm.Close();
            // Each close raises ConfigCompleted once, so opening twice counts two.
            Assert.Equal(1, completed);
            config.ConfigSolution(filterId, "zh-CN");
            Form.OpenForms.Last().Close();
            Assert.Equal(2, completed);
            // Cancelling leaves no form open for the following tests.
            model.CancelButton();
        }

        [Fact]
        public void LastValuesAreKept()
        {
            clsLogin login = Db.SignIn();
            string filterId = Db.NewFilter();
            FilterWindow window = new FilterWindow();
            window.ShowFilter(filterId, login);
            UAPFilterBaseViewModel model = Model(Form.OpenForms.Last().Content);
            Enter(model, "cCode", "777", null);
            Enter(model, "cDep", "销售部", "01");
            model.FilterButton();

            FltSrv srv = new FltSrv();
            srv.FltSqlInit(filterId, "zh-CN", null, login.PeriodInfo);
            // The same user and filter find a cache once Filter has run.
            Assert.True(srv.IsExistFilterCache());

            new FilterWindow().ShowFilter(filterId, login);
            UAPFilterBaseViewModel reopened = Model(Form.OpenForms.Last().Content);
            Assert.Equal("777", reopened.DataSource.GetData(0, "cCode", 0));
            // cDep reopens with the stored code "01". The iMoney upper bound still comes from the
            // definition's range default.
            Assert.Equal("01", reopened.DataSource.GetData(0, "cDep", 0));
            Assert.Equal("20", reopened.DataSource.GetData(0, "iMoney" + UFIDA.U8.UAP.Filter.CONSTVALUE.FIELDNAME_RANGETO, 0));
            reopened.CancelButton();

            Db.SignIn();
            FltSrv other = new FltSrv();
            other.FltSqlInit(filterId, "zh-CN", null, login.PeriodInfo);
            // SignIn sets a new user id, and the cache is not found for that user.
            Assert.False(other.IsExistFilterCache());
        }

        /// <summary>
        /// The business module's plug-in, named by serviceconfigpath.
        /// </summary>
        public class Plugin : FilterPluginBase
        {
            /// <summary>
            /// The plug-in is created from its type name, so the test reads the hooks' calls and
            /// the service through static fields.
            /// </summary>
            public static List<string> Calls = new List<string>();
            public static bool AllowFilter;
            public static FltSrv Service;

            /// <summary>
            /// Only hooks carrying IsImplement are expected to run. ReportViewChange lacks it and
            /// never appears in Calls.
            /// </summary>
            [IsImplement]
            public override void CallBack_FilterInit(FltSrv fltSrv)
            {
                Calls.Add("FilterInit");
                Service = fltSrv;
                // Setting a default value runs ValueChange for that cell, which produces the
                // second entry in Calls.
                fltSrv.SetDefaultData("cDep", new EditDataItem() { NewValue = "01" });
            }

            [IsImplement]
            public override void CallBack_ValueChange(EditCellInfo cell, EditDataItem newData, FltSrv fltSrv)
            {
                Calls.Add("ValueChange " + cell.ColumnKey + "=" + newData.NewValue);
            }

            [IsImplement]
            public override bool CallBack_FilterClick(FltSrv fltService)
            {
                Calls.Add("FilterClick");
                return AllowFilter;
            }

            public override void CallBack_ReportViewChange()
            {
                Calls.Add("ReportViewChange");
            }
        }

        static UAPFilterBaseViewModel OpenWithPlugin(string menuId)
        {
            clsLogin login = Db.SignIn();
            // Calls is static and may still hold entries from an earlier test.
            Plugin.Calls.Clear();
            // serviceconfigpath carries the plug-in's assembly-qualified name. An empty solution
            // id leaves no solution chosen.
            string property = new XElement("property", new XAttribute("voucherid", Db.NewFilter()), new XAttribute("type", "filter"),
                new XAttribute("serviceconfigpath", typeof(Plugin).AssemblyQualifiedName), new XElement("solution", new XAttribute("id", ""))).ToString();
            return Model(new UAPUserControl(new UAPMenuParameterParser(menuId, property)).CreateControl(login, null, null));
        }

        [Fact]
        public void PluginHooksMarkedImplementedAreCalled()
        {
            UAPFilterBaseViewModel model = OpenWithPlugin("M01");
            Assert.Equal(new[] { "FilterInit", "ValueChange cDep=01" }, Plugin.Calls);
            Assert.Same(model, Plugin.Service.FilterBaseViewModel);
            Assert.Equal("M01", Plugin.Service.MenuId);

            string filterString = null;
            model.FilterComplete += (sender, e) => filterString = e.FilterString;
            Plugin.AllowFilter = false;
            // FilterClick returning false stops the filter, so FilterComplete is not raised.
            model.FilterButton();
            Assert.Null(filterString);
            Plugin.AllowFilter = true;
            model.FilterButton();
            Assert.Contains("cDepCode = '01'", filterString);

            model.ReportView = new ReportView();
            // Setting ReportView added nothing, because its hook is unmarked.
            Assert.Equal(new[] { "FilterInit", "ValueChange cDep=01", "FilterClick", "FilterClick" }, Plugin.Calls);
        }

        [Fact]
        public void ReportChoiceReachesTheService()
        {
            UAPFilterBaseViewModel model = OpenWithPlugin("M02");
            Assert.Null(Plugin.Service.ResultReportXmlStr);

            model.ReportGroup = new ReportGroup() { Id = "G1" };
            model.ReportView = new ReportView() { Id = "V1", BShowDetail = true, RowsCount = 30 };
            // The report XML is rebuilt on each choice, here with attributes viewid, bshowdetail,
            // rowscount and groupid in that order.
            Assert.Equal(@"<report viewid=""V1"" bshowdetail=""true"" rowscount=""30"" groupid=""G1"" />", Plugin.Service.ResultReportXmlStr);
            model.ReportCross = new ReportCross() { Id = "C1" };
            Assert.Contains(@"crossid=""C1""", Plugin.Service.ResultReportXmlStr);
        }
    }
}
