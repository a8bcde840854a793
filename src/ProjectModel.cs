/*
 * Declares the same project-list shape under the ElevatorWebApi namespace, as types distinct from
 * the Models ones.
 */
using System.Collections.Generic;
using System.Web;

namespace ElevatorWebApi
{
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
