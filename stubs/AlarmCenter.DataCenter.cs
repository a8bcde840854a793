// Stand-in for the platform's web user dictionary (AlarmCenter.DataCenter), which no registry
// serves; its sign-in side is not rebuilt. AddUser loads a user from the WebUser table of the
// stand-in database (schema: stubs/users.sql): name, administrator flag, remark and role names.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using GWServiceAPI.Net.LibClass;
using Mono.Data.Sqlite;

namespace AlarmCenter.DataCenter
{
    public class RoleItem
    {
        public string name { get; set; }
    }

    public class UserItem
    {
        public string UserName { get; set; }
        public bool IsAdministrator { get; set; }
        public string Remark { get; set; }
        public List<RoleItem> Role_List { get; set; }
    }

    public static class WebUserDictionary
    {
        private static readonly ConcurrentDictionary<string, UserItem> users = new ConcurrentDictionary<string, UserItem>();

        public static void AddUser(string name)
        {
            using (var connection = ServerLib.Open())
            using (var command = new SqliteCommand("select UserName, IsAdministrator, Remark, Roles from WebUser where UserName = @name", connection))
            {
                command.Parameters.AddWithValue("@name", name);
                using (var reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                        return;
                    users[name] = new UserItem
                    {
                        UserName = reader.GetString(0),
                        IsAdministrator = reader.GetInt64(1) != 0,
                        Remark = reader.IsDBNull(2) ? null : reader.GetString(2),
                        Role_List = (reader.IsDBNull(3) ? "" : reader.GetString(3))
                            .Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries)
                            .Select(role => new RoleItem { name = role.Trim() }).ToList()
                    };
                }
            }
        }

        public static void RemoveUser(string name)
        {
            UserItem removed;
            users.TryRemove(name, out removed);
        }

        public static UserItem GetWebUser(string name)
        {
            UserItem user;
            return users.TryGetValue(name, out user) ? user : null;
        }
    }
}
