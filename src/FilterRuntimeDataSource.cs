/*
 * Exposes a list of filter items as an editable table for a grid that consumes IEditDataSource.
 * The constructor stores the filter items and an XML filter expression, then calls LoadItems.
 * LoadItems parses the XML, copies each matching "item" element's position onto its FilterItem,
 * sorts the items by position and passes them to ShowItems, which fills the DataTable. Rows are
 * identified by the Name column. The GetData and SetData overloads read and write cells by row key
 * or by index and raise SourceDataChanged, while reloading and reordering with Up and Down raise
 * SourceDataReset so the consumer redraws everything.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using System.Collections;
using UFIDA.U8.Silverlight.DataSet;
using UFIDA.U8.Edit.Data;

namespace UFIDA.U8.UAP.Runtime.Filter
{
    ///<summary>
    /// 过滤方案编辑运行时，使用的数据源
    /// </summary>
    public class FilterRuntimeDataSource:IEditDataSource,INotifyPropertyChanged
    {
        /// <summary>
        /// 数据变化事件
        /// </summary>
        public event UFIDA.U8.Edit.Data.DataChangedEventHandler SourceDataChanged;

        /// <summary>
        /// 数据重设
        /// </summary>
        public event EventHandler SourceDataReset;

        /// <summary>
        /// 新增行
        /// </summary>
        public event RowEventHandler SourceRowAdd;

        /// <summary>
        /// 删除行
        /// </summary>
        public event RowEventHandler SourceRowRemoved;

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        ///活动行
        /// </summary>
        public object ActiveRowKey
        {
            get;
            set;
        }

        /// <summary>
        /// 列 字段类似 表头名，列数据类型
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<UFIDA.U8.Edit.Data.EditDataColumn> Columns
        {
            get
            {
                // A new collection is built on every get, so callers never share an instance. The
                // keys and types mirror the DataTable columns created in LoadItems, and the two
                // lists must be changed together when a column is added.
                ObservableCollection<EditDataColumn> columns = new ObservableCollection<EditDataColumn>();
                columns.Add(new EditDataColumn() { Key = "Name", DataType = typeof(string) });
                columns.Add(new EditDataColumn() { Key = "Title", DataType = typeof(string) });
                columns.Add(new EditDataColumn() { Key = "Value1", DataType = typeof(string) });
                columns.Add(new EditDataColumn() { Key = "Value2", DataType = typeof(string) });              
                columns.Add(new EditDataColumn() { Key = "IsCommon", DataType = typeof(bool) });
                columns.Add(new EditDataColumn() { Key = "IsRangeInput", DataType = typeof(bool) });
                columns.Add(new EditDataColumn() { Key = "Operator", DataType = typeof(string) });
                columns.Add(new EditDataColumn() { Key = "IsMultSelect", DataType = typeof(bool) });
                return columns;
            }
        }

        /// <summary>
        /// Counts the rows actually in the table, which can be fewer than the filter items when
        /// ShowItems ran with showAll false.
        /// </summary>
        public int GetCount()
        {
            return this.table.Rows.Count;
        }

        //根据主键值，字段名 获取字段数据
        public object GetData(object rowKey, string columnKey, int bandLevel)
        {
            // Linear scan that compares the Name column using object.Equals. The first matching
            // row wins, and a key with no row returns null instead of throwing.
            for (int r = 0; r < this.table.Rows.Count; r++)
            {
                if (object.Equals(this.table.Rows[r][this.RowKeyField], rowKey))
                {
                    return GetData(r, columnKey, bandLevel);
                }
            }
            return null;
        }

        //根据行号，字段名 获取字段数据
        public object GetData(int rowIndex, string columnKey, int bandLevel)
        {
            // The raw cell value is converted to the DataType the table declares for the column.
            // If the conversion throws, the unconverted value is returned rather than failing the
            // read.
            object value = this.table.Rows[rowIndex][columnKey];
            try
            {
                return Convert.ChangeType(value, this.table.Columns[columnKey].DataType, null);
            }
            catch
            {
                return value;
            }
        }

        /// <summary>
        /// Always returns an empty string whatever the arguments, because this source keeps no
        /// hidden values.
        /// </summary>
        public object GetHiddenData(int rowIndex, string columnKey, int bandLevel)
        {
            return "";
        }

        public string RowKeyField
        {
            // Every key-based lookup uses this column, so if two rows share a name, lookups only
            // ever reach the first of them.
            get
            {
                return "Name";
            }
        }

        //根据主键值 设置字段值
        public void SetData(object rowKey, string columnKey, object value)
        {
            this.table.SetValue(GetRowIndex(rowKey), columnKey, value);
            // The change event reports the key that was passed in, not one read back from the row.
            if (this.SourceDataChanged != null)
            {
                this.SourceDataChanged(this, new DataChangedEventArgs(new EditCellInfo() { RowKey = rowKey, ColumnKey = columnKey, CellData = value }));
            }
            // Multiple selection and range input exclude each other, so enabling one turns off the
            // other and clears the operator. value is cast directly, so it must be a boxed bool
            // for these two columns. The nested calls pass false, so neither rule fires again. A
            // listener sees the event for the original cell followed by one event for each
            // dependent cell.
            if (columnKey == "IsMultSelect" && (bool)value)
            {
                this.SetData(rowKey, "IsRangeInput", false);
                this.SetData(rowKey, "Operator", "");
            }

            // This is the mirror rule for range input. Setting the flag to false changes nothing
            // else.
            if (columnKey == "IsRangeInput" && (bool)value)
            {
                this.SetData(rowKey, "IsMultSelect", false);
                this.SetData(rowKey, "Operator", "");
            }
        }

        //根据主键获取记录在列表中的行号
        private int GetRowIndex(object rowKey)
        {
            // Same first-match scan as GetData by key; -1 means that no row has that Name.
            for (int r = 0; r < this.table.Rows.Count; r++)
            {
                if (object.Equals(this.table.Rows[r][this.RowKeyField], rowKey))
                {
                    return r;
                }
            }
            return -1;
        }

        //根据行号，字段名 设置字段值
        public void SetData(int rowIndex, string columnKey, object value)
        {
            // Index-based writes only raise the change event, with the row key read back from the
            // row. Unlike the key-based overload, they do not apply the IsMultSelect/IsRangeInput
            // exclusion rule.
            this.table.SetValue(rowIndex, columnKey, value);
            if (this.SourceDataChanged != null)
            {
                this.SourceDataChanged(this, new DataChangedEventArgs(new EditCellInfo() 
                                                                                    { RowKey = this.table.Rows[rowIndex][this.RowKeyField], 
                                                                                        ColumnKey = columnKey, CellData = value }));
            }
        }

        /// <summary>
        /// 列表内容与数据源
        /// </summary>
        public DataTable table = new DataTable();

        /// <summary>
        /// Kept from the constructor so that each LoadItems call can parse it again.
        /// </summary>
        string _xmlexpression;
        /// <summary>
        /// LoadItems writes Position back onto these FilterItem objects, so the caller's items are
        /// modified in place.
        /// </summary>
        Dictionary<string, FilterItem> filterItems;
        /// <summary>
        /// 过滤器运行时编辑数据源
        /// </summary>
        /// <param name="items"></param>
        /// <param name="XmlExpression"></param>
        public FilterRuntimeDataSource(Dictionary<string, FilterItem> items, string XmlExpression,bool showAll)
        {
            // Both fields must be set before LoadItems runs, because it reads them.
            this._xmlexpression = XmlExpression;            
            filterItems = items;
            LoadItems(showAll);
        }

        //过滤表达式数据源
        public void LoadItems(bool showAll)
        {
            // Every "item" element at any depth under the root is considered, not just direct
            // children. Text that is not well-formed XML makes Parse throw.
            XElement node = XElement.Parse(_xmlexpression);
            System.Collections.Generic.IEnumerable<XElement> filterList = from item in node.Descendants("item") select item;

            // Each load replaces the whole table, so earlier rows and any reordering done with Up
            // or Down are discarded. Subscribers learn of this through the SourceDataReset raised
            // at the end of ShowItems.
            table = new DataTable();
            table.Columns.Add(new DataColumn("Name"));
            table.Columns.Add(new DataColumn("Title"));       
            table.Columns.Add(new DataColumn("Value1"));
            table.Columns.Add(new DataColumn("Value2"));            
            table.Columns.Add(new DataColumn("IsCommon",typeof(bool)));
            table.Columns.Add(new DataColumn("IsRangeInput", typeof(bool)));
            table.Columns.Add(new DataColumn("Operator"));
            table.Columns.Add(new DataColumn("IsMultSelect", typeof(bool)));

            System.Collections.Generic.IEnumerable<XElement> matchedItems;
            XElement matchedItem;
            foreach (FilterItem item in filterItems.Values)
            {
                // Items are matched to elements by comparing the name attribute with
                // FilterItem.Name. The attribute is read through .Value without a null check, so
                // every item element needs one.
                matchedItems = filterList.Where(solutionItem => (solutionItem.Attribute("name").Value == item.Name));
                if (matchedItems.Count() > 0)
                {
                    matchedItem = matchedItems.First();
                    // Only items present in the expression get a new Position, and the attribute
                    // must parse as an int. Unmatched items keep their existing Position. For
                    // example, XML positions 3 and 1 order those items as 1 then 3, with unmatched
                    // items placed by their old values.
                    item.Position=int.Parse(matchedItem.Attribute("position").Value);
                }
            }

            // OrderBy is stable, so items with an equal Position keep the dictionary's enumeration
            // order. The query is deferred and runs inside ShowItems.
            var filterItemsAll = from item in filterItems.Values orderby item.Position select item;                
            ShowItems(showAll, filterList, filterItemsAll);
        }

        /// <summary>
        /// 上移
        /// </summary>
        /// <param name="rowIndex">行索引</param>
        public void Up(int rowIndex)
        {
            // A negative index, such as when no row is selected, is ignored.
            if (rowIndex < 0)
            {
                return;
            }
            // Row 0 cannot move up, so the call does nothing and raises no event. For example,
            // rowIndex 2 removes that row and reinserts it at 1, swapping it with the row above.
            if (rowIndex > 0)
            {
                             
                DataRow row = table.Rows[rowIndex];
                table.Rows.Remove(row);
                table.Rows.Insert(rowIndex-1,row);
                if (this.SourceDataReset != null)
                {
                    this.SourceDataReset(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// 下移
        /// </summary>
        /// <param name="rowIndex">行索引</param>
        public void Down(int rowIndex)
        {
            if (rowIndex < 0)
            {
                return;
            }
            // The last row, or any index past the end, cannot move down and is ignored.
            if (rowIndex >= table.Rows.Count - 1)
            {
                return;
            }
            // After Remove, later rows shift down by one, so inserting at rowIndex+1 places the
            // row after its former neighbour. For example, rows A,B,C with rowIndex 0 become
            // B,A,C.
            DataRow row = table.Rows[rowIndex];
            table.Rows.Remove(row);
            table.Rows.Insert(rowIndex + 1, row);
            if (this.SourceDataReset != null)
            {
                this.SourceDataReset(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Rows follow the order of filterItemsAll. Values come from the XML element whose name
        /// matches the item; when no element matches, they come from the FilterItem itself. With
        /// showAll false, only common items are added, and rows are appended to whatever table
        /// LoadItems created.
        /// </summary>
        public void ShowItems(bool showAll, IEnumerable<XElement> allFilter,IOrderedEnumerable<FilterItem> filterItemsAll)
        {
            IEnumerable<XElement> matchedItems;
            DataRow row ;
            XElement matchedItem;
            bool iscommon;            
            foreach (var item in filterItemsAll)
            {
                matchedItems = allFilter.Where(solutionItem => (solutionItem.Attribute("name").Value == item.Name));
                row = this.table.NewRow();
                row["Name"] = item.Name;
                //表达式中有项目
                if (matchedItems.Count() > 0)
                {
                    matchedItem = matchedItems.First();
                    // For items present in the expression, the XML iscommon value takes precedence
                    // over FilterItem.IsCommon.
                    iscommon = matchedItem.Attribute("iscommon").Value == "1";
                    if (!showAll && !iscommon)
                    {
                        continue;
                    }
                    // caption, iscommon, commonlogic and multselect are read without null checks,
                    // so a matched element must carry all of them. rangeinput and descvalue are
                    // optional and handled by the helper methods.
                    row["Title"] = matchedItem.Attribute("caption").Value;
                    // Value1 and Value2 take the first two parts of descvalue. When there is no
                    // separator, Value2 is null.
                    row["Value1"] = GetDescValue(matchedItem)[0];
                    row["Value2"] = GetDescValue(matchedItem)[1];
                    // Flags are written as the strings "True" or "False", the same text that
                    // GetRangeInputValue returns.
                    row["IsCommon"] = matchedItem.Attribute("iscommon").Value == "1" ? "True" : "False";
                    row["Operator"] = matchedItem.Attribute("commonlogic").Value;
                    row["IsRangeInput"] = GetRangeInputValue(matchedItem);
                    // multselect is compared after ToLower, so "TRUE" and "True" both count,
                    // whereas iscommon must be exactly "1".
                    row["IsMultSelect"] = matchedItem.Attribute("multselect").Value.ToLower() == "true" ? "True" : "False";

                    // An operator of exactly "like" is stored as an empty string; any other
                    // operator text is kept as it is.
                    if (object.Equals(row["Operator"], "like"))
                    {
                        row["Operator"] = "";
                    }
                }
                else
                {
                    // For items absent from the expression, the item's own IsCommon decides
                    // whether a row is added.
                    if (!showAll && !item.IsCommon)
                    {
                        continue;
                    }
                    row["Title"] = item.Caption;
                    // item.Value is indexed at 0 and 1, so it needs at least two elements.
                    row["Value1"] = item.Value[0];
                    row["Value2"] = item.Value[1];                  
                    // bool.ToString yields "True" or "False", matching the text written in the XML
                    // branch.
                    row["IsCommon"] = item.IsCommon.ToString();
                    row["Operator"] = item.Operator;
                    row["IsRangeInput"] = item.IsRangeInput.ToString();
                    row["IsMultSelect"] = item.IsMultSelect.ToString();
                    if (object.Equals(row["Operator"], "like"))
                    {
                        row["Operator"] = "";
                    }
                }
                this.table.Rows.Add(row);
            }
            // One reset notification is raised after all rows are added, rather than one per row.
            if (this.SourceDataReset != null)
            {
                this.SourceDataReset(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 获取区间过滤值
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public string GetRangeInputValue(XElement item)
        {
            // A missing attribute means "False", and only the exact value "1" gives "True", so
            // "true" or "yes" also give "False".
            if (item.Attribute("rangeinput") == null)
            {
                return "False";
            }
            if (item.Attribute("rangeinput").Value == "1")
            {
                return "True";
            }
            return "False";
        }

        //获取描述值（匹配值）
        public string[] GetDescValue(XElement item)
        {
            // Both entries start as null, so an absent or empty descvalue returns {null, null}.
            string[] value = new string[2];
            if (item.Attribute("descvalue") != null && item.Attribute("descvalue").Value!="")
            {
                if (item.Attribute("descvalue").Value.Contains("[####]"))
                {
                    // For example, "10[####]20" gives {"10","20"}, while "a[####]b[####]c" gives
                    // three parts, of which ShowItems uses only the first two.
                    value = item.Attribute("descvalue").Value.Split(new string[] { "[####]" }, StringSplitOptions.None);
                }
                else
                {
                    // Without the separator, the whole text becomes the first value and the second
                    // stays null.
                    value[0] = item.Attribute("descvalue").Value;
                    value[1] = null;
                }
            }
            return value;
        }
        public event RowCheckEventHandler RowCheckStateChanged;
    }
}
