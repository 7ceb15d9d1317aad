/*
 * Describes one filter item and reads such items from filter metadata XML.
 * FilterMetaParser.GetItems finds every item element at any depth, turns its attributes into a
 * FilterItem, and keys the result by Name, keeping only the first item for each name. Missing
 * attributes read as empty text, the caption falls back to the name, and descvalue is split into
 * left and right defaults.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace UFIDA.U8.UAP.Runtime.Filter
{
    /// <summary>
    /// Plain holder filled by FilterMetaParser. FilterDataSource uses Name as the column key,
    /// IsCommon to decide whether a column exists, IsRangeInput for a second column and Value for
    /// defaults. It uses NullAble in IsOk and FieldName, Operator and RefType in the filter XML.
    /// </summary>
    public class FilterItem
    {
        #region Properties

        #region RefType，参照类型，编辑框的类型
        private string _refType;
        /// <summary>
        /// Codes 2 and 21 give date columns and 3 gives decimal. Codes 1 and 4 make the filter XML
        /// use the hidden reference code instead of the displayed text.
        /// </summary>
        public string RefType
        {
            get
            {
                return _refType;
            }
            set
            {
                _refType = value;
            }
        }
        #endregion

        #region Name，元数据中item的name属性
        string _name;
        /// <summary>
        /// Used both as the dictionary key and as the column name, so it must be distinct among the
        /// items that matter.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        #endregion

        #region FieldName，SQL过滤语句的字段名
        string _fieldName;
        /// <summary>
        /// 过滤字段——Filter条件的字段名称.（注：刷新按钮的Filter条件需要使用与过滤字段不同的字段名称）
        /// </summary>
        public string FieldName
        {
            get { return _fieldName; }
            set { _fieldName = value; }
        }
        #endregion

        #region Operator，SQL过滤语句的操作符
        string _operator;
        public string Operator
        {
            get { return _operator; }
            set { _operator = value; }
        }
        #endregion

        #region Value，存储元数据中描述（descvalue属性）说明
        string[] _value;
        /// <summary>
        /// When built by the parser, this always has at least two entries: index 0 is the left
        /// default and index 1 the right default of a range, and either may be null.
        /// </summary>
        public string[] Value
        {
            get { return _value; }
            set { _value = value; }
        }
        #endregion

        #region IsCommon，是否常用是三层分组的第一层
        private bool _isCommon;
        /// <summary>
        /// Only items whose iscommon attribute is 1 get columns in FilterDataSource.
        /// </summary>
        public bool IsCommon
        {
            get
            {
                return _isCommon;
            }
            set
            {
                _isCommon = value;
            }
        }
        #endregion

        #region IsRangeInput，是否允许范围查询的输入
        bool _rangeInput;
        /// <summary>
        /// 是否是范围输入。
        /// </summary>
        public bool IsRangeInput
        {
            get { return _rangeInput; }
            set { _rangeInput = value; }
        }
        #endregion

        #region NullAble，必输唯一项is null值
        /// <summary>
        /// 是否允许为空？
        /// </summary>
        bool _nullAble;
        /// <summary>
        /// False makes IsOk reject an empty left cell for this item.
        /// </summary>
        public bool NullAble
        {
            get { return _nullAble; }
            set { _nullAble = value; }
        }
        #endregion

        #region IsMultSelect，是否允许多选
        bool isMultSelect;
        public bool IsMultSelect
        {
            get
            {
                return isMultSelect;
            }
            set
            {
                isMultSelect = value;
            }
        }
        #endregion

        #region Caption，标题
        string _caption;
        /// <summary>
        /// 标题
        /// </summary>
        public string Caption
        {
            get
            {
                return _caption;
            }
            set
            {
                _caption = value;
            }
        }
        #endregion

        #region Position，存储在解决方案发生改变后的第几项
        int _position;
        /// <summary>
        /// 过滤项位置。
        /// </summary>
        public int Position
        {
            get
            {
                return _position;
            }
            set
            {
                _position = value;
            }
        }
        #endregion

        #endregion

    }

    public static class FilterMetaParser
    {
        public static Dictionary<string, FilterItem> GetItems(string metaXml)
        {
            Dictionary<string, FilterItem> items = new Dictionary<string, FilterItem>();
            // Parse throws on malformed XML, so in that case no items are returned at all.
            XElement root = XElement.Parse(metaXml);
            // Descendants matches item elements at any depth below the root, but not the root
            // element itself.
            IEnumerable<XElement> itemElements = root.Descendants("item");
            FilterItem item;
            foreach (var itemElement in itemElements)
            {
                // GetAttributeValue returns "" for a missing attribute, so an item without
                // mustinput, or with "0", allows empty. A missing or non-numeric position makes
                // int.Parse throw, which stops the whole parse.
                item = new FilterItem
                {
                    Name = GetAttributeValue(itemElement, "name"),
                    FieldName = GetAttributeValue(itemElement, "fieldname"),
                    Operator = GetAttributeValue(itemElement, "commonlogic"),
                    Value = GetDefaultData(itemElement),
                    IsRangeInput = GetAttributeValue(itemElement, "rangeinput") == "1",
                    NullAble = GetAttributeValue(itemElement, "mustinput") == "" || GetAttributeValue(itemElement, "mustinput") == "0",
                    Caption = GetCaption(itemElement),
                    IsCommon = GetAttributeValue(itemElement, "iscommon") == "1",
                    IsMultSelect = GetAttributeValue(itemElement, "multselect") == "1",
                    Position = int.Parse(GetAttributeValue(itemElement, "position")),
                    RefType = GetAttributeValue(itemElement, "reftype")
                };

                // For duplicate names the first item is kept, and later ones are dropped without
                // notice.
                if (!items.ContainsKey(item.Name))
                {
                    items.Add(item.Name, item);
                }
            }
            return items;
        }

        /// <summary>
        /// Returns null only for a null element and empty text for a missing attribute, so callers
        /// compare against the empty string.
        /// </summary>
        public static string GetAttributeValue(XElement element, string attributeName)
        {
            if (element == null)
            {
                return null;
            }
            var attr = element.Attribute(attributeName);
            if (attr != null)
            {
                return attr.Value;
            }
            return "";
        }

        private static string GetCaption(XElement item)
        {
            string caption;
           
            // An empty or missing caption attribute falls back to the item name.
            if (GetAttributeValue(item, "caption") != null && GetAttributeValue(item, "caption") !="")
            {
                caption = GetAttributeValue(item, "caption");
            }
            else
            {
                caption = GetAttributeValue(item, "name");
            }
            return caption;
        }

        private static string[] GetDefaultData(XElement item)
        {
            // Without descvalue both defaults are null. A descvalue with no marker gives its text
            // and null.
            string[] data=new string[2];
            string descValue;
            if (GetAttributeValue(item, "descvalue") != null && GetAttributeValue(item,"descvalue")!="")
            {
                descValue = GetAttributeValue(item, "descvalue");
                // For example, a[####]b splits into a and b, and [####]b gives an empty left
                // default and b. Extra markers produce more entries, of which only the first two
                // are read.
                data = descValue.Split(new string[] { "[####]" }, System.StringSplitOptions.None);
                if (data.Length == 1) { data = new string[] { descValue, null }; }
            }           
            return data;
        }

    }
}
