/*
 * Tests for the single-row filter panel built from a definition's XML and the session's period
 * strings. They cover default values, including range items and date parameters that take today or
 * period entries. They cover required-item checks, and hidden reference codes that reach the
 * condition in place of the shown text.
 */
using System;
using UFIDA.U8.Edit.Data;
using UFIDA.U8.UAP.Runtime.Filter.Resource;
using Xunit;

namespace UFIDA.U8.UAP.Runtime.Filter.Tests
{
    public class FilterDataSourceTests
    {
        /// <summary>
        /// Only entries 2, 3 and 4 are read by these date parameters.
        /// </summary>
        static readonly string[] Period = { "", "", "2026-01-01", "2026-01-31", "2026-01-15" };

        [Fact]
        public void FilterPanelBuildsConditionFromDefaultsAndReferenceCodes()
        {
            FilterDataSource source = new FilterDataSource(Db.BaseMeta, Period);
            // @Date007 takes entry 2 of the period here.
            Assert.Equal("2026-01-01", source.GetData(0, "dDate", 0));
            // The range default "10[####]20" splits into a lower bound and an upper bound. The
            // upper bound sits in a column named by adding FIELDNAME_RANGETO.
            Assert.Equal("20", source.GetData(0, "iMoney" + UFIDA.U8.UAP.Filter.CONSTVALUE.FIELDNAME_RANGETO, 0));

            string message;
            Assert.False(source.IsOk(out message));
            Assert.Equal("部门" + TextResource.NotEmpty, message);

            DataChangedEventArgs changed = null;
            source.SourceDataChanged += (sender, e) => changed = e;
            // The change event carries the hidden code. GetData returns the shown text and
            // GetHiddenData the code.
            source.SetData(source.GetData(0, source.RowKeyField, 0), "cDep", new EditDataItem() { NewValue = "销售部", NewHiddenValue = "01" });
            Assert.Equal("01", changed.Cell.CellHiddenData);
            Assert.Equal("销售部", source.GetData(0, "cDep", 0));
            Assert.Equal("01", source.GetHiddenData(0, "cDep", 0));
            Assert.True(source.IsOk(out message));

            // The range becomes >= 10 and <= 20, and cDep uses its field name cDepCode with the
            // code '01'.
            Assert.Equal("cCode = '001' and iMoney >= 10 and iMoney <= 20 and cDepCode = '01' and dDate = '" + DateTime.Parse("2026-01-01").ToShortDateString() + "'",
                source.GetFilterString());
        }

        [Fact]
        public void MissingMustInputAllowsEmpty()
        {
            string meta = @"<root>
  <item name=""a"" fieldname=""a"" caption=""甲"" iscommon=""1"" position=""1"" />
  <item name=""b"" fieldname=""b"" caption=""乙"" mustinput=""0"" iscommon=""1"" position=""2"" />
</root>";
            string message;
            // An item with no mustinput attribute, like one set to "0", may stay empty.
            Assert.True(new FilterDataSource(meta, Period).IsOk(out message));
            Assert.False(new FilterDataSource(meta.Replace(@"mustinput=""0""", @"mustinput=""1"""), Period).IsOk(out message));
            Assert.Equal("乙" + TextResource.NotEmpty, message);
        }

        [Fact]
        public void DateParametersTakeTodayAndTheSession()
        {
            string meta = @"<root>
  <item name=""a"" fieldname=""a"" descvalue=""@Date001"" iscommon=""1"" position=""1"" />
  <item name=""b"" fieldname=""b"" descvalue=""@Date006"" iscommon=""1"" position=""2"" />
  <item name=""c"" fieldname=""c"" descvalue=""@Date008"" iscommon=""1"" position=""3"" />
  <item name=""d"" fieldname=""d"" descvalue=""@Date015"" iscommon=""1"" position=""4"" />
  <item name=""e"" fieldname=""e"" descvalue=""@Date007"" iscommon=""1"" position=""5"" />
  <item name=""f"" fieldname=""f"" descvalue=""无"" iscommon=""1"" position=""6"" />
</root>";
            FilterDataSource source = new FilterDataSource(meta, new string[] { "", "", "", "2026-01-31", "2026-01-15" });
            // The month is not zero-padded, so January gives "…-1-01".
            Assert.Equal(DateTime.Now.Year + "-" + DateTime.Now.Month + "-01", source.GetData(0, "a", 0));
            Assert.Equal(DateTime.Now.Year + "-01-01", source.GetData(0, "b", 0));
            Assert.Equal("2026-01-31", source.GetData(0, "c", 0));
            Assert.Equal("2026-01-15", source.GetData(0, "d", 0));
            // Entry 2 of the period is empty here, so @Date007 yields null.
            Assert.Null(source.GetData(0, "e", 0));
            // A default that is not a date parameter is expected to give null too.
            Assert.Null(source.GetData(0, "f", 0));
        }
    }
}
