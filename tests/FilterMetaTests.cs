/*
 * Checks how the filter metadata is built from the base item list, the language entries and the
 * saved solutions that the Db helper writes. The first test covers three cases: the solution the
 * Db helper marks as default, no solution, and a solution chosen by its id. It also reads one
 * solution's item XML and its header. The second test shows that the standard language entry gives
 * captions when there is no custom one.
 */
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace UFIDA.U8.UAP.Runtime.Filter.Tests
{
    public class FilterMetaTests
    {
        /// <summary>
        /// Single throws unless exactly one item has the given name, so each lookup also checks
        /// that merging never duplicates an item.
        /// </summary>
        static XElement Item(string meta, string name)
        {
            return XElement.Parse(meta).Elements("item").Single(i => (string)i.Attribute("name") == name);
        }

        [Fact]
        public void FilterMetaMergesLanguageAndSolutions()
        {
            string filterId = Db.NewFilter();
            Db.Language(filterId, "U8CUSTDEF", @"<root><item name=""iMoney"" caption=""@本币金额"" /></root>");
            Db.Solution(filterId, "默认", true, false, false, @"<root><item name=""cCode"" caption=""单号"" position=""2"" descvalue=""007"" iscommon=""1"" commonlogic=""like"" multselect=""0"" /></root>");
            string chosen = Db.Solution(filterId, "月度", false, true, false,
                @"<root><item name=""dDate"" caption=""单据日期"" position=""9"" iscommon=""0"" /><item name=""cDep"" caption=""部门"" position=""1"" iscommon=""1"" /></root>");

            // Passing true merges the solution seeded as default, so its caption and descvalue
            // replace the base ones, while the language entry's leading "@" is stripped from the
            // caption.
            string withDefault = FilterMeta.GetFilterMeta(filterId, "zh-CN", true);
            Assert.Equal("单号", (string)Item(withDefault, "cCode").Attribute("caption"));
            Assert.Equal("007", (string)Item(withDefault, "cCode").Attribute("descvalue"));
            Assert.Equal("本币金额", (string)Item(withDefault, "iMoney").Attribute("caption"));
            // Passing false skips every solution, so cCode keeps the base caption.
            Assert.Equal("编码", (string)Item(FilterMeta.GetFilterMeta(filterId, "zh-CN", false), "cCode").Attribute("caption"));

            string withChosen = FilterMeta.GetFilterMeta(filterId, "zh-CN", chosen);
            Assert.Equal("单据日期", (string)Item(withChosen, "dDate").Attribute("caption"));
            Assert.Equal("0", (string)Item(withChosen, "dDate").Attribute("iscommon"));
            // cCode exists only in the default solution, so choosing another solution by id gives
            // it the base caption again rather than the default's.
            Assert.Equal("编码", (string)Item(withChosen, "cCode").Attribute("caption"));

            // The items come back sorted by position (1 before 9), not in the order they were
            // stored.
            Assert.Equal(new[] { "cDep", "dDate" }, XElement.Parse(FilterMeta.GetSolutionMeta(chosen)).Elements("item").Select(i => (string)i.Attribute("name")));

            FilterSolution solution = FilterMeta.GetSolution(chosen);
            Assert.Equal("月度", solution.Name);
            Assert.False(solution.IsDefault);
            Assert.Equal(SolutionType.Public, solution.Type);
            // An empty solution id yields null instead of throwing.
            Assert.Null(FilterMeta.GetSolution(""));
        }

        [Fact]
        public void StandardLanguageCaptionsApplyWithoutCustomOnes()
        {
            string filterId = Db.NewFilter();
            Db.Language(filterId, "U870", @"<root><item name=""cCode"" caption=""@单据号"" /></root>");

            // Only a "U870" language entry is seeded here, so the "@" caption comes from it and
            // iMoney keeps its base caption.
            string meta = FilterMeta.GetFilterMeta(filterId, "zh-CN", false);
            Assert.Equal("单据号", (string)Item(meta, "cCode").Attribute("caption"));
            Assert.Equal("金额", (string)Item(meta, "iMoney").Attribute("caption"));
        }
    }
}
