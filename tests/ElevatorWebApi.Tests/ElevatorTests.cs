/*
 * Tests the elevator, fault, company and staff queries against one fixture. Maintenance company 1
 * has branch 4, and company 5 is unrelated. Property companies are 2 and 6. Staff 10 and 11 work
 * at branch 4 and staff 12 at company 1. Equipment 1 and 2 belong to companies 1 and 2, while
 * equipment 3 belongs to 5 and 6. In the cases, accountType 0 selects by MaintId, 1 selects by
 * PropId and 9 takes every company. Dates are set relative to the current time, so the cases do
 * not age.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ElevatorWebApi.Tests
{
    public class ElevatorTests : ApiTest
    {
        /// <summary>
        /// Days writes the same yyyy-MM-dd HH:mm:ss text that datetime('now','localtime') yields
        /// after ToSqlite rewrites GETDATE(), so stored times compare as text against the clock.
        /// Date keeps only the day, for period filters.
        /// </summary>
        private static string Days(int days) { return DateTime.Now.AddDays(days).ToString("yyyy-MM-dd HH:mm:ss"); }
        private static string Date(int days) { return DateTime.Today.AddDays(days).ToString("yyyy-MM-dd"); }
        /// <summary>
        /// Ids sorts the ids as strings so row order does not matter; that sort matches numeric
        /// order only while every Id has one digit.
        /// </summary>
        private static string Ids(JArray rows) { return string.Join(",", rows.Select(r => (string)r["Id"]).OrderBy(id => id)); }

        public ElevatorTests()
        {
            // Equipment 1's contract ends in 3 days and its maintenance is 3 days overdue;
            // equipment 2 is the reverse, and equipment 3 has both 30 days ahead. Equipment 1 has
            // open faults old (9 days ago) and new (2 days ago) and a closed fault, done (1 day
            // ago). Equipment 2 has an open complaint.
            Sql($@"insert into Dt_MaintCo (Id, CompName, pId) values (1, 'Lift Co', null), (4, 'Lift Branch', 1), (5, 'Other Lift', null);
                   insert into Dt_PropertyCo (Id, CompName) values (2, 'Home Co'), (6, 'Tower Co');
                   insert into Dt_MaintPpl (Id, Name, CompId) values (10, 'Wang', 4), (11, 'Chen', 4), (12, 'Zhao', 1);
                   insert into Dt_Equip (Id, MaintId, PropId, ContractEmp, NextMaint) values
                       (1, 1, 2, '{Days(3)}', '{Days(-3)}'), (2, 1, 2, '{Days(-3)}', '{Days(3)}'), (3, 5, 6, '{Days(30)}', '{Days(30)}');
                   insert into Dt_Fault (EquipId, Content, SubmitTime, Result) values
                       (1, 'old', '{Days(-9)}', 0), (1, 'new', '{Days(-2)}', 0), (1, 'done', '{Days(-1)}', 1), (3, 'other', '{Days(-2)}', 0);
                   insert into Dt_Complaint (EquipId, Content, SubmitTime, Result) values (2, 'noisy', '{Days(-2)}', 0);");
        }

        [Fact]
        public void GetElevatorDetail_AddsTheCompanyNames()
        {
            var row = Rows("get_dtElevatorDetail", new { Id = "1" }).Single();
            Assert.Equal(("Lift Co", "Home Co"), ((string)row["maintCompName"], (string)row["PropertyCompName"]));
        }

        [Theory]
        [InlineData("0", "0", "1,2")]
        [InlineData("0", "1", "1")]
        [InlineData("0", "2", "2")]
        [InlineData("0", "3", "1")]
        [InlineData("0", "4", "2")]
        [InlineData("0", "5", "2")]
        [InlineData("0", "6", "1")]
        [InlineData("1", "0", "1,2")]
        [InlineData("9", "0", "1,2,3")]
        public void GetElevatorDataById_FiltersByAccountAndStatus(string accountType, string elevatorType, string ids)
        {
            // Every nonzero elevatorType picks out only equipment 1 or only equipment 2. The
            // fixture makes the two differ in contract end, next maintenance, open faults and open
            // complaint, so each status filter separates them. With type 0 and account 9,
            // equipment 3 joins as well.
            Assert.Equal(ids, Ids(Rows("get_dtElevatorDataById", new { MaintId = "1", PropId = "2", accountType, elevatorType })));
        }

        [Theory]
        [InlineData("0", "1,2")]
        [InlineData("1", "1,2")]
        [InlineData("9", "1,2,3")]
        public void GetElevatorMap_ShowsTheLatestOpenFaultAndComplaint(string accountType, string ids)
        {
            var rows = Rows("get_dtElevatorMap", new { MaintId = "1", PropId = "2", accountType });
            Assert.Equal(ids, Ids(rows));
            // faultContent must be new: old is older, and done is newer but has Result 1, so only
            // the latest open fault is shown.
            Assert.Equal("new", (string)rows.Single(r => (int)r["Id"] == 1)["faultContent"]);
            Assert.Equal("noisy", (string)rows.Single(r => (int)r["Id"] == 2)["complaintContent"]);
        }

        [Theory]
        [InlineData(-5, -2, "0", "1", "new")]
        [InlineData(-5, null, "0", "1", "done,new")]
        [InlineData(null, null, "1", "2", "done,new,old")]
        [InlineData(-10, -5, "2", "", "old")]
        public void GetComplainList_TakesThePeriodOrTheNewest(int? begin, int? end, string accountType, string compId, string contents)
        {
            var rows = Rows("get_dtComplainList", new
            {
                tableData = "Dt_Fault",
                beginTime = begin == null ? "" : Date(begin.Value),
                endTime = end == null ? "undefined" : Date(end.Value),
                accountType,
                CompId = compId
            });
            // The first case expects new although it was filed at today's time of day two days
            // ago, after midnight of the end date, so the end date must cover its whole day. An
            // endTime of "undefined" sets no upper bound, which lets done in. Rows are expected
            // newest first. The last case's period from -10 to -5 days holds only old.
            Assert.Equal(contents, string.Join(",", rows.Select(r => (string)r["Content"])));
        }

        [Fact]
        public void GetReportMonthData_CountsElevatorsReportedInEachOfFourWeeks()
        {
            // These two faults put equipment 2 in the third and fourth weeks back. Equipment 1
            // already covers the latest week (new and done, counted as one elevator) and the
            // second week (old).
            Sql($"insert into Dt_Fault (EquipId, Content, SubmitTime) values (2, 'a', '{Days(-16)}'), (2, 'b', '{Days(-23)}')");
            var rows = Rows("get_dtReportMonthData", new { MaintId = "1", accountType = "0" });
            Func<string, string> counts = week => string.Join(",", rows.Select(r => r[week]).Where(v => v.Type != JTokenType.Null));
            // The expected values fit four_num being the latest week, the first row counting
            // elevators with faults and the second counting those with complaints: only the latest
            // week holds a complaint (equipment 2). Cells that are JSON null are left out of the
            // joined text.
            Assert.Equal(new[] { "1,1", "1,0", "1,0", "1,0" }, new[] { "four_num", "three_num", "two_num", "one_num" }.Select(counts));

            // counts captures the variable rows, so after this reassignment it reads the new
            // result.
            rows = Rows("get_dtReportMonthData", new { PropId = "6", accountType = "1" });
            Assert.Equal("1,0", counts("four_num"));
            rows = Rows("get_dtReportMonthData", new { accountType = "9" });
            // Account 9 counts equipment 1 and 3 with faults in the latest week, giving 2, and the
            // one complaint, giving 1.
            Assert.Equal("2,1", counts("four_num"));
        }

        [Theory]
        [InlineData("0", "1,4")]
        [InlineData("9", "1,4,5")]
        public void GetCompanyMap_ListsCompaniesWithStaffCountsAndParent(string accountType, string ids)
        {
            var rows = Rows("get_dtCompanyMap", new { MaintId = "1", accountType });
            Assert.Equal(ids, Ids(rows));
            var branch = rows.Single(r => (int)r["Id"] == 4);
            // Branch 4 has two staff (Wang and Chen) and takes its parent's name from pId 1.
            Assert.Equal((2, "Lift Co"), ((int)branch["countnum"], (string)branch["pIdCompName"]));
        }

        [Theory]
        [InlineData("0", "10,11")]
        [InlineData("9", "10,11,12")]
        public void GetPersonMap_ListsStaffWithCompanyNames(string accountType, string ids)
        {
            var rows = Rows("get_dtPersonMap", new { MaintId = "4", accountType });
            // With no sort here, the expected 10,11 also checks that rows arrive in Id order.
            // Account 9 adds Zhao from company 1.
            Assert.Equal(ids, string.Join(",", rows.Select(r => (string)r["Id"])));
            Assert.Equal("Lift Branch", (string)rows.First()["CompName"]);
        }
    }
}
