/*
 * Service handed to filter plugins that exposes the current filter solution: its data source,
 * advanced source, WHERE strings and value XML. Most getters prefer the loaded
 * FilterBaseViewModel. Otherwise they fall back to the metadata, period info and ID stored by
 * FltSqlInit, so FltSqlInit must run first when no view model is set. InitFilterItemValue stores a
 * value XML, GetFltListStrDirectly annotates its items from the data source, and GetFltSqlDirectly
 * turns that into SQL, adding items that are not columns from TempBusData and then clearing both.
 * IsExistFilterCache checks the per-user file kept by FilterValueCache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UFIDA.U8.ViewModel;
using UFIDA.U8.Edit.Data;
using UFIDA.U8.ViewModel.Interactivity;
using UFIDA.U8.UAP.Filter;
using UFIDA.U8.Framework.Lib.Context;
using System.Windows;

namespace UFIDA.U8.UAP.Runtime.Filter
{
    /// <summary>
    ///  表示过滤方案实例对过滤方案界面提供的各种属性方法的服务类
    /// </summary>
    public class FltSrv
    {
        /// <summary>
        /// The user, account and app-server IDs are read once, when the object is built. They form
        /// the cache file key in IsExistFilterCache, so a later change of context is not seen.
        /// </summary>
        private string userId = UFPlatformContext.CurrentUserData.UserId;
        private string accId = UFPlatformContext.CurrentUserData.AccID;
        private string appServerId = UFPlatformContext.CurrentUserData.AppServer;

        /// <summary>
        /// Holds values of items whose names are not columns of the filter table.
        /// GetFltListStrDirectly fills it, and GetFltSqlDirectly appends each entry as an equality
        /// condition and then clears it.
        /// </summary>
        private Dictionary<string, string> _tempBusData = new Dictionary<string, string>();
        /// <summary>
        /// Raw filter value XML set by InitFilterItemValue and read by GetFltListStrDirectly.
        /// GetFltSqlDirectly resets it to empty.
        /// </summary>
        public string _filterStr = string.Empty;

        private string _filterConfigXml;

        /// <summary>
        /// 获取或设置编辑窗体句柄.
        /// </summary>
        public ElementHandler EditWindowHandler { get; internal set; }

        /// <summary>
        /// 获取或设置标签值.
        /// </summary>

        public object Tag { get; set; }
        /// <summary>
        /// 获取当前打开的过滤方案ID.必须先设置FilterSolutionMeta过滤方案定义
        /// </summary>
        public string FilterID
        {
            // Uses the loaded view model's ID first, then the ID stored by FltSqlInit. An empty
            // stored ID yields null.
            get
            {
                if (this.FilterBaseViewModel != null)
                {
                    return this.FilterBaseViewModel.FilterID;
                }
                else if (!string.IsNullOrEmpty(filterID))
                {
                    return filterID;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 获取或设置当前过滤行为发起菜单ID.
        /// </summary>
        public string MenuId { get; internal set; }

        /// <summary>
        /// 获取UAP过滤器加载后的FilterBaseViewModel.加载UAP过滤器界面后会有值
        /// </summary>
        public UAPFilterBaseViewModel FilterBaseViewModel { get; internal set; }

        /// <summary>
        /// 获取过滤方案数据源.加载过滤方案后即会有值.
        /// 对过滤方案的任何操作应该通过此属性来实现
        /// </summary>
        public FilterDataSource FilterDataSource
        {
            get
            {
                //加载过滤方案后
                if (this.FilterBaseViewModel != null)
                {
                    return this.FilterBaseViewModel.DataSource;
                }
                //没有加载过滤方案但状态已经保存了
                else if (!string.IsNullOrEmpty(this.filterSolutionMeta) && this._periodInfo!=null && !string.IsNullOrEmpty(this.filterID))
                {
                    // The fallback source is built from the solution meta and period info that
                    // FltSqlInit stored. It is reused until the next FltSqlInit sets
                    // filterDataSource back to null.
                    return this.filterDataSource ?? (this.filterDataSource = new FilterDataSource(this.filterSolutionMeta, this._periodInfo));
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 获取UAP过滤器加载后的FilterAdvanceDataSource
        /// </summary>
        public FilterAdvanceDataSource AdvanceDataSource
        {
            get
            {
                if (this.FilterBaseViewModel != null)
                {
                    return this.FilterBaseViewModel.AdvanceViewModel.DataSource;
                }
                else if (!string.IsNullOrEmpty(this.filterBaseMeta))
                {
                    // Without a view model, a new source is built from the base meta on every
                    // access, so nothing set on it is kept between accesses.
                    return new FilterAdvanceDataSource(null, this.filterBaseMeta);
                }
                else
                {
                    return null;
                }
            }
        }

        
        /// <summary>
        /// 获取当前选中过滤方案里的隐藏行的指定列数据.要求传入参数中通过IsFilterHidden方法先判断此列有无数据
        /// </summary>
        /// <param name="fieldName">指定的列字段名</param>
        /// <returns>返回结果</returns>
        public object GetHiddenData(string fieldName)
        {
            // Returns null when the field is not a column. FilterDataSource must be available,
            // because BFieldExist reads its table.
            if (BFieldExist(fieldName))
                return this.FilterDataSource.GetHiddenData(0, fieldName, 0);
            else
                return null;
        }

        /// <summary>
        /// 获取当前选中过滤方案里的第一行的指定列数据.要求传入参数中通过IsFilterHidden方法先判断此列有无数据
        /// </summary>
        /// <param name="fieldName">指定的列字段名</param>
        /// <returns>返回结果</returns>
        public object GetData(string fieldName)
        {
            // The first visible row is addressed by the value of its row-key column.
            if (BFieldExist(fieldName))
                return this.FilterDataSource.GetData(this.FilterDataSource.table.Rows[0][this.FilterDataSource.RowKeyField], fieldName, 0);
            else
                return null;
        }

        /// <summary>
        /// 设置UAP过滤器中指定行列值
        /// </summary>
        /// <param name="cell">指定的行列坐标</param>
        /// <param name="newData">设置的值</param>
        public void SetDataSource(EditCellInfo cell, EditDataItem newData)
        {
            // Does nothing when there is no data source.
            if (this.FilterDataSource != null)
            {
                this.FilterDataSource.SetData(cell.RowKey, cell.ColumnKey, newData);
            }
        }

        /// <summary>
        /// 设置可编辑列中第一行的值
        /// </summary>
        /// <param name="fieldName">列名称</param>
        /// <param name="newData">设置的值</param>
        public void SetDefaultData(string fieldName, EditDataItem newData)
        {
            if (BFieldExist(fieldName))
            {
                // Reads the key of row 0 through GetData(0, RowKeyField, 0), then writes newData
                // into that row's column.
                this.FilterDataSource.SetData(this.FilterDataSource.GetData(0, this.FilterDataSource.RowKeyField, 0), fieldName, newData);
            }
        }

        /// <summary>
        /// 获取或设置当前选中过滤方案配置xml字符串
        /// </summary>
        public string FilterConfigXml
        {
            get
            {
                return _filterConfigXml;
            }
            set
            {
                _filterConfigXml = value;
            }
        }

        /// <summary>
        /// 根据字段名判断UAP过滤器中第一行此列是否有数据
        /// </summary>
        /// <param name="fieldName">要判断的列字段名</param>
        /// <returns>true/false</returns>
        public bool BFieldExist(string fieldName)
        {
            // This only tests that the column exists in the visible table, not that the cell holds
            // a value.
            if (this.FilterDataSource.table.Columns.Contains(fieldName))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取当前过滤方案用于Sql查询的Where查询条件
        /// </summary>
        public string ResultFilterStr
        {
            get
            {
                if (this.FilterDataSource != null)
                {
                    return this.FilterDataSource.GetFilterString();
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 获取或设置当前查询Sql过滤条件，当前方法供个性化过滤使用
        /// </summary>
        public string FinalResultFilterStr { get; set; }

        /// <summary>
        /// 获取当前过滤方案下全部值Xml字符串
        /// </summary>
        public string FilterListStr
        {
            get
            {
                if (this.FilterDataSource != null)
                {
                    return this.FilterDataSource.BuildFilterXmlString();
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 获取当前高级过滤方案用于Sql查询的Where查询条件
        /// </summary>
        public string ResultAdvanceFilterStr
        {
            get
            {
                if (this.FilterBaseViewModel != null)
                {
                    // With a view model, its loaded advanced source is used. Otherwise the
                    // AdvanceDataSource getter builds a new source from the base meta each time.
                    return this.FilterBaseViewModel.AdvanceViewModel.DataSource.GetAdvanceFilterString();
                }
                else if (this.AdvanceDataSource != null)
                {
                    return this.AdvanceDataSource.GetAdvanceFilterString();
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 获取当前高级过滤方案下全部值Xml字符串
        /// </summary>
        public string AdvanceFilterListStr
        {
            get
            {
                if (this.FilterBaseViewModel != null)
                {
                    return this.FilterBaseViewModel.AdvanceViewModel.DataSource.BuildAdvanceFilterString();
                }
                else if (this.AdvanceDataSource != null)
                {
                    return this.AdvanceDataSource.BuildAdvanceFilterString();
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// FltSqlInit sets these fields. Empty strings and a null period array mean it has not run
        /// yet, and the fallback getters test for that.
        /// </summary>
        private string filterBaseMeta = string.Empty;
        private string filterSolutionMeta = string.Empty;
        private string[] _periodInfo;
        private FilterDataSource filterDataSource;
        private string filterID = string.Empty;


        /// <summary>
        /// 获取报表Xml字符串.加载基表取报表界面后会有值
        /// </summary>
        public string ResultReportXmlStr
        {
            get
            {
                if (this.FilterBaseViewModel != null)
                {
                    // Stays null until the view model is loaded.
                    return this.FilterBaseViewModel.getReportXmlStrResult();
                }
                else
                {return null; }
                
            }
        }

        /// <summary>
        /// 根据传入的过滤字符串得到sql语句
        /// </summary>
        /// <param name="filterListStr"></param>
        /// <returns></returns>
        public string GetFltSqlDirectly(string filterListStr)
        {
            // Builds SQL only from the given XML. TempBusData is neither used nor cleared here.
            if (!string.IsNullOrEmpty(filterListStr))
            {
                return FilterStringBuilder.BuildFilterSqlString(filterListStr);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 获得过滤方案最原始的值成SQL语句
        /// </summary>
        /// <returns></returns>
        public string GetFltSqlDirectly()
        {
            // Uses the value stored by InitFilterItemValue and returns null when
            // GetFltListStrDirectly fails.
            string filterListStr = GetFltListStrDirectly();
            if (!string.IsNullOrEmpty(filterListStr))
            {
                // GetFltListStrDirectly returns a raw string containing " in (" untouched, and it
                // is passed back here as finished SQL.
                if (filterListStr.Contains(" in ("))
                {
                    return filterListStr;
                }
                string temp = string.Empty;
                if (this.TempBusData.Count > 0)
                {
                    foreach (var key in this.TempBusData.Keys)
                    {
                        string value = this.TempBusData[key];
                        // Example: TempBusData {"cCode": "A'1"} gives " and cCode='A''1'", with
                        // quotes doubled. A null value yields cCode=''.
                        temp = temp + " and " + key + "='" + (value == null ? null : value.Replace("'", "''")) + "'";
                    }
                }
                //进行还原，不然过滤方案使用优化方式会出错
                _filterStr = string.Empty;
                // After this clear, the stored value serves only one call. A second call without
                // InitFilterItemValue works from an empty data element.
                this.TempBusData.Clear();
                string sql = FilterStringBuilder.BuildFilterSqlString(filterListStr) + temp;
                // If the built SQL is empty, the result starts with " and ", and that prefix is
                // cut. In the example the result is then just cCode='A''1'.
                return sql.StartsWith(" and ") ? sql.Substring(" and ".Length) : sql;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Set from the issum attribute by GetFltListStrDirectly. It keeps its earlier value when
        /// that attribute is absent.
        /// </summary>
        public bool ForSum { get; set; }

        public string GetFltListStrDirectly()
        {
            try
            {
                // With no stored value, the result is an empty data element, not null.
                XElement root = new XElement("data");
                if (!string.IsNullOrEmpty(_filterStr))
                {
                    if (_filterStr.Contains(" in ("))
                    {
                        return _filterStr;
                    }
                    XElement filterEle = XElement.Parse(_filterStr);
                    // An issum of "1", or "true" in any case, sets ForSum. Any other value clears
                    // it.
                    if (filterEle.Attribute("issum") != null)
                    {
                        if (filterEle.Attribute("issum").Value == "1" || filterEle.Attribute("issum").Value.ToLower() == "true")
                        {
                            ForSum = true;
                        }
                        else
                        {
                            ForSum = false;
                        }
                    }
                    var ele = filterEle.Descendants("item");
                    foreach (var item in ele)
                    {
                        if (item.Attribute("name") != null)
                        {
                            // Names that are not columns go to TempBusData and are left out of the
                            // returned XML. Such an item must carry a value attribute, or the
                            // whole call returns null.
                            if (!BFieldExist(item.Attribute("name").Value))
                            {
                                this.TempBusData[item.Attribute("name").Value] = item.Attribute("value").Value;
                                continue;
                            }
                            // A name that is a column is looked up in filterItems, and its
                            // caption, field name and operator are copied onto the item.
                            FilterItem fltItem = this.FilterDataSource.filterItems[item.Attribute("name").Value];
                            // RefType "3" gives the type decimal, and every other RefType gives
                            // string.
                            item.Add(new XAttribute("caption", fltItem.Caption),
                                     new XAttribute("type", (fltItem.RefType == "3" ? "decimal" : "string")),   //表示decimal 仅可能由引用产生
                                     new XAttribute("fieldname", fltItem.FieldName),
                                     new XAttribute("operator", fltItem.Operator));
                            // Multi-select items get the operator multi.
                            if (fltItem.IsMultSelect)
                                item.SetAttributeValue("operator", "multi");

                            //过滤值中包含多个分隔符";"除这种情况不一定是多选，但过滤xml中会把这种情况转为multi
                            if (item.Attribute("value").Value.Contains(";"))
                                item.SetAttributeValue("operator", "multi");

                            // The overrides run in order, so range wins over multi. An item with
                            // IsRangeInput and value "1;5" ends as range.
                            if (fltItem.IsRangeInput)
                                item.SetAttributeValue("operator", "range");
                            root.Add(item);
                        }
                    }
                    // FilterValueEle receives a copy of the annotated items. It is left unchanged
                    // when no value is stored or a raw " in (" string is returned.
                    FilterValueEle = new XElement(root);
                }
                return root.ToString();
            }
            catch (Exception)
            {
                // Parse errors and missing attributes give null.
                return null;
            }
        }

        public Dictionary<string, string> TempBusData
        {
            get { return _tempBusData; }
            set { _tempBusData = value; }
        }

        public XElement FilterValueEle { get; set; }

        /// <summary>
        /// Only stores the string. Parsing waits until GetFltListStrDirectly.
        /// </summary>
        public void InitFilterItemValue(string filterValueStr)
        {
            _filterStr = filterValueStr;
        }

        /// <summary>
        /// Holds the last non-empty message from IsOk. A later successful FltSqlInit does not clear
        /// it.
        /// </summary>
        public string errString = string.Empty;
        /// <summary>
        /// 初始化过滤数据源
        /// </summary>
        public void FltSqlInit(string filterId, string languageId, string solutionId, string[] periodInfo)
        {
            //ERP用
            filterSolutionMeta = FilterMeta.GetFilterMeta(filterId, languageId, solutionId);
            // Dropped so that the FilterDataSource getter rebuilds its fallback source from the
            // new meta.
            this.filterDataSource = null;
            // Runs only when a view model with a data source is loaded and the solution meta is
            // non-empty.
            if (this.FilterBaseViewModel != null && this.FilterBaseViewModel.DataSource != null && !string.IsNullOrEmpty(filterSolutionMeta))
            {
                // The items are replaced, and the rows and columns of both tables are cleared
                // before CreateDataTable, so the columns match the new meta.
                this.FilterBaseViewModel.DataSource.filterItems = FilterMetaParser.GetItems(this.filterSolutionMeta);
                this.FilterBaseViewModel.DataSource.table.Clear();
                this.FilterBaseViewModel.DataSource.tableHidden.Clear();
                this.FilterBaseViewModel.DataSource.table.Columns.Clear();
                this.FilterBaseViewModel.DataSource.tableHidden.Columns.Clear();
                this.FilterBaseViewModel.DataSource.CreateDataTable();
                string tempErrString = string.Empty;
                // An IsOk failure with an empty message leaves errString as it was.
                if (!this.FilterBaseViewModel.DataSource.IsOk(out tempErrString))
                {
                    if (!string.IsNullOrEmpty(tempErrString))
                    {
                        errString = tempErrString;
                    }
                }
            }

            //Base，UFIDA.U8.Portal.UAPFacade使用

            filterBaseMeta = FilterMeta.GetFilterMeta(filterId, languageId, false);
            // These values, together with the solution meta, enable the fallback paths of
            // FilterDataSource, AdvanceDataSource and FilterID.
            this._periodInfo = periodInfo;
            filterID = filterId;
        }

        /// <summary>
        /// 判断是否存在缓存
        /// </summary>
        /// <returns></returns>
        public bool IsExistFilterCache()
        {
            // Checks for the file under FilterValueCache's key of app server, account, user and
            // current FilterID.
            return FilterValueCache.BExistPath(userId, FilterID, accId, appServerId);

        }
    }
}
