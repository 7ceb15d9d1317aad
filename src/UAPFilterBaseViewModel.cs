/*
 * Backs the filter dialog. From the menu's XML property it reads the filter id, an optional
 * solution id and an optional plugin type name. It builds the condition data source from that
 * solution's metadata, or from the default metadata, and sets up the advanced grid. When no
 * solution is given, it refills the grid with the user's last cached values. An FltSrv that points
 * back at this model is handed to the plugin callbacks, and each callback runs only when a plugin
 * exists and implements it. Filtering validates both grids, lets the plugin veto, caches the
 * values and raises FilterComplete with the joined condition.
 */
using System;
using System.ComponentModel;
using System.Xml.Linq;
using SelsaRo.U8.Framework.Login.UI;
using UFIDA.U8.Controls;
using UFIDA.U8.Edit.Data;
using UFIDA.U8.Framework.Lib.Context;
using UFIDA.U8.UAP.Filter;
using UFIDA.U8.UAP.Services.UAPFacade.UI;
using UFIDA.U8.ViewModel.Interactivity;

namespace UFIDA.U8.UAP.Runtime.Filter
{
    /// <summary>
    /// 过滤框模型：平台按菜单参数创建，持有过滤数据源、高级过滤、插件和报表选择
    /// </summary>
    public class UAPFilterBaseViewModel : INotifyPropertyChanged
    {
        private string languageId;
        private FilterDataSource _dataSource;
        private bool _forSum;
        private ReportView _reportView;
        private IFilterPlugin plugin;
        private FltSrv fltSrv;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="parser">菜单参数：voucherid、solution id、serviceconfigpath</param>
        /// <param name="login">登录信息：语言和会计期间</param>
        public UAPFilterBaseViewModel(UAPMenuParameterParser parser, clsLogin login)
        {
            XElement property = parser.Property;
            XElement solution = property.Element("solution");
            // Casting a missing attribute to string gives null rather than throwing, so an id-less
            // solution element is treated like no solution at all.
            string solutionId = solution == null ? null : (string)solution.Attribute("id");
            string pluginType = (string)property.Attribute("serviceconfigpath");
            this.FilterID = (string)property.Attribute("voucherid");
            this.languageId = login.LanguageID;
            // The field initializer has already run at this point, so fltSrv receives the
            // ElementHandler that the field was initialized with.
            this.fltSrv = new FltSrv() { FilterBaseViewModel = this, EditWindowHandler = this.EditWindowHandler, MenuId = parser.MenuId };
            if (!string.IsNullOrEmpty(pluginType))
            {
                // Passing true to Type.GetType makes it throw when the type cannot be found, so a
                // wrong serviceconfigpath fails construction. The cast also throws if the type
                // does not implement IFilterPlugin.
                this.plugin = (IFilterPlugin)Activator.CreateInstance(Type.GetType(pluginType, true));
            }

            //没有方案时使用默认方案
            string meta = string.IsNullOrEmpty(solutionId) ? FilterMeta.GetFilterMeta(this.FilterID, this.languageId, true) : FilterMeta.GetFilterMeta(this.FilterID, this.languageId, solutionId);
            // The setter subscribes DataSource_SourceDataChanged, so from here on value changes
            // reach the plugin, including those made by the cache restore below.
            this.DataSource = new FilterDataSource(meta, login.PeriodInfo);
            this.AdvanceViewModel = new FilterAdvanceViewModel(this.FilterID, this.languageId);
            this.AdvanceViewModel.Init();
            if (string.IsNullOrEmpty(solutionId))
            {
                // Cached values refill only the default layout; an explicitly chosen solution
                // keeps its own values.
                this.LoadFilterValueCache();
            }
            // CallBack_FilterInit runs last, after the data source, the advanced model and any
            // cached values are in place.
            if (this.IsImplement("CallBack_FilterInit"))
            {
                this.plugin.CallBack_FilterInit(this.fltSrv);
            }
        }

        /// <summary>
        /// 过滤器ID
        /// </summary>
        public string FilterID { get; private set; }

        /// <summary>
        /// 过滤数据源
        /// </summary>
        public FilterDataSource DataSource
        {
            get
            {
                return this._dataSource;
            }
            // Each assignment subscribes a handler to the new source. The setter is private and is
            // called only from the constructor, so each model subscribes once.
            private set
            {
                this._dataSource = value;
                this._dataSource.SourceDataChanged += new DataChangedEventHandler(DataSource_SourceDataChanged);
                this.NotifyPropertyChanged("DataSource");
            }
        }

        /// <summary>
        /// 高级过滤
        /// </summary>
        public FilterAdvanceViewModel AdvanceViewModel { get; private set; }

        private ElementHandler _editWindowHandler = new ElementHandler();

        /// <summary>
        /// 过滤面板的表格句柄
        /// </summary>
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

        /// <summary>
        /// 用于统计的过滤
        /// </summary>
        public bool ForSum
        {
            get
            {
                return this._forSum;
            }
            set
            {
                this._forSum = value;
                this.NotifyPropertyChanged("ForSum");
            }
        }

        /// <summary>
        /// 选择的报表视图
        /// </summary>
        public ReportView ReportView
        {
            get
            {
                return this._reportView;
            }
            set
            {
                this._reportView = value;
                this.NotifyPropertyChanged("ReportView");
                // The plugin is notified only after the new view is stored and PropertyChanged has
                // been raised.
                if (this.IsImplement("CallBack_ReportViewChange"))
                {
                    this.plugin.CallBack_ReportViewChange();
                }
            }
        }

        /// <summary>
        /// 选择的分组
        /// </summary>
        public ReportGroup ReportGroup { get; set; }

        /// <summary>
        /// 选择的交叉
        /// </summary>
        public ReportCross ReportCross { get; set; }

        /// <summary>
        /// 过滤完成（或取消）
        /// </summary>
        public event FilterEventHandler FilterComplete;

        /// <summary>
        /// 选择了方案，需按此方案重新加载
        /// </summary>
        public event SolutionEventHandler LoadFilterSolution;

        /// <summary>
        /// 过滤按钮点击
        /// </summary>
        public void FilterButton()
        {
            string messageStr;
            // Because of short-circuiting, the advanced grid is checked only if the main grid
            // passes, so messageStr holds the text of the first failure.
            if (!this.DataSource.IsOk(out messageStr) || !this.AdvanceViewModel.DataSource.IsOk(out messageStr))
            {
                MessageDialog.Notify(messageStr);
                return;
            }
            // A plugin that returns false cancels quietly: the values are not cached and
            // FilterComplete is not raised.
            if (this.IsImplement("CallBack_FilterClick") && !this.plugin.CallBack_FilterClick(this.fltSrv))
            {
                return;
            }
            var user = UFPlatformContext.CurrentUserData;
            // The values are cached before the event is raised, so they are saved even when nobody
            // handles FilterComplete. The cache is keyed by user, filter, account and server.
            FilterValueCache.SaveFilterValueCache(this.fltSrv.FilterListStr, user.UserId, this.FilterID, user.AccID, user.AppServer);

            string filterString = this.fltSrv.ResultFilterStr;
            string advanceFilterString = this.fltSrv.ResultAdvanceFilterStr;
            if (!string.IsNullOrEmpty(advanceFilterString))
            {
                // Example: main "a = 1" and advanced "b = 2 or c = 3" give "a = 1 and (b = 2 or c
                // = 3)". When the main string is empty, the advanced string is used without
                // brackets.
                filterString = string.IsNullOrEmpty(filterString) ? advanceFilterString : filterString + " and (" + advanceFilterString + ")";
            }
            if (this.FilterComplete != null)
            {
                this.FilterComplete(this, new FilterEventArgs() { FilterString = filterString, ForSum = this.ForSum });
            }
        }

        /// <summary>
        /// 取消按钮点击
        /// </summary>
        public void CancelButton()
        {
            if (this.FilterComplete != null)
            {
                // FilterString and ForSum keep their default values on cancel.
                this.FilterComplete(this, new FilterEventArgs() { Cancel = true });
            }
        }

        /// <summary>
        /// 方案按钮点击：打开方案窗口选择方案
        /// </summary>
        public void SolutionButton()
        {
            // This model reloads nothing itself; it only passes the chosen solution on through
            // LoadFilterSolution.
            FilterSolutionConfig config = new FilterSolutionConfig();
            config.SolutionSelected += new SolutionEventHandler(config_SolutionSelected);
            config.LoadSolutionConfig(this.FilterID, this.languageId);
        }

        void config_SolutionSelected(object sender, FilterSolutionEventArgs e)
        {
            // CallBack_UseBrowse runs before LoadFilterSolution is raised.
            if (this.IsImplement("CallBack_UseBrowse"))
            {
                this.plugin.CallBack_UseBrowse();
            }
            if (this.LoadFilterSolution != null)
            {
                this.LoadFilterSolution(this, e);
            }
        }

        /// <summary>
        /// 报表选择的Xml，未选择报表视图时为null
        /// </summary>
        public string getReportXmlStrResult()
        {
            if (this.ReportView == null)
            {
                return null;
            }
            // The group and cross ids are left out when null, because SetAttributeValue with a
            // null value drops the attribute instead of writing it empty.
            XElement report = new XElement("report");
            report.SetAttributeValue("viewid", this.ReportView.Id);
            report.SetAttributeValue("bshowdetail", this.ReportView.BShowDetail);
            report.SetAttributeValue("rowscount", this.ReportView.RowsCount);
            report.SetAttributeValue("groupid", this.ReportGroup == null ? null : this.ReportGroup.Id);
            report.SetAttributeValue("crossid", this.ReportCross == null ? null : this.ReportCross.Id);
            return report.ToString();
        }

        //恢复上次过滤的值
        void LoadFilterValueCache()
        {
            var user = UFPlatformContext.CurrentUserData;
            string filterValue = FilterValueCache.LoadFilterValueCache(user.UserId, this.FilterID, user.AccID, user.AppServer);
            if (string.IsNullOrEmpty(filterValue))
            {
                return;
            }
            // Every restored value goes into the row whose key is read from row 0 of band 0.
            object rowKey = this.DataSource.GetData(0, this.DataSource.RowKeyField, 0);
            // The cached XML is a root of Element nodes with Name, Value1 and an optional Value2.
            // Names for which fltSrv.BFieldExist is false are skipped, and only the shown value is
            // restored, never a hidden code.
            foreach (XElement element in XElement.Parse(filterValue).Elements("Element"))
            {
                string name = (string)element.Attribute("Name");
                if (this.fltSrv.BFieldExist(name))
                {
                    this.DataSource.SetData(rowKey, name, new EditDataItem() { NewValue = (string)element.Attribute("Value1") });
                }
                // Value2 is the right end of a range and goes to the companion column named with
                // the suffix; for iSum that column is iSum_RangeTo.
                if (element.Attribute("Value2") != null && this.fltSrv.BFieldExist(name + CONSTVALUE.FIELDNAME_RANGETO))
                {
                    this.DataSource.SetData(rowKey, name + CONSTVALUE.FIELDNAME_RANGETO, new EditDataItem() { NewValue = (string)element.Attribute("Value2") });
                }
            }
        }

        void DataSource_SourceDataChanged(object sender, DataChangedEventArgs e)
        {
            if (this.IsImplement("CallBack_ValueChange"))
            {
                // The plugin receives the changed cell, a new item built from the cell's shown and
                // hidden data, and fltSrv.
                this.plugin.CallBack_ValueChange(e.Cell, new EditDataItem() { NewValue = e.Cell.CellData, NewHiddenValue = e.Cell.CellHiddenData }, this.fltSrv);
            }
        }

        //插件是否实现了此函数
        bool IsImplement(string functionName)
        {
            // Returns false when no plugin was configured. Each plugin call in this class is
            // guarded by this check alone.
            return this.plugin != null && PublicService.IsImplement(this.plugin.GetType(), functionName);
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
    }
}
