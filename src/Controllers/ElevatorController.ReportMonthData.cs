/*
 * Counts, for each of the last four weekly windows, how many distinct elevators had repair faults
 * and how many had complaints submitted. Access is scoped by account type: by maintenance unit, by
 * property unit, or over all equipment. A single SQL SELECT is built by splicing the chosen id
 * into one of three near-identical templates. That text is logged, then run through ServerLib, and
 * its DataResult is returned unchanged. The result has eight rows, each carrying exactly one of
 * the four count columns, with the rest NULL.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GWServiceAPI.Net.Controllers;
using GWServiceAPI.Net.Models;
using GWServiceAPI.Net.LibClass;
using AlarmCenter.DataCenter;
using System.Web;
using System.Security.Cryptography;
using System.Resources;

namespace ElevatorWebApi.Controllers
{
    public partial class ElevatorController : ApiAuthController
    {
        /// <summary>
        /// 获取报修近一个月数据
        /// </summary>
        /// <param name="jb"></param>
        /// <returns></returns>
        [HttpPost]
        public object get_dtReportMonthData(JObject jb)
        {

            DataResult info = new DataResult();
            // Reading through dynamic lets each request field be pulled out of the posted JSON by
            // name and converted to string.
            dynamic obj = jb;
            // num is read here but nothing in this method uses it, so the query does not depend on
            // it.
            string num = obj.num;
            string MaintId = obj.MaintId;
            string PropId = obj.PropId;
            // accountType picks the filter: "0" scopes by MaintId, "1" by PropId, and any other
            // value runs the query with no owner filter. Calling Equals on it means a request
            // without accountType throws here, before any SQL is built.
            string accountType = obj.accountType;
            string sql = null;
            if (accountType.Equals("0"))
            {
                // Maintenance scope. Each derived table a/b/c/d is one week window, holding a
                // fault count row and a complaint count row joined by union all. four_num covers
                // now back 1 week, three_num 1–2 weeks, two_num 2–3 weeks and one_num 3–4 weeks,
                // all measured from the database server's GETDATE(). The full joins use "on 1=2",
                // which never matches, so they stack the rows instead of merging them: 2+2+2+2
                // gives eight rows. In each row one column holds a count and the other three are
                // NULL. The left join plus "b.EquipId is not null" keeps only equipment that has a
                // matching record. Grouping by a.Id,b.EquipId then collapses each elevator to one
                // row. The counts are therefore elevators, not records. For example, one elevator
                // with three faults and one complaint last week yields four_num rows of 1 and 1.
                // The same MaintId value fills every {0} placeholder after passing through
                // EscapeSqlValue.
                sql = string.Format(
                  @"select * from (
                    select COUNT(a.Id) four_num from (
                    select a.Id,b.EquipId from Dt_Equip a left join Dt_Fault b on a.id=b.EquipId where b.EquipId is not null and a.MaintId='{0}' and b.SubmitTime<=GETDATE() and b.SubmitTime>=DATEADD(WEEK,-1,GETDATE())  group by a.Id,b.EquipId
                    ) a union all select COUNT(b.Id) as four_num from (
                    select a.Id,b.EquipId from Dt_Equip a left join Dt_Complaint b on a.id=b.EquipId where b.EquipId is not null and a.MaintId='{0}' and b.SubmitTime<=GETDATE() and b.SubmitTime>=DATEADD(WEEK,-1,GETDATE()) group by a.Id,b.EquipId
                    ) b
                    ) a full join (
                    select COUNT(a.Id) as three_num from (
                    select a.Id,b.EquipId from Dt_Equip a left join Dt_Fault b on a.id=b.EquipId where b.EquipId is not null and a.MaintId='{0}' and b.SubmitTime<=DATEADD(WEEK,-1,GETDATE()) and b.SubmitTime>=DATEADD(WEEK,-2,GETDATE())  group by a.Id,b.EquipId
                    ) a union all select COUNT(b.Id) as three_num from (
                    select a.Id,b.EquipId from Dt_Equip a left join Dt_Complaint b on a.id=b.EquipId where b.EquipId is not null and a.MaintId='{0}' and b.SubmitTime<=DATEADD(WEEK,-1,GETDATE()) and b.SubmitTime>=DATEADD(WEEK,-2,GETDATE()) group by a.Id,b.EquipId
                    ) b
                    ) b on 1=2 full join (
                    select COUNT(a.Id) as two_num from (
                    select a.Id,b.EquipId from Dt_Equip a left join Dt_Fault b on a.id=b.EquipId where b.EquipId is not null and a.MaintId='{0}' and b.SubmitTime<=DATEADD(WEEK,-2,GETDATE()) and b.SubmitTime>=DATEADD(WEEK,-3,GETDATE())  group by a.Id,b.EquipId
                    ) a  union all select COUNT(b.Id) as two_num from (
                    select a.Id,b.EquipId from Dt_Equip a left join Dt_Complaint b on a.id=b.EquipId where b.EquipId is not null and a.MaintId='{0}' and b.SubmitTime<=DATEADD(WEEK,-2,GETDATE()) and b.SubmitTime>=DATEADD(WEEK,-3,GETDATE()) group by a.Id,b.EquipId
                    ) b
                    ) c on 1=2 full join (
                    select COUNT(a.Id) as one_num from (
                    select a.Id,b.EquipId from Dt_Equip a left join Dt_Fault b on a.id=b.EquipId where b.EquipId is not null and a.MaintId='{0}' and b.SubmitTime<=DATEADD(WEEK,-3,GETDATE()) and b.SubmitTime>=DATEADD(WEEK,-4,GETDATE())  group by a.Id,b.EquipId
                    ) a union all select COUNT(b.Id) as one_num from (
                    select a.Id,b.EquipId from Dt_Equip a left join Dt_Complaint b on a.id=b.EquipId where b.EquipId is not null and a.MaintId='{0}' and b.SubmitTime<=DATEADD(WEEK,-3,GETDATE()) and b.SubmitTime>=DATEADD(WEEK,-4,GETDATE()) group by a.Id,b.EquipId
                    ) b
                    ) d on 1=2 ", EscapeSqlValue(MaintId));
            }
            else if (accountType.Equals("1"))
            {

                // Property scope: the text is identical to the branch above except that Dt_Equip
                // is filtered on PropId. Any edit to the windows or join shape must be repeated in
                // all three templates to keep the row and column layout the same.
                sql = string.Format(
                   @"select * from (
                    select COUNT(a.Id) four_num from (
                    select a.Id,b.EquipId from Dt_Equip a left join Dt_Fault b on a.id=b.EquipId where b.EquipId is not null and a.PropId='{0}' and b.SubmitTime<=GETDATE() and b.SubmitTime>=DATEADD(WEEK,-1,GETDATE())  group by a.Id,b.EquipId
                    ) a union all select COUNT(b.Id) as four_num from (
                    select a.Id,b.EquipId from Dt_Equip a left join Dt_Complaint b on a.id=b.EquipId where b.EquipId is not null and a.PropId='{0}' and b.SubmitTime<=GETDATE() and b.SubmitTime>=DATEADD(WEEK,-1,GETDATE()) group by a.Id,b.EquipId
                    ) b
                    ) a full join (
                    select COUNT(a.Id) as three_num from (
                    select a.Id,b.EquipId from Dt_Equip a left join Dt_Fault b on a.id=b.EquipId where b.EquipId is not null and a.PropId='{0}' and b.SubmitTime<=DATEADD(WEEK,-1,GETDATE()) and b.SubmitTime>=DATEADD(WEEK,-2,GETDATE())  group by a.Id,b.EquipId
                    ) a union all select COUNT(b.Id) as three_num from (
                    select a.Id,b.EquipId from Dt_Equip a left join Dt_Complaint b on a.id=b.EquipId where b.EquipId is not null and a.PropId='{0}' and b.SubmitTime<=DATEADD(WEEK,-1,GETDATE()) and b.SubmitTime>=DATEADD(WEEK,-2,GETDATE()) group by a.Id,b.EquipId
                    ) b
                    ) b on 1=2 full join (
                    select COUNT(a.Id) as two_num from (
                    select a.Id,b.EquipId from Dt_Equip a left join Dt_Fault b on a.id=b.EquipId where b.EquipId is not null and a.PropId='{0}' and b.SubmitTime<=DATEADD(WEEK,-2,GETDATE()) and b.SubmitTime>=DATEADD(WEEK,-3,GETDATE())  group by a.Id,b.EquipId
                    ) a  union all select COUNT(b.Id) as two_num from (
                    select a.Id,b.EquipId from Dt_Equip a left join Dt_Complaint b on a.id=b.EquipId where b.EquipId is not null and a.PropId='{0}' and b.SubmitTime<=DATEADD(WEEK,-2,GETDATE()) and b.SubmitTime>=DATEADD(WEEK,-3,GETDATE()) group by a.Id,b.EquipId
                    ) b
                    ) c on 1=2 full join (
                    select COUNT(a.Id) as one_num from (
                    select a.Id,b.EquipId from Dt_Equip a left join Dt_Fault b on a.id=b.EquipId where b.EquipId is not null and a.PropId='{0}' and b.SubmitTime<=DATEADD(WEEK,-3,GETDATE()) and b.SubmitTime>=DATEADD(WEEK,-4,GETDATE())  group by a.Id,b.EquipId
                    ) a union all select COUNT(b.Id) as one_num from (
                    select a.Id,b.EquipId from Dt_Equip a left join Dt_Complaint b on a.id=b.EquipId where b.EquipId is not null and a.PropId='{0}' and b.SubmitTime<=DATEADD(WEEK,-3,GETDATE()) and b.SubmitTime>=DATEADD(WEEK,-4,GETDATE()) group by a.Id,b.EquipId
                    ) b
                    ) d on 1=2 ", EscapeSqlValue(PropId));
            }
            else
            {
                // Unscoped case: the same eight-row shape with the owner condition removed.
                // string.Format has no arguments here, so the text must not contain any { or }
                // characters.
                sql = string.Format(
                     @"select * from (
                    select COUNT(a.Id) four_num from (
                    select a.Id,b.EquipId from Dt_Equip a left join Dt_Fault b on a.id=b.EquipId where b.EquipId is not null and b.SubmitTime<=GETDATE() and b.SubmitTime>=DATEADD(WEEK,-1,GETDATE())  group by a.Id,b.EquipId
                    ) a union all select COUNT(b.Id) as four_num from (
                    select a.Id,b.EquipId from Dt_Equip a left join Dt_Complaint b on a.id=b.EquipId where b.EquipId is not null and b.SubmitTime<=GETDATE() and b.SubmitTime>=DATEADD(WEEK,-1,GETDATE()) group by a.Id,b.EquipId
                    ) b
                    ) a full join (
                    select COUNT(a.Id) as three_num from (
                    select a.Id,b.EquipId from Dt_Equip a left join Dt_Fault b on a.id=b.EquipId where b.EquipId is not null and b.SubmitTime<=DATEADD(WEEK,-1,GETDATE()) and b.SubmitTime>=DATEADD(WEEK,-2,GETDATE())  group by a.Id,b.EquipId
                    ) a union all select COUNT(b.Id) as three_num from (
                    select a.Id,b.EquipId from Dt_Equip a left join Dt_Complaint b on a.id=b.EquipId where b.EquipId is not null and b.SubmitTime<=DATEADD(WEEK,-1,GETDATE()) and b.SubmitTime>=DATEADD(WEEK,-2,GETDATE()) group by a.Id,b.EquipId
                    ) b
                    ) b on 1=2 full join (
                    select COUNT(a.Id) as two_num from (
                    select a.Id,b.EquipId from Dt_Equip a left join Dt_Fault b on a.id=b.EquipId where b.EquipId is not null and b.SubmitTime<=DATEADD(WEEK,-2,GETDATE()) and b.SubmitTime>=DATEADD(WEEK,-3,GETDATE())  group by a.Id,b.EquipId
                    ) a  union all select COUNT(b.Id) as two_num from (
                    select a.Id,b.EquipId from Dt_Equip a left join Dt_Complaint b on a.id=b.EquipId where b.EquipId is not null and b.SubmitTime<=DATEADD(WEEK,-2,GETDATE()) and b.SubmitTime>=DATEADD(WEEK,-3,GETDATE()) group by a.Id,b.EquipId
                    ) b
                    ) c on 1=2 full join (
                    select COUNT(a.Id) as one_num from (
                    select a.Id,b.EquipId from Dt_Equip a left join Dt_Fault b on a.id=b.EquipId where b.EquipId is not null and b.SubmitTime<=DATEADD(WEEK,-3,GETDATE()) and b.SubmitTime>=DATEADD(WEEK,-4,GETDATE())  group by a.Id,b.EquipId
                    ) a union all select COUNT(b.Id) as one_num from (
                    select a.Id,b.EquipId from Dt_Equip a left join Dt_Complaint b on a.id=b.EquipId where b.EquipId is not null and b.SubmitTime<=DATEADD(WEEK,-3,GETDATE()) and b.SubmitTime>=DATEADD(WEEK,-4,GETDATE()) group by a.Id,b.EquipId
                    ) b
                    ) d on 1=2 ");
            }
            // The complete SQL text, including the spliced id, is written to the log before
            // execution.
            WriteLog("根据权限获取近一个月报事数量信息:sql==" + sql);
            // The DataResult built above is replaced by whatever the query call returns. That
            // value, whether success or failure, goes straight back to the caller with no
            // post-processing. Callers have to pick the non-NULL column out of each of the eight
            // rows themselves.
            info = ServerLib.GetDataTableSQL(sql);
            return info;
        }
    }
}
