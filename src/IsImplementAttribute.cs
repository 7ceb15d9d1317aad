using System;

namespace UFIDA.U8.UAP.Runtime.Filter
{
    /// <summary>
    /// 用于标识 UAP 接口中具体调用函数是否有实现,通过isImplement 属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]//属性的作用范围:方法
    public class IsImplementAttribute : Attribute//属性需要继承自 Attribute(应用到该属性的类型)
    {
        /// <summary>
        /// Without an argument the method counts as implemented. PublicService.IsImplement reads
        /// this flag.
        /// </summary>
        public IsImplementAttribute()//默认有实现
        {
            IsImplement = true;
        }

        public IsImplementAttribute(bool isImplement)//构造函数 指定是否有实现
        {
            IsImplement = isImplement;
        }

        public bool IsImplement { get; set; }
    }
}
