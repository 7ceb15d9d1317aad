using System;

namespace UFIDA.U8.UAP.Runtime.Filter
{
    /// <summary>
    /// 过滤器事件参数
    /// </summary>
    public class FilterEventArgs : EventArgs
    {
        /// <summary>
        /// 过滤条件字符串
        /// </summary>
        public string FilterString { get; internal set; }

        /// <summary>
        /// 是否取消操作
        /// </summary>
        public bool Cancel { get; internal set; }

        /// <summary>
        /// Setters are internal, so only this assembly fills these values.
        /// </summary>
        public bool ForSum { get; internal set; }
    }
}
