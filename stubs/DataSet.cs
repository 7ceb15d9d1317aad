// Stand-in for the platform's Silverlight data set (UFIDA.U8.Silverlight.DataSet): tables of text
// values, as an XML data set carries them. Column names match regardless of case.
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Globalization;

namespace UFIDA.U8.Silverlight.DataSet
{
    public class DataSet
    {
        public DataSet()
        {
            this.Tables = new Collection<DataTable>();
        }

        public Collection<DataTable> Tables { get; private set; }
    }

    public class DataTable
    {
        public DataTable() : this(null)
        {
        }

        public DataTable(string name)
        {
            this.TableName = name;
            this.Columns = new DataColumnCollection();
            this.Rows = new DataRowCollection();
        }

        public string TableName { get; set; }

        public DataColumnCollection Columns { get; private set; }

        public DataRowCollection Rows { get; private set; }

        public DataRow NewRow()
        {
            return new DataRow(this);
        }

        /// <summary>
        /// Removes every row; the columns stay.
        /// </summary>
        public void Clear()
        {
            this.Rows.Clear();
        }

        /// <summary>
        /// A table with the same name and columns and no rows (the platform's callers pass false).
        /// </summary>
        public DataTable Clone(bool copyData)
        {
            DataTable clone = new DataTable(this.TableName);
            foreach (DataColumn column in this.Columns)
            {
                clone.Columns.Add(new DataColumn(column.ColumnName, column.DataType));
            }
            return clone;
        }

        /// <summary>
        /// Stores the value's text (null stays null) in the given row and column.
        /// </summary>
        public void SetValue(int rowIndex, string columnName, object value)
        {
            this.Rows[rowIndex][columnName] = value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    public class DataColumn
    {
        public DataColumn(string columnName) : this(columnName, typeof(string))
        {
        }

        public DataColumn(string columnName, Type dataType)
        {
            this.ColumnName = columnName;
            this.DataType = dataType;
        }

        public string ColumnName { get; set; }

        public Type DataType { get; set; }
    }

    public class DataColumnCollection : Collection<DataColumn>
    {
        public DataColumn this[string name]
        {
            get
            {
                foreach (DataColumn column in this)
                {
                    if (string.Equals(column.ColumnName, name, StringComparison.OrdinalIgnoreCase))
                    {
                        return column;
                    }
                }
                return null;
            }
        }

        public bool Contains(string name)
        {
            return this[name] != null;
        }
    }

    public class DataRowCollection : Collection<DataRow>
    {
    }

    public class DataRow
    {
        private readonly DataTable table;
        private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        internal DataRow(DataTable table)
        {
            this.table = table;
        }

        public string this[string columnName]
        {
            get
            {
                string value;
                this.values.TryGetValue(this.Column(columnName).ColumnName, out value);
                return value;
            }
            set
            {
                this.values[this.Column(columnName).ColumnName] = value;
            }
        }

        public string this[int columnIndex]
        {
            get { return this[this.table.Columns[columnIndex].ColumnName]; }
        }

        private DataColumn Column(string columnName)
        {
            DataColumn column = this.table.Columns[columnName];
            if (column == null)
            {
                throw new ArgumentException("Column '" + columnName + "' does not belong to table " + this.table.TableName + ".");
            }
            return column;
        }
    }
}
