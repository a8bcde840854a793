using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ElevatorWebApi.Tests
{
    public class JinJiaTests : ApiTest
    {
        /// <summary>A JinJia server at the test's JinJiaUrl that answers each request with its own path and query.</summary>
        private static HttpListener Serve()
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:18090/");
            listener.Start();
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    var context = listener.GetContext();
                    var body = Encoding.UTF8.GetBytes(new JObject { ["asked"] = context.Request.Url.PathAndQuery }.ToString());
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
            return listener;
        }

        [Fact]
        public void Actions_AnswerTheServersData()
        {
            using (Serve())
            {
                foreach (var action in new[] { "GetUseInfo", "GetResourceInfo", "GetResourceTrend", "StorageTrend", "StorageAlarmInfo", "OperateLog" })
                    Assert.Equal("/" + action, (string)Get("api/JinJiaApi/" + action)["asked"]);
            }
        }

        [Fact]
        public void NetworkTraffic_PassesThePeriodOn()
        {
            using (Serve())
            {
                var answer = Post("api/JinJiaApi/NetworkTrafficIn?beginTime=2026-12-01&endTime=2026-12-02", new { });
                Assert.Equal("/NetworkTrafficIn?beginTime=2026-12-01&endTime=2026-12-02", (string)answer["asked"]);
                answer = Post("api/JinJiaApi/NetworkTrafficOut?beginTime=2026-12-03&endTime=2026-12-04", new { });
                Assert.Equal("/NetworkTrafficOut?beginTime=2026-12-03&endTime=2026-12-04", (string)answer["asked"]);
            }
        }

        [Fact]
        public void Action_AnswersTheExceptionTextWithNoServer()
        {
            Assert.Contains("WebException", (string)Get("api/JinJiaApi/GetUseInfo"));
        }
    }
}
