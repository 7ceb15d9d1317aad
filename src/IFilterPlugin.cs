using UFIDA.U8.Edit.Data;
using UFIDA.U8.UAP.Runtime.Refer;

namespace UFIDA.U8.UAP.Runtime.Filter
{
    /// <summary>
    /// Extension hooks a business module implements so it can react while the report filter dialog
    /// runs. Members with a bool result return a decision to the caller; CallBack_FilterClick
    /// returning false stops the filter.
    /// </summary>
    public interface IFilterPlugin
    {
        /// <summary>
        /// 调用完对话框之后要执行的事项
        /// </summary>
        /// <param name="cell">当前的Cell</param>
        /// <param name="refClient">当前的对话框</param>
        /// <param name="returnData">对话框的返回结果</param>
        void CallBack_AfterBrowse(EditCellInfo cell, ReferClient refClient, object returnData);
        /// <summary>
        /// 单元任何数据变化之后触发（包括以下原因）
        ///1.打开过滤界面，根据过滤界面中的条件修改单元的数据
        ///2.上次过滤的条件保存在数据库中，恢复上次的过滤条件，更新单元数据状态
        ///3.单元格的数据改变 （和用户在单元格的操作相关）
        ///4.单元的编辑状态产生变化 （和用户在单元格上的操作相关）
        ///5.单元格的可见性产生变化 （和用户在单元格上的操作相关）
        ///6.单元格的锁定属性产生变化 （和用户在单元格上的操作相关）
        ///7.单元格的可用属性产生变化 （和用户在单元格上的操作相关）
        /// </summary>
        /// <param name="cell">Cell</param>
        /// <param name="newData">发生变化之后的数据</param>
        /// <param name="fltSrv">过滤服务</param>
        void CallBack_ValueChange(EditCellInfo cell, EditDataItem newData, FltSrv fltSrv);
        /// <summary>
        /// 报表发生变化产生的行为
        /// </summary>
        void CallBack_ReportViewChange();
        /// <summary>
        /// 初始化数据
        /// </summary>
        void CallBack_FilterInit(FltSrv fltSrv);
        /// <summary>
        /// 过滤的按钮单击
        /// </summary>
        bool CallBack_FilterClick(FltSrv fltSrv);
        /// <summary>
        /// 使用查询方案 ，以替换增加过滤条件和其他依赖状态的调整
        /// </summary>
        void CallBack_UseBrowse();
        /// <summary>
        /// 报表初始化时应该执行的状态
        /// </summary>
        void CallBack_ReportViewInit();
        /// <summary>
        /// 当过滤界面中的参照要打开用户选择界面时
        /// </summary>
        /// <param name="cell">当前的Cell</param>
        /// <param name="refClient">当前的参照对话框</param>
        bool CallBack_RefOpenning(EditCellInfo cell, ReferClient refClient);
        /// <summary>
        /// 数据框编辑状态判断
        /// </summary>
        bool CallBack_CellEditing(EditCellInfo cell, FltSrv fltSrv);
    }
}
