/*
 * Holds the values of a filter form in a single-row table and turns them into a filter query. The
 * constructor parses the filter metadata into items. CreateDataTable then adds one column per
 * common item, or two for a range item, fills each with a default resolved by GetInstanceValue,
 * and builds tableHidden with the same row key. An editor reads and writes cells through the
 * IEditDataSource members, and SetData with a row key keeps the visible text in table and the
 * reference code in tableHidden. IsOk checks required items, and GetFilterString builds XML from
 * the filled cells and hands it to FilterStringBuilder for the SQL text.
 */
using System;
using System.Windows.Controls;
using UFIDA.U8.Edit.Data;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using UFIDA.U8.UAP.Filter;
using UFIDA.U8.Controls;
using UFIDA.U8.UAP.Runtime.Filter.Resource;
using UFIDA.U8.Silverlight.DataSet;

namespace UFIDA.U8.UAP.Runtime.Filter
{
    public class FilterDataSource : IEditDataSource, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Visible cell values. Row 0 is the only row, and its PK column holds a new GUID string
        /// that serves as the row key.
        /// </summary>
        internal DataTable table = new DataTable("sourceTable");
        //参照的未经过赋值的表
        internal DataTable tableHidden=null;
        /// <summary>
        /// Parsed items keyed by Name. Table column names are these keys, and each range item adds
        /// a second column whose name ends with FIELDNAME_RANGETO, so looking up a left-hand column
        /// name always finds its item.
        /// </summary>
        internal Dictionary<string, FilterItem> filterItems;
        string filterMeta;
      
        string[] periodInfo;
        public FilterDataSource(string filter,string[] periodInfo)
        {   
            this.periodInfo = periodInfo;
            this.filterMeta = filter;
            // The items must be parsed before CreateDataTable runs, because it builds the columns
            // from them.
            filterItems = FilterMetaParser.GetItems(filter);
            CreateDataTable();
        }

        //根据MetaData创建表格并赋初始值
        internal void CreateDataTable()
        {
            // PK is added first, and IsOk and BuildFilterXmlString skip it by name.
            table.Columns.Add(new DataColumn("PK", typeof(string)));
            table.Rows.Add(table.NewRow());
            foreach (var item in filterItems.Values)
            {
                if (item.IsCommon)
                {
                    table.Columns.Add(CreateDataColumn(item));
                    // Value[0] is the left default. The parser always supplies at least two
                    // entries, so Value[1] below always exists, though it may be null.
                    table.Rows[0][item.Name] = GetInstanceValue(item.Value[0]);

                    if (item.IsRangeInput)
                    {
                        var rightColumn = CreateDataColumn(item);
                        // An item named X gets a second column named X followed by
                        // FIELDNAME_RANGETO, typed like the first and holding the right-hand
                        // default from Value[1].
                        rightColumn.ColumnName += CONSTVALUE.FIELDNAME_RANGETO;
                        table.Columns.Add(rightColumn);
                        table.Rows[0][rightColumn.ColumnName] = GetInstanceValue(item.Value[1]);
                    }
                }
            }
            //行键
            table.Rows[0]["PK"] = Guid.NewGuid().ToString();
            // tableHidden is built from table, gets its own new row, and shares the PK so both
            // tables describe the same row. None of the defaults above are written into it; only
            // SetData with a row key fills it.
            tableHidden = table.Clone(false);
            tableHidden.Rows.Add(tableHidden.NewRow());
            //行键
            tableHidden.Rows[0]["PK"] = table.Rows[0]["PK"]; 
        }

        //获取动态参数值
        string GetInstanceValue(string parameter)
        {
            // A null or empty parameter gives null, which leaves the cell empty. Text that matches
            // no parameter name falls to the default branch and is stored as the literal value.
            if (string.IsNullOrEmpty(parameter)) { return null; }
            // v starts empty, so a session date that is not filled in leaves the cell empty.
            string v = null;
            //需要用到的动态参数有：@Date001 - @Date015 。无
            switch (parameter)
            {
                //本月开始          
                case "@Date001":
                    // Month and day are not zero padded, so month 3 gives the year followed by
                    // -3-01.
                    v = DateTime.Now.Year + "-" + DateTime.Now.Month + "-" + "01";
                    break;
                //上月开始       
                case "@Date002":
                    // AddMonths(-1) is applied before Year and Month are taken, so in January this
                    // gives December of the previous year.
                    v = DateTime.Now.AddMonths(-1).Year + "-" + DateTime.Now.AddMonths(-1).Month + "-" + "01";
                    break;
                //今日
                case "@Date003":
                    v = DateTime.Now.Year + "-" + DateTime.Now.Month + "-" + DateTime.Now.Day;
                    break;
                //昨日
                case "@Date004":
                    // Every part comes from yesterday's date, so on the first of a month the
                    // result falls in the previous month.
                    v = DateTime.Now.AddDays(-1).Year + "-" + DateTime.Now.AddDays(-1).Month + "-" + DateTime.Now.AddDays(-1).Day;
                    break;
                //本月最后
                case "@Date005":
                    // The first day of next month minus one day is the last day of this month,
                    // which covers 28, 29, 30 and 31 day months. This case and the week cases
                    // return a culture short date string, not the year-month-day text.
                    v = (Convert.ToDateTime(DateTime.Now.AddMonths(1).Year + "-" + DateTime.Now.AddMonths(1).Month + "-" + "01").AddDays(-1)).ToShortDateString();
                    break;                
                //本年开始
                case "@Date006":
                    v = DateTime.Now.Year + "-" + "01" + "-" + "01";
                    break;
                //此处会话开始日期
                case "@Date007":
                    if (string.IsNullOrEmpty(periodInfo[2]))
                    {
                        break;
                    }
                    v = periodInfo[2];
                    break;
                //此处会话结束日期
                case "@Date008":
                    if (string.IsNullOrEmpty(periodInfo[3]))
                    {
                        break;
                    }
                    v = periodInfo[3];
                    break;
                //本周开始
                case "@Date009":
                    // Weeks run Sunday to Saturday. On a Wednesday addDay is 3, so the start is
                    // today-3 and the end is today+3. Next week is today+4 to today+10, and
                    // last week is today-10 to today-4.
                    v = DateTime.Now.AddDays(-addDay(DateTime.Now.DayOfWeek.ToString().ToUpper())).ToShortDateString();
                    break;
                //本周结束
                case "@Date010":
                    v = DateTime.Now.AddDays(6 - addDay(DateTime.Now.DayOfWeek.ToString().ToUpper())).ToShortDateString();
                    break;
                //下周开始
                case "@Date011":
                    v = DateTime.Now.AddDays(7 - addDay(DateTime.Now.DayOfWeek.ToString().ToUpper())).ToShortDateString();
                    break;
                //下周结束
                case "@Date012":
                    v = DateTime.Now.AddDays(13 - addDay(DateTime.Now.DayOfWeek.ToString().ToUpper())).ToShortDateString();
                    break;
                //上周开始
                case "@Date013":
                    v = DateTime.Now.AddDays(-7 - addDay(DateTime.Now.DayOfWeek.ToString().ToUpper())).ToShortDateString();
                    break;
                //上周结束
                case "@Date014":
                    v = DateTime.Now.AddDays(-1 - addDay(DateTime.Now.DayOfWeek.ToString().ToUpper())).ToShortDateString();
                    break;
                //单据日期                
                case "@Date015":
                    if (string.IsNullOrEmpty(periodInfo[4]))
                    {
                        break;
                    }
                    v = periodInfo[4];
                    break;
                // The 无 value clears the default instead of being stored as text.
                case "无":
                    v = null;
                    break;
                default:
                    v = parameter;
                    break;
            }
            return v;
        }

        //今日开始为结束日的规定天数
        int addDay(string str)
        {
            // Gives the days since Sunday for an upper-cased English day name, with Sunday 0 and
            // Saturday 6. Empty or unknown text gives 0, which treats the day as Sunday.
            if (!string.IsNullOrEmpty(str))
            {
                #region 处理一周
                switch (str)
                {
                    case "SUNDAY":
                        return 0;
                    case "MONDAY":
                        return 1;
                    case "TUESDAY":
                        return 2;
                    case "WEDNESDAY":
                        return 3;
                    case "THURSDAY":
                        return 4;
                    case "FRIDAY":
                        return 5;
                    case "SATURDAY":
                        return 6;
                    default:
                        return 0;
                }
                #endregion
            }
            return 0;
        }

        //创建dataColumn
        DataColumn CreateDataColumn(FilterItem item)
        {
            // The column is named by the item Name, which links each cell back to its entry in
            // filterItems.
            DataColumn df = new DataColumn(item.Name);
            #region 根据元数据里的数据类型确定C#数据源表的列值类型
            // RefType 2 and 21 become DateTime and 3 becomes decimal. Codes 0, 1 and 4 and any
            // other code are stored as strings. DateTime columns get short-date formatting in
            // getValue1Str and getValue2Str, and decimal columns are marked decimal in the filter
            // XML.
            switch (item.RefType)
            {
                case "2":
                case "21":
                    df.DataType = typeof(DateTime);
                    break;
                case "3":
                    df.DataType = typeof(decimal);
                    break;
                case "0":
                case "1":
                case "4":
                    df.DataType = typeof(string);
                    break;
                default:
                    df.DataType = typeof(string);
                    break;
            } 
            #endregion
            return df;
        }

        //检查必输项
        public bool IsOk(out string messageStr)
        {
            // Columns are checked in table order, and the first empty required column returns
            // false, so the message names only that item.
            foreach (DataColumn item in table.Columns)
            {
                if (item.ColumnName == "PK") { continue; }
                //忽略范围输入的第二个输入框
                if (!item.ColumnName.EndsWith(CONSTVALUE.FIELDNAME_RANGETO))//过滤范围输入时的2的那个
                {
                    // Only left-hand columns reach here, and each was created from an item, so the
                    // lookup finds its key.
                    FilterItem fi = filterItems[item.ColumnName];
                    if (!fi.NullAble)
                    {
                        // This is set before the emptiness test so a false return carries this
                        // caption. If the cell is filled, a later required item or the success
                        // path overwrites it.
                        messageStr = fi.Caption + TextResource.NotEmpty;
                        if (string.IsNullOrEmpty(table.Rows[0][item.ColumnName]))
                        {
                            return false;
                        }
                    }
                }
            }
            messageStr = "";
            return true;
        }

        #region IEditDataSource 成员

        public object ActiveRowKey
        {
            get;
            set;
        }

        ObservableCollection<EditDataColumn> _columns;
        public ObservableCollection<EditDataColumn> Columns
        {
            get
            {
                // The list is built once, on first access, from table's columns, including PK and
                // the range columns. Columns added to table later are not reflected.
                if (_columns == null)
                {
                    _columns = new ObservableCollection<EditDataColumn>();
                    foreach (DataColumn item in table.Columns)
                    {
                            EditDataColumn col = new EditDataColumn() { Key = item.ColumnName, DataType = item.DataType };
                            _columns.Add(col);
                    }
                }
                
                return _columns;
            }
        }

        /// <summary>
        /// There is exactly one row, so both GetData overloads ignore the row key and index and
        /// always read row 0.
        /// </summary>
        public int GetCount()
        {
            return 1;
        }

        public object GetData(object rowKey, string columnKey, int bandLevel)
        {
            return table.Rows[0][columnKey];
        }

        public object GetData(int rowIndex, string columnKey, int bandLevel)
        {
            return table.Rows[0][columnKey];
        }

        /// <summary>
        /// Returns the reference code stored beside the visible text. The cell stays empty until
        /// SetData with a row key writes it.
        /// </summary>
        public object GetHiddenData(int rowIndex, string columnKey, int bandLevel)
        {
            return tableHidden.Rows[0][columnKey];
        }

        public void SetData(object rowKey, string columnKey, object value)
        {
            // value must be an EditDataItem. The as cast gives null for anything else, and reading
            // NewValue then throws before either table changes.
            EditDataItem item = value as EditDataItem;
            table.SetValue(0, columnKey, item.NewValue);
            tableHidden.SetValue(0, columnKey, item.NewHiddenValue);
            if (SourceDataChanged != null)
            {
                // Listeners receive both the visible value and the hidden value of the changed
                // cell.
                SourceDataChanged(this, new DataChangedEventArgs(new EditCellInfo { RowKey = rowKey, ColumnKey = columnKey, CellData = item.NewValue, CellHiddenData = item.NewHiddenValue }));
            }
        }

        /// <summary>
        /// Writes only the visible table at the given index and raises no event, so the hidden code
        /// keeps its earlier value.
        /// </summary>
        public void SetData(int rowIndex, string columnKey, object value)
        {
            table.SetValue(rowIndex, columnKey, value);
        }

        public event DataChangedEventHandler SourceDataChanged;

        #endregion
        #region 没用
        public event EventHandler SourceDataReset;
        public event RowEventHandler SourceRowAdd;
        public event RowEventHandler SourceRowRemoved;
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        #endregion

        //获取过滤字符串
        public string GetFilterString()
        {
            string xmlStr = BuildFilterXmlString();
            // The SQL text is whatever FilterStringBuilder produces from the XML built here.
            return FilterStringBuilder.BuildFilterSqlString(xmlStr);
        }

        //得到数据
        string getValue1Str(DataColumn column)
        {
            if (column.DataType == typeof(DateTime))
            {
                // This is reached only for non-empty cells. DateTime.Parse throws on text that is
                // not a date, so a malformed left date stops the whole XML build.
                return DateTime.Parse(table.Rows[0][column.ColumnName]).ToShortDateString();
            }
            else
            {
                return table.Rows[0][column.ColumnName];
            }
        }

        //得到范围的右端数据
        string getValue2Str(DataColumn column)
        {
            if (column.DataType == typeof(DateTime))
            {
                DateTime dt;
                // Unlike the left value, an unreadable right date gives an empty string, which
                // BuildFilterXmlString treats as no upper bound.
                if (DateTime.TryParse(table.Rows[0][column.ColumnName + CONSTVALUE.FIELDNAME_RANGETO], out dt))
                {
                    return dt.ToShortDateString();
                }
                else
                {
                    return "";
                }

            }
            else
            {
                return table.Rows[0][column.ColumnName + CONSTVALUE.FIELDNAME_RANGETO];
            }
        }

        internal string BuildFilterXmlString()
        {
            XElement root = new XElement("filterXml");
            XElement itemElement;
            foreach (DataColumn column in table.Columns)
            {

                // Only left-hand columns produce elements. A right-hand value is attached to its
                // left column's element instead.
                if (column.ColumnName == "PK") { continue; }
                //忽略范围输入的第二个输入框
                if (!column.ColumnName.EndsWith(CONSTVALUE.FIELDNAME_RANGETO))//过滤范围输入时的2的那个
                {
                    //没有填东西的对应单元格忽略
                    if (string.IsNullOrEmpty(table.Rows[0][column.ColumnName])) { continue; }
                    // Each element carries the item's Name, FieldName and Operator and the left
                    // value as Value1. Type is decimal for decimal columns and string for all
                    // others.
                    itemElement = new XElement("Element",
                                   new XAttribute("Name", filterItems[column.ColumnName].Name),
                                   new XAttribute("FieldName", filterItems[column.ColumnName].FieldName),
                                   new XAttribute("Operator", filterItems[column.ColumnName].Operator),
                                   new XAttribute("Value1", this.getValue1Str(column)),
                                   new XAttribute("Type", column.DataType == typeof(decimal) ? "decimal" : "string")); //这个是专门给货币类型用的，很多其他的都当成字符串处理的。
                    // A range item whose left cell is empty was already skipped above, so a right
                    // value on its own produces no element.
                    if (table.Columns.Contains(column.ColumnName + CONSTVALUE.FIELDNAME_RANGETO))
                    {
                        string rv = getValue2Str(column);
                        if (!string.IsNullOrEmpty(rv))
                        {
                            itemElement.Add(new XAttribute("Value2", rv));
                        }
                    }

                    //如果是参照，用参照的编码，而不是显示值，区域参照不用
                    if (filterItems[column.ColumnName].RefType == "1" || filterItems[column.ColumnName].RefType == "4")
                    {
                        // For RefType 1 or 4, the hidden code replaces Value1 and also replaces
                        // Value2, but only when Value2 was written. A null hidden value keeps the
                        // visible text.
                        if (tableHidden.Rows[0][column.ColumnName] != null)
                        {
                            itemElement.SetAttributeValue("Value1", tableHidden.Rows[0][column.ColumnName]);
                        }
                        if (itemElement.Attribute("Value2") != null && tableHidden.Rows[0][column.ColumnName + CONSTVALUE.FIELDNAME_RANGETO] != null)
                        {
                            itemElement.SetAttributeValue("Value2", tableHidden.Rows[0][column.ColumnName + CONSTVALUE.FIELDNAME_RANGETO]);
                        }
                    }
                    root.Add(itemElement);
                }
            }

            // With no filled cells, the result is an empty filterXml root.
            return root.ToString();
        }


        public string RowKeyField
        {
            get
            {
                // Must match the key column created in CreateDataTable.
                return "PK";
            }
        }

        #region IEditDataSource 成员


        public event RowCheckEventHandler RowCheckStateChanged;

        #endregion
    }
}
