using System.Web.Http;

namespace ElevatorWebApi
{
    public class WebApiApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            // Route and formatter setup in WebApiConfig.Register must run once, before the first
            // request. Configure also finalizes the configuration after it returns.
            GlobalConfiguration.Configure(WebApiConfig.Register);
        }
    }
}
