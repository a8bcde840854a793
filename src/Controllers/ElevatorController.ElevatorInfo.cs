/*
 * Serves three elevator lookups as POST actions: one elevator's detail, complaint lists and task
 * lists. Each action reads fields from a JSON body, passes each value through a helper for its
 * kind (SqlNumber for ids, SqlText for dates and person ids, SqlName for the table name) and then
 * splices it into a SQL Server query string. The result of ServerLib.GetDataTableSQL is returned
 * unchanged. The two list actions choose one query from a fixed set by account type, by whether a
 * start date and an end date are given and, for tasks, by user type. The caller names the table to
 * read, so any table with the columns used in the joins and filters can be queried.
 */
using GWServiceAPI.Net.Controllers;
using GWServiceAPI.Net.LibClass;
using GWServiceAPI.Net.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Http;

namespace ElevatorWebApi.Controllers
{
    /// <summary>
    /// 电梯信息
    /// </summary>
    public partial class ElevatorController : ApiAuthController
    {
        /// <summary>
        /// 查询一台电梯详细信息
        /// </summary>
        /// <param name="jb"></param>
        /// <returns></returns>
        [HttpPost]
        public object get_dtElevatorDetail(JObject jb)
        {
            DataResult dataResult = new DataResult();
            dynamic json = jb;
            string strId = json.Id;
            // The left joins add the maintenance and property company names and keep the elevator
            // row even when MaintId or PropId matches no company; the two name columns are then
            // null.
            string strSQL = string.Format("select a.*,b.CompName as maintCompName,c.CompName as PropertyCompName from Dt_Equip a left join Dt_MaintCo b on a.MaintId=b.Id left join Dt_PropertyCo c on a.PropId=c.Id  where a.Id={0}", SqlNumber(strId));

            dataResult = ServerLib.GetDataTableSQL(strSQL);
            return dataResult;
        }

        /// <summary>
        /// 查询电梯投诉信息
        /// </summary>
        /// <param name="jb"></param>
        /// <returns></returns>
        [HttpPost]
        public object get_dtComplainList(JObject jb)
        {
            DataResult dataResult = new DataResult();
            dynamic json = jb;

            // Whatever table is named here must have EquipId and SubmitTime columns, because every
            // branch below joins on EquipId and sorts by SubmitTime.
            string strTableName = json.tableData;
            string strDateStart = json.beginTime;
            string strDateEnd = json.endTime;
            string strCompId = json.CompId;
            string strAccountType = json.accountType;

            // SqlName is the local helper at the end of the class; SqlText and SqlNumber are
            // defined elsewhere in the controller.
            strTableName = SqlName(strTableName);
            strDateStart = SqlText(strDateStart);
            strDateEnd = SqlText(strDateEnd);
            strCompId = SqlNumber(strCompId);

            // This stays null when tableData is absent, and the null is still logged and passed to
            // GetDataTableSQL.
            string strSQL = null;
            if (strTableName != null)
            {
                // A missing or empty start date skips the date filter altogether and falls through
                // to the newest-10 branch.
                if (strDateStart != null && strDateStart != "")
                {
                    // Adding the start-of-day and end-of-day times makes the range cover both
                    // whole days, so the same day given as start and end selects every row
                    // submitted that day.
                    strDateStart = strDateStart + " 00:00:00.000";
                    // With no end date (null, empty or the text "undefined") only the lower
                    // SubmitTime bound is applied.
                    if (strDateEnd != "undefined" && strDateEnd != "" && strDateEnd != null)
                    {
                        strDateEnd = strDateEnd + " 23:59:59.999";
                        // accountType must be present, because Equals is called on it directly.
                        // "0" filters on the elevator's MaintId, "1" on its PropId, and any other
                        // value adds no company filter. The company filters test columns of the
                        // joined Dt_Equip row, so complaints whose EquipId matches no elevator
                        // drop out in those two branches.
                        if (strAccountType.Equals("0"))   //维保单位
                        {
                            strSQL = string.Format("select a.*,b.DeviceId,b.InstallAddr,b.LngLat from {0} a left join Dt_Equip b on a.EquipId=b.Id where b.MaintId={1} and a.SubmitTime>='{2}' and a.SubmitTime<='{3}' order by a.SubmitTime desc",strTableName,strCompId,strDateStart,strDateEnd);
                        }
                        else if (strAccountType.Equals("1"))   //物业
                        {
                            strSQL = string.Format("select a.*,b.DeviceId,b.InstallAddr,b.LngLat from {0} a left join Dt_Equip b on a.EquipId=b.Id where b.PropId={1} and a.SubmitTime>='{2}' and a.SubmitTime<='{3}' order by a.SubmitTime desc", strTableName, strCompId, strDateStart, strDateEnd);
                        }
                        else   //管理人员
                        {
                            strSQL = string.Format("select a.*,b.DeviceId,b.InstallAddr,b.LngLat from {0} a left join Dt_Equip b on a.EquipId=b.Id where a.SubmitTime>='{1}' and a.SubmitTime<='{2}' order by a.SubmitTime desc", strTableName, strDateStart, strDateEnd);
                        }
                    }
                    else
                    {
                        if (strAccountType.Equals("0"))   //维保单位
                        {
                            strSQL = string.Format("select a.*,b.DeviceId,b.InstallAddr,b.LngLat from {0} a left join Dt_Equip b on a.EquipId=b.Id where b.MaintId={1} and a.SubmitTime>='{2}' order by a.SubmitTime desc", strTableName, strCompId, strDateStart);
                        }
                        else if (strAccountType.Equals("1"))   //物业
                        {
                            strSQL = string.Format("select a.*,b.DeviceId,b.InstallAddr,b.LngLat from {0} a left join Dt_Equip b on a.EquipId=b.Id where b.PropId={1} and a.SubmitTime>='{2}' order by a.SubmitTime desc", strTableName, strCompId, strDateStart);
                        }
                        else   //管理人员
                        {
                            strSQL = string.Format("select a.*,b.DeviceId,b.InstallAddr,b.LngLat from {0} a left join Dt_Equip b on a.EquipId=b.Id where a.SubmitTime>='{1}' order by a.SubmitTime desc", strTableName, strDateStart);
                        }
                    }
                }
                else   //默认显示前10条数据
                {
                    // This branch keeps the same company filters as the dated branches but returns
                    // only the 10 latest rows by SubmitTime.
                    if (strAccountType.Equals("0"))   //维保单位
                    {
                        strSQL = string.Format("select top 10 a.*,b.DeviceId,b.InstallAddr,b.LngLat from {0} a left join Dt_Equip b on a.EquipId=b.Id where b.MaintId={1}  order by a.SubmitTime desc", strTableName, strCompId);
                    }
                    else if (strAccountType.Equals("1"))   //物业
                    {
                        strSQL = string.Format("select top 10 a.*,b.DeviceId,b.InstallAddr,b.LngLat from {0} a left join Dt_Equip b on a.EquipId=b.Id where b.PropId={1}  order by a.SubmitTime desc", strTableName, strCompId);
                    }
                    else   //管理人员
                    {
                        strSQL = string.Format("select top 10 a.*,b.DeviceId,b.InstallAddr,b.LngLat from {0} a left join Dt_Equip b on a.EquipId=b.Id order by a.SubmitTime desc", strTableName);
                    }
                }
                
            }
            // The log gets the full query text before it runs, including a null when no table was
            // named.
            WriteLog("根据时间周期查询投诉信息:sql==" + strSQL);
            
            // Empty results and database errors are whatever ServerLib reports in its DataResult;
            // this action adds no handling of its own.
            dataResult = ServerLib.GetDataTableSQL(strSQL);
            return dataResult;
        }


        /// <summary>
        /// 查询电梯任务信息
        /// </summary>
        /// <param name="jb"></param>
        /// <returns></returns>
        [HttpPost]
        public object get_dtTaskDataList(JObject jb)
        {
            DataResult dataResult = new DataResult();
            dynamic json = jb;

            // The task table must have MaintId, PropId, MpId, PpId and CreateTime. The join to
            // Dt_PropertyCo adds the property company's address and coordinates.
            string strTableName = json.tableData;
            string strDateStart = json.beginTime;
            string strDateEnd = json.endTime;
            string strCompId = json.CompId;
            string strMaintPplId = json.MaintPplId;
            string strAccountType = json.accountType;
            // userType decides between the whole company's tasks and one person's tasks. It must
            // be present when accountType is "0" or "1", and it is not read for any other account
            // type.
            string strUserType = json.userType;

            strTableName = SqlName(strTableName);
            strDateStart = SqlText(strDateStart);
            strDateEnd = SqlText(strDateEnd);
            strCompId = SqlNumber(strCompId);
            // This one id is used for both the MpId filter and the PpId filter below.
            strMaintPplId = SqlText(strMaintPplId);

            string strSQL = null;
            if (strTableName != null)
            {
                if (strDateStart != null && strDateStart != "")
                {
                    strDateStart = strDateStart + " 00:00:00.000";
                    if (strDateEnd != "undefined" && strDateEnd != "" && strDateEnd != null)
                    {
                        strDateEnd = strDateEnd + " 23:59:59.999";
                        // The account branches match the complaint query: "0" scopes to the
                        // maintenance company, "1" to the property company, and anything else sees
                        // every task in the date range.
                        if (strAccountType.Equals("0"))   //维保单位
                        {
                            // userType "0" selects all of the company's tasks. Any other value
                            // matches the person's id as a substring of MpId, so an id of 12 also
                            // matches tasks whose MpId contains 112 or 120.
                            if (strUserType.Equals("0"))
                            {
                                strSQL = string.Format("select a.*,b.CompAddr,b.LngLat from {0} a left join Dt_PropertyCo b on a.PropId=b.Id where a.MaintId = {1} and a.CreateTime>='{2}' and a.CreateTime<='{3}' order by a.CreateTime desc", strTableName, strCompId, strDateStart, strDateEnd);
                            }
                            else
                            {
                                strSQL = string.Format("select a.*,b.CompAddr,b.LngLat from {0} a left join Dt_PropertyCo b on a.PropId=b.Id where a.MpId like '%{1}%' and a.CreateTime>='{2}' and a.CreateTime<='{3}' order by a.CreateTime desc", strTableName, strMaintPplId, strDateStart, strDateEnd);
                            }
                        }
                        else if (strAccountType.Equals("1"))   //物业
                        {
                            if (strUserType.Equals("0"))
                            {
                                strSQL = string.Format("select a.*,b.CompAddr,b.LngLat from {0} a left join Dt_PropertyCo b on a.PropId=b.Id where a.PropId = {1} and a.CreateTime>='{2}' and a.CreateTime<='{3}' order by a.CreateTime desc", strTableName, strCompId, strDateStart, strDateEnd);
                            }
                            else
                            {
                                // Property staff are matched on PpId, using the same MaintPplId
                                // value that maintenance staff are matched with on MpId.
                                strSQL = string.Format("select a.*,b.CompAddr,b.LngLat from {0} a left join Dt_PropertyCo b on a.PropId=b.Id where a.PpId like '%{1}%' and a.CreateTime>='{2}' and a.CreateTime<='{3}' order by a.CreateTime desc", strTableName, strMaintPplId, strDateStart, strDateEnd);
                            }
                        }
                        else   //管理人员
                        {
                            // The manager query has no company or person filter, so only the date
                            // bounds limit it.
                            strSQL = string.Format("select a.*,b.CompAddr,b.LngLat from {0} a left join Dt_PropertyCo b on a.PropId=b.Id where a.CreateTime>='{1}' and a.CreateTime<='{2}' order by a.CreateTime desc", strTableName, strDateStart, strDateEnd);
                        }
                    }
                    else
                    {
                        if (strAccountType.Equals("0"))   //维保单位
                        {
                            if (strUserType.Equals("0"))
                            {
                                // Without an end date every branch keeps its company or person
                                // filter and applies only the CreateTime lower bound.
                                strSQL = string.Format("select a.*,b.CompAddr,b.LngLat from {0} a left join Dt_PropertyCo b on a.PropId=b.Id where a.MaintId = {1} and a.CreateTime>='{2}' order by a.CreateTime desc", strTableName, strCompId, strDateStart);
                            }
                            else
                            {
                                strSQL = string.Format("select a.*,b.CompAddr,b.LngLat from {0} a left join Dt_PropertyCo b on a.PropId=b.Id where a.MpId like '%{1}%' and a.CreateTime>='{2}' order by a.CreateTime desc", strTableName, strMaintPplId, strDateStart);
                            }
                            
                        }
                        else if (strAccountType.Equals("1"))   //物业
                        {
                            if (strUserType.Equals("0"))
                            {
                                strSQL = string.Format("select a.*,b.CompAddr,b.LngLat from {0} a left join Dt_PropertyCo b on a.PropId=b.Id where a.PropId = {1} and a.CreateTime>='{2}' order by a.CreateTime desc", strTableName, strCompId, strDateStart);
                            }
                            else
                            {
                                strSQL = string.Format("select a.*,b.CompAddr,b.LngLat from {0} a left join Dt_PropertyCo b on a.PropId=b.Id where a.PpId like '%{1}%' and a.CreateTime>='{2}' order by a.CreateTime desc", strTableName, strMaintPplId, strDateStart);
                            }
                        }
                        else   //管理人员
                        {
                            strSQL = string.Format("select a.*,b.CompAddr,b.LngLat from {0} a left join Dt_PropertyCo b on a.PropId=b.Id where a.CreateTime>='{1}' order by a.CreateTime desc", strTableName, strDateStart);
                        }
                    }
                }
                else   //默认显示前10条数据
                {
                    // With no start date each account and user branch returns the 10 most recent
                    // tasks by CreateTime, with the same filters as the dated queries.
                    if (strAccountType.Equals("0"))   //维保单位
                    {
                        if (strUserType.Equals("0"))
                        {
                            strSQL = string.Format("select top 10 a.*,b.CompAddr,b.LngLat from {0} a left join Dt_PropertyCo b on a.PropId=b.Id where a.MaintId = {1} order by a.CreateTime desc",strTableName,strCompId);
                        }
                        else
                        {
                            strSQL = string.Format("select top 10 a.*,b.CompAddr,b.LngLat from {0} a left join Dt_PropertyCo b on a.PropId=b.Id where a.MpId like '%{1}%' order by a.CreateTime desc", strTableName, strMaintPplId);

                        }
                        
                    }
                    else if (strAccountType.Equals("1"))   //物业
                    {
                        if (strUserType.Equals("0"))
                        {
                            strSQL = string.Format("select top 10 a.*,b.CompAddr,b.LngLat from {0} a left join Dt_PropertyCo b on a.PropId=b.Id where a.PropId = {1} order by a.CreateTime desc", strTableName, strCompId);
                        }
                        else
                        {
                            strSQL = string.Format("select top 10 a.*,b.CompAddr,b.LngLat from {0} a left join Dt_PropertyCo b on a.PropId=b.Id where a.PpId like '%{1}%' order by a.CreateTime desc", strTableName, strMaintPplId);
                        }
                    }
                    else   //管理人员
                    {
                        strSQL = string.Format("select top 10 a.*,b.CompAddr,b.LngLat from {0} a left join Dt_PropertyCo b on a.PropId=b.Id order by a.CreateTime desc", strTableName);
                    }
                }

            }
            // The whole query is logged before it runs, which shows the branch that was chosen.
            WriteLog("根据时间周期查询任务信息:sql==" + strSQL);

            dataResult = ServerLib.GetDataTableSQL(strSQL);
            return dataResult;
        }

        /// <summary>
        /// Removes every character that is not a letter, digit, underscore or dot, so "dbo.Dt_Task"
        /// is kept as it is and "Dt Task-1" becomes "DtTask1". Null is returned as null, so the
        /// callers' null check can skip building the query. An input made only of removed
        /// characters returns an empty string, not null.
        /// </summary>
        private static string SqlName(string value)
        {
            return value == null ? null : Regex.Replace(value, @"[^\w.]", "");
        }
    }
}
