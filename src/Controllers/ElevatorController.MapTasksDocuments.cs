/*
 * Answers POST requests by reading fields from a JSON body, building SQL text with string.Format
 * and returning the DataResult from ServerLib.GetDataTableSQL. The map and task-count queries
 * branch on accountType: "0" filters by a maintenance id, "1" by a property id, and any other
 * value runs the unfiltered query. Values inserted into SQL first pass through SqlNumber, which
 * keeps only a parsed long, or SqlText, which doubles single quotes. One action instead downloads
 * a remote http or https file into App_Data/Documents under the server's base directory.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using GWServiceAPI.Net.Controllers;
using GWServiceAPI.Net.LibClass;
using GWServiceAPI.Net.Models;
using Newtonsoft.Json.Linq;

namespace ElevatorWebApi.Controllers
{
    /// <summary>
    /// 电梯控制器
    /// </summary>
    public partial class ElevatorController : ApiAuthController
    {
        /// <summary>
        /// 根据权限获取电梯分布位置信息
        /// </summary>
        [HttpPost]
        public object get_dtElevatorMap(JObject jb)
        {
            DataResult dtResult = new DataResult();
            dynamic json = jb;
            string num = json.num;
            string MaintId = json.MaintId;
            string PropId = json.PropId;
            string accountType = json.accountType;
            string strSql = null;
            // accountType must be present in the body, because calling Equals on a null string
            // throws before any query is built.
            if (accountType.Equals("0"))
            {//运维人员查询
                // Subqueries b and c pick, for each equipment, unresolved (Result=0) fault and
                // complaint rows whose SubmitTime equals a per-equipment maximum. The "d.Id is not
                // null" filter drops equipment without a matching Dt_PropertyCo row, so the left
                // join to d behaves like an inner join.
                strSql = string.Format(@"select a.*,b.Content as faultContent,c.Content as complaintContent,d.CompName from Dt_Equip a 
                    left join (
	                    select EquipId,Content from Dt_Fault where SubmitTime in(
		                    select MAX(SubmitTime)from Dt_Fault where Result=0 group by EquipId
	                    )
                    ) b on a.Id=b.EquipId left join (
	                    select EquipId,Content from Dt_Complaint where SubmitTime in(
		                    select MAX(SubmitTime)from Dt_Complaint where Result=0 group by EquipId
	                    )
                    ) c on a.Id=c.EquipId left join Dt_PropertyCo d on a.PropId=d.Id where a.MaintId={0} and d.Id is not null", SqlNumber(MaintId));

            }
            else if (accountType.Equals("1"))
            {//物业人员
                strSql = string.Format(@"select a.*,b.Content as faultContent,c.Content as complaintContent,d.CompName from Dt_Equip a 
                    left join (
	                    select EquipId,Content from Dt_Fault where SubmitTime in(
		                    select MAX(SubmitTime)from Dt_Fault where Result=0 group by EquipId
	                    )
                    ) b on a.Id=b.EquipId left join (
	                    select EquipId,Content from Dt_Complaint where SubmitTime in(
		                    select MAX(SubmitTime)from Dt_Complaint where Result=0 group by EquipId
	                    )
                    ) c on a.Id=c.EquipId left join Dt_PropertyCo d on a.PropId=d.Id where a.PropId={0} and d.Id is not null ", SqlNumber(PropId));

            }
            else
            {//管理人员
                // Same query as the two branches above, but without an equipment filter, so every
                // piece of equipment linked to a property company is returned.
                strSql = string.Format(@"select a.*,b.Content as faultContent,c.Content as complaintContent,d.CompName from Dt_Equip a 
                    left join (
	                    select EquipId,Content from Dt_Fault where SubmitTime in(
		                    select MAX(SubmitTime)from Dt_Fault where Result=0 group by EquipId
	                    )
                    ) b on a.Id=b.EquipId left join (
	                    select EquipId,Content from Dt_Complaint where SubmitTime in(
		                    select MAX(SubmitTime)from Dt_Complaint where Result=0 group by EquipId
	                    )
                    ) c on a.Id=c.EquipId left join Dt_PropertyCo d on a.PropId=d.Id  where d.Id is not null");

            }
            // The full SQL is logged before it runs, so a failing query can be read from the log.
            WriteLog("根据权限获取电梯分布位置信息:sql==" + strSql);
            dtResult = ServerLib.GetDataTableSQL(strSql);

            return dtResult;
        }

        /// <summary>
        /// 根据权限获取任务完成信息
        /// </summary>
        [HttpPost]
        public object get_dtTaskSituation(JObject jb)
        {
            DataResult dtResult = new DataResult();
            dynamic json = jb;
            string num = json.num;
            string MpId = json.MpId;
            string PpId = json.PpId;
            string accountType = json.accountType;
            string strSql = null;
            if (accountType.Equals("0"))
            {//运维人员查询
                // Three single-row COUNT subqueries joined on 1=1 give one row with needNum,
                // dealNum and finishNum for Status 0, 1 and 2. MpId is matched as a substring, so
                // "12" also counts "112", and an empty MpId matches every task.
                strSql = string.Format(@"select * from (
                        select COUNT(1) as needNum from Dt_MaintTsk where MpId like '%{0}%' and Status = 0
                    ) a left join(
                        select COUNT(1) as dealNum from Dt_MaintTsk where MpId like '%{0}%' and Status = 1
                    ) b on 1 = 1 left join(
                          select COUNT(1) as finishNum from Dt_MaintTsk where MpId like '%{0}%' and Status = 2
                    ) c on 1 = 1", SqlText(MpId));
            }
            else if (accountType.Equals("1"))
            {//物业人员
                // Property staff are counted from Dt_PatrolTsk by PpId instead of Dt_MaintTsk,
                // using the same substring match and the same three status counts.
                strSql = string.Format(@"select * from (
	                    select COUNT(1) as needNum from Dt_PatrolTsk where PpId like '%{0}%' and Status=0
                    ) a left join(
	                    select COUNT(1) as dealNum from Dt_PatrolTsk where PpId like '%{0}%' and Status=1
                    ) b on 1=1 left join(
	                    select COUNT(1) as finishNum from Dt_PatrolTsk where PpId like '%{0}%' and Status=2
                    ) c on 1=1", SqlText(PpId));

            }
            else
            {//管理人员
                // Other account types count every maintenance task with no id filter.
                strSql = string.Format(@"select * from (
                        select COUNT(1) as needNum from Dt_MaintTsk where Status = 0
                    ) a left join(
                        select COUNT(1) as dealNum from Dt_MaintTsk where Status = 1
                    ) b on 1 = 1 left join(
                          select COUNT(1) as finishNum from Dt_MaintTsk where Status = 2
                    ) c on 1 = 1");
            }
            WriteLog("根据权限获取任务完成信息:sql==" + strSql);
            dtResult = ServerLib.GetDataTableSQL(strSql);

            return dtResult;
        }

        /// <summary>
        /// 根据编码查询知识库详细信息
        /// </summary>
        [HttpPost]
        public object get_dtDocumentDetail(JObject jb)
        {
            DataResult dtResult = new DataResult();
            dynamic json = jb;
            string id = json.Id;
            // A missing or non-numeric Id becomes 0 through SqlNumber, so the query runs with Id=0
            // instead of failing.
            string strSql = string.Format(@"select * from Dt_Document where Id={0}", SqlNumber(id));

            WriteLog("根据编码获取知识库详细信息:sql==" + strSql);
            dtResult = ServerLib.GetDataTableSQL(strSql);
            return dtResult;
        }

        /// <summary>
        /// 获取知识库
        /// </summary>
        [HttpPost]
        public object get_dtDocument(JObject jb)
        {
            DataResult dtResult = new DataResult();
            dynamic json = jb;
            string num = json.num;
            // Returns the newest num documents by UploadTime. A non-numeric num becomes TOP 0 and
            // yields an empty result.
            string strSql = string.Format(@"select TOP {0} * from Dt_Document order by UploadTime desc", SqlNumber(num));
            dtResult = ServerLib.GetDataTableSQL(strSql);
            return dtResult;
        }

        /// <summary>
        /// 获取文件唯一标识符
        /// </summary>
        /// <returns></returns>
        public string getFileNameByRandom()
        {
            // The "N" format gives 32 hex digits with no hyphens, so the name can be used in file
            // paths.
            string fileName = Guid.NewGuid().ToString("N");
            Console.WriteLine("fileName=" + fileName);
            return fileName;
        }


        /// <summary>
        /// 获取知识库下载文件
        /// </summary>
        [HttpPost]
        public object get_dtDocumentFilet(JObject jb)
        {
            DataResult dtResult = new DataResult();
            dynamic json = jb;
            string id = json.Id;
            string addressUrl = json.addressUrl;
            string localName = json.localName;
            //下载(仅http/https地址,保存到App_Data/Documents目录)
            Uri address = new Uri(addressUrl);
            // Only http and https addresses are accepted. Any other scheme, such as file or ftp,
            // ends the request with 400 Bad Request. A relative or malformed addressUrl has
            // already thrown in the Uri constructor.
            if (address.Scheme != Uri.UriSchemeHttp && address.Scheme != Uri.UriSchemeHttps)
            {
                throw new HttpResponseException(HttpStatusCode.BadRequest);
            }
            // CreateDirectory does nothing if the folder already exists, so it is safe to call on
            // every request.
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "Documents");
            Directory.CreateDirectory(folder);
            WebClient wc = new WebClient();
            // Path.GetFileName keeps only the last segment of localName. For example,
            // "..\\x\\a.pdf" becomes "a.pdf", so the file always lands inside folder. An existing
            // file with the same name is overwritten.
            wc.DownloadFile(address, Path.Combine(folder, Path.GetFileName(localName)));
            return null;
        }
        public static void DownLoad()
        {
        }

        /// <summary>
        /// 仅允许数字参数拼入SQL
        /// </summary>
        private static string SqlNumber(string value)
        {
            long number;
            // For example, "42" gives "42", while "42;drop", "" or null give "0". The value is
            // written back from the parsed long, so only digits and an optional minus sign reach
            // the SQL.
            return long.TryParse(value, out number) ? number.ToString() : "0";
        }

        /// <summary>
        /// 转义拼入SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // For example, "O'Neil" becomes "O''Neil", which stays one literal inside the quoted
            // LIKE pattern. Null becomes an empty string, which as '%%' matches every row.
            return (value ?? string.Empty).Replace("'", "''");
        }
    }

}
