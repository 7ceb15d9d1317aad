/*
 * Parses advanced scheme XML into FilterAdvanceItem objects keyed by their key attribute, reading
 * each item element with GetAttributeValue.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace UFIDA.U8.UAP.Runtime.Filter
{
    /// <summary>
    /// 高级查询条件解析器
    /// </summary>
    public class FilterAdvanceMetaParser
    {
        /// <summary>
        /// 高级过滤器字典
        /// </summary>
        public static Dictionary<string, FilterAdvanceItem> GetItems(string metaAdvanceXml)
        {
            Dictionary<string, FilterAdvanceItem> items = new Dictionary<string, FilterAdvanceItem>();
            // Null or empty XML yields null rather than an empty dictionary, which sends
            // FilterAdvanceDataSource to its empty-table branch. Malformed XML makes
            // XElement.Parse throw.
            if (!string.IsNullOrEmpty(metaAdvanceXml))
            {
                XElement metaRoot = XElement.Parse(metaAdvanceXml);
                //遍历item
                IEnumerable<XElement> options = metaRoot.Descendants("item");
                // Descendants finds item elements at any depth, in document order.
                foreach (XElement o in options)
                {
                    FilterAdvanceItem item = new FilterAdvanceItem()
                    {
                        Key = GetAttributeValue(o, "key"),
                        Name = GetAttributeValue(o, "editname"),
                        Title = GetAttributeValue(o, "col11"),
                        Level = GetAttributeValue(o, "level"),  //级别
                        CompareSymbol = GetAttributeValue(o, "comparesymbol"),//比较符
                        LogicSymbol = GetAttributeValue(o, "logicsymbol"),  //逻辑符
                        DisplayValue = GetAttributeValue(o, "displayvalue"),
                        Value = GetAttributeValue(o, "value")    //比较值    
                
                    };
                    // When keys repeat, the first item wins. Items without a key attribute all
                    // share the key "", so only the first of them is kept.
                    if (!items.ContainsKey(item.Key))
                    {
                        items.Add(item.Key, item);
                    }
                }
                return items;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null for a null element and "" for a missing attribute, so an absent attribute
        /// never comes back as null.
        /// </summary>
        public static string GetAttributeValue(XElement element, string attributeName)
        {
            if (element == null)
            {
                return null;
            }
            XAttribute attribute = element.Attribute(attributeName);
            if (attribute != null)
            {
                return attribute.Value;
            }
            return "";
        }
    }
}
