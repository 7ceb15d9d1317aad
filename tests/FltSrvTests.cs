/*
 * Drives FltSrv through its two ways of building SQL: from a saved solution via FltSqlInit, and
 * from value XML passed to InitFilterItemValue or GetFltSqlDirectly. Both tests sign in, seed a
 * filter and then call FltSqlInit with the same period array before asserting on the generated
 * strings. The expected SQL shows string values quoted with doubled apostrophes, range values
 * split into >= and <= terms, and multi-select values turned into in-lists.
 */
using System;
using UFIDA.U8.Edit.Data;
using Xunit;

namespace UFIDA.U8.UAP.Runtime.Filter.Tests
{
    public class FltSrvTests
    {
        /// <summary>
        /// The same five strings go unchanged as the last argument of every FltSqlInit call here.
        /// </summary>
        static readonly string[] Period = { "", "", "2026-01-01", "2026-01-31", "2026-01-15" };

        [Fact]
        public void FltSqlInitServesTheChosenSolution()
        {
            Db.SignIn();
            string filterId = Db.NewFilter();
            Db.Language(filterId, "U8CUSTDEF", @"<root><item name=""cCode"" caption=""单号"" /></root>");
            string solutionId = Db.Solution(filterId, "本月", false, false, false,
                @"<root><item name=""cCode"" caption=""单号"" position=""1"" iscommon=""1"" descvalue=""A'1"" commonlogic=""="" multselect=""0"" />
                  <item name=""iMoney"" caption=""金额"" position=""2"" iscommon=""1"" descvalue=""100[####]200"" commonlogic="""" multselect=""0"" />
                  <item name=""cDep"" caption=""部门"" position=""3"" iscommon=""0"" commonlogic=""="" multselect=""0"" />
                  <item name=""dDate"" caption=""日期"" position=""4"" iscommon=""0"" commonlogic=""="" multselect=""0"" /></root>");

            FltSrv srv = new FltSrv();
            srv.FltSqlInit(filterId, "zh-CN", solutionId, Period);

            Assert.Equal(filterId, srv.FilterID);
            // Only the two items with iscommon="1" produce terms. The "[####]" marker splits
            // iMoney's value into a range, and the apostrophe in A'1 is doubled.
            Assert.Equal("cCode = 'A''1' and iMoney >= 100 and iMoney <= 200", srv.ResultFilterStr);
            // The list XML keeps the raw value A'1, because the doubling of quotes happens only in
            // the SQL text.
            Assert.Contains(@"<Element Name=""cCode"" FieldName=""cCode"" Operator=""="" Value1=""A'1"" Type=""string"" />", srv.FilterListStr);
            Assert.Equal("A'1", srv.GetData("cCode"));
            Assert.Null(srv.GetHiddenData("cCode"));
            Assert.True(srv.BFieldExist("iMoney"));
            // cDep has iscommon="0", so it is not treated as an existing field and has no data.
            Assert.False(srv.BFieldExist("cDep"));
            Assert.Null(srv.GetData("cDep"));
            Assert.Equal("", srv.ResultAdvanceFilterStr);
            Assert.Equal("<root />", srv.AdvanceFilterListStr);

            // Changing one item's value rebuilds ResultFilterStr at once, while the iMoney range
            // stays as it was.
            srv.SetDefaultData("cCode", new EditDataItem() { NewValue = "B" });
            Assert.Equal("cCode = 'B' and iMoney >= 100 and iMoney <= 200", srv.ResultFilterStr);
        }

        [Fact]
        public void SavedValuesBecomeSql()
        {
            Db.SignIn();
            // Every base item with reftype="0" gets multselect="1", which is why cCode comes out
            // as an in-list below.
            string filterId = Db.NewFilter(Db.BaseMeta.Replace(@"reftype=""0"" />", @"reftype=""0"" multselect=""1"" />"));
            FltSrv srv = new FltSrv();
            srv.FltSqlInit(filterId, "zh-CN", null, Period);

            // issum sets ForSum. "5;9" becomes a range for iMoney, and cDep is written with its
            // field name cDepCode.
            srv.InitFilterItemValue(@"<data issum=""1""><item name=""cCode"" value=""001"" /><item name=""iMoney"" value=""5;9"" /><item name=""cDep"" value=""01"" /></data>");
            Assert.Equal("cCode in ('001') and iMoney >= 5 and iMoney <= 9 and cDepCode = '01'", srv.GetFltSqlDirectly());
            Assert.True(srv.ForSum);

            // Each call replaces the earlier values, so only cDep remains, and its two values form
            // an in-list.
            srv.InitFilterItemValue(@"<data issum=""0""><item name=""cDep"" value=""01;02"" /></data>");
            Assert.Equal("cDepCode in ('01','02')", srv.GetFltSqlDirectly());
            Assert.False(srv.ForSum);

            srv.InitFilterItemValue(@"<data><item name=""cCode"" value=""001"" /><item name=""cOther"" value=""x"" /><item name=""cThird"" value=""y'"" /></data>");
            // Names missing from the metadata are still appended as name='value', with their
            // quotes doubled.
            Assert.Equal("cCode in ('001') and cOther='x' and cThird='y'''", srv.GetFltSqlDirectly());
            srv.InitFilterItemValue(@"<data><item name=""cOther"" value=""x"" /></data>");
            // Those unknown names reach the SQL but not the list XML, which stays empty.
            Assert.Equal("<data />", srv.GetFltListStrDirectly());
            Assert.Equal("cOther='x'", srv.GetFltSqlDirectly());

            // A "like" operator wraps the value in % on both sides.
            Assert.Equal("cCode like '%A%'", srv.GetFltSqlDirectly(@"<data><item name=""cCode"" fieldname=""cCode"" operator=""like"" value=""A"" type=""string"" /></data>"));
            Assert.Null(srv.GetFltSqlDirectly(""));
        }
    }
}
