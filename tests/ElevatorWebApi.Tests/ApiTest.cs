/*
 * Base for the controller tests. One static HttpClient hands every request to an in-memory
 * HttpServer that WebApiConfig.Register sets up, so the controllers run inside the test process.
 * xUnit builds a new instance for each test, and the constructor deletes test.db and reruns the
 * two SQL scripts, so each test starts from the shipped tables. Serve starts an echo server for
 * actions that call out over HTTP. Get and Post parse any reply as JSON, and Rows also fails the
 * test on HasError. Tests run one at a time because they share the database file and Serve's fixed
 * port.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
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
        protected static readonly HttpClient client = CreateClient();

        private static HttpClient CreateClient()
        {
            var config = new HttpConfiguration();
            WebApiConfig.Register(config);
            // The base address lets tests pass relative paths such as api/Elevator/get_mtps.
            return new HttpClient(new HttpServer(config)) { BaseAddress = new System.Uri("http://localhost/") };
        }

        protected ApiTest()
        {
            string folder = System.AppDomain.CurrentDomain.BaseDirectory;
            // File.Delete does nothing when the file is absent, so the first test of a run gets
            // past this line as well.
            File.Delete(Path.Combine(folder, "test.db"));
            // The scripts are joined into one text, so schema.sql must end its last statement with
            // a semicolon or the first statement of users.sql would run into it.
            Sql(File.ReadAllText(Path.Combine(folder, "schema.sql")) + File.ReadAllText(Path.Combine(folder, "users.sql")));
        }

        /// <summary>A server at the test's JinJiaUrl that answers each request with its own path and query.</summary>
        protected static HttpListener Serve()
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:18090/");
            listener.Start();
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    // GetContext blocks until a request arrives. Each reply echoes the request as
                    // {"asked": path and query}; for example, GET /GetUseInfo answers
                    // "/GetUseInfo".
                    var context = listener.GetContext();
                    var body = Encoding.UTF8.GetBytes(new JObject { ["asked"] = context.Request.Url.PathAndQuery }.ToString());
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
            return listener;
        }

        protected static void Sql(string sql)
        {
            // ExecuteSQL catches exceptions and reports them through HasError, so this assert is
            // what makes a failing fixture statement stop the test at once.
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
            // The query's ErrorMsg becomes the assertion message, so a failing query shows its own
            // error.
            Assert.False((bool)result["HasError"], (string)result["ErrorMsg"]);
            return (JArray)result["Data"];
        }
    }
}
