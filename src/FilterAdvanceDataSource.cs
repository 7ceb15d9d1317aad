/*
 * Holds the rows of an advanced filter in a six-column string table and exposes them to an edit
 * grid through IEditDataSource. The constructor fills the table from parsed scheme items, or
 * leaves it empty when there are none. AddRow, DeleteRow, ClearRow and the level methods then
 * reshape the table and raise SourceDataReset, while the SetData overloads change single cells and
 * raise SourceDataChanged. Before export, IsOk checks that each row has a condition and an
 * operator. BuildAdvanceFilterString then turns the rows into item elements, and
 * GetAdvanceFilterString passes that XML on to FilterStringBuilder.
 */
using System;
using System.Collections.Generic;
using UFIDA.U8.Edit.Data;
using System.ComponentModel;
using System.Collections.ObjectModel;
using UFIDA.U8.Silverlight.DataSet;
using UFIDA.U8.UAP.Filter;
using System.Xml.Linq;

namespace UFIDA.U8.UAP.Runtime.Filter
{
    public class FilterAdvanceDataSource : IEditDataSource, INotifyPropertyChanged
    {
        /// <summary>
        /// Scheme items keyed by their key attribute, as returned by
        /// FilterAdvanceMetaParser.GetItems; null when no scheme XML was found.
        /// </summary>
        private Dictionary<string, FilterAdvanceItem> filterAdvanceItems;
        /// <summary>
        /// Base filter items from FilterMetaParser. BuildAdvanceFilterString looks up each row's
        /// Condition here to get the field name and reference type, so a Condition with no entry
        /// makes that lookup throw KeyNotFoundException.
        /// </summary>
        private Dictionary<string, FilterItem> filterItems;
        /// <summary>
        /// Backing store for the grid. Its column names must match those in Columns and
        /// RowKeyField, and the view model reads its row count directly to set the selection.
        /// </summary>
        public DataTable table = new DataTable();

        /// <summary>
        /// 高级过滤器构造
        /// </summary>
        /// <param name="items">高级过滤器项目</param>
        /// <param name="filterBaseXml">基本过滤器项目信息</param>
        public FilterAdvanceDataSource(Dictionary<string, FilterAdvanceItem> items, string filterBaseXml)
        {
            filterItems = FilterMetaParser.GetItems(filterBaseXml);
            filterAdvanceItems = items;
            // A null dictionary means no saved scheme. The table still gets the same six columns
            // so that AddRow and the grid can work on it.
            if (filterAdvanceItems != null)
            {
                CreateDataTable();
            }
            else
            {
                //没有方案时
                table.Columns.Add(new DataColumn("Key"));
                table.Columns.Add(new DataColumn("Logic"));
                table.Columns.Add(new DataColumn("Level"));
                table.Columns.Add(new DataColumn("Condition"));
                table.Columns.Add(new DataColumn("Operator"));
                table.Columns.Add(new DataColumn("Value"));
            }
        }

        /// <summary>
        /// 当项目是根据方案创建时
        /// </summary>
        public void CreateDataTable()
        {
            table.Columns.Add(new DataColumn("Key"));
            table.Columns.Add(new DataColumn("Logic"));
            table.Columns.Add(new DataColumn("Level"));
            table.Columns.Add(new DataColumn("Condition"));
            table.Columns.Add(new DataColumn("Operator"));
            table.Columns.Add(new DataColumn("Value"));
            // Rows appear in the dictionary's enumeration order. Level goes through GetLevel, so a
            // stored level outside 1 to 6 becomes 6.
            foreach (FilterAdvanceItem o in filterAdvanceItems.Values)
            {
                var dr = table.NewRow();
                dr["Key"] = o.Key;
                dr["Logic"] = o.LogicSymbol;
                dr["Level"] = GetLevel(o.Level);
                dr["Condition"] = o.Name;
                dr["Operator"] = o.CompareSymbol;
                dr["Value"] = o.DisplayValue;
                table.Rows.Add(dr);
            }
        }
        /// <summary>
        /// Keeps a level string within 1 to 6: "1" through "6" pass unchanged, and anything else,
        /// such as "7", "0", "" or null, becomes "6".
        /// </summary>
        public string GetLevel(string level)
        {
            switch (level)
            {
                case "1":
                    return "1";
                case "2":
                    return "2";
                case "3":
                    return "3";
                case "4":
                    return "4";
                case "5":
                    return "5";
                case "6":
                    return "6";
                default:
                    return "6";
            }
        }

        /// <summary>
        /// 添加一行
        /// </summary>
        public void AddRow()
        {
            var row = table.NewRow();

            // The first row gets the Logic value "first" because no row precedes it to join with;
            // each later row starts joined by "And". Both start at level 1 with a new GUID string
            // as Key, which GetData and SetData use to find the row.
            if (table.Rows.Count == 0)
            {
                row["Key"] = Guid.NewGuid().ToString();
                row["Logic"] = "first";
                row["Level"] = "1";
                row["Operator"] = null;
                row["Value"] = null;

            }
            else
            {
                row["Key"] = Guid.NewGuid().ToString();
                row["Logic"] = "And";
                row["Level"] = "1";   //默认为第一级
                row["Operator"] = null;
                row["Value"] = null;

            }
            table.Rows.Add(row);
            // Structural changes are reported with SourceDataReset, not SourceRowAdd.
            if (SourceDataReset != null)
                SourceDataReset(this, EventArgs.Empty);
        }

        public void DeleteRow(int rowIndex)
        {
            // Only the last row can be removed, and any other index returns without change. An
            // empty table gives -1 for Count - 1, which the next check rejects.
            if (rowIndex != table.Rows.Count - 1)
                return;
            if (rowIndex < 0)
                return;
            DataRow row = table.Rows[rowIndex];
            table.Rows.Remove(row);
            if (SourceDataReset != null)
                SourceDataReset(this, EventArgs.Empty);
        }

        public void ClearRow()
        {
            // Removes every row but keeps the columns, then raises SourceDataReset.
            table.Rows.Clear();
            if (SourceDataReset != null)
                SourceDataReset(this, EventArgs.Empty);
        }
        public void DownLevel(int rowIndex)
        {
            // Only -1 is screened here; the view model rejects other negative indexes before
            // calling. int.Parse throws if the stored Level is not an integer string.
            if (rowIndex == -1)
                return;
            DataRow row = table.Rows[rowIndex];
            string currentLevel = row["Level"];
            // Level "3" becomes "4". Level "6" gives "7", which GetLevel clamps back to "6", so 6
            // is the deepest level.
            string nextLevel = (int.Parse(currentLevel) + 1).ToString();
            row["Level"] = GetLevel(nextLevel);
            if (SourceDataReset != null)
                SourceDataReset(this, EventArgs.Empty);
        }

        public void Uplevel(int rowIndex)
        {
            if (rowIndex == -1)
                return;
            DataRow row = table.Rows[rowIndex];
            string currentLevel = row["Level"];
            // Level 1 is the top, so the method returns without raising an event; otherwise "4"
            // becomes "3".
            if (currentLevel == "1") return;
            string nextLevel = (int.Parse(currentLevel) - 1).ToString();

            row["Level"] = GetLevel(nextLevel);
            if (SourceDataReset != null)
                SourceDataReset(this, EventArgs.Empty);
        }

        #region IEditDataSource 成员

        public object ActiveRowKey
        {
            get;
            set;
        }

        public ObservableCollection<EditDataColumn> Columns
        {
            get 
            {
                // A new collection is built on every get. It lists the six table columns, all
                // typed as string.
                ObservableCollection<EditDataColumn> columns = new ObservableCollection<EditDataColumn>();
                columns.Add(new EditDataColumn() { Key="Key", DataType=typeof(string)});
                columns.Add(new EditDataColumn() { Key = "Logic", DataType = typeof(string) });
                columns.Add(new EditDataColumn() { Key = "Level", DataType = typeof(string) });
                columns.Add(new EditDataColumn() { Key = "Condition", DataType = typeof(string) });
                columns.Add(new EditDataColumn() { Key = "Operator", DataType = typeof(string) });
                columns.Add(new EditDataColumn() { Key = "Value", DataType = typeof(string) });
                return columns;
            }
        }

        public int GetCount()
        {
            return this.table.Rows.Count;
        }

        /// <summary>
        /// Finds the row by a linear search of the Key column using object.Equals, and returns null
        /// when no row has that key.
        /// </summary>
        public object GetData(object rowKey, string columnKey, int bandLevel)
        {
            for (int i = 0; i < table.Rows.Count; i++)
            {
                if (object.Equals(table.Rows[i][RowKeyField], rowKey))
                {
                    return GetData(i, columnKey, bandLevel);
                }
            }
            return null;
        }

        /// <summary>
        /// No bounds check is made here, so an out-of-range index fails inside the table; bandLevel
        /// is ignored.
        /// </summary>
        public object GetData(int rowIndex, string columnKey, int bandLevel)
        {
            return table.Rows[rowIndex][columnKey];
        }

        public object GetHiddenData(int rowIndex, string columnKey, int bandLevel)
        {
            // Always returns an empty string, whatever the arguments.
            return "";
        }

        public string RowKeyField
        {
            get { return "Key"; }
        }

        /// <summary>
        /// Resolves the key to an index with GetRowIndex, writes the cell, then raises
        /// SourceDataChanged with the same key, column and value.
        /// </summary>
        public void SetData(object rowKey, string columnKey, object value)
        {
            table.SetValue(GetRowIndex(rowKey), columnKey, value);
            if (SourceDataChanged != null)
                SourceDataChanged(this, new DataChangedEventArgs(new EditCellInfo() { RowKey = rowKey, ColumnKey = columnKey, CellData = value }));
        }
        /// <summary>
        /// Returns the first row whose Key equals rowKey, or -1 when none does. When keys repeat,
        /// the later rows are never found.
        /// </summary>
        private int GetRowIndex(object rowKey)
        {
            for (int i = 0; i < table.Rows.Count; i++)
            {
                if (object.Equals(table.Rows[i][RowKeyField], rowKey))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// The event reports the row's Key read back from the table, so listeners get the same
        /// EditCellInfo shape as from the key-based overload.
        /// </summary>
        public void SetData(int rowIndex, string columnKey, object value)
        {
            table.SetValue(rowIndex, columnKey, value);

            if (SourceDataChanged != null)
                SourceDataChanged(this, new DataChangedEventArgs(new EditCellInfo() { RowKey = table.Rows[rowIndex][RowKeyField], ColumnKey = columnKey, CellData = value }));
        }

        public event DataChangedEventHandler SourceDataChanged;

        public event EventHandler SourceDataReset;

        public event RowEventHandler SourceRowAdd;

        public event RowEventHandler SourceRowRemoved;

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// 构建高级过滤项字符串
        /// </summary>
        /// <returns>高级过滤项字符串</returns>
        internal string BuildAdvanceFilterString()
        {
            // Produces one item element per row under a root element. Call IsOk first: a row with
            // a null Condition or Operator throws here, from a null dictionary key or a null
            // XAttribute value. A null Value is written as an empty string.
            var rootItem = new XElement("root");
            foreach (var dr in table.Rows)
            {
                // The fieldname and type attributes come from the base filter item matching the
                // row's Condition, not from the row itself.
                var element = new XElement("item", new XAttribute("fieldname", filterItems[dr["Condition"]].FieldName),
                                 new XAttribute("logic", dr["Logic"]),
                                 new XAttribute("level", dr["Level"]),
                                 new XAttribute("operator", dr["Operator"]),
                                 new XAttribute("value", dr["Value"] ?? ""),
                                 new XAttribute("type", filterItems[dr["Condition"]].RefType)
                             );
                rootItem.Add(element);
            }
            return rootItem.ToString();
        }

        /// <summary>
        /// 判断当前过滤条件是否可用
        /// </summary>
        /// <param name="messageStr">提示信息</param>
        /// <returns>是否可用</returns>
        public bool IsOk(out string messageStr)
        {
            // An empty table counts as valid with an empty message, so exporting no conditions is
            // allowed.
            if (table.Rows.Count == 0)
            {
                messageStr = "";
                return true;
            }
            foreach (var row in table.Rows)
            {
                // The message uses a 1-based row number: a missing Operator on the third row
                // yields "3" followed by the Tips6 resource text.
                int number = GetRowIndex(row["Key"]);
                number += 1;
                // Only Condition and Operator are required; Value may be left null.
                if (row["Condition"] == null || row["Operator"] == null)
                {
                    messageStr = number + Resource.TextResource.Tips6;

                    return false;
                }
            }
            messageStr = "";
            return true;
        }

        /// <summary>
        /// 获取高级过滤项字符串
        /// </summary>
        public string GetAdvanceFilterString()
        {
           // Builds the XML without validating it; callers such as the view model's Test call IsOk
           // first.
           string advanceFilterString =  this.BuildAdvanceFilterString();
           return FilterStringBuilder.BuildAdvanceFilterSqlString(advanceFilterString);
        }
        #region IEditDataSource 成员


        public event RowCheckEventHandler RowCheckStateChanged;

        #endregion
    }
}
