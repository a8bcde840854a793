/*
 * Seeds maintenance tasks 1 to 3 (company 1, property 2) with statuses 0, 1 and 2 and
 * comma-separated assignee ids in MpId. It also seeds patrol tasks 4 to 6, where task 5 belongs to
 * property 6 and person 21 and task 6 dates from November.
 */
using System.Linq;
using Xunit;

namespace ElevatorWebApi.Tests
{
    public class TaskTests : ApiTest
    {
        public TaskTests()
        {
            Sql(@"insert into Dt_PropertyCo (Id, CompName, CompAddr) values (2, 'Home Co', 'Main St 1');
                  insert into Dt_MaintTsk (Id, MaintId, PropId, MpId, CreateTime, Status) values
                      (1, 1, 2, '10,11', '2026-11-05 09:00:00', 0), (2, 1, 2, '10,12', '2026-12-05 09:00:00', 1),
                      (3, 1, 2, '10', '2026-12-06 09:00:00', 2);
                  insert into Dt_PatrolTsk (Id, PropId, PpId, CreateTime, Status) values
                      (4, 2, '20', '2026-12-05 09:00:00', 0), (5, 6, '21', '2026-12-06 09:00:00', 0),
                      (6, 2, '20', '2026-11-05 09:00:00', 2);");
        }

        [Theory]
        [InlineData("Dt_MaintTsk", "", "", "0", "0", "1", "", "3,2,1")]
        [InlineData("Dt_MaintTsk", "2026-12-01", "2026-12-05", "0", "1", "", "10", "2")]
        [InlineData("Dt_PatrolTsk", "2026-12-01", "undefined", "1", "0", "2", "", "4")]
        [InlineData("Dt_PatrolTsk", "", "", "1", "1", "", "21", "5")]
        [InlineData("Dt_PatrolTsk", "", "", "2", "0", "", "", "5,4,6")]
        public void GetTaskDataList_FiltersByPeriodAccountAndUser(string tableData, string beginTime, string endTime,
            string accountType, string userType, string compId, string maintPplId, string ids)
        {
            // Cases where no period filters out rows expect newest first (3,2,1 and 5,4,6). In the
            // second case, task 2, created at 09:00 on the end date, still counts, while task 3 on
            // Dec 6 does not; MaintPplId 10 matches it inside the list '10,12'. In the third case,
            // task 6 falls before the period and task 5 belongs to another company. MaintPplId 21
            // finds task 5 through PpId.
            var rows = Rows("get_dtTaskDataList", new { tableData, beginTime, endTime, accountType, userType, CompId = compId, MaintPplId = maintPplId });
            Assert.Equal(ids, string.Join(",", rows.Select(r => (string)r["Id"])));
        }

        [Theory]
        [InlineData("0", "10", "", 1, 1, 1)]
        [InlineData("1", "", "20", 1, 0, 1)]
        [InlineData("2", "", "", 1, 1, 1)]
        public void GetTaskSituation_CountsTasksByStatus(string accountType, string mpId, string ppId, int need, int deal, int finish)
        {
            var row = Rows("get_dtTaskSituation", new { accountType, MpId = mpId, PpId = ppId }).Single();
            // Account 0 with MpId 10 finds tasks 1 to 3, one per status. Account 1 with PpId 20
            // finds patrol task 4 (status 0) and task 6 (status 2).
            Assert.Equal((need, deal, finish), ((int)row["needNum"], (int)row["dealNum"], (int)row["finishNum"]));
        }
    }
}
