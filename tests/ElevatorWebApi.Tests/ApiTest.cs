using System.IO;
using System.Net.Http;
using System.Text;
using System.Web.Http;
using GWServiceAPI.Net.LibClass;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElevatorWebApi.Tests
{
    /// <summary>
    /// Reaches the controllers through an in-memory server configured as the application does, on a
    /// fresh database made from the shipped schema for each test.
    /// </summary>
    public abstract class ApiTest
    {
        private static readonly HttpClient client = CreateClient();

        private static HttpClient CreateClient()
        {
            var config = new HttpConfiguration();
            WebApiConfig.Register(config);
            return new HttpClient(new HttpServer(config)) { BaseAddress = new System.Uri("http://localhost/") };
        }

        protected ApiTest()
        {
            string folder = System.AppDomain.CurrentDomain.BaseDirectory;
            File.Delete(Path.Combine(folder, "test.db"));
            Sql(File.ReadAllText(Path.Combine(folder, "schema.sql")) + File.ReadAllText(Path.Combine(folder, "users.sql")));
        }

        protected static void Sql(string sql)
        {
            Assert.False(ServerLib.ExecuteSQL(sql).HasError);
        }

        protected static JToken Get(string path)
        {
            return JToken.Parse(client.GetAsync(path).Result.Content.ReadAsStringAsync().Result);
        }

        protected static JToken Post(string path, object body)
        {
            var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            return JToken.Parse(client.PostAsync(path, content).Result.Content.ReadAsStringAsync().Result);
        }

        /// <summary>Posts to an Elevator action and returns the rows of its DataResult.</summary>
        protected static JArray Rows(string action, object body)
        {
            var result = Post("api/Elevator/" + action, body);
            Assert.False((bool)result["HasError"], (string)result["ErrorMsg"]);
            return (JArray)result["Data"];
        }
    }
}
