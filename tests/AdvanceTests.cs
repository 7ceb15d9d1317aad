/*
 * Tests for advanced conditions, where each row carries a nesting level and a joining word
 * ("first", "And" or "Or") and the rows are turned into one nested SQL condition. The first test
 * builds the data source straight from the stored advanced solution. The second drives the grid's
 * model as the view would. That model moves the grid's selection through the EditWindow it is
 * handed, and it prints the condition, or a notice naming an incomplete row, when asked to test.
 */
using UFIDA.U8.Edit.Data;
using UFIDA.U8.UAP.Runtime.Filter.Resource;
using UFIDA.U8.UAP.UI;
using Xunit;

namespace UFIDA.U8.UAP.Runtime.Filter.Tests
{
    public class AdvanceTests
    {
        /// <summary>
        /// Row levels 1, 2, 2, 1 give one parenthesised group. k2 opens it with "and (" and k3
        /// joins it with "or". k4 goes back to level 1, which closes the group before " and cMemo
        /// ...". Edit names are mapped to field names through the base definition (cDep becomes
        /// cDepCode). The "in" value "01;02" becomes ('01','02').
        /// </summary>
        public const string AdvanceXml = @"<root>
  <item key=""k1"" editname=""cCode"" level=""1"" comparesymbol=""="" logicsymbol=""first"" displayvalue=""001"" />
  <item key=""k2"" editname=""iMoney"" level=""2"" comparesymbol="">="" logicsymbol=""And"" displayvalue=""10"" />
  <item key=""k3"" editname=""cDep"" level=""2"" comparesymbol=""in"" logicsymbol=""Or"" displayvalue=""01;02"" />
  <item key=""k4"" editname=""cMemo"" level=""1"" comparesymbol=""like"" logicsymbol=""And"" displayvalue=""x"" />
</root>";

        [Fact]
        public void DefaultAdvancedSolutionBuildsNestedSql()
        {
            string filterId = Db.NewFilter();
            Db.Solution(filterId, "高级", true, false, true, AdvanceXml);

            string meta = FilterAdvanceMeta.GetFilterAdvanceMeta(filterId);
            // The items parsed from the stored solution are paired with the filter's zh-CN
            // definition, which supplies the field names.
            FilterAdvanceDataSource source = new FilterAdvanceDataSource(FilterAdvanceMetaParser.GetItems(meta), FilterMeta.GetFilterMeta(filterId, "zh-CN", false));

            Assert.Equal(4, source.GetCount());
            // Index 2 is k3, which also has level 2, so the row can be read by position or by key
            // with the same result.
            Assert.Equal("2", source.GetData(2, "Level", 0));
            Assert.Equal("2", source.GetData("k2", "Level", 0));
            string message;
            Assert.True(source.IsOk(out message));
            Assert.Equal("cCode = '001' and (iMoney >= 10 or cDepCode in ('01','02')) and cMemo like '%x%'", source.GetAdvanceFilterString());
            // A filter with no advanced solution yields null meta, and parsing null yields null
            // rather than an empty list.
            Assert.Null(FilterAdvanceMeta.GetFilterAdvanceMeta(Db.NewFilter()));
            Assert.Null(FilterAdvanceMetaParser.GetItems(null));
        }

        [Fact]
        public void AdvancedGridEditsRowsAndLevels()
        {
            string filterId = Db.NewFilter();
            Db.Solution(filterId, "高级", true, false, true, AdvanceXml);
            FilterAdvanceViewModel model = new FilterAdvanceViewModel(filterId, "zh-CN");
            model.Init();
            EditWindow grid = new EditWindow();
            // Without this handle the model has no grid whose SelectedIndex it can move.
            model.EditWindowHandler.Element = grid;
            FilterAdvanceDataSource source = model.DataSource;
            const string Loaded = "cCode = '001' and (iMoney >= 10 or cDepCode in ('01','02')) and cMemo like '%x%'";
            Assert.Contains(Loaded, Db.Output(model.Test));

            // The new row goes at the end (index 4), gets the selection and defaults to "And".
            model.AddRow();
            Assert.Equal(4, grid.SelectedIndex);
            Assert.Equal("And", source.GetData(4, "Logic", 0));
            model.DownLevel(4);
            Assert.Equal("2", source.GetData(4, "Level", 0));
            // The empty row is reported with its one-based number, 5 for index 4.
            Assert.Contains(TextResource.Tips + ": 5" + TextResource.Tips6, Db.Output(model.Test));

            object key = source.GetData(4, source.RowKeyField, 0);
            model.SetFilterItemProperty(new EditCellInfo() { RowKey = key, ColumnKey = "Condition" }, "cCode");
            model.SetFilterItemProperty(new EditCellInfo() { RowKey = key, ColumnKey = "Operator" }, "<>");
            // With no value yet the operand is an empty string. The level-2 row after k4 adds a
            // second group, closed at the end.
            Assert.Contains(Loaded + " and (cCode <> '')", Db.Output(model.Test));
            model.SetFilterItemProperty(new EditCellInfo() { RowKey = key, ColumnKey = "Value" }, "9");
            Assert.Contains(Loaded + " and (cCode <> '9')", Db.Output(model.Test));

            model.Uplevel(4);
            Assert.Equal("1", source.GetData(4, "Level", 0));
            grid.SelectedIndex = 2;
            // Deleting a middle row leaves the selection on the same index, now the row that
            // followed.
            model.DeleteRow(2);
            Assert.Equal(5, source.GetCount());
            Assert.Equal(2, grid.SelectedIndex);
            // Deleting the last row moves the selection back to the new last row, index 3.
            model.DeleteRow(4);
            Assert.Equal(4, source.GetCount());
            Assert.Equal(3, grid.SelectedIndex);
        }
    }
}
