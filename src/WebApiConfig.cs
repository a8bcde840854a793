/*
 * Registers Web API routing: attribute routes first, then a conventional route that picks both
 * controller and action from the URL.
 */
using System.Net.Http;
using System.Web.Http;

namespace ElevatorWebApi
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            // Web API 配置和服务
            config.MapHttpAttributeRoutes();
            // Because {action} is in the template, api/x/y calls action y on controller x, with
            // the id segment optional.
            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{action}/{id}",
                defaults: new { id = System.Web.Http.RouteParameter.Optional }
            );
        }
    }
}
