using System;
using System.IO;
using MySqlConnector;
using SelsaRo.U8.Framework.Login.UI;
using UFIDA.U8.Framework.Lib.Context;
using Xunit;

// The tests share the signed-in user, the open forms and standard output.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UFIDA.U8.UAP.Runtime.Filter.Tests
{
    /// <summary>
    /// Rows that a test inserts (by parameters) into the databases that stubs/db.sh starts, the
    /// sample filter definition, and the signed-in user.
    /// </summary>
    static class Db
    {
        public const string BaseMeta = @"<root>
  <item name=""cCode"" fieldname=""cCode"" caption=""@编码"" commonlogic=""="" descvalue=""001"" iscommon=""1"" position=""1"" reftype=""0"" />
  <item name=""iMoney"" fieldname=""iMoney"" caption=""金额"" commonlogic="""" descvalue=""10[####]20"" rangeinput=""1"" iscommon=""1"" position=""2"" reftype=""3"" />
  <item name=""cDep"" fieldname=""cDepCode"" caption=""部门"" commonlogic=""="" mustinput=""1"" iscommon=""1"" position=""3"" reftype=""1"" />
  <item name=""dDate"" fieldname=""dDate"" caption=""日期"" commonlogic=""="" descvalue=""@Date007"" iscommon=""1"" position=""4"" reftype=""2"" />
  <item name=""cMemo"" fieldname=""cMemo"" caption=""备注"" commonlogic=""like"" iscommon=""0"" position=""5"" reftype=""0"" />
</root>";

        /// <summary>
        /// A new filter id holding the base definition given (the sample one by default).
        /// </summary>
        public static string NewFilter(string baseMeta = BaseMeta)
        {
            string filterId = "F" + Guid.NewGuid().ToString("N");
            Meta("insert into flt_definemeta_base (filterid, XMLExpression) values (@p0, @p1)", filterId, baseMeta);
            return filterId;
        }

        public static void Language(string filterId, string projectNo, string xml)
        {
            Meta("insert into flt_definemeta_lang (filterid, LocaleID, ProjectNO, XMLExpression) values (@p0, @p1, @p2, @p3)", filterId, "zh-CN", projectNo, xml);
        }

        public static string Solution(string filterId, string name, bool isDefault, bool isPublic, bool isAdvance, string xml)
        {
            string id = Guid.NewGuid().ToString();
            Execute("FILTER_DATA_DB", "insert into flt_Solution (Id, filterid, SolutionName, isdefault, ispublic, isadvance, XMLExpression) values (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                id, filterId, name, isDefault, isPublic, isAdvance, xml);
            return id;
        }

        public static void Meta(string sql, params object[] values)
        {
            Execute("FILTER_META_DB", sql, values);
        }

        static void Execute(string database, string sql, params object[] values)
        {
            using (MySqlConnection connection = new MySqlConnection(Environment.GetEnvironmentVariable(database)))
            using (MySqlCommand command = new MySqlCommand(sql, connection))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                }
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Signs a new user in and gives the login handed to the platform.
        /// </summary>
        public static clsLogin SignIn()
        {
            UFPlatformContext.CurrentUserData.UserId = "U" + Guid.NewGuid().ToString("N");
            UFPlatformContext.CurrentUserData.AccID = "001";
            UFPlatformContext.CurrentUserData.AppServer = "localhost";
            return new clsLogin() { LanguageID = "zh-CN", PeriodInfo = new string[] { "", "", "2026-01-01", "2026-01-31", "2026-01-15" } };
        }

        /// <summary>
        /// What the action writes to standard output (notices and message boxes).
        /// </summary>
        public static string Output(Action action)
        {
            TextWriter original = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(original);
            }
            return output.ToString();
        }
    }
}
