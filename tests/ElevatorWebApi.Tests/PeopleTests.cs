/*
 * Seeds one maintenance company (M01) and one property company (P01), plus a maintenance, a
 * property and a government person who all have Id 10. A lookup by Id 10 therefore shows which
 * table Type or accountType chose. Zhao belongs to company 3, which has no row. The accounts link
 * wang to person 10 and o'brien to person 11.
 */
using System.Linq;
using Xunit;

namespace ElevatorWebApi.Tests
{
    public class PeopleTests : ApiTest
    {
        public PeopleTests()
        {
            // The doubled quote in 'o''brien' is SQL's escape, so the stored name has a single
            // apostrophe.
            Sql(@"insert into Dt_MaintCo (Id, CompCode, CompName) values (1, 'M01', 'Lift Co');
                  insert into Dt_PropertyCo (Id, CompCode, CompName) values (2, 'P01', 'Home Co');
                  insert into Dt_MaintPpl (Id, Name, CompId) values (10, 'Wang', 1), (11, 'Chen', 1), (12, 'Zhao', 3);
                  insert into Dt_PropertyPpl (Id, Name, CompId) values (10, 'Liu', 2);
                  insert into Dt_GovPpl (Id, Name) values (10, 'Sun');
                  insert into Dt_Account (Id, UserName, PpId) values (1, 'wang', 10), (2, 'o''brien', 11);");
        }

        [Fact]
        public void GetMtps_ListsTheStaffOfTheCompany()
        {
            // CompId 1 gives Wang and Chen but not Zhao of company 3. The test sorts the names
            // itself, so any row order passes.
            var rows = Rows("get_mtps", new { CompId = "1" });
            Assert.Equal(new[] { "Chen", "Wang" }, rows.Select(r => (string)r["Name"]).OrderBy(n => n));
        }

        [Fact]
        public void GetCompanyPerson_OrdersTheStaffByName()
        {
            // Here the expected order is already by name: Chen comes before Wang although Wang has
            // the lower Id.
            Assert.Equal(new[] { "Chen", "Wang" }, Rows("get_dtCompanyPerson", new { CompId = "1", Type = "0" }).Select(r => (string)r["Name"]));
            Assert.Equal("Liu", (string)Rows("get_dtCompanyPerson", new { CompId = "2", Type = "1" }).Single()["Name"]);
        }

        [Theory]
        [InlineData("0", "Wang")]
        [InlineData("1", "Liu")]
        [InlineData("2", "Sun")]
        public void GetPinfor_TypePicksTheTable(string type, string name)
        {
            // Type 0, 1 and 2 select the maintenance, property and government tables. All three
            // hold Id 10, so only the table decides which name comes back.
            Assert.Equal(name, (string)Rows("get_dtPinfor", new { Id = "10", Type = type }).Single()["Name"]);
        }

        [Fact]
        public void UserPosition_UpdatesTheTableOfTheAccountType()
        {
            Assert.Equal(1, (int)Post("api/Elevator/get_dtUserPoistion", new { Id = "10", myLongitude = "120.1", myLatitude = "30.2", accountType = "0" })["Data"]);
            // Data 1 is the one row changed. The position is stored as longitude and latitude
            // joined by a comma.
            Assert.Equal("120.1,30.2", (string)Rows("get_dtPinfor", new { Id = "10", Type = "0" }).Single()["LngLat"]);
            // The property person with the same Id still has no position, which shows that
            // accountType 0 changed only the maintenance table.
            Assert.Null((string)Rows("get_dtPinfor", new { Id = "10", Type = "1" }).Single()["LngLat"]);

            // accountType 1 then writes to the property table instead.
            Post("api/Elevator/get_dtUserPoistion", new { Id = "10", myLongitude = "121", myLatitude = "31", accountType = "1" });
            Assert.Equal("121,31", (string)Rows("get_dtPinfor", new { Id = "10", Type = "1" }).Single()["LngLat"]);
        }

        [Fact]
        public void GetPnameinfor_AddsCompanyAndAccountName()
        {
            var row = Rows("get_dtPnameinfor", new { Id = "10", Type = "0" }).Single();
            // Wang's CompId 1 brings in M01 and Lift Co, and the account whose PpId is 10 brings
            // in wang.
            Assert.Equal(("Wang", "M01", "Lift Co", "wang"), ((string)row["Name"], (string)row["CompCode"], (string)row["CompName"], (string)row["UserName"]));
        }

        [Theory]
        [InlineData("0", "1", "Lift Co")]
        [InlineData("1", "2", "Home Co")]
        public void GetCompany_TypePicksTheTable(string type, string id, string name)
        {
            // Type 0 reads the maintenance company table and Type 1 the property company table.
            Assert.Equal(name, (string)Rows("get_dtCompany", new { Id = id, Type = type }).Single()["CompName"]);
        }

        [Fact]
        public void GetAccount_KeepsAQuoteInTheNameAsData()
        {
            Assert.Equal(11, (int)Rows("get_dtAccount", new { userName = "o'brien" }).Single()["PpId"]);
            // The name must match as a literal. If the quote ended the SQL string, the condition
            // would hold for every account and rows would come back.
            Assert.Empty(Rows("get_dtAccount", new { userName = "x' or '1'='1" }));
        }

        [Fact]
        public void GetTableDataByName_AnswersTheRowOrAnErrorForAnUnknownOrAccountTable()
        {
            Assert.Equal("Sun", (string)Rows("get_dtTableDataByName", new { tableName = "Dt_GovPpl", Id = "10" }).Single()["Name"]);
            // An unknown table and Dt_Account must both answer with HasError set instead of rows.
            Assert.True((bool)Post("api/Elevator/get_dtTableDataByName", new { tableName = "Dt_Nothing", Id = "10" })["HasError"]);
            Assert.True((bool)Post("api/Elevator/get_dtTableDataByName", new { tableName = "Dt_Account", Id = "1" })["HasError"]);
        }
    }
}
