/*
 * Data holder for a user's name, role and remark, all strings.
 */
using System.Web;

namespace ElevatorWebApi.Models
{
    public class UserInfo
    {
        public string UserName { get; set; }
        public string Role { get; set; }
        public string Remark { get; set; }
    }
}
