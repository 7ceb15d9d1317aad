using Xunit;

namespace UFIDA.U8.UAP.Runtime.Filter.Tests
{
    public class AdvanceTests
    {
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
            FilterAdvanceDataSource source = new FilterAdvanceDataSource(FilterAdvanceMetaParser.GetItems(meta), FilterMeta.GetFilterMeta(filterId, "zh-CN", false));

            Assert.Equal(4, source.GetCount());
            Assert.Equal("2", source.GetData(2, "Level", 0));
            string message;
            Assert.True(source.IsOk(out message));
            Assert.Equal("cCode = '001' and (iMoney >= 10 or cDepCode in ('01','02')) and cMemo like '%x%'", source.GetAdvanceFilterString());
            Assert.Null(FilterAdvanceMeta.GetFilterAdvanceMeta(Db.NewFilter()));
            Assert.Null(FilterAdvanceMetaParser.GetItems(null));
        }
    }
}
