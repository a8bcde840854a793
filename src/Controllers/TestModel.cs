namespace ElevatorWebApi.Controllers
{
    /// <summary>
    /// Plain string-only data holder with no validation; every property starts null until set, so
    /// JSON binding leaves absent fields null.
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
