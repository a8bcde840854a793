/*
 * Checks that the JinJiaApi actions relay the JinJia server's answer. Serve stands in for that
 * server and echoes the path and query it receives, so each answer shows exactly what was asked.
 * With no server listening, an action must fail with status 500 and keep the exception's type name
 * out of the body.
 */
using System.Net;
using System.Threading.Tasks;
using Xunit;

namespace ElevatorWebApi.Tests
{
    public class JinJiaTests : ApiTest
    {
        [Fact]
        public void Actions_AnswerTheServersData()
        {
            // Disposing the listener at the end of the using block closes it and frees the fixed
            // port for later tests.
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
                // The period must reach the server unchanged. Uri.EscapeDataString leaves these
                // date strings as they are, and beginTime always comes first in the query.
                Assert.Equal("/NetworkTrafficIn?beginTime=2026-12-01&endTime=2026-12-02", (string)answer["asked"]);
                answer = Post("api/JinJiaApi/NetworkTrafficOut?beginTime=2026-12-03&endTime=2026-12-04", new { });
                Assert.Equal("/NetworkTrafficOut?beginTime=2026-12-03&endTime=2026-12-04", (string)answer["asked"]);
            }
        }

        [Fact]
        public async Task Action_AnswersAnErrorWithoutTheExceptionTextWithNoServer()
        {
            // Nothing listens on the port here, so the outgoing request fails.
            var response = await client.GetAsync("api/JinJiaApi/GetUseInfo");
            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            Assert.DoesNotContain("WebException", await response.Content.ReadAsStringAsync());
        }
    }
}
