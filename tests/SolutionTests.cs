/*
 * Checks the list of solutions for a filter. The list starts with a placeholder entry, then has
 * one entry for each seeded solution, and each entry's type and display names depend on the flags
 * given to the Db helper.
 */
using System.Linq;
using UFIDA.U8.UAP.Runtime.Filter.Resource;
using Xunit;

namespace UFIDA.U8.UAP.Runtime.Filter.Tests
{
    public class SolutionTests
    {
        [Fact]
        public void SolutionListNamesEachKind()
        {
            string filterId = Db.NewFilter();
            Db.Solution(filterId, "甲", true, false, false, "<root />");
            Db.Solution(filterId, "乙", false, true, true, "<root />");
            Db.Solution(filterId, "丙", false, false, true, "<root />");

            // Index 0 is always the placeholder, which has no id, has the Null type and shows the
            // "select a solution" text.
            var solutions = GetAllSolutionInfo.GetSolutions(filterId);
            Assert.Null(solutions[0].SolutionId);
            Assert.Equal(SolutionType.Null, solutions[0].Type);
            Assert.Equal(TextResource.SelectSolution, solutions[0].DisplaySolutionName);

            // Only the placeholder's position is asserted, so the named entries are sorted by name
            // before checking.
            var named = solutions.Skip(1).OrderBy(s => s.Name).ToList();
            Assert.Equal(new[] { "丙", "乙", "甲" }, named.Select(s => s.Name));
            Assert.Equal(new[] { SolutionType.Advance, SolutionType.Public, SolutionType.Customer }, named.Select(s => s.Type));
            // The Customer solution gets the personal suffix in DisplaySolutionName and the
            // default suffix in DisplayName, while the Public one gets no suffix.
            Assert.Equal("甲" + TextResource.Personal, named[2].DisplaySolutionName);
            Assert.Equal("甲" + TextResource.Default, named[2].DisplayName);
            Assert.Equal("乙", named[1].DisplayName);
        }
    }
}
