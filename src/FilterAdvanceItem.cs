/*
 * A property bag for one advanced filter condition, filled from XML attributes by
 * FilterAdvanceMetaParser and copied into table rows by FilterAdvanceDataSource.
 */
namespace UFIDA.U8.UAP.Runtime.Filter
{
    /// <summary>
    /// 高级过滤器项
    /// </summary>
    public class FilterAdvanceItem
    {
        public string Level { get; set; }  //级别：最多6级

        public string Title { get; set; }

        public string Name { get; set; }

        public string CompareSymbol { get; set; }

        public string LogicSymbol { get; set; }

        public string Value { get; set; }

        public string Key { get; set; }

        public string DisplayValue { get; set; }
    }
}
