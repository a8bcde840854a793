/*
 * Files a fault and a complaint, then reads each back through get_dtComplainList, which finds the
 * row through its equipment, so equipment 1 is seeded with MaintId 7.
 */
using System.Linq;
using Xunit;

namespace ElevatorWebApi.Tests
{
    public class FilingTests : ApiTest
    {
        [Theory]
        [InlineData("set_dtFault", "Dt_Fault")]
        [InlineData("set_dtComplaint", "Dt_Complaint")]
        public void Filing_StoresTheRowAsGiven(string action, string table)
        {
            Sql("insert into Dt_Equip (Id, MaintId, PropId) values (1, 7, 8)");
            // The apostrophe in O'Neil checks that a quote is stored as data. Data of 1 is the
            // count of rows changed.
            var result = Post("api/Elevator/" + action, new { Submitter = "O'Neil", SubmitTime = "2026-12-01 10:00:00", Content = "door stuck", Remark = "", EquipId = "1", Tel = "123", Pic = "" });
            Assert.Equal(1, (int)result["Data"]);

            var row = Rows("get_dtComplainList", new { tableData = table, accountType = "0", CompId = "7" }).Single();
            Assert.Equal(("O'Neil", "door stuck", "123"), ((string)row["Submitter"], (string)row["Content"], (string)row["Tel"]));
        }
    }
}
