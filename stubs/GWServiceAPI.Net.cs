// Stand-in for the host platform's GWServiceAPI.Net library, which no registry serves.
// ApiAuthController is a plain ApiController (the platform's sign-in is not rebuilt). ServerLib runs
// the given T-SQL on the SQLite database file named by the appSetting "ElevatorDb" (relative to the
// application's base folder), after turning the few T-SQL forms the queries use into SQLite's.
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using System.Web.Http;
using GWServiceAPI.Net.Models;
using Mono.Data.Sqlite;

namespace GWServiceAPI.Net.Controllers
{
    public class ApiAuthController : ApiController
    {
    }
}

namespace GWServiceAPI.Net.Models
{
    public class DataResult
    {
        public bool HasError { get; set; }
        public string ErrorMsg { get; set; }
        /// <summary>The rows of a query (a DataTable), or the count of rows changed.</summary>
        public object Data { get; set; }
    }
}

namespace GWServiceAPI.Net.LibClass
{
    public static class ServerLib
    {
        public static DataResult GetDataTableSQL(string sql)
        {
            return Run(sql, command =>
            {
                var table = new DataTable();
                using (var reader = command.ExecuteReader())
                {
                    for (int i = 0; i < reader.FieldCount; i++)
                        table.Columns.Add(reader.GetName(i), typeof(object));
                    var values = new object[reader.FieldCount];
                    while (reader.Read())
                    {
                        reader.GetValues(values);
                        table.Rows.Add(values);
                    }
                }
                return table;
            });
        }

        public static DataResult ExecuteSQL(string sql)
        {
            return Run(sql, command => command.ExecuteNonQuery());
        }

        internal static SqliteConnection Open()
        {
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["ElevatorDb"]);
            var connection = new SqliteConnection("Data Source=" + file);
            connection.Open();
            return connection;
        }

        private static DataResult Run(string sql, Func<SqliteCommand, object> work)
        {
            try
            {
                using (var connection = Open())
                using (var command = new SqliteCommand(ToSqlite(sql), connection))
                {
                    return new DataResult { Data = work(command) };
                }
            }
            catch (Exception e)
            {
                return new DataResult { HasError = true, ErrorMsg = e.Message };
            }
        }

        private static string ToSqlite(string sql)
        {
            sql = Regex.Replace(sql, @"DATEADD\(\s*WEEK\s*,\s*(-?\d+)\s*,\s*GETDATE\(\)\s*\)",
                m => "datetime('now','localtime','" + int.Parse(m.Groups[1].Value) * 7 + " days')", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"GETDATE\(\)", "datetime('now','localtime')", RegexOptions.IgnoreCase);
            var top = Regex.Match(sql, @"^\s*select\s+top\s+(\d+)\s", RegexOptions.IgnoreCase);
            return top.Success ? "select " + sql.Substring(top.Length) + " limit " + top.Groups[1].Value : sql;
        }
    }
}
