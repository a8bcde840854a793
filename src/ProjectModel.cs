using System.Collections.Generic;
using System.Web;

namespace ElevatorWebApi
{
    /// <summary>
    /// Same shape as ElevatorWebApi.Models.ProjectModel but a distinct type. Converting between
    /// them means copying the fields.
    /// </summary>
    public class ProjectModel
    {
        public List<Project> projects { get; set; }
    }

    public class Project
    {
        public string name { get; set; }
        public string id { get; set; }
    }
}
