/*
 * Builds a FilterRuntimeDataSource from the base metadata items and a solution's item XML, then
 * reads and edits its rows by index or by item name. One test covers the row order, the values
 * taken from descvalue, moving rows, the rules between editing flags, and reloading with a
 * narrower row set. The descvalue range uses the same "[####]" marker that FltSrv splits.
 */
using System.Linq;
using Xunit;

namespace UFIDA.U8.UAP.Runtime.Filter.Tests
{
    public class RuntimeDataSourceTests
    {
        const string SolutionXml = @"<root>
  <item name=""cCode"" caption=""单号"" position=""3"" iscommon=""1"" commonlogic=""like"" multselect=""false"" descvalue=""001"" />
  <item name=""cDep"" caption=""部门"" position=""1"" iscommon=""0"" commonlogic=""="" multselect=""true"" />
  <item name=""dDate"" caption=""日期"" position=""2"" iscommon=""1"" commonlogic=""="" multselect=""false"" rangeinput=""1"" descvalue=""2026-01-01[####]2026-01-31"" />
</root>";

        /// <summary>
        /// Reads each row's Name column in row order.
        /// </summary>
        static string[] Names(FilterRuntimeDataSource source)
        {
            return Enumerable.Range(0, source.GetCount()).Select(i => (string)source.GetData(i, "Name", 0)).ToArray();
        }

        [Fact]
        public void SolutionItemGridOrdersFiltersAndEdits()
        {
            FilterRuntimeDataSource source = new FilterRuntimeDataSource(FilterMetaParser.GetItems(Db.BaseMeta), SolutionXml, true);
            // Solution positions 1, 2 and 3 put cDep, dDate and cCode in that relative order, with
            // the base-only items iMoney and cMemo between and after them.
            Assert.Equal(new[] { "cDep", "iMoney", "dDate", "cCode", "cMemo" }, Names(source));
            Assert.Equal("", source.GetData(3, "Operator", 0));
            // dDate's descvalue range fills both Value1 and Value2, and its rangeinput="1" shows
            // as IsRangeInput.
            Assert.Equal("2026-01-31", source.GetData(2, "Value2", 0));
            Assert.Equal(true, source.GetData(2, "IsRangeInput", 0));
            Assert.Equal(true, source.GetData(0, "IsMultSelect", 0));
            // iMoney is missing from the solution, so its Value1 comes from the base metadata.
            Assert.Equal("10", source.GetData(1, "Value1", 0));
            Assert.Equal("2026-01-31", source.GetData("dDate", "Value2", 0));
            // With an empty solution, rows take their values from the base metadata only.
            Assert.Equal("001", new FilterRuntimeDataSource(FilterMetaParser.GetItems(Db.BaseMeta), "<root />", true).GetData(0, "Value1", 0));

            // Up(1) swaps iMoney above cDep, and Down(4) on the last row leaves the order as it
            // is.
            source.Up(1);
            source.Down(4);
            Assert.Equal(new[] { "iMoney", "cDep", "dDate", "cCode", "cMemo" }, Names(source));

            // Turning on multi-select for dDate clears its range input and its operator.
            source.SetData("dDate", "IsMultSelect", true);
            Assert.Equal(false, source.GetData(2, "IsRangeInput", 0));
            Assert.Equal("", source.GetData(2, "Operator", 0));

            // With false, LoadItems leaves only three rows and keeps their current relative order.
            source.LoadItems(false);
            Assert.Equal(new[] { "iMoney", "dDate", "cCode" }, Names(source));
        }
    }
}
