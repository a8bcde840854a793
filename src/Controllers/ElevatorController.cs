/*
 * Serves POST endpoints for an elevator app: one refreshes a login's cached user entry and returns
 * its name, role label and remark; one lists maintenance staff for a company; two insert fault
 * reports and complaints. Each handler reads fields from the posted JSON through a dynamic view
 * and builds SQL text. It passes that text to ServerLib and returns the DataResult unchanged.
 * String values placed inside quoted SQL literals go through EscapeSqlValue first.
 */
using ElevatorWebApi.Models;
using GWServiceAPI.Net.Controllers;
using GWServiceAPI.Net.LibClass;
using GWServiceAPI.Net.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using AlarmCenter.DataCenter;

namespace ElevatorWebApi.Controllers
{
    public partial class ElevatorController : ApiAuthController
    {
        #region 获取当前登录用户信息  
        [HttpPost]
        public object get_userInfo(JObject jb)
        {
            // The dynamic view lets json.name bind to the JObject's "name" property at runtime.
            dynamic json = jb;
            string loginName = json.name;

            //刷新当前用户
            WebUserDictionary.RemoveUser(loginName);
            WebUserDictionary.AddUser(loginName);

            UserItem user = WebUserDictionary.GetWebUser(loginName);

            var usr = new UserInfo
            {
                UserName = user.UserName,
                Role = user.IsAdministrator ? "管理员" : user.Role_List.FirstOrDefault()?.name,
                Remark = user.Remark
            };

            return usr;
        }
        #endregion

        #region 报停
        /// <summary>
        /// 维保人员
        /// </summary>
        /// <param name="jb">JSON参数</param>
        /// <returns></returns>
        [HttpPost]
        public object get_mtps(JObject jb)
        {
            DataResult dt_result = new DataResult();

            dynamic json = jb;
            string compId = json.CompId;
            // Quotes in compId are doubled, so a value of O'Neil is sent as 'O''Neil' and stays
            // one literal.
            var sql = "select * from Dt_MaintPpl where CompId='" + EscapeSqlValue(compId) + "'";
            dt_result = ServerLib.GetDataTableSQL(sql);
            return dt_result;
        }
        #endregion

        #region 故障申报
        /// <summary>
        /// 故障申报
        /// </summary>
        /// <param name="jb">JSON参数</param>
        /// <returns></returns>
        [HttpPost]
        public object set_dtFault(JObject jb)
        {
            DataResult dt_result = new DataResult();

            dynamic json = jb;
            // Every field is escaped before it is interpolated into a quoted literal below.
            string submitter = EscapeSqlValue(json.Submitter);
            string submittime = EscapeSqlValue(json.SubmitTime);
            string content = EscapeSqlValue(json.Content);
            string remark = EscapeSqlValue(json.Remark);
            string equipid = EscapeSqlValue(json.EquipId);
            string tel = EscapeSqlValue(json.Tel);
            string pic = EscapeSqlValue(json.Pic);

            // The column list sets the order of values, so submittime goes sixth here even though
            // it was read second.
            var sql = $"insert into Dt_Fault (Submitter,Content,Remark,EquipId,Tel,SubmitTime,Pic) values('{submitter}','{content}','{remark}','{equipid}','{tel}','{submittime}','{pic}')";

            dt_result = ServerLib.ExecuteSQL(sql);
            return dt_result;
        }
        #endregion

        #region 投诉建议
        /// <summary>
        /// 投诉建议
        /// </summary>
        /// <param name="jb">JSON参数</param>
        /// <returns></returns>
        [HttpPost]
        public object set_dtComplaint(JObject jb)
        {
            DataResult dt_result = new DataResult();

            dynamic json = jb;
            string submitter = EscapeSqlValue(json.Submitter);
            string submittime = EscapeSqlValue(json.SubmitTime);
            string content = EscapeSqlValue(json.Content);
            string remark = EscapeSqlValue(json.Remark);
            string equipid = EscapeSqlValue(json.EquipId);
            string tel = EscapeSqlValue(json.Tel);
            string pic = EscapeSqlValue(json.Pic);

            // This has the same shape as the fault insert, but it writes to Dt_Complaint.
            var sql = $"insert into Dt_Complaint (Submitter,Content,Remark,EquipId,Tel,SubmitTime,Pic) values('{submitter}','{content}','{remark}','{equipid}','{tel}','{submittime}','{pic}')";

            dt_result = ServerLib.ExecuteSQL(sql);
            return dt_result;
        }
        #endregion

        /// <summary>
        /// The parameter is dynamic so JSON values convert to string by assignment; a null value is
        /// returned as null instead of failing on Replace.
        /// </summary>
        private static string EscapeSqlValue(dynamic value)
        {
            string text = value;
            return text == null ? null : text.Replace("'", "''");
        }

        private static void WriteLog(string message)
        {
            Common.Xlog(message + System.Environment.NewLine);
        }
    }
}
