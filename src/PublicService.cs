/*
 * Reflection helper that reports whether a public method of a given type, found by name, is marked
 * as implemented through IsImplementAttribute.
 */
using System;
using System.Reflection;
using System.Linq.Expressions;

namespace UFIDA.U8.UAP.Runtime.Filter
{
    internal class PublicService
    {
        /// <summary>
        /// 查看指定type类型的function是否实现
        /// </summary>
        /// <param name="typeOfInterface"></param>
        /// <param name="functionName"></param>
        /// <returns></returns>
        public static bool IsImplement(Type typeOfInterface, string functionName)
        {
            try
            {
                //1-获取指定函数的方法信息
                MethodInfo methodInfo = typeOfInterface.GetMethod(functionName);
                if (methodInfo == null) return false; //未找到该函数

                //2-获取该方法上的 IsImplementAttribute 特性集合
                var attributes = methodInfo.GetCustomAttributes(typeof(IsImplementAttribute), false);
                
                //3-返回其中第一个特性 的属性的是否有实现
                if (attributes != null && attributes.Length == 1)
                {
                    // Exactly one attribute, declared on the method itself and not inherited, must
                    // be found. An unmarked method yields false, and a bare [IsImplement] yields
                    // true.
                    return ((IsImplementAttribute)attributes[0]).IsImplement;
                }
                return false;
            }
            catch
            {
                // GetMethod throws for overloaded names. That and any other failure count as not
                // implemented.
                return false;
            }
        }
    }
}
