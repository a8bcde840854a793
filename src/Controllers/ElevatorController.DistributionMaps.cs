/*
 * Three POST endpoints feed map displays of elevators, maintenance companies and maintenance
 * staff. Each one reads its fields from the JSON body through dynamic access and turns the company
 * id into either a parsed long or the SQL literal NULL. It then picks a fixed query text by
 * accountType, and for elevators also by elevatorType, logs that text, runs it through
 * ServerLib.GetDataTableSQL and returns the resulting DataResult. The endpoints share no state, so
 * they can be called in any order.
 */
using AlarmCenter.DataCenter;
using GWServiceAPI.Net.LibClass;
using GWServiceAPI.Net.Models;
using GWServiceAPI.Net.Controllers;
using Newtonsoft.Json.Linq;
using System;
using System.Web.Http;
namespace ElevatorWebApi.Controllers
{
    public partial class ElevatorController : ApiAuthController
    {

        /// <summary>
        /// 根据电梯状态获取电梯分布位置信息
        /// </summary>
        /// <param name="jb">需参数num、MaintId(维保公司)、PropId(物业公司)、accountType(账号类型)、elevatorType(电梯状态)</param>
        [HttpPost]
        public dynamic get_dtElevatorDataById(JObject jb)
        {
            DataResult dataResult = new DataResult();
            // Dynamic member access on the JObject converts each property to a string, and a
            // property absent from the body gives null.
            dynamic jsonBody = jb;
            string num = jsonBody.num;
            string MaintId = jsonBody.MaintId;
            string PropId = jsonBody.PropId;
            string accountType = jsonBody.accountType;//账号类型 0：维保公司、1：物业公司
            // The query chosen below is what defines each code: 1 and 2 test for fault and
            // complaint rows, 3 and 4 test for dates within the coming week, and 5 and 6 test for
            // dates already past.
            string elevatorType = jsonBody.elevatorType;//电梯状态；0：全部 1：非停梯 2：困人停梯 3：保养即将到期 4：年检即将到期 5：保养已过期 6：年检已过期

            long idValue;
            // Only text that parses as a long is inserted into the SQL. For example "0012" becomes
            // "12", while "abc", an empty string or null becomes NULL. Under standard SQL a
            // comparison with NULL is never true, so a filtered query then returns no rows.
            MaintId = long.TryParse(MaintId, out idValue) ? idValue.ToString() : "NULL";
            PropId = long.TryParse(PropId, out idValue) ? idValue.ToString() : "NULL";

            string strSql = null;
            // Code "0" filters equipment by MaintId and "1" by PropId. Any other value, including
            // an empty string, builds queries with no company filter.
            if (accountType.Equals("0"))
            {
                if (elevatorType.Equals("0"))
                {
                    // The left joins keep every equipment row even when no company row matches,
                    // and the two company name columns are then null.
                    strSql = string.Format(@"select a.*,b.CompName as maintCompName,c.CompName as PropertyCompName from Dt_Equip a left join Dt_MaintCo b on a.MaintId=b.Id 
                        left join Dt_PropertyCo c on a.PropId=c.Id where a.MaintId={0} ", MaintId);
                }
                else if (elevatorType.Equals("1"))
                {
                    // Joining a distinct list of EquipId from Dt_Fault and keeping only matched
                    // rows returns equipment with at least one fault row. DISTINCT keeps each
                    // elevator to a single row however many faults it has.
                    strSql = string.Format(@"select a.*,b.CompName as maintCompName,c.CompName as PropertyCompName from Dt_Equip a left join Dt_MaintCo b on a.MaintId=b.Id 
                        left join Dt_PropertyCo c on a.PropId=c.Id left join (select distinct EquipId from Dt_Fault) d on a.Id=d.EquipId where a.MaintId={0} and d.EquipId is not null ", MaintId);
                }
                else if (elevatorType.Equals("2"))
                {
                    // Same pattern as the fault query, but against Dt_Complaint, so equipment with
                    // at least one complaint row is returned once.
                    strSql = string.Format(@"select a.*,b.CompName as maintCompName,c.CompName as PropertyCompName from Dt_Equip a left join Dt_MaintCo b on a.MaintId=b.Id 
                        left join Dt_PropertyCo c on a.PropId=c.Id left join (select distinct EquipId from Dt_Complaint) d on a.Id=d.EquipId where a.MaintId={0} and d.EquipId is not null ", MaintId);
                }
                else if (elevatorType.Equals("3"))
                {
                    // The window runs from strictly after now up to now plus one week. If now is
                    // day 0, a ContractEmp on day 3 is returned, one on day 8 is not, and one
                    // equal to the current instant falls into neither this code nor code 5,
                    // because both comparisons are strict.
                    strSql = string.Format(@"select a.*,b.CompName as maintCompName,c.CompName as PropertyCompName from Dt_Equip a left join Dt_MaintCo b on a.MaintId=b.Id 
                        left join Dt_PropertyCo c on a.PropId=c.Id where ContractEmp > GETDATE() and ContractEmp <= DATEADD(WEEK, 1, GETDATE()) and a.MaintId={0} ", MaintId);
                }
                else if (elevatorType.Equals("4"))
                {
                    // Same one-week window as code 3, applied to NextMaint instead of ContractEmp.
                    // ContractEmp and NextMaint are unqualified column names.
                    strSql = string.Format(@"select a.*,b.CompName as maintCompName,c.CompName as PropertyCompName from Dt_Equip a left join Dt_MaintCo b on a.MaintId=b.Id 
                        left join Dt_PropertyCo c on a.PropId=c.Id where NextMaint > GETDATE() and NextMaint <= DATEADD(WEEK, 1, GETDATE()) and a.MaintId={0} ", MaintId);
                }
                else if (elevatorType.Equals("5"))
                {
                    // Rows whose ContractEmp is null fail both this comparison and the window in
                    // code 3, so they appear only under code 0.
                    strSql = string.Format(@"select a.*,b.CompName as maintCompName,c.CompName as PropertyCompName from Dt_Equip a left join Dt_MaintCo b on a.MaintId=b.Id 
                        left join Dt_PropertyCo c on a.PropId=c.Id where ContractEmp < GETDATE() and a.MaintId={0} ", MaintId);
                }
                else if (elevatorType.Equals("6"))
                {
                    strSql = string.Format(@"select a.*,b.CompName as maintCompName,c.CompName as PropertyCompName from Dt_Equip a left join Dt_MaintCo b on a.MaintId=b.Id 
                        left join Dt_PropertyCo c on a.PropId=c.Id where NextMaint < GETDATE() and a.MaintId={0} ", MaintId);
                }
            }
            else if (accountType.Equals("1"))
            {
                // These seven queries match the MaintId ones above, with the filter moved to
                // a.PropId.
                if (elevatorType.Equals("0"))
                {
                    strSql = string.Format(@"select a.*,b.CompName as maintCompName,c.CompName as PropertyCompName from Dt_Equip a left join Dt_MaintCo b on a.MaintId=b.Id 
                        left join Dt_PropertyCo c on a.PropId=c.Id where a.PropId={0} ", PropId);
                }
                else if (elevatorType.Equals("1"))
                {
                    strSql = string.Format(@"select a.*,b.CompName as maintCompName,c.CompName as PropertyCompName from Dt_Equip a left join Dt_MaintCo b on a.MaintId=b.Id 
                        left join Dt_PropertyCo c on a.PropId=c.Id left join (select distinct EquipId from Dt_Fault) d on a.Id=d.EquipId where a.PropId={0} and d.EquipId is not null ", PropId);
                }
                else if (elevatorType.Equals("2"))
                {
                    strSql = string.Format(@"select a.*,b.CompName as maintCompName,c.CompName as PropertyCompName from Dt_Equip a left join Dt_MaintCo b on a.MaintId=b.Id 
                        left join Dt_PropertyCo c on a.PropId=c.Id left join (select distinct EquipId from Dt_Complaint) d on a.Id=d.EquipId where a.PropId={0} and d.EquipId is not null ", PropId);
                }
                else if (elevatorType.Equals("3"))
                {
                    strSql = string.Format(@"select a.*,b.CompName as maintCompName,c.CompName as PropertyCompName from Dt_Equip a left join Dt_MaintCo b on a.MaintId=b.Id 
                        left join Dt_PropertyCo c on a.PropId=c.Id where ContractEmp > GETDATE() and ContractEmp <= DATEADD(WEEK, 1, GETDATE()) and a.PropId={0} ", PropId);
                }
                else if (elevatorType.Equals("4"))
                {
                    strSql = string.Format(@"select a.*,b.CompName as maintCompName,c.CompName as PropertyCompName from Dt_Equip a left join Dt_MaintCo b on a.MaintId=b.Id 
                        left join Dt_PropertyCo c on a.PropId=c.Id where NextMaint > GETDATE() and NextMaint <= DATEADD(WEEK, 1, GETDATE()) and a.PropId={0} ", PropId);
                }
                else if (elevatorType.Equals("5"))
                {
                    strSql = string.Format(@"select a.*,b.CompName as maintCompName,c.CompName as PropertyCompName from Dt_Equip a left join Dt_MaintCo b on a.MaintId=b.Id 
                        left join Dt_PropertyCo c on a.PropId=c.Id where ContractEmp < GETDATE() and a.PropId={0} ", PropId);
                }
                else if (elevatorType.Equals("6"))
                {
                    strSql = string.Format(@"select a.*,b.CompName as maintCompName,c.CompName as PropertyCompName from Dt_Equip a left join Dt_MaintCo b on a.MaintId=b.Id 
                        left join Dt_PropertyCo c on a.PropId=c.Id where NextMaint < GETDATE() and a.PropId={0} ", PropId);
                }
            }
            else
            {
                // These queries have no placeholders, so string.Format returns the text unchanged.
                if (elevatorType.Equals("0"))
                {
                    strSql = string.Format(@"select a.*,b.CompName as maintCompName,c.CompName as PropertyCompName from Dt_Equip a left join Dt_MaintCo b on a.MaintId=b.Id 
                        left join Dt_PropertyCo c on a.PropId=c.Id");
                }
                else if (elevatorType.Equals("1"))
                {
                    strSql = string.Format(@"select a.*,b.CompName as maintCompName,c.CompName as PropertyCompName from Dt_Equip a left join Dt_MaintCo b on a.MaintId=b.Id 
                        left join Dt_PropertyCo c on a.PropId=c.Id left join (select distinct EquipId from Dt_Fault) d on a.Id=d.EquipId where d.EquipId is not null ");
                }
                else if (elevatorType.Equals("2"))
                {
                    strSql = string.Format(@"select a.*,b.CompName as maintCompName,c.CompName as PropertyCompName from Dt_Equip a left join Dt_MaintCo b on a.MaintId=b.Id 
                        left join Dt_PropertyCo c on a.PropId=c.Id left join (select distinct EquipId from Dt_Complaint) d on a.Id=d.EquipId where d.EquipId is not null ");
                }
                else if (elevatorType.Equals("3"))
                {
                    strSql = string.Format(@"select a.*,b.CompName as maintCompName,c.CompName as PropertyCompName from Dt_Equip a left join Dt_MaintCo b on a.MaintId=b.Id 
                        left join Dt_PropertyCo c on a.PropId=c.Id where ContractEmp > GETDATE() and ContractEmp <= DATEADD(WEEK, 1, GETDATE()) ");
                }
                else if (elevatorType.Equals("4"))
                {
                    strSql = string.Format(@"select a.*,b.CompName as maintCompName,c.CompName as PropertyCompName from Dt_Equip a left join Dt_MaintCo b on a.MaintId=b.Id 
                        left join Dt_PropertyCo c on a.PropId=c.Id where NextMaint > GETDATE() and NextMaint <= DATEADD(WEEK, 1, GETDATE()) ");
                }
                else if (elevatorType.Equals("5"))
                {
                    strSql = string.Format(@"select a.*,b.CompName as maintCompName,c.CompName as PropertyCompName from Dt_Equip a left join Dt_MaintCo b on a.MaintId=b.Id 
                        left join Dt_PropertyCo c on a.PropId=c.Id where ContractEmp < GETDATE() ");
                }
                else if (elevatorType.Equals("6"))
                {
                    strSql = string.Format(@"select a.*,b.CompName as maintCompName,c.CompName as PropertyCompName from Dt_Equip a left join Dt_MaintCo b on a.MaintId=b.Id 
                        left join Dt_PropertyCo c on a.PropId=c.Id where NextMaint < GETDATE() ");
                }
            }
            // If elevatorType is not one of "0" to "6", no branch assigns the query, and strSql
            // reaches the log and the query call as null.
            WriteLog("根据电梯状态获取电梯分布位置信息:sql==" + strSql);

            // The DataResult created at the top is replaced here, so the caller always receives
            // the object built by GetDataTableSQL.
            dataResult = ServerLib.GetDataTableSQL(strSql);

            return dataResult;
        }

        /// <summary>
        /// 根据权限获取公司分布位置信息
        /// </summary>
        /// <param name="jb">需参数num、MaintId(维保公司)、accountType(账号类型)</param>
        [HttpPost]
        public dynamic get_dtCompanyMap(JObject jb)
        {
            DataResult dataResult = new DataResult();
            dynamic jsonBody = jb;
            string num = jsonBody.num;
            string MaintId = jsonBody.MaintId;
            string accountType = jsonBody.accountType;//账号类型 0：维保公司、1：物业公司

            long idValue;
            // Same normalisation as in the elevator endpoint: a non-numeric MaintId becomes NULL
            // and the filtered query matches nothing.
            MaintId = long.TryParse(MaintId, out idValue) ? idValue.ToString() : "NULL";

            string strSql = null;
            // Only code "0" filters companies. Every other accountType value returns all
            // companies.
            if (accountType.Equals("0"))
            {
                // The inner query attaches countnum, the number of Dt_MaintPpl rows per CompId,
                // which is null for a company with no staff rows. It keeps the company whose Id is
                // MaintId plus the companies whose pId equals it, which covers one level of
                // children. The outer self-join on pId adds the parent's name as pIdCompName,
                // which is null for companies without a matching parent row.
                strSql = string.Format(@"select a.*,b.CompName as pIdCompName from (select a.*,b.countnum from Dt_MaintCo a left join (select CompId,COUNT(1) as countnum from Dt_MaintPpl group by CompId) b on a.Id=b.CompId where a.Id={0} or a.pId={0} ) a left join Dt_MaintCo b on a.pId=b.Id", MaintId);
            }
            else
            {
                // This query has the same shape as the filtered one without the id condition, so
                // every company comes back with its staff count and its parent's name.
                strSql = string.Format(@"select a.*,b.CompName as pIdCompName from (select a.*,b.countnum from Dt_MaintCo a left join (select CompId,COUNT(1) as countnum from Dt_MaintPpl group by CompId) b on a.Id=b.CompId) a left join Dt_MaintCo b on a.pId=b.Id");
            }
            WriteLog("根据权限获取公司分布位置信息:sql==" + strSql);

            dataResult = ServerLib.GetDataTableSQL(strSql);

            return dataResult;
        }

        /// <summary>
        /// 根据权限获取人员分布位置信息
        /// </summary>
        /// <param name="jb">需参数num、MaintId(维保公司)、accountType(账号类型)</param>
        [HttpPost]
        public dynamic get_dtPersonMap(JObject jb)
        {
            DataResult dataResult = new DataResult();
            dynamic jsonBody = jb;
            string num = jsonBody.num;
            string MaintId = jsonBody.MaintId;
            string accountType = jsonBody.accountType;//账号类型 0：维保公司、1：物业公司

            long idValue;
            // A non-numeric MaintId turns into NULL here, so the CompId filter below then returns
            // no staff.
            MaintId = long.TryParse(MaintId, out idValue) ? idValue.ToString() : "NULL";

            string strSql = null;
            if (accountType.Equals("0"))
            {
                // Only staff rows whose CompId equals MaintId itself are returned. Unlike the
                // company map, staff of child companies are not included. Sorting by a.Id gives a
                // stable order between calls.
                strSql = string.Format(@"select a.*,b.CompName from Dt_MaintPpl a left join Dt_MaintCo b on a.CompId=b.Id where CompId={0} order by a.Id", MaintId);
            }
            else
            {
                // Any accountType other than "0" lists every staff row with its company name. The
                // left join keeps staff whose CompId has no company row, and their CompName is
                // then null.
                strSql = string.Format(@"select a.*,b.CompName from Dt_MaintPpl a left join Dt_MaintCo b on a.CompId=b.Id order by a.Id");
            }
            WriteLog("根据权限获取人员分布位置信息:sql==" + strSql);

            dataResult = ServerLib.GetDataTableSQL(strSql);

            return dataResult;
        }
    }
}
