using System.Collections.Generic;
using System.Web;

namespace ElevatorWebApi.Models
{
    /// <summary>
    /// JSON keys follow these lowercase names as written, so renaming a property changes the wire
    /// format.
    /// </summary>
    public class ProjectModel
    {
        public List<Project> projects { get; set; }
    }

    /// <summary>
    /// A separate type from ElevatorWebApi.Project. The namespace a caller imports decides which of
    /// the two it binds to.
    /// </summary>
    public class Project
    {
        public string name { get; set; }
        public string id { get; set; }
    }


}
