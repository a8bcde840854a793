/*
 * Checks that get_userInfo answers 管理员 for an administrator whatever its roles, and otherwise the
 * first comma-separated role.
 */
using Xunit;

namespace ElevatorWebApi.Tests
{
    public class UserInfoTests : ApiTest
    {
        [Theory]
        [InlineData("admin", "管理员")]
        [InlineData("li", "维保")]
        public void GetUserInfo_AnswersAdministratorOrFirstRole(string name, string role)
        {
            // The values follow the column order UserName, IsAdministrator, Remark, Roles.
            Sql("insert into WebUser values ('admin', 1, 'all rights', 'ops'), ('li', 0, 'tech', '维保,巡查')");
            var user = Post("api/Elevator/get_userInfo", new { name });
            Assert.Equal((name, role), ((string)user["UserName"], (string)user["Role"]));
        }
    }
}
