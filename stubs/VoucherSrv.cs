// Stand-in for the platform's business-object service (UFIDA.U8.UAP.Runtime.BusinessObject): runs
// SQL on the data or meta database, here MariaDB reached through MySqlConnector with the connection
// strings in FILTER_DATA_DB and FILTER_META_DB (stubs/db.sh sets them).
using System;
using System.Globalization;
using MySqlConnector;
using UFIDA.U8.Silverlight.DataSet;

namespace UFIDA.U8.UAP.Runtime.BusinessObject
{
    public class VoucherSrv
    {
        public DataSet ExcuteSqlInData(string sql)
        {
            return Excute(Environment.GetEnvironmentVariable("FILTER_DATA_DB"), sql);
        }

        public DataSet ExcuteSqlInMeta(string sql)
        {
            return Excute(Environment.GetEnvironmentVariable("FILTER_META_DB"), sql);
        }

        /// <summary>
        /// Tables[0] holds the result's columns and each value as the text an XML data set carries
        /// (booleans "true"/"false"); NULL stays null.
        /// </summary>
        private static DataSet Excute(string connectionString, string sql)
        {
            DataSet ds = new DataSet();
            DataTable table = new DataTable("Table");
            using (MySqlConnection connection = new MySqlConnection(connectionString))
            using (MySqlCommand command = new MySqlCommand(sql, connection))
            {
                connection.Open();
                using (MySqlDataReader reader = command.ExecuteReader())
                {
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        table.Columns.Add(new DataColumn(reader.GetName(i)));
                    }
                    while (reader.Read())
                    {
                        DataRow row = table.NewRow();
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            object value = reader.GetValue(i);
                            row[reader.GetName(i)] = value is DBNull ? null : value is bool ? ((bool)value ? "true" : "false") : Convert.ToString(value, CultureInfo.InvariantCulture);
                        }
                        table.Rows.Add(row);
                    }
                }
            }
            ds.Tables.Add(table);
            return ds;
        }
    }
}
