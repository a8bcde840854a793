// Stand-in client of the JinJia storage/resource monitoring system, whose client library no registry
// serves. Each method asks the JinJia server named by the appSetting "JinJiaUrl" for
// GET {JinJiaUrl}/{method} (the traffic methods pass ?beginTime=…&endTime=… on) and returns the
// parsed JSON.
using System;
using System.Configuration;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace JinJiaApi
{
    public static class JinJia
    {
        public static object GetUseInfo() { return Get("GetUseInfo"); }
        public static object GetResourceInfo() { return Get("GetResourceInfo"); }
        public static object GetResourceTrend() { return Get("GetResourceTrend"); }
        public static object StorageTrend() { return Get("StorageTrend"); }
        public static object StorageAlarmInfo() { return Get("StorageAlarmInfo"); }
        public static object OperateLog() { return Get("OperateLog"); }

        public static object NetworkTrafficOut(string endTime, string beginTime)
        {
            return Get("NetworkTrafficOut" + Period(endTime, beginTime));
        }

        public static object NetworkTrafficIn(string endTime, string beginTime)
        {
            return Get("NetworkTrafficIn" + Period(endTime, beginTime));
        }

        private static string Period(string endTime, string beginTime)
        {
            return "?beginTime=" + Uri.EscapeDataString(beginTime) + "&endTime=" + Uri.EscapeDataString(endTime);
        }

        private static object Get(string path)
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                return JToken.Parse(client.DownloadString(ConfigurationManager.AppSettings["JinJiaUrl"].TrimEnd('/') + "/" + path));
            }
        }
    }
}
