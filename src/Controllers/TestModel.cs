/*
 * Plain data holder with six public auto-implemented string properties and no logic; each property
 * is null until a caller assigns it.
 */
namespace ElevatorWebApi.Controllers
{
    /// <summary>
    /// Nothing here validates or relates the properties, so any mix of null, empty or duplicate
    /// values is kept unchanged.
    /// </summary>
    public class TestModel
    {

        public string taskId
        {
            get;
            set;
        }
        public string userName
        {
            get;
            set;
        }
        public string executePeople
        {
            get;
            set;
        }
        public string reserve
        {
            get;
            set;
        }
        public string mainTainUnit
        {
            get;
            set;
        }
        public string elevatorInfo
        {
            get;
            set;
        }
    }
}
