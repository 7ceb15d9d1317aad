/*
 * Drives the advanced filter editor. Init reads the default advanced scheme for the filter id.
 * CreateDataSource parses it, fetches the base filter metadata for the filter and language, and
 * replaces DataSource with a new FilterAdvanceDataSource, announcing the change through
 * PropertyChanged. The row commands forward to that data source and then move the EditWindow
 * selection held by EditWindowHandler. Init or LoadSolution must run before any other member,
 * since DataSource stays null until then.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows;

using UFIDA.U8.ViewModel;
using UFIDA.U8.ViewModel.Interactivity;
using UFIDA.U8.Edit.Data;
using UFIDA.U8.UAP.Runtime.Filter.Resource;
using UFIDA.U8.UAP.UI;
using UFIDA.U8.Controls;
using UFIDA.U8.UAP.Filter;

namespace UFIDA.U8.UAP.Runtime.Filter
{
    /// <summary>
    /// 高级过滤器
    /// </summary>
    public class FilterAdvanceViewModel : INotifyPropertyChanged
    {
        private Dictionary<string, FilterAdvanceItem> filterAdvanceItems;
        private string filterId = "";
        private string languageId = "";
        private FilterAdvanceDataSource _dataSource;

        /// <summary>
        /// Its Element must be an EditWindow before the row commands run; otherwise the as-cast
        /// yields null and setting SelectedIndex throws.
        /// </summary>
        private ElementHandler _editWindowHandler = new ElementHandler();

        public FilterAdvanceViewModel(string filterId, string languageId)
        {
            this.filterId = filterId;
            this.languageId = languageId;
        }

        public void Init()
        {
            string filterAdvanceMeta = FilterAdvanceMeta.GetFilterAdvanceMeta(this.filterId);
            this.CreateDataSource(filterAdvanceMeta);
        }

      
        /// <summary>
        /// 创建数据源
        /// </summary>
        /// <param name="allFilterItem">方案元数据</param>
        private void CreateDataSource(string allFilterItem)
        {
            filterAdvanceItems = FilterAdvanceMetaParser.GetItems(allFilterItem);
            //获取元素基本过滤器
            string filterBaseXml = FilterMeta.GetFilterMeta(this.filterId, this.languageId, false);
            // Each call builds a fresh data source, so rows from an earlier scheme are discarded
            // rather than merged.
            this.DataSource = new FilterAdvanceDataSource(filterAdvanceItems, filterBaseXml);
        }

        /// <summary>
        /// 加载方案  
        /// </summary>
        /// <param name="solutionMeta">方案元数据</param>
        public void LoadSolution(string solutionMeta)
        {
            // Takes the same path as Init, but with scheme XML supplied by the caller; null or
            // empty XML gives an empty table.
            this.CreateDataSource(solutionMeta);
        }

        /// <summary>
        /// 数据源
        /// </summary>
        public FilterAdvanceDataSource DataSource
        {
            get
            {
                return this._dataSource;
            }
            private set
            {
                this._dataSource = value;
                this.NotifyPropertyChanged("DataSource");
            }
        }

        public ElementHandler EditWindowHandler
        {
            get
            {
                return _editWindowHandler;
            }
            set
            {
                _editWindowHandler = value;
            }
        }

        #region INotifyPropertyChanged 成员

        protected void NotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;



        #endregion

        /// <summary>
        /// 设置过滤器项目属性
        /// </summary>
        /// <param name="cellInfo">项目信息</param>
        /// <param name="value">属性值</param>
        public void SetFilterItemProperty(EditCellInfo cellInfo, object value)
        {
            DataSource.SetData(cellInfo.RowKey, cellInfo.ColumnKey, value);
        }

        /// <summary>
        /// 添加一行
        /// </summary>
        public void AddRow()
        {
            // Selects the new row, which AddRow appends at the end.
            this.DataSource.AddRow();
            (_editWindowHandler.Element as EditWindow).SelectedIndex = this.DataSource.table.Rows.Count - 1;
        }

        public void DeleteRow(int rowIndex)
        {
            // Only the last row can be deleted. The selection moves to the row above, or to -1
            // when the only row was removed.
            if (rowIndex == this.DataSource.table.Rows.Count - 1)
            {
                this.DataSource.DeleteRow(rowIndex);
                (_editWindowHandler.Element as EditWindow).SelectedIndex = rowIndex - 1;
            }
        }

        public void ClearRow()
        {
            this.DataSource.ClearRow();
        }
        public void DownLevel(int rowIndex)
        {
            // A negative index means no row is selected. After the level changes, the selection is
            // set back to the same row.
            if (rowIndex < 0)
                return;
            this.DataSource.DownLevel(rowIndex);
            (_editWindowHandler.Element as EditWindow).SelectedIndex = rowIndex;
        }

        public void Uplevel(int rowIndex)
        {
            if (rowIndex < 0)
                return;
            this.DataSource.Uplevel(rowIndex);
            (_editWindowHandler.Element as EditWindow).SelectedIndex = rowIndex;
        }

        /// <summary>
        /// 测试
        /// </summary>
        public void Test()
        {
            string messageStr;
            // Validates before building, because BuildAdvanceFilterString throws on a row without
            // a condition or operator. The built string is shown as is, and a failure shows the
            // IsOk message under the Tips caption.
            if (_dataSource.IsOk(out messageStr))
            {
                MessageBox.Show(_dataSource.GetAdvanceFilterString());
            }
            else
            {
                MessageBox.Show(messageStr, Resource.TextResource.Tips, MessageBoxButton.OK);
            }
        }
    }
}
