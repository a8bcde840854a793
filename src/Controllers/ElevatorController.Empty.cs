using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using ElevatorWebApi.DAO.Common;
using ElevatorWebApi.DAO;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using ElevatorWebApi.Utility;
using GWServiceAPI.Net.Core;
using System.Security.Claims;
using static System.Net.Mime.MediaTypeNames;
using ElevatorWebApi.Model;
using Newtonsoft.Json.Serialization;
using GWServiceAPI.Net.Controllers;
using System.Net.Http.Headers;
using GWServiceAPI.Net.Models.Dto;
using System.Security.Cryptography;
using System.Data.SqlClient;
using System.Data.Linq;
using static System.Net.WebRequestMethods;
using Cn.Jpush.Api.Push.Mode;
using Cn.Jpush.Api.Common.Resp;
using Cn.Jpush.Api.Common;
using Cn.Jpush.Api.Push;
using Cn.Jpush.Api.Push.Notification;

namespace ElevatorWebApi.Controllers
{
    public partial class ElevatorController : ApiAuthController
    {
    }
}
