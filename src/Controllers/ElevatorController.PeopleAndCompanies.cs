/*
 * HTTP POST actions that read fields from a JSON body, build SQL text with string.Format, and hand
 * it to ServerLib, returning ServerLib's DataResult to the caller. The person and company lookups
 * share a type code: "0" selects the maintenance tables, "1" the property tables and "2" the
 * government people table. Free-text values go through EscapeSqlValue before being quoted into the
 * SQL. A table name is instead reduced by CleanSqlName and must match the DataTables list.
 */
using cn.jpush.api;
using GWServiceAPI.Net.Controllers;
using GWServiceAPI.Net.LibClass;
using GWServiceAPI.Net.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Web;
using System.Web.Http;

namespace ElevatorWebApi.Controllers
{
	public partial class ElevatorController : ApiAuthController
	{
		[HttpPost]//实时更新用户定位地址
		public object get_dtUserPoistion(JObject jb)
		{
			DataResult result = new DataResult();
			dynamic data = jb;

			string Id = data.Id;
			string myLongitude = data.myLongitude; //经度
			string myLatitude =	data.myLatitude; //纬度
			string accountType = data.accountType;

			string sql = null;
			// An accountType of "0" updates Dt_MaintPpl, and every other value updates
			// Dt_PropertyPpl.
			if (accountType.Equals("0"))
			{
				// Both coordinates go into the single LngLat column as "longitude,latitude", e.g.
				// "116.4,39.9".
				sql = string.Format("update Dt_MaintPpl set LngLat='{0},{1}' where Id='{2}'", EscapeSqlValue(myLongitude), EscapeSqlValue(myLatitude), EscapeSqlValue(Id));
			}
			else {
				sql = string.Format("update Dt_PropertyPpl set LngLat='{0},{1}' where Id='{2}'", EscapeSqlValue(myLongitude), EscapeSqlValue(myLatitude), EscapeSqlValue(Id));
			}

			// The statement is logged before it is run.
			WriteLog("实时更新用户定位:sql==" + sql);
			result = ServerLib.ExecuteSQL(sql);
			return result;
		}


		[HttpPost]
		public object get_dtAccount(JObject jb)
		{
			DataResult result = new DataResult();
			dynamic data = jb;

			string userName = data.userName;
			string sql = string.Format("select * from Dt_Account where UserName='{0}'", EscapeSqlValue(userName));

			result = ServerLib.GetDataTableSQL(sql);
			return result;
		}
		[HttpPost]
		public object get_dtTableDataByName(JObject jb)
		{
			DataResult result = new DataResult();
			dynamic data = jb;

			string tableName = data.tableName;
			string Id = data.Id;
			string sql = null;
			// The name is cleaned before the list check, so the check uses the stripped form and
			// ignores case. For example, "dt_equip;" becomes "dt_equip", which matches "Dt_Equip".
			if (DataTables.Contains(CleanSqlName(tableName), StringComparer.OrdinalIgnoreCase))
			{
				// A table name cannot be quoted like a value, so the cleaned name is placed
				// unquoted after FROM.
				sql = string.Format("select * from {0} where Id='{1}'", CleanSqlName(tableName), EscapeSqlValue(Id));
			}

			result = ServerLib.GetDataTableSQL(sql);
			return result;
		}
		[HttpPost]//人员信息
		public object get_dtPinfor(JObject jb)
		{
			DataResult result = new DataResult();
			dynamic data = jb;

			string Id = data.Id;
			string type = data.Type;
			string sql = null;
			// Type "0", "1" or "2" picks the maintenance, property or government people table.
			if (type == "0")
			{
				sql = string.Format("select * from Dt_MaintPpl where Id='{0}'", EscapeSqlValue(Id));
			}
			else if (type == "1")
			{
				sql = string.Format("select * from Dt_PropertyPpl where Id='{0}'", EscapeSqlValue(Id));
			}
			else if (type == "2")
			{
				sql = string.Format("select * from Dt_GovPpl where Id='{0}'", EscapeSqlValue(Id));
			}

			result = ServerLib.GetDataTableSQL(sql);
			return result;
		}

		[HttpPost]
		public object get_dtPnameinfor(JObject jb)
		{
			DataResult result = new DataResult();
			dynamic data = jb;

			string Id = data.Id;
			string type = data.Type;
			string sql = null;
			if (type == "0")
			{
                // The left joins keep the person row even when no company or account row matches.
                // The added CompCode, CompName and Username columns are then null.
                sql = string.Format("select a.*,b.CompCode,b.CompName,c.Username from Dt_MaintPpl a left join Dt_MaintCo b on a.CompId=b.Id left join Dt_Account c on a.Id=c.PpId where a.Id='{0}'", EscapeSqlValue(Id));
            }
			else if (type == "1")
			{
                sql = string.Format("select a.*,b.CompCode,b.CompName,c.Username from Dt_PropertyPpl a left join Dt_PropertyCo b on a.CompId=b.Id left join Dt_Account c on a.Id=c.PpId where a.Id='{0}'", EscapeSqlValue(Id));
            }
			else if (type == "2")
			{
				// Government people are read without the company and account joins.
				sql = string.Format("select * from Dt_GovPpl where Id='{0}'", EscapeSqlValue(Id));
			}
			result = ServerLib.GetDataTableSQL(sql);
			return result;
		}

		[HttpPost]
		public object get_dtCompany(JObject jb)
		{
			DataResult result = new DataResult();
			dynamic data = jb;

			string Id = data.Id;
			string type = data.Type;
			string sql = null;
			// Only maintenance ("0") and property ("1") companies are looked up here.
			if (type == "0")
			{
				sql = string.Format("select * from Dt_MaintCo where Id='{0}'", EscapeSqlValue(Id));
			}
			else if (type == "1")
			{
				sql = string.Format("select * from Dt_PropertyCo where Id='{0}'", EscapeSqlValue(Id));
			}

			result = ServerLib.GetDataTableSQL(sql);
			return result;
		}

		[HttpPost]//按单位ID,获取下面的人员列表
		public object get_dtCompanyPerson(JObject jb)
		{
			DataResult result = new DataResult();
			dynamic data = jb;

			string CompId = data.CompId;
			string type = data.Type;
			string sql = null;
			if (type == "0")
			{
				// Rows are sorted by person Name.
				sql = string.Format("select * from Dt_MaintPpl where CompId='{0}' order by Name", EscapeSqlValue(CompId));
			}
			else if (type == "1")
			{
				sql = string.Format("select * from Dt_PropertyPpl where CompId='{0}' order by Name", EscapeSqlValue(CompId));
			}

			result = ServerLib.GetDataTableSQL(sql);
			return result;
		}

		//可按表名查询的数据表(不含账号表)
		private static readonly string[] DataTables = { "Dt_MaintCo", "Dt_PropertyCo", "Dt_MaintPpl", "Dt_PropertyPpl", "Dt_GovPpl",
			"Dt_Equip", "Dt_Fault", "Dt_Complaint", "Dt_MaintTsk", "Dt_PatrolTsk", "Dt_Document" };

		/// <summary>
		/// Keeps only the characters for which char.IsLetterOrDigit is true, plus underscores, so
		/// "Dt_Fault]" becomes "Dt_Fault". A null name stays null.
		/// </summary>
		private static string CleanSqlName(string name)
		{
			return name == null ? null : new string(name.Where(c => char.IsLetterOrDigit(c) || c == '_').ToArray());
		}
	}
}
