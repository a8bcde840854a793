/*
 * Data holder for a dispatched task; every field, including the dispatch time, is a string.
 */
using System.Web;

namespace ElevatorWebApi.Models
{
    public class DispatchModel
    {
        public string TaskID { get; set; }
        public string TaskName { get; set; }
        public string DispatchTime { get; set; }
        public string DispatchPeople { get; set; }
        public string MaintainUnit { get; set; }
        public string ElevatorInfo { get; set; }
        /// <summary>
        /// Web API binds and serializes this by property name, so renaming it changes the JSON key.
        /// </summary>
        public string ExecutePelple { get; set; }
        public string Reserve { get; set; }
    }
}
