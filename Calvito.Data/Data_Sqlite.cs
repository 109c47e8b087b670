/*
 * Runs SQL against a SQLite file under the application's base directory, opening a new connection
 * for each call and creating the file from an embedded schema script on first use. iData_Table is
 * the core query. iData_Row takes its first row, and DataRow_GetField and DataRow_OnCount build
 * selects from a "table where condition" fragment on top of iData_Row. Errors are swallowed:
 * updates give false, tables come back empty or partly filled, rows give null, fields "" and
 * counts "0".
 */
using System;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;

namespace Calvito.Data
{
    /// <summary>
    /// SQLite数据访问：data/calvito.db，文件不存在时按内嵌的schema.sql创建
    /// </summary>
    public static class Data_Sqlite
    {
        private static string DbPath
        {
            // Resolved against the application base directory, so the working directory does not
            // matter.
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "calvito.db"); }
        }

        private static SqliteConnection Open()
        {
            string path = DbPath;
            // Checked before conn.Open, because opening a missing SQLite file creates it empty,
            // after which this check would skip the schema step.
            bool create = !File.Exists(path);
            if (create)
            {
                // The connection cannot create a file inside a missing folder, so the folder is
                // made first.
                Directory.CreateDirectory(Path.GetDirectoryName(path));
            }
            SqliteConnection conn = new SqliteConnection("Data Source=" + path);
            conn.Open();
            if (create)
            {
                // The whole script runs as one command, so it may hold several statements. A
                // missing resource gives a null stream, and StreamReader throws, which the public
                // callers catch.
                using (Stream s = typeof(Data_Sqlite).Assembly.GetManifestResourceStream("Calvito.Data.schema.sql"))
                using (StreamReader reader = new StreamReader(s))
                using (SqliteCommand cmd = new SqliteCommand(reader.ReadToEnd(), conn))
                {
                    cmd.ExecuteNonQuery();
                }
            }
            return conn;
        }

        /// <summary>
        /// 执行语句，至少改动一行时为true；values依次绑定为参数@p0、@p1……
        /// </summary>
        public static bool iData_Update(string sql, params object[] values)
        {
            // Null or empty SQL returns false without opening the database.
            if (string.IsNullOrEmpty(sql))
            {
                return false;
            }
            try
            {
                using (SqliteConnection conn = Open())
                using (SqliteCommand cmd = new SqliteCommand(sql, conn))
                {
                    // Values bind by position, so "update t set a=@p0 where id=@p1" with ("x", 5)
                    // binds @p0 to "x" and @p1 to 5.
                    for (int i = 0; i < values.Length; i++)
                    {
                        cmd.Parameters.AddWithValue("@p" + i, values[i]);
                    }
                    // A statement that changes no rows also gives false, the same as a failure.
                    return cmd.ExecuteNonQuery() > 0;
                }
            }
            catch
            {
                // Every exception ends here, whether from opening, creating the schema or
                // executing.
                return false;
            }
        }

        /// <summary>
        /// 查询结果表，出错时为空表
        /// </summary>
        public static DataTable iData_Table(string sql)
        {
            DataTable dt = new DataTable();
            try
            {
                using (SqliteConnection conn = Open())
                using (SqliteCommand cmd = new SqliteCommand(sql, conn))
                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    // Columns are untyped: a column may hold both numbers and text.
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        dt.Columns.Add(reader.GetName(i), typeof(object));
                    }
                    // One buffer serves all rows. Rows.Add copies its values into a new row, so
                    // refilling the buffer leaves earlier rows unchanged.
                    object[] values = new object[reader.FieldCount];
                    while (reader.Read())
                    {
                        reader.GetValues(values);
                        dt.Rows.Add(values);
                    }
                }
            }
            catch
            {
            }
            // A failure part way through returns the columns and rows read so far. A failure
            // before reading leaves no columns or rows.
            return dt;
        }

        /// <summary>
        /// 第一行，没有时为null
        /// </summary>
        public static DataRow iData_Row(string sql)
        {
            // An empty table gives null, whether it comes from no match or from an error.
            DataTable dt = iData_Table(sql);
            return dt.Rows.Count > 0 ? dt.Rows[0] : null;
        }

        /// <summary>
        /// "表 where 条件"的记录数大于0时为true
        /// </summary>
        public static bool iData_Count(string tablewhere)
        {
            // The count text is parsed back into a number. A failed query gives "0" and so false.
            return Convert.ToInt64(DataRow_OnCount(tablewhere)) > 0;
        }

        /// <summary>
        /// "表 where 条件"第一行的字段值，没有时为""
        /// </summary>
        public static string DataRow_GetField(string field, string tablewhere)
        {
            // For field "a" and tablewhere "t where id=1", this runs "select a from t where id=1
            // limit 1". A NULL value reads as DBNull, whose ToString is "".
            DataRow dr = iData_Row("select " + field + " from " + tablewhere + " limit 1");
            return dr == null ? "" : dr[0].ToString();
        }

        /// <summary>
        /// "表 where 条件"的记录数
        /// </summary>
        public static string DataRow_OnCount(string tablewhere)
        {
            // count(*) always returns one row, so null here means the query failed.
            DataRow dr = iData_Row("select count(*) from " + tablewhere);
            return dr == null ? "0" : dr[0].ToString();
        }
    }
}
