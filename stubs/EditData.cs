// Stand-in for the platform's edit-grid data contract (UFIDA.U8.Edit.Data): the source that a
// grid reads and writes, the cell and the value it hands over, and the change events.
using System;
using System.Collections.ObjectModel;

namespace UFIDA.U8.Edit.Data
{
    public delegate void DataChangedEventHandler(object sender, DataChangedEventArgs e);

    public delegate void RowEventHandler(object sender, EventArgs e);

    public delegate void RowCheckEventHandler(object sender, EventArgs e);

    public interface IEditDataSource
    {
        object ActiveRowKey { get; set; }

        ObservableCollection<EditDataColumn> Columns { get; }

        string RowKeyField { get; }

        int GetCount();

        object GetData(object rowKey, string columnKey, int bandLevel);

        object GetData(int rowIndex, string columnKey, int bandLevel);

        object GetHiddenData(int rowIndex, string columnKey, int bandLevel);

        void SetData(object rowKey, string columnKey, object value);

        void SetData(int rowIndex, string columnKey, object value);

        event DataChangedEventHandler SourceDataChanged;

        event EventHandler SourceDataReset;

        event RowEventHandler SourceRowAdd;

        event RowEventHandler SourceRowRemoved;

        event RowCheckEventHandler RowCheckStateChanged;
    }

    public class EditDataColumn
    {
        public string Key { get; set; }

        public Type DataType { get; set; }
    }

    public class EditCellInfo
    {
        public object RowKey { get; set; }

        public string ColumnKey { get; set; }

        public object CellData { get; set; }

        public object CellHiddenData { get; set; }
    }

    /// <summary>
    /// A value entered in a cell: the text shown and, for a reference, the hidden code.
    /// </summary>
    public class EditDataItem
    {
        public object NewValue { get; set; }

        public object NewHiddenValue { get; set; }
    }

    public class DataChangedEventArgs : EventArgs
    {
        public DataChangedEventArgs(EditCellInfo cell)
        {
            this.Cell = cell;
        }

        public EditCellInfo Cell { get; private set; }
    }
}
