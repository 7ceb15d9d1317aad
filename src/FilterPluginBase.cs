/*
 * Base implementation of IFilterPlugin whose callbacks all do nothing, so a plugin can override
 * only the callbacks it needs. The boolean callbacks return fixed defaults: CallBack_FilterClick
 * returns true, while CallBack_RefOpenning and CallBack_CellEditing return false. An override that
 * skips the base call must choose these values itself.
 */
using UFIDA.U8.ViewModel;
using UFIDA.U8.Edit.Data;
using UFIDA.U8.UAP.Runtime.Refer;

namespace UFIDA.U8.UAP.Runtime.Filter
{
    /// <summary>
    /// 过滤方案插件默认基类,如果没有继承IFilterPlugin,
    /// 但又要对过滤方案进行插件扩展时请继承此类
    /// </summary>
    public class FilterPluginBase : IFilterPlugin
    {
        public virtual void CallBack_ReportViewChange() { }
        public virtual void CallBack_UseBrowse() { }
        public virtual void CallBack_ReportViewInit() { }
        public virtual void CallBack_ValueChange(EditCellInfo cell, EditDataItem newData, FltSrv fltSrv) { }
        public virtual void CallBack_AfterBrowse(UFIDA.U8.Edit.Data.EditCellInfo cell, UFIDA.U8.UAP.Runtime.Refer.ReferClient refClient, object returnData) { }
        public virtual bool CallBack_RefOpenning(UFIDA.U8.Edit.Data.EditCellInfo cell, UFIDA.U8.UAP.Runtime.Refer.ReferClient refClient) { return false; }
        public virtual bool CallBack_FilterClick(FltSrv fltService) { return true; }
        public virtual void CallBack_FilterInit(FltSrv fltSrv) { }
        public virtual bool CallBack_CellEditing(EditCellInfo cell, FltSrv fltSrv) { return false; }
    }
}
