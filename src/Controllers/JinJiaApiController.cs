/*
 * Exposes eight actions, six GET and two POST, each of which calls one static JinJia method and
 * returns its result as the response body. The return type is object, so Web API serializes
 * whatever JinJia returns through content negotiation. The catch path returns a ready
 * HttpResponseMessage instead, and Web API sends that unchanged. No state is kept between calls
 * except the static projectID field.
 */
using System;
using Newtonsoft.Json;
using System.Timers;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using JinJiaApi;

namespace ElevatorWebApi.Controllers
{
    /// <summary>
    /// Every action is anonymous and only forwards to JinJia. Any exception becomes an error
    /// response (500) whose details follow the configured error detail policy.
    /// </summary>
    public class JinJiaApiController : ApiController
    {

        [HttpGet]
        [AllowAnonymous]
        public object GetUseInfo()
        {
            try
            {
                 var result = JinJia.GetUseInfo(); 
                // The result is returned as it is, so a null from JinJia still produces a 200
                // response rather than an error.
                return result;
            }
            catch (Exception e)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e);
            }
        }

        [HttpGet]
        [AllowAnonymous]
        public object GetResourceInfo()
        {
            try
            {
                var result = JinJia.GetResourceInfo();
                return result;
            }
            catch (Exception e)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e);
            }
        }

        [HttpGet]
        [AllowAnonymous]
        public object GetResourceTrend()
        {
            try
            {
                var result = JinJia.GetResourceTrend();
                return result;
            }
            catch (Exception e)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e);
            }
        }

        /// <summary>
        /// HttpGet must stay here. Under Web API's naming convention, an action whose name lacks a
        /// Get prefix, like StorageTrend, would otherwise accept only POST.
        /// </summary>
        [HttpGet]
        [AllowAnonymous]
        public object StorageTrend()
        {
            try
            {
                var result = JinJia.StorageTrend();
                return result;
            }
            catch (Exception e)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e);
            }
        }

        [HttpGet]
        [AllowAnonymous]
        public object StorageAlarmInfo()
        {
            try
            {
                var result = JinJia.StorageAlarmInfo();
                return result;
            }
            catch (Exception e)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e);
            }
        }

        [HttpGet]
        [AllowAnonymous]
        public object OperateLog()
        {
            try
            {
                var result = JinJia.OperateLog();
                return result;
            }
            catch (Exception e)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e);
            }
        }

        /// <summary>
        /// Simple string parameters bind from the query string by default even on POST, so callers
        /// send beginTime and endTime in the URL, not the body.
        /// </summary>
        [HttpPost]
        [AllowAnonymous]
        public object NetworkTrafficOut(string endTime, string beginTime)
        {
            try
            {
                // The arguments go end first, then begin, in the same order as this action's own
                // parameters. Swapping them here would silently exchange the two values JinJia
                // receives.
                var result = JinJia.NetworkTrafficOut(endTime, beginTime);
                return result;
            }
            catch (Exception e)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e);
            }
        }

        [HttpPost]
        [AllowAnonymous]
        public object NetworkTrafficIn(string endTime, string beginTime)
        {
            try
            {
                var result = JinJia.NetworkTrafficIn(endTime, beginTime);
                return result;
            }
            catch (Exception e)
            {
                return Request.CreateErrorResponse(HttpStatusCode.InternalServerError, e);
            }
        }

        /// <summary>
        /// Because the field is static, one value is shared by every request and thread in the
        /// application domain. It starts as null until some code assigns it.
        /// </summary>
        public static String projectID = null;

    }

}
