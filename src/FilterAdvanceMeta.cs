/*
 * Loads the saved XML expression of a filter's default advanced scheme from the flt_solution table
 * and returns it, or null when no such row exists.
 */
using System;
using System.Linq;
using UFIDA.U8.UAP.Runtime.BusinessObject;


namespace UFIDA.U8.UAP.Runtime.Filter
{
    /// <summary>
    /// 高级过滤器解析器
    /// </summary>
    public class FilterAdvanceMeta
    {
        /// <summary>
        /// 从数据库返回的方案元数据
        /// </summary>
        /// <param name="filterId">方案id</param>
        /// <returns>方案元数据</returns>
        public static string GetFilterAdvanceMeta(string filterId)
        {
            string allFilterItem = null;
            // Single quotes are doubled so the id stays inside the N'...' literal; a null id
            // formats as an empty string.
            string safeFilterId = filterId == null ? null : filterId.Replace("'", "''");
            string strSql= string.Format(@"select XMLExpression from flt_solution where 
                filterId=N'{0}'and isdefault = 1 and isadvance = 1",safeFilterId);
            VoucherSrv voucherSrv = new VoucherSrv();
         
            var dataSet = voucherSrv.ExcuteSqlInData(strSql);

            if (dataSet.Tables[0].Rows.Count > 0)
            {
                allFilterItem = dataSet.Tables[0].Rows[0][0];
            }
            return allFilterItem;
        }
    }
}
