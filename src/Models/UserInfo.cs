using System.Web;

namespace ElevatorWebApi.Models
{
    /// <summary>
    /// All fields are plain strings, so Role is matched as text.
    /// </summary>
    public class UserInfo
    {
        public string UserName { get; set; }
        public string Role { get; set; }
        public string Remark { get; set; }
    }
}
