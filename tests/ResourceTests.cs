/*
 * Checks that the Chinese texts and the XAML views ship as embedded resources, reached through
 * ResourceBindprovider, TextResource and ResourceLoader.
 */
using UFIDA.U8.UAP.Runtime.Filter.Resource;
using Xunit;

namespace UFIDA.U8.UAP.Runtime.Filter.Tests
{
    public class ResourceTests
    {
        [Fact]
        public void TextsAndViewsAreEmbedded()
        {
            // A view binds "TextResource.SelectSolution" on a ResourceBindprovider.
            object texts = new ResourceBindprovider().TextResource;
            // TextResource is read through reflection here because the bind provider exposes it
            // only as an object.
            Assert.Equal("请选择方案", texts.GetType().GetProperty("SelectSolution").GetValue(texts));
            Assert.Equal("(公共)", TextResource.Public);
            Assert.Equal("{0} - 保存查询条件", TextResource.Save);
            Assert.Contains("x:Name=\"RenameTxt\"", ResourceLoader.GetViewXaml("FilterSolutionRename.xaml"));
            // View names may include a folder path.
            Assert.Contains("Solutions", ResourceLoader.GetViewXaml("FilterSolution/FilterSolutionConfigView.xaml"));
        }
    }
}
